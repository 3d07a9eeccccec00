// Stand-in for the audio devices of the native SDK. A microphone is a WAV file read at its own
// pace: the Gen1 weld microphone reads the file that ZALBERIA_MIC_WAV names, connecting when it
// opens it and disconnecting when it closes it; the virtual microphone reads the recorded file it
// is given. The playback output writes what it plays, after volume, cutoff filter and equalizer,
// to the 32-bit float WAV file that ZALBERIA_PLAYBACK_WAV names.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using NAudio.Dmo;
using NAudio.Dsp;
using NAudio.Wave;
using XAudioSDK;
using LorlaviaCommon;

internal class AudioDevice
{
    internal volatile bool Muted;
    internal volatile float Volume = 1f;

    internal float Gain
    {
        get { return this.Muted ? 0f : this.Volume; }
    }
}

/// <summary>Delivers frames of FrameLength samples per channel to its sinks, in real time.</summary>
internal abstract unsafe class FrameSource : AudioDevice
{
    internal const int FrameLength = 1024;

    private readonly List<IntPtr> sinks = new List<IntPtr>();
    private Thread thread;
    private volatile bool streaming;
    protected WaveFileReader reader;
    protected ISampleProvider samples;
    internal long FrameIndex;

    /// <summary>The stand-in's own subscribers (processors), called after the native sinks.</summary>
    internal event Action<IntPtr> FrameReady;

    internal bool IsStreaming
    {
        get { return this.streaming; }
    }

    internal void AddSink(AudioFrameEventSink* sink)
    {
        lock (this.sinks)
        {
            this.sinks.Add((IntPtr)sink);
        }
    }

    /// <summary>Opens what the source reads from; false when there is nothing to stream.</summary>
    protected abstract bool Prepare();

    /// <summary>Opens the WAV file and its samples; throws for a file or an encoding that cannot be read.</summary>
    protected void OpenReader(string path)
    {
        this.reader = new WaveFileReader(path);
        WaveFormat format = this.reader.WaveFormat;
        if (format.Encoding == WaveFormatEncoding.Extensible)
        {
            // Extensible PCM and float are read as their plain format, named by the sub-format GUID
            // that follows the extension's valid bits and channel mask.
            Guid subFormat = new Guid(((WaveFormatExtraData)format).ExtraData.Skip(6).Take(16).ToArray());
            WaveFormatEncoding encoding = subFormat == AudioMediaSubtypes.MEDIASUBTYPE_PCM ? WaveFormatEncoding.Pcm : subFormat == AudioMediaSubtypes.MEDIASUBTYPE_IEEE_FLOAT ? WaveFormatEncoding.IeeeFloat : format.Encoding;
            format = WaveFormat.CreateCustomFormat(encoding, format.SampleRate, format.Channels, format.AverageBytesPerSecond, format.BlockAlign, format.BitsPerSample);
        }
        this.samples = new RawSourceWaveStream(this.reader, format).ToSampleProvider();
    }

    /// <summary>Runs on the streaming thread when streaming ends, before IsStreaming turns false.</summary>
    protected virtual void Finish()
    {
    }

    internal bool Start()
    {
        if (this.streaming || !this.Prepare())
        {
            return false;
        }
        this.streaming = true;
        this.thread = new Thread(this.Run) { IsBackground = true, Name = "audio source" };
        this.thread.Start();
        return true;
    }

    internal bool Stop()
    {
        if (!this.streaming)
        {
            return false;
        }
        this.streaming = false;
        if (Thread.CurrentThread != this.thread)
        {
            this.thread.Join();
        }
        return true;
    }

    private void Run()
    {
        ISampleProvider samples = this.samples;
        int channels = this.reader.WaveFormat.Channels;
        int sampleRate = this.reader.WaveFormat.SampleRate;
        float[] buffer = new float[FrameLength * channels];
        Stopwatch clock = Stopwatch.StartNew();
        long delivered = 0;
        int count;
        while (this.streaming && (count = samples.Read(buffer, 0, buffer.Length)) > 0)
        {
            this.Deliver(buffer, count, channels, sampleRate);
            delivered += count / channels;
            int wait = (int)(delivered * 1000 / sampleRate - clock.ElapsedMilliseconds);
            if (wait > 0 && this.streaming)
            {
                Thread.Sleep(wait);
            }
        }
        this.Finish();
        this.streaming = false;
    }

