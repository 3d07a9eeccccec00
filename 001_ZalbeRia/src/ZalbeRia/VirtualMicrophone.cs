/*
 * Wraps a native virtual microphone. The queries for open-file state, closing, current frame index
 * and frame count are passed straight to native code. HandleFrameReady wraps the native frame
 * arguments in AudioFrameReadyEventArgs and invokes subscribers of AudioFrameReady. Only an
 * explicit Dispose releases anything.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorlaviaCommon;

namespace ZalbeRia
{
    public partial class VirtualMicrophone : IAudioFrameSource, IPlaybackControl, IVolumeControl, IDisposable
    {
        private unsafe XAudioSDK.VirtualMicrophone* pImpl;
        private EventHandler<AudioFrameReadyEventArgs> frameReady;
        private AudioFrameReadyDelegate frameReadyDlg;
        private unsafe AudioFrameEventHandler* pEventsHandler;

        public unsafe bool IsFileOpen
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return NativeMethods.VirtualMicrophoneIsFileOpen(this.pImpl);
            }
        }

        /// <summary>
        /// Closes the currently open file, if any
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Close()
        {
            return NativeMethods.VirtualMicrophoneClose(this.pImpl);
        }

        /// <summary>
        /// The native value is cast to int without any range check.
        /// </summary>
        public virtual unsafe int CurrentFrameIndex
        {
            get
            {
                return (int)NativeMethods.VirtualMicrophoneGetCurrentFrameIndex(this.pImpl);
            }
        }

        /// <summary>
        /// Cast to int in the same way as CurrentFrameIndex.
        /// </summary>
        public virtual unsafe int FrameCount
        {
            get
            {
                return (int)NativeMethods.VirtualMicrophoneGetFrameCount(this.pImpl);
            }
        }

        /// <summary>
        /// Handlers are kept in frameReady through Combine and Remove, so removing the last one
        /// leaves null and HandleFrameReady stops building args.
        /// </summary>
        public event EventHandler<AudioFrameReadyEventArgs> AudioFrameReady
        {
            add
            {
                this.frameReady = (EventHandler<AudioFrameReadyEventArgs>)global::System.Delegate.Combine(this.frameReady, value);
            }
            remove
            {
                this.frameReady = (EventHandler<AudioFrameReadyEventArgs>)global::System.Delegate.Remove(this.frameReady, value);
            }
        }

        /// <summary>
        /// Builds nothing when no one subscribes; otherwise it wraps the native args once and
        /// passes that one object to every subscriber.
        /// </summary>
        private unsafe void HandleFrameReady(XAudioSDK.AudioFrameReadyEventArgs* args)
        {
            if (this.frameReady != null)
            {
                this.frameReady.Invoke(this, new AudioFrameReadyEventArgs(args));
            }
        }

        /// <summary>
        /// With disposing false nothing is released, so cleanup depends on an explicit Dispose.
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
