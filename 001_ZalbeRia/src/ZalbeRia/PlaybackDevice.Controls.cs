namespace ZalbeRia
{
    public partial class PlaybackDevice
    {
        /// <summary>
        /// Creates the native output device, not yet connected to an output.
        /// </summary>
        public unsafe PlaybackDevice()
        {
            // Every member below passes pImpl to the native side, so the device exists from
            // construction on.
            this.pImpl = NativeMethods.CreatePlaybackDevice();
        }

        /// <summary>
        /// Muted and Volume read and write the native device on every access; nothing is cached
        /// here.
        /// </summary>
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

        /// <summary>
        /// Below lowFreq the output is scaled by lowGain and above highFreq by highGain, both in
        /// decibels.
        /// </summary>
        public unsafe void InitCutoffFilter(float lowFreq, float lowGain, float highFreq, float highGain)
        {
            NativeMethods.PlaybackDeviceInitCutoffFilter(this.pImpl, lowFreq, lowGain, highFreq, highGain);
        }

        public unsafe float LowFrequency
        {
            get { return NativeMethods.PlaybackDeviceGetLowFrequency(this.pImpl); }
            set { NativeMethods.PlaybackDeviceSetLowFrequency(this.pImpl, value); }
        }

        public unsafe float LowGain
        {
            get { return NativeMethods.PlaybackDeviceGetLowGain(this.pImpl); }
            set { NativeMethods.PlaybackDeviceSetLowGain(this.pImpl, value); }
        }

        public unsafe float HighFrequency
        {
            get { return NativeMethods.PlaybackDeviceGetHighFrequency(this.pImpl); }
            set { NativeMethods.PlaybackDeviceSetHighFrequency(this.pImpl, value); }
        }

        public unsafe float HighGain
        {
            get { return NativeMethods.PlaybackDeviceGetHighGain(this.pImpl); }
            set { NativeMethods.PlaybackDeviceSetHighGain(this.pImpl, value); }
        }

        public unsafe void ResetCutoffFilter()
        {
            NativeMethods.PlaybackDeviceResetCutoffFilter(this.pImpl);
        }

        /// <summary>
        /// An empty array pins to a null pointer with length 0, and a null array throws at
        /// bandFrequencies.Length. f is valid only inside the fixed block, so the native side
        /// cannot keep it after the call returns.
        /// </summary>
        public unsafe void InitEQ(float[] bandFrequencies)
        {
            fixed (float* f = bandFrequencies)
            {
                NativeMethods.PlaybackDeviceInitEQ(this.pImpl, f, bandFrequencies.Length);
            }
        }

        /// <summary>
        /// The band index taken by GetBandFrequency, GetPeakGain and SetPeakGain goes to the native
        /// side unchecked.
        /// </summary>
        public unsafe int GetBandCount()
        {
            return NativeMethods.PlaybackDeviceGetBandCount(this.pImpl);
        }

        public unsafe float GetBandFrequency(int index)
        {
            return NativeMethods.PlaybackDeviceGetBandFrequency(this.pImpl, index);
        }

        public unsafe float GetPeakGain(int index)
        {
            return NativeMethods.PlaybackDeviceGetPeakGain(this.pImpl, index);
        }

        /// <summary>
        /// The gain is in decibels, as with the cutoff filter gains.
        /// </summary>
        public unsafe void SetPeakGain(int index, float peakGainDB)
        {
            NativeMethods.PlaybackDeviceSetPeakGain(this.pImpl, index, peakGainDB);
        }

        public unsafe void ResetEQ()
        {
            NativeMethods.PlaybackDeviceResetEQ(this.pImpl);
        }
    }

}