    private void Deliver(float[] buffer, int count, int channels, int sampleRate)
    {
        float gain = this.Gain;
        float[] data = new float[count];
        for (int i = 0; i < count; i++)
        {
            data[i] = buffer[i] * gain;
        }
        AudioFrameReadyEventArgs args;
        args.frameIndex = this.FrameIndex;
        args.frame = NativeMemory.NewFrame(data, channels, sampleRate, DateTime.UtcNow.Ticks);
        IntPtr[] current;
        lock (this.sinks)
        {
            current = this.sinks.ToArray();
        }
        foreach (IntPtr sink in current)
        {
            ((delegate* unmanaged[Cdecl]<AudioFrameReadyEventArgs*, void>)((AudioFrameEventSink*)sink)->frameReady)(&args);
        }
        this.FrameReady?.Invoke((IntPtr)args.frame);
        NativeMemory.DestroyFrame(args.frame);
        NativeMemory.Free(args.frame);
        this.FrameIndex++;
    }

    internal virtual void Destroy()
    {
        this.Stop();
        if (this.reader != null)
        {
            this.reader.Dispose();
            this.reader = null;
        }
    }
}

internal sealed unsafe class WeldMicrophone : FrameSource
{
    internal const string FileVariable = "ZALBERIA_MIC_WAV";

    private AudioDeviceEventSink* deviceSink;

    internal void SetDeviceSink(AudioDeviceEventSink* sink)
    {
        this.deviceSink = sink;
    }

    protected override bool Prepare()
    {
        try
        {
            this.OpenReader(Environment.GetEnvironmentVariable(FileVariable));
        }
        catch (Exception)
        {
            this.Destroy();
            return false;
        }
        this.FrameIndex = 0;
        if (this.deviceSink != null)
        {
            ((delegate* unmanaged[Cdecl]<void>)this.deviceSink->connected)();
        }
        return true;
    }

    protected override void Finish()
    {
        this.reader.Dispose();
        this.reader = null;
        if (this.deviceSink != null)
        {
            ((delegate* unmanaged[Cdecl]<void>)this.deviceSink->disconnected)();
        }
    }
}

internal sealed class RecordedMicrophone : FrameSource
{
    internal long FrameCount;

    internal bool IsFileOpen
    {
        get { return this.reader != null; }
    }

    internal bool Open(string path)
    {
        this.Close();
        try
        {
            this.OpenReader(path);
        }
        catch (Exception)
        {
            this.Destroy();
            return false;
        }
        long sampleFrames = this.reader.Length / this.reader.WaveFormat.BlockAlign;
        this.FrameCount = (sampleFrames + FrameLength - 1) / FrameLength;
        this.FrameIndex = 0;
        return true;
    }

    internal bool Close()
    {
        bool wasOpen = this.IsFileOpen;
        this.Destroy();
        this.FrameCount = 0;
        this.FrameIndex = 0;
        return wasOpen;
    }

    protected override bool Prepare()
    {
        return this.IsFileOpen && this.FrameIndex < this.FrameCount;
    }
}

internal sealed unsafe class PlaybackOutput : AudioDevice
{
    internal const string FileVariable = "ZALBERIA_PLAYBACK_WAV";

    private string path;
    private WaveFileWriter writer;
    private readonly object settings = new object();
    private List<BiQuadFilter>[] filters;
    private bool cutoff;
    private float lowFrequency, lowGain, highFrequency, highGain;
    private float[] bandFrequencies = new float[0];
    private float[] peakGains = new float[0];

    internal bool Connect(uint outputIndex)
    {
        string file = Environment.GetEnvironmentVariable(FileVariable);
        this.path = outputIndex == 0 && !string.IsNullOrEmpty(file) ? file : null;
        return this.path != null;
    }

