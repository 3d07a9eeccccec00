// Stand-in for the native SDK's audio processor and machine-audio statistics. It mixes the frames
// of its source to mono, applies its low- and high-pass filters, and every FramesToBuffer frames
// analyses the buffered samples in windows of FFTSize samples (the last one zero-padded): RMS
// energy and zero-crossing rate from the samples; spectral centroid, spectral flatness, 26 mel
// filter-bank energies (bins 0-3 reported) and MFCC 0-3 (DCT-II of their logarithms) from the
// Hann-windowed spectrum, which MathNet.Numerics computes.
using System;
using System.Collections.Generic;
using MathNet.Numerics.IntegralTransforms;
using NAudio.Dsp;
using XAudioSDK;
using LorlaviaCommon;
using MachineAudioLib;

internal sealed unsafe class AudioAnalyser
{
    internal const int FeatureCount = 12;
    private const int MelFilters = 26;
    private const double Epsilon = 1e-10;

    internal readonly uint FramesToBuffer;
    internal readonly uint FFTSize;
    internal readonly bool LowPassEnabled;
    internal readonly float LowPassFrequency;
    internal readonly bool HighPassEnabled;
    internal readonly float HighPassFrequency;
    internal readonly CMAParameters* Parameters;

    private readonly List<IntPtr> sinks = new List<IntPtr>();
    private readonly List<float> buffered = new List<float>();
    private FrameSource source;
    private BiQuadFilter lowPass, highPass;
    private int bufferedFrames, sampleRate, handle;
    private long firstTimestamp;

    internal AudioAnalyser(uint framesToBuffer, uint fftSize, bool lowPassEnabled, float lowPassFrequency, bool highPassEnabled, float highPassFrequency)
    {
        this.FramesToBuffer = Math.Max(1u, framesToBuffer);
        this.FFTSize = Math.Max(2u, fftSize);
        this.LowPassEnabled = lowPassEnabled;
        this.LowPassFrequency = lowPassFrequency;
        this.HighPassEnabled = highPassEnabled;
        this.HighPassFrequency = highPassFrequency;
        this.Parameters = (CMAParameters*)NativeMemory.Alloc(sizeof(CMAParameters));
        this.Parameters->enabled = 1;
    }

    internal void AddSink(AudioResultsEventSink* sink)
    {
        lock (this.sinks)
        {
            this.sinks.Add((IntPtr)sink);
        }
    }

    internal void RemoveSink(AudioResultsEventSink* sink)
    {
        lock (this.sinks)
        {
            this.sinks.Remove((IntPtr)sink);
        }
    }

    internal void SetSource(FrameSource newSource)
    {
        if (this.source != null)
        {
            this.source.FrameReady -= this.OnFrame;
        }
        this.source = newSource;
        if (newSource != null)
        {
            newSource.FrameReady += this.OnFrame;
        }
    }

    internal void Destroy()
    {
        this.SetSource(null);
        NativeMemory.Free(this.Parameters);
    }

    private void OnFrame(IntPtr framePtr)
    {
        XAudioFrame* frame = (XAudioFrame*)framePtr;
        if (this.lowPass == null || this.sampleRate != frame->sampleRate)
        {
            this.sampleRate = frame->sampleRate;
            this.lowPass = BiQuadFilter.LowPassFilter(this.sampleRate, this.LowPassFrequency, 1f);
            this.highPass = BiQuadFilter.HighPassFilter(this.sampleRate, this.HighPassFrequency, 1f);
        }
        if (this.bufferedFrames == 0)
        {
            this.firstTimestamp = frame->timestamp;
        }
        int channels = frame->channels;
        for (int i = 0; i < frame->sampleCount; i++)
        {
            float s = 0f;
            for (int c = 0; c < channels; c++)
            {
                s += frame->samples[i * channels + c];
            }
            s /= channels;
            if (this.LowPassEnabled)
            {
                s = this.lowPass.Transform(s);
            }
            if (this.HighPassEnabled)
            {
                s = this.highPass.Transform(s);
            }
            this.buffered.Add(s);
        }
        if (++this.bufferedFrames >= this.FramesToBuffer)
        {
            this.Report(this.buffered.ToArray());
            this.buffered.Clear();
            this.bufferedFrames = 0;
        }
    }

    private void Report(float[] samples)
    {
        bool enabled = this.Parameters->enabled != 0;
        int n = (int)this.FFTSize;
        int windows = enabled ? (samples.Length + n - 1) / n : 0;
        float[][] series = new float[FeatureCount][];
        for (int f = 0; f < FeatureCount; f++)
        {
            series[f] = new float[windows];
        }
        for (int w = 0; w < windows; w++)
        {
            int length = Math.Min(n, samples.Length - w * n);
            float[] features = this.Analyse(samples, w * n, length);
            for (int f = 0; f < FeatureCount; f++)
            {
                series[f][w] = features[f];
            }
        }
        AudioResultsReadyEventArgs args;
        args.timestamp = this.firstTimestamp;
        args.frame = NativeMemory.NewFrame(samples, 1, this.sampleRate, this.firstTimestamp);
        args.results = NewResults(series, ++this.handle,
            enabled ? MAProcessStatus.ProcessOk : MAProcessStatus.Disabled,
            windows > 0 ? MAResultStatus.Valid : MAResultStatus.NotValid);
        IntPtr[] current;
        lock (this.sinks)
        {
            current = this.sinks.ToArray();
        }
        foreach (IntPtr sink in current)
        {
            ((delegate* unmanaged[Cdecl]<AudioResultsReadyEventArgs*, void>)((AudioResultsEventSink*)sink)->resultsReady)(&args);
        }
        DestroyArgs(&args);
    }

