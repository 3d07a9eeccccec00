using System;
using System.Collections.Generic;
using BrataLix.MV;
using static BrataLix.NativeMethods;

namespace BrataLix
{
    internal delegate void CameraReadyDelegate(WeldSDK.CameraReadyEventArgs args);

    internal unsafe delegate void TraceMessageDelegate(WeldSDK.LogMessageArgs* args);

    /// <summary>A trace text of the camera connection and its importance.</summary>
    public class TraceMessageEventArgs : EventArgs
    {
        internal unsafe TraceMessageEventArgs(WeldSDK.LogMessageArgs* args)
        {
            Message = LogMessageText(args);
            Level = (TraceControlFlags)LogMessageLevel(args);
        }

        public string Message { get; }
        public TraceControlFlags Level { get; }
    }

    /// <summary>Why the camera reports itself ready: connected, failed to connect, disconnected, ...</summary>
    public class CameraReadyEventArgs : EventArgs
    {
        internal CameraReadyEventArgs(WeldSDK.CameraReadyEventArgs args)
        {
            Reason = (CameraReadyReasons)args.Reason;
        }

        public CameraReadyReasons Reason { get; }
    }

    /// <summary>The new streaming state of a source.</summary>
    public class CameraStreamingEventArgs : EventArgs
    {
        internal CameraStreamingEventArgs(WeldSDK.CameraStreamingEventArgs args)
        {
            NewState = (StreamingMode)args.State;
        }

        public StreamingMode NewState { get; }
    }

    /// <summary>
    /// A frame: a copy of the raw image, its metadata, and the results of the source's vision tools
    /// for this frame (in tool-handle order).
    /// </summary>
    public class CameraBufferReadyEventArgs : EventArgs
    {
        internal unsafe CameraBufferReadyEventArgs(WeldSDK.BufferReadyEventArgs* args)
        {
            Image = new RawImage(args->Image, RawImage.PixelCopyMode.Deep);
            MetaData = new ImageMetaData(args->MetaData);
            var results = new IMVResults[args->NumResults];
            for (int i = 0; i < results.Length; i++) results[i] = MachineVisionSet.MakeResults(args->Results[i]);
            MVResults = results;
        }

        public IImageInfo Image { get; }
        public ImageMetaData MetaData { get; }
        public IMVResults[] MVResults { get; }
    }

    public class DeviceCapabilitiesEventArgs : EventArgs
    {
    }

    /// <summary>The device's capabilities by feature name ("Focus", "Laser", ..., and "ExposureTime" with its range).</summary>
    public class DeviceCapabilities : Dictionary<string, Capability>
    {
        internal DeviceCapabilities(WeldSDK.DeviceCapabilitiesEventArgs caps)
        {
            foreach (WeldSDK.DeviceFeatures f in Enum.GetValues(typeof(WeldSDK.DeviceFeatures)))
                this[f.ToString()] = new Capability { Supported = (caps.Supported & (1u << (int)f)) != 0 ? SupportStatus.Supported : SupportStatus.NotSupported };
            this["ExposureTime"] = new Capability<float>
            {
                Supported = caps.MaxExposure > 0 ? SupportStatus.Supported : SupportStatus.NotSupported,
                MinValue = caps.MinExposure,
                MaxValue = caps.MaxExposure,
            };
        }
    }
}
