// Stand-in for the camera SDK's native objects (namespace WeldSDK and WeldSDK.Lorlavia), which were
// C++ classes mixed into the BrataLix assembly. A device, virtual camera, detector or handler block
// holds in its first eight bytes a handle to the stand-in's managed state (WeldSDK.Emulation);
// event arguments are plain native values. Camera, connection, extended camera and streaming
// source are one object in the SDK (each derives from the one before), so their pointers are cast
// freely; here they share the same block.
using System;
using System.Runtime.InteropServices;
using LorlaviaCommon;
using WeldSDK.Emulation;

namespace WeldSDK
{
    public struct CameraConnection { internal IntPtr h; }
    public struct WeldCamera { internal IntPtr h; }
    public struct StreamingSource { internal IntPtr h; }
    public struct CameraDetector { internal IntPtr h; }
    public struct CameraDetectorEventSink { internal IntPtr h; }
    public struct FirmwareManagerEventHandler { internal IntPtr h; }
    public struct ThermalCal { internal IntPtr h; }

    public enum CameraClass { Unknown = 0, XVC1x00 = 1, XVC7x0 = 2, XVT1800 = 3, CellView = 4, XVC_S100 = 5 }

    /// <summary>Frame delivered to a buffer-ready callback; valid only during the callback.</summary>
    public unsafe struct BufferReadyEventArgs
    {
        internal XImage* Image;
        internal ImageMetaData* MetaData;
        internal MachineVisionLib.CMVResults** Results;
        internal int NumResults;
    }

    /// <summary>Frame metadata, 64 bytes; the first byte is the schema version.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 0x40)]
    public struct ImageMetaData
    {
        internal byte SchemaVersion;
        internal uint FrameCounter;
        internal long Timestamp;
        internal float ExposureTime;
        internal float AnalogGain;
        internal double Temperature;
        internal int Focus;
    }

    public unsafe struct CameraEventArgs
    {
        internal CameraClass CameraType;
        internal byte CanConnect;
        internal fixed char CameraIPAddress[40];
        internal fixed char CameraMACAddress[24];
        internal fixed char NetworkIPAddress[40];
    }

    public unsafe struct LogMessageArgs
    {
        internal int Level;
        internal char* Text;
    }

    public struct DeviceCapabilitiesEventArgs
    {
        /// <summary>Bit i set: feature i of DeviceFeatures is supported.</summary>
        internal uint Supported;
        internal float MinExposure;
        internal float MaxExposure;
    }

    public struct FocusPositionEventArgs
    {
        internal int Position;
        internal int State;
    }

    public struct CameraStreamingEventArgs { internal int State; }

    public struct CameraReadyEventArgs { internal int Reason; }

    /// <summary>The features a device reports in DeviceCapabilitiesEventArgs, by bit number.</summary>
    public enum DeviceFeatures { Focus, Light, Laser, Strobe, Trigger, GlobalShutter, FlatFieldCorrection, Thermography, FirmwareUpdate, Audio }

    /// <summary>The SDK's playback source over a recording (a folder or file of images).</summary>
    public unsafe struct VirtualCamera
    {
        internal IntPtr h;

        Playback P => Img.Of<Playback>(h);

