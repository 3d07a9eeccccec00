namespace ZalbeRia
{
    public partial class WeldMIC
    {
        /// <summary>
        /// Creates the native microphone and registers HandleFrameReady as its frame sink and
        /// HandleConnected and HandleDisconnected as its device sink.
        /// </summary>
        public unsafe WeldMIC()
        {
            this.pImpl = NativeMethods.CreateGen1WeldMIC();
            // The delegates are kept in fields so the garbage collector cannot reclaim them while
            // the native handlers may still call them.
            this.frameReadyDlg = new AudioFrameReadyDelegate(this.HandleFrameReady);
            this.pEventsHandler = AudioFrameEventHandler.Create(this.frameReadyDlg);
            // The frame sink goes on the frame-source view of pImpl, so pImpl must already be set.
            NativeMethods.AddFrameSink(this.GetNativeFrameSource(), (XAudioSDK.AudioFrameEventSink*)this.pEventsHandler);
            this.connectedDlg = new AudioDeviceEventDelegate(this.HandleConnected);
            this.disconnectedDlg = new AudioDeviceEventDelegate(this.HandleDisconnected);
            this.pDeviceHandler = AudioDeviceEventHandler.Create(this.connectedDlg, this.disconnectedDlg);
            // The device sink is added to pImpl itself, not to its frame-source view.
            NativeMethods.AddDeviceSink(this.pImpl, (XAudioSDK.AudioDeviceEventSink*)this.pDeviceHandler);
        }

        /// <summary>
        /// Stops streaming and destroys the native microphone before its sinks are freed.
        /// </summary>
        private unsafe void ReleaseResources()
        {
            // A null pImpl means the resources were already released, so a second call does
            // nothing.
            if (this.pImpl != null)
            {
                NativeMethods.DestroyGen1WeldMIC(this.pImpl);
                // The sinks are deleted only after the microphone is destroyed, so it cannot call
                // into freed handlers.
                NativeMethods.Delete(this.pImpl, (ulong)sizeof(XAudioSDK.Gen1WeldMIC));
                NativeMethods.Delete(this.pEventsHandler, (ulong)sizeof(AudioFrameEventHandler));
                NativeMethods.Delete(this.pDeviceHandler, (ulong)sizeof(AudioDeviceEventHandler));
                // All three pointers are cleared together, so pImpl alone tells whether anything
                // is left to free.
                this.pImpl = null;
                this.pEventsHandler = null;
                this.pDeviceHandler = null;
            }
        }

        public unsafe XAudioSDK.IAudioFrameEventSource* GetNativeFrameSource()
        {
            // A plain pointer cast: the microphone object is used directly as its frame source.
            return (XAudioSDK.IAudioFrameEventSource*)this.pImpl;
        }

        public AudioFormat GetNativeAudioFormat()
        {
            return AudioFormat.UncompressedPCM;
        }

        public unsafe bool IsStreaming
        {
            get { return NativeMethods.AudioSourceIsStreaming(this.GetNativeFrameSource()); }
        }

        /// <summary>
        /// Connects to the microphone and streams its frames; false when it cannot be reached.
        /// </summary>
        public unsafe bool Start()
        {
            return NativeMethods.AudioSourceStart(this.GetNativeFrameSource());
        }

        public unsafe bool Stop()
        {
            return NativeMethods.AudioSourceStop(this.GetNativeFrameSource());
        }

        public unsafe bool Muted
        {
            get { return NativeMethods.GetDeviceMuted(this.pImpl); }
            set { NativeMethods.SetDeviceMuted(this.pImpl, value); }
        }

        public unsafe float Volume
        {
            get { return NativeMethods.GetDeviceVolume(this.pImpl); }
            set { NativeMethods.SetDeviceVolume(this.pImpl, value); }
        }
    }

}
