namespace ZalbeRia
{
    /// <summary>
    /// Provides access to the native source of audio frames.
    /// </summary>
    public interface IAudioFrameSource
    {
        /// <summary>
        /// Returns a raw native pointer, so the caller must use it in an unsafe context and must
        /// not keep it beyond the lifetime of the source.
        /// </summary>
        unsafe XAudioSDK.IAudioFrameEventSource* GetNativeFrameSource();

        /// <summary>
        /// The encoding of the frames the native source delivers.
        /// </summary>
        AudioFormat GetNativeAudioFormat();
    }

    /// <summary>
    /// Encodings of the frames an audio source delivers.
    /// </summary>
    public enum AudioFormat
    {
        UncompressedPCM = 0,
    }

    /// <summary>
    /// Controls the low and high cutoff filter.
    /// </summary>
    public interface ICutoffFilterControl
    {
        /// <summary>
        /// Sets both cutoff edges at once; the four properties below adjust them one at a time
        /// afterwards.
        /// </summary>
        void InitCutoffFilter(float lowFreq, float lowGain, float highFreq, float highGain);

        float LowFrequency
        {
            get;
            set;
        }

        float LowGain
        {
            get;
            set;
        }

        float HighFrequency
        {
            get;
            set;
        }

        float HighGain
        {
            get;
            set;
        }

        void ResetCutoffFilter();
    }

    /// <summary>
    /// Controls the bands of the equalizer.
    /// </summary>
    public interface IEqualizerControl
    {
        /// <summary>
        /// Each array entry defines one band, so the array length sets the band count that
        /// GetBandCount reports.
        /// </summary>
        void InitEQ(float[] bandFrequencies);

        int GetBandCount();

        float GetBandFrequency(int index);

        float GetPeakGain(int index);

        /// <summary>
        /// The gain is in decibels; index selects a band from the frequencies passed to InitEQ.
        /// </summary>
        void SetPeakGain(int index, float peakGainDB);

        void ResetEQ();
    }

    /// <summary>
    /// Starts and stops audio streaming.
    /// </summary>
    public interface IPlaybackControl
    {
        bool IsStreaming
        {
            get;
        }

        /// <summary>
        /// Returns a success flag instead of throwing, so callers must check the result.
        /// </summary>
        bool Start();

        bool Stop();
    }

    /// <summary>
    /// Controls muting and volume.
    /// </summary>
    public interface IVolumeControl
    {
        bool Muted
        {
            get;
            set;
        }

        float Volume
        {
            get;
            set;
        }
    }
}
