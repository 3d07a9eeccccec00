using System.Runtime.InteropServices;

namespace ZalbeRia
{
    public partial class VirtualMicrophone
    {
        /// <summary>
        /// Creates the native microphone with no file open and registers HandleFrameReady as its
        /// frame sink.
        /// </summary>
        public unsafe VirtualMicrophone()
        {
            this.pImpl = NativeMethods.CreateVirtualMicrophone();
            this.frameReadyDlg = new AudioFrameReadyDelegate(this.HandleFrameReady);
            this.pEventsHandler = AudioFrameEventHandler.Create(this.frameReadyDlg);
            NativeMethods.AddFrameSink(this.GetNativeFrameSource(), (XAudioSDK.AudioFrameEventSink*)this.pEventsHandler);
        }

        /// <summary>
        /// Opens a recorded WAV file, closing any open one, to stream it from its first frame;
        /// false when it cannot be read.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Open(string fileName)
        {
            using (msclr.interop.marshal_context context = new msclr.interop.marshal_context())
            {
                return NativeMethods.VirtualMicrophoneOpen(this.pImpl, context.marshal_as(fileName));
            }
        }

        /// <summary>
        /// Stops streaming and destroys the native microphone before its sink is freed.
        /// </summary>
        private unsafe void ReleaseResources()
        {
            if (this.pImpl != null)
            {
                NativeMethods.DestroyVirtualMicrophone(this.pImpl);
                NativeMethods.Delete(this.pImpl, (ulong)sizeof(XAudioSDK.VirtualMicrophone));
                NativeMethods.Delete(this.pEventsHandler, (ulong)sizeof(AudioFrameEventHandler));
                this.pImpl = null;
                this.pEventsHandler = null;
            }
        }

        public unsafe XAudioSDK.IAudioFrameEventSource* GetNativeFrameSource()
        {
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
        /// False when no file is open or its last frame has already been streamed.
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