        public ushort MaximumImageHeight() => (ushort)P.Height;
        public ushort MaximumImageWidth() => (ushort)P.Width;
        public int GetValidity() => 3;
        public bool GetSharpen() => P.Get<bool>("Sharpen");
        public bool SetSharpen(bool v) => P.Set("Sharpen", v);
        public FlipModes GetFlip() => P.Get<FlipModes>("Flip");
        public bool SetFlip(FlipModes v) => P.Set("Flip", v);
        public ToneMapModes GetToneMapMode() => P.Get<ToneMapModes>("ToneMapMode");
        public bool SetToneMapMode(ToneMapModes v) => P.Set("ToneMapMode", v);
        public float GetToneMappingGamma() => P.Get<float>("ToneMappingGamma");
        public bool SetToneMappingGamma(float v) => P.Set("ToneMappingGamma", v);
        public double GetLeftTailPercent() => P.Get<double>("LeftTailPercent");
        public bool SetLeftTailPercent(double v) => P.Set("LeftTailPercent", v);
        public double GetRightTailPercent() => P.Get<double>("RightTailPercent");
        public bool SetRightTailPercent(double v) => P.Set("RightTailPercent", v);
        public int GetInputBlack() => P.Get<int>("InputBlack");
        public bool SetInputBlack(int v) => P.Set("InputBlack", v);
        public int GetInputWhite() => P.Get<int>("InputWhite");
        public bool SetInputWhite(int v) => P.Set("InputWhite", v);
        public int GetToneMapAveragingLength() => P.Get<int>("ToneMapAveragingLength");
        public bool SetToneMapAveragingLength(int v) => P.Set("ToneMapAveragingLength", v);
        public ushort GetMinimumInputRange() => P.Get<ushort>("MinimumInputRange");
        public bool SetMinimumInputRange(ushort v) => P.Set("MinimumInputRange", v);
        public int GetAveragingLength() => P.Get<int>("AveragingLength");
        public bool SetAveragingLength(int v) => P.Set("AveragingLength", v);
        public double GetVibrance() => P.Get<double>("Vibrance");
        public bool SetVibrance(double v) => P.Set("Vibrance", v);
        public double GetRedBalance() => P.Get<double>("RedBalance");
        public bool SetRedBalance(double v) => P.Set("RedBalance", v);
        public double GetGreenBalance() => P.Get<double>("GreenBalance");
        public bool SetGreenBalance(double v) => P.Set("GreenBalance", v);
        public double GetBlueBalance() => P.Get<double>("BlueBalance");
        public bool SetBlueBalance(double v) => P.Set("BlueBalance", v);
        public float GetTransmissivity() => P.Get<float>("Transmissivity");
        public bool SetTransmissivity(float v) => P.Set("Transmissivity", v);
        public double GetPlaybackFactor() => P.Get<double>("PlaybackFactor");
        public bool SetPlaybackFactor(double v) => v > 0 && P.Set("PlaybackFactor", v);
        public NativeLookupMap* GetPseudoColorer() => P.PseudoColorer;
        public bool PseudoColorEnabled() => P.PseudoColor.Enabled;
        public void EnablePseudoColor(bool v) => P.PseudoColor.Enabled = v;
        public PseudoColorSources GetPseudoColorSource() => P.PseudoColor.Source;
        public void SetPseudoColorSource(PseudoColorSources v) => P.PseudoColor.Source = v;
        public PseudoColorOpModes GetPseudoColorOpMode(PseudoColorSources s) => P.PseudoColor.OpMode[(int)s];
        public bool SetPseudoColorOpMode(PseudoColorSources s, PseudoColorOpModes v) { P.PseudoColor.OpMode[(int)s] = v; return true; }
        public bool SetPseudoColorLevels(PseudoColorSources s, int left, int right) => P.PseudoColor.SetLevels(s, left, right);
        public void GetPseudoColorLevels(PseudoColorSources s, out int left, out int right) => P.PseudoColor.GetLevels(s, out left, out right);
        public bool SetPseudoColorRangeFraction(PseudoColorSources s, float left, float right) => P.PseudoColor.SetFractions(s, left, right);
        public bool GetPseudoColorRangeFraction(PseudoColorSources s, ref float left, ref float right) => P.PseudoColor.GetFractions(s, ref left, ref right);
        public bool SetEmissivityMap(XImage* map) => P.SetEmissivityMap(map);
        public PixelDepths GetPixelDepth() => PixelDepths.Bpp8;
        internal bool Start() => P.Start();
        internal bool Stop() => P.Stop();
        internal bool Pause() => P.Pause();
        internal void BeginStop() => P.BeginStop();
        internal BrataLix.StreamingMode GetStreamingState() => P.State;
        internal bool Seek(double location) => P.Seek(location);
        internal bool Step(int delta) => P.Step(delta);
        internal bool GetRepeat() => P.Get<bool>("Repeat");
        internal void SetRepeat(bool v) => P.Set("Repeat", v);
        public string GetThermographyCalFile() => P.CalFile;
    }
}

namespace WeldSDK.Lorlavia
{
    public struct WeldCameraEx { internal IntPtr h; }
    public struct FirmwareManager { internal IntPtr h; }
}
