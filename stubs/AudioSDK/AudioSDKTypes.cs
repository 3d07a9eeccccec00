// Stand-in for the native audio SDK (XAudioSDK, LorlaviaCommon, MachineAudioLib), which was C++
// mixed into the ZalbeRia assembly. Its types are opaque to the product: the fields below are the
// stand-in's own layout. Device and processor blocks hold a handle to the stand-in's managed state
// in their first eight bytes; frames, event arguments and results are plain native memory.
using System;
using System.Runtime.InteropServices;

namespace XAudioSDK
{
    /// <summary>Any native object that delivers audio frames to its registered sinks.</summary>
    public struct IAudioFrameEventSource { internal IntPtr state; }

    [StructLayout(LayoutKind.Sequential, Size = 128)]
    internal struct PlaybackDevice { internal IntPtr state; }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct VirtualMicrophone { internal IntPtr state; }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct Gen1WeldMIC { internal IntPtr state; }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct AudioProcessor { internal IntPtr state; }

    internal unsafe struct AudioFrameReadyEventArgs
    {
        internal long frameIndex;
        internal LorlaviaCommon.XAudioFrame* frame;
    }

    [StructLayout(LayoutKind.Sequential, Size = 56)]
    internal unsafe struct AudioResultsReadyEventArgs
    {
        internal long timestamp;
        internal LorlaviaCommon.XAudioFrame* frame;
        internal MachineAudioLib.CAudioStatsResults* results;
    }

    /// <summary>Sinks start with the function pointers the SDK calls; handlers extend them.</summary>
    internal struct AudioFrameEventSink { internal IntPtr frameReady; }

    internal struct AudioDeviceEventSink { internal IntPtr connected; internal IntPtr disconnected; }

    internal struct AudioResultsEventSink { internal IntPtr resultsReady; }
}

namespace LorlaviaCommon
{
    /// <summary>A block of interleaved float samples with its capture time (UTC ticks).</summary>
    public unsafe struct XAudioFrame
    {
        internal long timestamp;
        internal int channels;
        internal int sampleRate;
        internal int sampleCount;
        internal float* samples;
    }
}

namespace MachineAudioLib
{
    public struct CMAParameters { internal byte enabled; }

    public struct CMAResults
    {
        internal MAProcessStatus processStatus;
        internal MAResultStatus resultStatus;
        internal int handle;
        internal MAType type;
    }

    /// <summary>Derives from CMAResults: twelve per-window series, then their twelve averages.</summary>
    internal unsafe struct CAudioStatsResults
    {
        internal CMAResults header;
        internal fixed long series[12 * 3];
        internal fixed float averages[12];
    }

    public enum MAType { None = 0 }

    public enum MAAction { None = 0, Learn = 1, Process = 2 }

    public enum MAResultStatus { NotValid = 0, Valid = 1 }

    public enum MAProcessStatus
    {
        Learning = 0,
        LearnOk = 1,
        LearnError = 2,
        Processing = 3,
        ProcessError = 4,
        ProcessOk = 5,
        Initializing = 6,
        Error = 7,
        Disabled = 8,
    }
}
