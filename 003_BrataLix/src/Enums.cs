/*
 * Defines the public option, state and format values used across the camera API, plus one internal
 * enum with a uint base. Most enums start at zero, so a default-initialized field takes the first
 * member. This is often an Unknown, Off or None value, but for ShutterModes it is Rolling.
 */
namespace BrataLix
{
    public enum AutoControlModes
    {
        Off = 0,
        Once = 1,
        Continuous = 2,
    }

    public enum CameraClass
    {
        /// <summary>
        /// Zero, so a camera class that has not been set reads as Unknown rather than as a real
        /// model.
        /// </summary>
        Unknown = 0,
        XVC1x00 = 1,
        XVC7x0 = 2,
        XVT1800 = 3,
        CellView = 4,
        XVC_S100 = 5,
    }

    public enum CameraFunctionalOptions
    {
        Imaging = 0,
        Thermography = 1,
    }

    public enum CameraReadyReasons
    {
        Unknown = 0,
        ConnectionSuccess = 1,
        ConnectionFailure = 2,
        DisconnectionSuccess = 3,
        ImagePumpTimeout = 4,
        ObjectDestroyed = 5,
    }

    public enum FirmwareManagerMessageType
    {
        LogText = 0,
        DoEvents = 1,
        SetProgressValue = 2,
        SetProgressMaximum = 3,
        Message = 4,
    }

    public enum FlipModes
    {
        None = 0,
        FlipVertical = 1,
        FlipHorizontal = 2,
        /// <summary>
        /// Equals FlipVertical | FlipHorizontal (1 | 2 = 3), so both flips also form a valid
        /// bitwise combination of the other two.
        /// </summary>
        FlipBoth = 3,
    }

    public enum FocusControllerState
    {
        Unknown = 0,
        Initializing = 1,
        Stopped = 2,
        MoveRequested = 3,
        MoveCommanded = 4,
        Moving = 5,
        Fault = 6,
    }

    public enum GlobalShutterGainMode
    {
        LowGain = 0,
        HighGain = 1,
    }

    public enum MImageType
    {
        MImageInfo = 0,
        RawImage = 1,
        Unknown = 2,
    }

    public enum MPixelType
    {
        Mono8 = 0,
        Mono12Packed = 1,
        BayerGR8 = 2,
        BayerRG8 = 3,
        BayerGB8 = 4,
        BayerBG8 = 5,
        BayerRG12Packed = 6,
        BayerGR16 = 7,
        BayerRG16 = 8,
        Mono16 = 9,
        RGB8 = 10,
        RGB16 = 11,
        RGBA8 = 12,
        RGBA16 = 13,
        Mono14 = 14,
        Mono12 = 15,
        RGB14 = 16,
        RGB12 = 17,
        MonoSF = 18,
        MonoDF = 19,
        BayerRG12 = 20,
        /// <summary>
        /// The numbering does not follow bit depth or color layout, so code cannot compare members
        /// to rank formats; for example Mono16 is 9 while Mono12 is 15.
        /// </summary>
        Unknown = 21,
    }

    public enum PixelDepths
    {
        Bpp8 = 0,
        Bpp12 = 1,
        Bpp14 = 2,
        Bpp16 = 3,
    }

    public enum PseudoColorOpModes
    {
        Manual = 0,
        RangeFraction = 1,
    }

    public enum PseudoColorSources
    {
        Image = 0,
        Temperature = 1,
    }

    /// <summary>
    /// Internal and based on uint rather than int, so these values are compared against unsigned
    /// fields and need a cast to and from int.
    /// </summary>
    internal enum RIReservedVals : uint
    {
        Image = 0u,
        ThermoCapable = 1u,
        Temperature = 257u,
        Flux = 513u,
    }

    public enum ShutterModes
    {
        Rolling = 0,
        Global = 1,
    }

    /// <summary>
    /// Holds the transitional states Starting, Stopping and Pausing as well as the settled ones, so
    /// a caller checking for "not running" must handle more than Stopped.
    /// </summary>
    public enum StreamingMode
    {
        Stopped = 0,
        Starting = 1,
        Streaming = 2,
        Stopping = 3,
        Pausing = 4,
        Paused = 5,
    }

    public enum StrobeModes
    {
        MatchExposure = 0,
        UseStrobePulseLength = 1,
    }

    public enum ToneMapModes
    {
        Manual = 0,
        Automatic = 1,
    }

    /// <summary>
    /// The first four members are ordered levels, and Verbose (99) sits well above Regular to leave
    /// room between them.
    /// </summary>
    public enum TraceControlFlags
    {
        Essential = 0,
        Important = 1,
        Regular = 2,
        Verbose = 99,
        /// <summary>
        /// 128 is a single bit that none of the lower levels uses, since 99 is below 128, so it can
        /// be OR-ed with any level without changing it.
        /// </summary>
        NoDebugTrace = 128,
    }

    public enum TriggerModes
    {
        FreeRunning = 0,
        FixedExposure = 1,
        PulseWidthExposure = 2,
    }

    public enum TriggerPolarities
    {
        Positive = 0,
        Negative = 1,
    }

    /// <summary>
    /// Each non-zero member is a distinct power of two (1, 2, 4, 8), so several validities can be
    /// held together in one value, with None meaning no bit set.
    /// </summary>
    public enum VCamImageValidity
    {
        None = 0,
        ToneMapped = 1,
        Raw = 2,
        Flux = 4,
        Temperature = 8,
    }

    public enum XSupportStatus
    {
        Unknown = 0,
        Supported = 1,
        NotSupported = 2,
    }
}
