using System;
using LorlaviaCommon;

namespace ZalbeRia
{
    public partial class AudioFrame
    {
        /// <summary>
        /// Takes ownership of a native frame; the time and the bounds are computed from it.
        /// </summary>
        internal unsafe AudioFrame(LorlaviaCommon.XAudioFrame* native)
        {
            this.disposed = false;
            this.pNative = native;
            this.systemTime = this.CalcSystemTime();
            this.CalcMinMax();
        }

        /// <summary>
        /// The lower and upper sample bounds of the frame, one entry per channel.
        /// </summary>
        public MinMax[] MinMax
        {
            get
            {
                return this.minmax;
            }
        }

        /// <summary>
        /// The local time at which the native frame was captured, or now when there is none.
        /// </summary>
        private unsafe DateTime CalcSystemTime()
        {
            if (this.pNative == null)
            {
                return DateTime.Now;
            }
            return new DateTime(NativeMethods.GetAudioFrameTimestamp(this.pNative), DateTimeKind.Utc).ToLocalTime();
        }

        private unsafe void CalcMinMax()
        {
            int channels = this.pNative != null ? NativeMethods.GetAudioFrameChannels(this.pNative) : 0;
            int count = channels > 0 ? NativeMethods.GetAudioFrameSampleCount(this.pNative) : 0;
            float* samples = channels > 0 ? NativeMethods.GetAudioFrameSamples(this.pNative) : null;
            this.minmax = new MinMax[channels];
            for (int c = 0; c < channels; c++)
            {
                MinMax m = new MinMax(count > 0 ? samples[c] : 0f, count > 0 ? samples[c] : 0f);
                for (int i = 1; i < count; i++)
                {
                    float s = samples[i * channels + c];
                    m.min = Math.Min(m.min, s);
                    m.max = Math.Max(m.max, s);
                }
                this.minmax[c] = m;
            }
        }

        /// <summary>
        /// Destroys the owned native frame, frees its block and clears the pointer.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            LorlaviaCommon.XAudioFrame* p = this.pNative;
            if (p != null)
            {
                NativeMethods.DestroyAudioFrame(p);
                NativeMethods.Delete(p, (ulong)sizeof(LorlaviaCommon.XAudioFrame));
                this.pNative = null;
            }
        }
    }
}
