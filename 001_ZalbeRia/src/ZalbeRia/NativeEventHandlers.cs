using System;
using System.Runtime.InteropServices;

namespace ZalbeRia
{
    /// <summary>
    /// Native frame sink that the SDK calls through the function pointer of its owner's
    /// AudioFrameReadyDelegate; the owner keeps that delegate in a field while the sink is
    /// registered.
    /// </summary>
    internal unsafe struct AudioFrameEventHandler
    {
        internal IntPtr frameReady;

        internal static AudioFrameEventHandler* Create(AudioFrameReadyDelegate frameReady)
        {
            AudioFrameEventHandler* p = (AudioFrameEventHandler*)Marshal.AllocHGlobal(sizeof(AudioFrameEventHandler));
            p->frameReady = Marshal.GetFunctionPointerForDelegate(frameReady);
            return p;
        }
    }

    /// <summary>
    /// Native device sink for the connect and disconnect notices.
    /// </summary>
    internal unsafe struct AudioDeviceEventHandler
    {
        internal IntPtr connected;
        internal IntPtr disconnected;

        internal static AudioDeviceEventHandler* Create(AudioDeviceEventDelegate connected, AudioDeviceEventDelegate disconnected)
        {
            AudioDeviceEventHandler* p = (AudioDeviceEventHandler*)Marshal.AllocHGlobal(sizeof(AudioDeviceEventHandler));
            p->connected = Marshal.GetFunctionPointerForDelegate(connected);
            p->disconnected = Marshal.GetFunctionPointerForDelegate(disconnected);
            return p;
        }
    }

    /// <summary>
    /// Native results sink, registered with a processor as an XAudioSDK.AudioResultsEventSink.
    /// </summary>
    internal unsafe struct AudioResultsEventHandler
    {
        internal IntPtr resultsReady;

        internal static AudioResultsEventHandler* Create(AudioResultsReadyDelegate resultsReady)
        {
            AudioResultsEventHandler* p = (AudioResultsEventHandler*)Marshal.AllocHGlobal(sizeof(AudioResultsEventHandler));
            p->resultsReady = Marshal.GetFunctionPointerForDelegate(resultsReady);
            return p;
        }
    }
}
