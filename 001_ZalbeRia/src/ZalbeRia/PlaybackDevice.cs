/*
 * Wraps a native playback device. Connect selects an output by index, and PlayFrame hands an
 * AudioFrame's native pointer to the device. An explicit Dispose destroys the device, frees its
 * 128-byte block once and clears the pointer. Dispose(false) releases nothing.
 */
using System;
using System.Runtime.InteropServices;
using LorlaviaCommon;

namespace ZalbeRia
{
    public partial class PlaybackDevice : IVolumeControl, ICutoffFilterControl, IEqualizerControl, IDisposable
    {
        private unsafe XAudioSDK.PlaybackDevice* pImpl;

        private unsafe void ReleaseResources()
        {
            XAudioSDK.PlaybackDevice* p = this.pImpl;
            if (p != null)
            {
                NativeMethods.DestroyPlaybackDevice(p);

                NativeMethods.Delete(p, 128ul);
                this.pImpl = null;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Connect(uint outputIndex)
        {
            // The bool is marshalled as a single byte to match the native return.
            return NativeMethods.ConnectPlaybackDevice(this.pImpl, outputIndex);
        }

        /// <summary>
        /// frame must not be null, since GetNativePtr is called on it; its pointer is passed on as
        /// it is, not through MakeNativeCopy.
        /// </summary>
        public unsafe void PlayFrame(AudioFrame frame)
        {
            NativeMethods.PlaybackDevicePlayFrame(this.pImpl, frame.GetNativePtr());
        }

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
