/*
 * Declares the public camera contracts as a chain. IDeviceCapabilities is extended by ICamera,
 * ICamera by IImageStreamingSource, and that by ISeekableImageStreamingSource, which adds seeking
 * and playback. An implementer of a deeper interface must therefore supply every member of the
 * levels above it. IImageInfo and IMPixelValue stand apart and describe image geometry and pixel
 * format.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace BrataLix
{
    public interface IDeviceCapabilities
    {
        DeviceCapabilities DeviceCapability { get; }

        event EventHandler<DeviceCapabilitiesEventArgs> DeviceCapabilitiesChanged;
    }

    public interface ICamera : IDeviceCapabilities
    {
        /// <summary>
        /// Browsable(false) hides this property from designer property grids; it stays fully usable
        /// from code.
        /// </summary>
        [Browsable(false)]
        CommonTypes.IMachineVision MachineVision { get; }
    }

    public interface IImageInfo
    {
        int MaxImageWidth { get; }
        int BitsPerPixel { get; }
        int Width { get; }
        int Height { get; }
        /// <summary>
        /// Only the left and right bounds are settable, while Width, Height and the maximum width
        /// are read-only.
        /// </summary>
        int ImageLeft { get; set; }
        int ImageRight { get; set; }
        MImageType ImageType { get; }
        int Reserved { get; }
    }

    public interface IImageStreamingSource : ICamera
    {
        event EventHandler<CameraBufferReadyEventArgs> BufferReady;
        event EventHandler<CameraStreamingEventArgs> StreamingStateChanged;

        bool Start();
        bool Stop();
        /// <summary>
        /// Returns nothing, so a caller that starts an asynchronous stop has to use
        /// WaitForStopComplete, which takes a timeout in milliseconds and returns a bool, or
        /// CurrentStreamingState to learn the outcome.
        /// </summary>
        void BeginStop();
        bool Pause();
        bool WaitForStopComplete(int millisecondsTimeout);

        StreamingMode CurrentStreamingState { get; }

        void Disconnect();

        Rectangle AOI { get; }

        void GetPseudoColorLevels(PseudoColorSources source, out int left, out int right);

        [Obsolete("Replaced by GetPseudoColorLevels(BrataLix::PseudoColorSources source, int% left, int% right)")]
        void GetPseudoColorLevels(out int left, out int right);

        bool SetPseudoColorLevels(PseudoColorSources source, int left, int right);

        [Obsolete("Replaced by SetPseudoColorLevels(BrataLix::PseudoColorSources source, int left, int right)")]
        bool SetPseudoColorLevels(int left, int right);

        /// <summary>
        /// The fractions are passed by ref and the bool result reports success. A caller therefore
        /// needs initialized variables and should check the return before trusting them.
        /// </summary>
        bool GetPseudoColorRangeFraction(PseudoColorSources source, ref float leftFraction, ref float rightFraction);
        bool SetPseudoColorRangeFraction(PseudoColorSources source, float leftFraction, float rightFraction);

        PseudoColorOpModes getPseudoColorOpMode(PseudoColorSources source);
        bool setPseudoColorOpMode(PseudoColorSources source, PseudoColorOpModes value);

        PseudoColorSources PseudoColorSource { get; set; }

        bool HasAudio { get; }
    }

    public interface IMPixelValue
    {
        MPixelType PixelType { get; }
    }

    /// <summary>
    /// Seek takes a double location, and the step methods return a bool so a caller can detect a
    /// step that did not happen.
    /// </summary>
    public interface ISeekableImageStreamingSource : IImageStreamingSource
    {
        bool Seek(double location);
        bool StepForwards();
        bool StepBackwards();

        double PlaybackSpeedFactor { get; set; }

        bool Repeat { get; set; }
    }
}
