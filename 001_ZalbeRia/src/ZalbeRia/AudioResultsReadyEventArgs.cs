/*
 * Event data for processed results that owns a native args block and a processed AudioFrame.
 * Dispose(true) disposes the frame and then destroys and frees the 56-byte native block, guarded
 * by the disposed flag so this happens once. Dispose(false) frees only the native block and leaves
 * the frame alone.
 */
using System;

namespace ZalbeRia
{
    public partial class AudioResultsReadyEventArgs : EventArgs, IDisposable
    {
        private bool disposed;
        private unsafe XAudioSDK.AudioResultsReadyEventArgs* nativeArgs;
        private DateTime timestamp;
        private AudioFrame processedFrame;

        private void ReleaseResources()
        {
            if (!this.disposed)
            {
                // The frame may be null; when present it is disposed together with these args, so
                // subscribers cannot use it after the args are disposed.
                if (this.processedFrame != null)
                {
                    this.processedFrame.Dispose();
                }
                this.ReleaseNative();
                this.disposed = true;
            }
        }

        private unsafe void ReleaseNative()
        {
            XAudioSDK.AudioResultsReadyEventArgs* p = this.nativeArgs;
            // The null check and the reset to null make repeat calls do nothing, and the
            // non-disposing path depends on this because it skips the disposed flag.
            if (p != null)
            {
                NativeMethods.DestroyResultsReadyEventArgs(p);

                NativeMethods.Delete(p, 56ul);
                this.nativeArgs = null;
            }
        }

        public DateTime Timestamp
        {
            get
            {
                return this.timestamp;
            }
        }

        public AudioFrame ProcessedFrame
        {
            get
            {
                return this.processedFrame;
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                this.ReleaseResources();
            }
            else
            {
                this.ReleaseNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }
}
