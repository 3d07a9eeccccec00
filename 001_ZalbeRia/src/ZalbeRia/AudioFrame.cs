/*
 * Wraps a native audio frame pointer for managed callers, along with a capture time and an array
 * of min/max float pairs. The constructor starts with no native frame, stores the time from
 * CalcSystemTime, and then calls CalcMinMax, in that order. MakeNativeCopy returns a native copy
 * only while a frame pointer is held and returns null otherwise. Dispose(true) goes through the
 * disposed flag, so its native release runs once. Dispose(false) calls ReleaseNative directly
 * without reading or setting that flag.
 */
using System;
using LorlaviaCommon;

namespace ZalbeRia
{
    /// <summary>
    /// A mutable pair of floats for a lower and an upper value; nothing here checks that min does
    /// not exceed max.
    /// </summary>
    public class MinMax
    {
        public float min;
        public float max;

        public MinMax(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    public partial class AudioFrame : IDisposable
    {
        private bool disposed;
        private unsafe LorlaviaCommon.XAudioFrame* pNative;
        private DateTime systemTime;
        /// <summary>
        /// Holds the pairs produced by CalcMinMax while the constructor runs.
        /// </summary>
        private MinMax[] minmax;

        internal unsafe AudioFrame()
        {
            this.disposed = false;
            this.pNative = null;
            DateTime cImpl = this.CalcSystemTime();
            this.systemTime = cImpl;
            // This runs after pNative has been set to null, so at this point the frame holds no
            // native data.
            this.CalcMinMax();
        }

        /// <summary>
        /// Returns the held pointer itself, not a copy; PlaybackDevice.PlayFrame passes it straight
        /// to native code.
        /// </summary>
        internal unsafe LorlaviaCommon.XAudioFrame* GetNativePtr()
        {
            return this.pNative;
        }

        private void ReleaseResources()
        {
            // The flag turns a second Dispose(true) into a no-op.
            if (!this.disposed)
            {
                this.ReleaseNative();
                this.disposed = true;
            }
        }

        public DateTime SystemTime
        {
            get
            {
                return this.systemTime;
            }
        }

        public unsafe LorlaviaCommon.XAudioFrame* MakeNativeCopy()
        {
            LorlaviaCommon.XAudioFrame* p = this.pNative;
            
            if (p != null)
            {
                // A null pointer in gives null out, so the native copy routine is never handed a
                // missing frame.
                return NativeMethods.CopyAudioFrame(p);
            }
            else
            {
                return null;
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
                // On this path ReleaseNative runs without checking or setting the disposed flag.
                this.ReleaseNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