    // Settings change under the settings lock, which Play holds while it takes the filter chain
    // (building it anew after a change): each frame is filtered with one whole set of settings, and
    // a change made during playback applies from the next frame.
    internal void InitCutoff(float lowFreq, float lowGainDB, float highFreq, float highGainDB)
    {
        lock (this.settings)
        {
            this.lowFrequency = lowFreq;
            this.lowGain = lowGainDB;
            this.highFrequency = highFreq;
            this.highGain = highGainDB;
            this.cutoff = true;
            this.filters = null;
        }
    }

    internal void ResetCutoff()
    {
        lock (this.settings)
        {
            this.cutoff = false;
            this.filters = null;
        }
    }

    internal float LowFrequency { get { return this.lowFrequency; } set { lock (this.settings) { this.lowFrequency = value; this.filters = null; } } }

    internal float LowGain { get { return this.lowGain; } set { lock (this.settings) { this.lowGain = value; this.filters = null; } } }

    internal float HighFrequency { get { return this.highFrequency; } set { lock (this.settings) { this.highFrequency = value; this.filters = null; } } }

    internal float HighGain { get { return this.highGain; } set { lock (this.settings) { this.highGain = value; this.filters = null; } } }

    internal void InitEQ(float[] frequencies)
    {
        lock (this.settings)
        {
            this.bandFrequencies = frequencies;
            this.peakGains = new float[frequencies.Length];
            this.filters = null;
        }
    }

    internal int BandCount
    {
        get { return this.bandFrequencies.Length; }
    }

    internal float GetBandFrequency(int index)
    {
        return this.bandFrequencies[index];
    }

    internal float GetPeakGain(int index)
    {
        return this.peakGains[index];
    }

    internal void SetPeakGain(int index, float peakGainDB)
    {
        lock (this.settings)
        {
            this.peakGains[index] = peakGainDB;
            this.filters = null;
        }
    }

    internal void ResetEQ()
    {
        lock (this.settings)
        {
            this.peakGains = new float[this.bandFrequencies.Length];
            this.filters = null;
        }
    }

    private List<BiQuadFilter> MakeFilters(int sampleRate)
    {
        List<BiQuadFilter> chain = new List<BiQuadFilter>();
        if (this.cutoff)
        {
            chain.Add(BiQuadFilter.LowShelf(sampleRate, this.lowFrequency, 1f, this.lowGain));
            chain.Add(BiQuadFilter.HighShelf(sampleRate, this.highFrequency, 1f, this.highGain));
        }
        for (int i = 0; i < this.bandFrequencies.Length; i++)
        {
            chain.Add(BiQuadFilter.PeakingEQ(sampleRate, this.bandFrequencies[i], 1f, this.peakGains[i]));
        }
        return chain;
    }

    /// <summary>Nothing is written before Connect, or for a missing frame.</summary>
    internal void Play(XAudioFrame* frame)
    {
        if (this.path == null || frame == null)
        {
            return;
        }
        int channels = frame->channels;
        if (this.writer == null)
        {
            this.writer = new WaveFileWriter(this.path, WaveFormat.CreateIeeeFloatWaveFormat(frame->sampleRate, channels));
        }
        List<BiQuadFilter>[] filters;
        lock (this.settings)
        {
            if (this.filters == null)
            {
                this.filters = new List<BiQuadFilter>[channels];
                for (int c = 0; c < channels; c++)
                {
                    this.filters[c] = this.MakeFilters(frame->sampleRate);
                }
            }
            filters = this.filters;
        }
        float[] samples = NativeMemory.Samples(frame);
        float gain = this.Gain;
        for (int i = 0; i < samples.Length; i++)
        {
            float s = samples[i] * gain;
            foreach (BiQuadFilter filter in filters[i % channels])
            {
                s = filter.Transform(s);
            }
            samples[i] = s;
        }
        this.writer.WriteSamples(samples, 0, samples.Length);
        this.writer.Flush();
    }

    internal void Destroy()
    {
        if (this.writer != null)
        {
            this.writer.Dispose();
            this.writer = null;
        }
    }
}