    /// <summary>The twelve features of one window, in the order of CAudioStatsResults.</summary>
    private float[] Analyse(float[] samples, int start, int length)
    {
        int n = (int)this.FFTSize;
        double energy = 0;
        int crossings = 0;
        double[] re = new double[n];
        double[] im = new double[n];
        for (int i = 0; i < length; i++)
        {
            float s = samples[start + i];
            energy += s * s;
            if (i > 0 && (s < 0) != (samples[start + i - 1] < 0))
            {
                crossings++;
            }
            re[i] = s * 0.5 * (1 - Math.Cos(2 * Math.PI * i / (n - 1)));
        }
        Fourier.Forward(re, im, FourierOptions.Matlab);

        int bins = n / 2 + 1;
        double binWidth = (double)this.sampleRate / n;
        double magnitudeSum = 0, weightedSum = 0, powerSum = 0, logPowerSum = 0;
        double[] power = new double[bins];
        for (int k = 0; k < bins; k++)
        {
            power[k] = re[k] * re[k] + im[k] * im[k];
            double magnitude = Math.Sqrt(power[k]);
            magnitudeSum += magnitude;
            weightedSum += k * binWidth * magnitude;
            powerSum += power[k];
            logPowerSum += Math.Log(power[k] + Epsilon);
        }

        double[] mel = this.MelEnergies(power, binWidth);
        float[] features = new float[FeatureCount];
        for (int c = 0; c < 4; c++)
        {
            double sum = 0;
            for (int m = 0; m < MelFilters; m++)
            {
                sum += Math.Log(mel[m] + Epsilon) * Math.Cos(Math.PI * c * (m + 0.5) / MelFilters);
            }
            features[c] = (float)sum;
            features[8 + c] = (float)mel[c];
        }
        features[4] = magnitudeSum > 0 ? (float)(weightedSum / magnitudeSum) : 0f;
        features[5] = (float)(Math.Exp(logPowerSum / bins) / (powerSum / bins + Epsilon));
        features[6] = (float)Math.Sqrt(energy / length);
        features[7] = length > 1 ? (float)crossings / (length - 1) : 0f;
        return features;
    }

    /// <summary>Triangular filters spaced evenly on the mel scale from 0 Hz to half the rate.</summary>
    private double[] MelEnergies(double[] power, double binWidth)
    {
        double top = 2595 * Math.Log10(1 + this.sampleRate / 2.0 / 700);
        double[] edges = new double[MelFilters + 2];
        for (int i = 0; i < edges.Length; i++)
        {
            edges[i] = 700 * (Math.Pow(10, top * i / (MelFilters + 1) / 2595) - 1);
        }
        double[] energies = new double[MelFilters];
        for (int m = 0; m < MelFilters; m++)
        {
            for (int k = 0; k < power.Length; k++)
            {
                double f = k * binWidth;
                double weight = f <= edges[m + 1]
                    ? (f - edges[m]) / (edges[m + 1] - edges[m])
                    : (edges[m + 2] - f) / (edges[m + 2] - edges[m + 1]);
                if (weight > 0)
                {
                    energies[m] += weight * power[k];
                }
            }
        }
        return energies;
    }

    private static CAudioStatsResults* NewResults(float[][] series, int handle, MAProcessStatus processStatus, MAResultStatus resultStatus)
    {
        CAudioStatsResults* r = (CAudioStatsResults*)NativeMemory.Alloc(sizeof(CAudioStatsResults));
        r->header.processStatus = processStatus;
        r->header.resultStatus = resultStatus;
        r->header.handle = handle;
        r->header.type = MAType.None;
        for (int f = 0; f < FeatureCount; f++)
        {
            std.NativeFloatArray* a = Series(r, f);
            int count = series[f].Length;
            a->first = (float*)NativeMemory.Alloc(count * sizeof(float));
            a->last = a->end = a->first + count;
            double sum = 0;
            for (int i = 0; i < count; i++)
            {
                a->first[i] = series[f][i];
                sum += series[f][i];
            }
            r->averages[f] = count > 0 ? (float)(sum / count) : 0f;
        }
        return r;
    }

    internal static std.NativeFloatArray* Series(CAudioStatsResults* r, int feature)
    {
        return (std.NativeFloatArray*)r->series + feature;
    }

    internal static CAudioStatsResults* CopyResults(CAudioStatsResults* r)
    {
        float[][] series = new float[FeatureCount][];
        for (int f = 0; f < FeatureCount; f++)
        {
            std.NativeFloatArray* a = Series(r, f);
            series[f] = new float[a->last - a->first];
            System.Runtime.InteropServices.Marshal.Copy((IntPtr)a->first, series[f], 0, series[f].Length);
        }
        CAudioStatsResults* copy = NewResults(series, r->header.handle, r->header.processStatus, r->header.resultStatus);
        copy->header.type = r->header.type;
        return copy;
    }

    internal static void DestroyArgs(AudioResultsReadyEventArgs* args)
    {
        NativeMemory.DestroyFrame(args->frame);
        NativeMemory.Free(args->frame);
        for (int f = 0; f < FeatureCount; f++)
        {
            NativeMemory.Free(Series(args->results, f)->first);
        }
        NativeMemory.Free(args->results);
        args->frame = null;
        args->results = null;
    }
}
