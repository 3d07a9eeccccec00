/*
 * Wraps a native microphone device and relays three native notifications as managed events: frame
 * ready, connected and disconnected. Each event keeps its handlers in a delegate field through
 * Combine and Remove. Each Handle method invokes its field only when it is non-null. The
 * connection events pass EventArgs.Empty, while frame events carry a newly built
 * AudioFrameReadyEventArgs. Only an explicit Dispose releases anything.
 */
using System;
using System.Runtime.InteropServices;
using LorlaviaCommon;
namespace ZalbeRia
{
    public partial class WeldMIC : IAudioFrameSource, IPlaybackControl, IVolumeControl, IDisposable
    {
        private unsafe XAudioSDK.Gen1WeldMIC* pImpl;
        private EventHandler<AudioFrameReadyEventArgs> frameReady;
        private AudioFrameReadyDelegate frameReadyDlg;
        private unsafe AudioFrameEventHandler* pEventsHandler;

        private AudioDeviceEventDelegate connectedDlg;
        private EventHandler connected;
        private AudioDeviceEventDelegate disconnectedDlg;
        private EventHandler disconnected;
        private unsafe AudioDeviceEventHandler* pDeviceHandler;

        private AudioProcessor proc;
        /// <summary>
        /// Removing the last handler sets frameReady back to null, which HandleFrameReady checks
        /// before it builds any args.
        /// </summary>
        public event EventHandler<AudioFrameReadyEventArgs> AudioFrameReady
        {
            add
            {
                frameReady = (EventHandler<AudioFrameReadyEventArgs>)
                    global::System.Delegate.Combine(this.frameReady,
                        value);
            }
            remove
            {
                this.frameReady = (EventHandler<AudioFrameReadyEventArgs>)global::System.Delegate.Remove(this.frameReady, value);
            }
        }

        public event EventHandler Connected
        {
            add
            {
                this.connected = (EventHandler)global::System.Delegate.Combine(this.connected, value);
            }
            remove
            {
                this.connected = (EventHandler)global::System.Delegate.Remove(this.connected, value);
            }
        }

        public event EventHandler Disconnected
        {
            add
            {
                this.disconnected = (EventHandler)global::System.Delegate.Combine(this.disconnected, value);
            }
            remove
            {
                this.disconnected = (EventHandler)global::System.Delegate.Remove(this.disconnected, value);
            }
        }

        /// <summary>
        /// Builds one event args object around the native arguments and hands it to every
        /// subscriber; nothing is built when there are none.
        /// </summary>
        private unsafe void HandleFrameReady(XAudioSDK.AudioFrameReadyEventArgs* args)
        {
            if (this.frameReady != null)
            {
                this.frameReady.Invoke(this, new AudioFrameReadyEventArgs(args));
            }
        }

        /// <summary>
        /// Connection events carry no data, so the shared EventArgs.Empty instance is passed
        /// instead of a new object.
        /// </summary>
        private void HandleConnected()
        {
            if (this.connected != null)
            {
                this.connected.Invoke(this, EventArgs.Empty);
            }
        }

        private void HandleDisconnected()
        {
            if (this.disconnected != null)
            {
                this.disconnected.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// With disposing false nothing is released.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}
