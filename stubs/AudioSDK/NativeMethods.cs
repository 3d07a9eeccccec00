// Stand-in for the native audio SDK's entry points that the ZalbeRia classes call. Each forwards
// to the stand-in's devices (Devices.cs), analyser (AudioAnalysis.cs) or heap (NativeMemory.cs).
using System;
using System.Runtime.InteropServices;
using XAudioSDK;
using LorlaviaCommon;
using MachineAudioLib;

internal static unsafe class NativeMethods
{
    // C++ runtime
    internal static void Delete(void* p, ulong size) { NativeMemory.Free(p); }
    internal static void DeleteArray(void* p) { NativeMemory.Free(p); }

    /// <summary>An exception_ptr slot holds a handle to the exception; each slot owns its own handle.</summary>
    internal static void __ExceptionPtrCopy(void* target, void* source)
    {
        __ExceptionPtrDestroy(target);
        IntPtr h = *(IntPtr*)source;
        *(IntPtr*)target = h == IntPtr.Zero ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(GCHandle.FromIntPtr(h).Target));
    }

    internal static void __ExceptionPtrDestroy(void* p)
    {
        if (*(IntPtr*)p != IntPtr.Zero)
        {
            NativeMemory.ReleaseState(p);
        }
    }

    /// <summary>The stand-in's opaque blocks and JSON values own no storage of their own.</summary>
    internal static void DestroyNativeBlock(std.NativeBlockBase* p) { }
    /// <summary>
    /// Copies the struct's bytes as they are, unlike nlohmann::json assignment, which deep-copies
    /// the source value and destroys the value the target held before.
    /// </summary>
    internal static void AssignJsonContainer(nlohmann.NativeJsonContainer* target, nlohmann.NativeJsonContainer* source) { *target = *source; }

    // Devices: volume and mute of any device block
    internal static bool GetDeviceMuted(void* device) { return NativeMemory.State<AudioDevice>(device).Muted; }
    internal static void SetDeviceMuted(void* device, bool muted) { NativeMemory.State<AudioDevice>(device).Muted = muted; }
    internal static float GetDeviceVolume(void* device) { return NativeMemory.State<AudioDevice>(device).Volume; }
    internal static void SetDeviceVolume(void* device, float volume) { NativeMemory.State<AudioDevice>(device).Volume = volume; }

    // Frame sources
    internal static void AddFrameSink(IAudioFrameEventSource* source, AudioFrameEventSink* sink) { NativeMemory.State<FrameSource>(source).AddSink(sink); }
    internal static bool AudioSourceStart(IAudioFrameEventSource* source) { return NativeMemory.State<FrameSource>(source).Start(); }
    internal static bool AudioSourceStop(IAudioFrameEventSource* source) { return NativeMemory.State<FrameSource>(source).Stop(); }
    internal static bool AudioSourceIsStreaming(IAudioFrameEventSource* source) { return NativeMemory.State<FrameSource>(source).IsStreaming; }

    internal static VirtualMicrophone* CreateVirtualMicrophone() { return NativeMemory.New<VirtualMicrophone>(new RecordedMicrophone()); }
    internal static bool VirtualMicrophoneOpen(VirtualMicrophone* p, char* fileName) { return Recorded(p).Open(new string(fileName)); }
    internal static bool VirtualMicrophoneIsFileOpen(VirtualMicrophone* p) { return Recorded(p).IsFileOpen; }
    internal static bool VirtualMicrophoneClose(VirtualMicrophone* p) { return Recorded(p).Close(); }
    internal static ulong VirtualMicrophoneGetCurrentFrameIndex(VirtualMicrophone* p) { return (ulong)Recorded(p).FrameIndex; }
    internal static ulong VirtualMicrophoneGetFrameCount(VirtualMicrophone* p) { return (ulong)Recorded(p).FrameCount; }
    private static RecordedMicrophone Recorded(VirtualMicrophone* p) { return NativeMemory.State<RecordedMicrophone>(p); }

    internal static void DestroyVirtualMicrophone(VirtualMicrophone* p)
    {
        Recorded(p).Destroy();
        NativeMemory.ReleaseState(p);
    }

    internal static Gen1WeldMIC* CreateGen1WeldMIC() { return NativeMemory.New<Gen1WeldMIC>(new WeldMicrophone()); }
    internal static void AddDeviceSink(Gen1WeldMIC* p, AudioDeviceEventSink* sink) { NativeMemory.State<WeldMicrophone>(p).SetDeviceSink(sink); }

    internal static void DestroyGen1WeldMIC(Gen1WeldMIC* p)
    {
        NativeMemory.State<WeldMicrophone>(p).Destroy();
        NativeMemory.ReleaseState(p);
    }

    // Playback output
    internal static PlaybackDevice* CreatePlaybackDevice() { return NativeMemory.New<PlaybackDevice>(new PlaybackOutput()); }
    private static PlaybackOutput Output(PlaybackDevice* p) { return NativeMemory.State<PlaybackOutput>(p); }

    internal static void DestroyPlaybackDevice(PlaybackDevice* p)
    {
        Output(p).Destroy();
        NativeMemory.ReleaseState(p);
    }

    internal static bool ConnectPlaybackDevice(PlaybackDevice* p, uint outputIndex) { return Output(p).Connect(outputIndex); }
    internal static void PlaybackDevicePlayFrame(PlaybackDevice* p, XAudioFrame* frame) { Output(p).Play(frame); }
    internal static void PlaybackDeviceInitCutoffFilter(PlaybackDevice* p, float lowFreq, float lowGain, float highFreq, float highGain) { Output(p).InitCutoff(lowFreq, lowGain, highFreq, highGain); }
    internal static float PlaybackDeviceGetLowFrequency(PlaybackDevice* p) { return Output(p).LowFrequency; }
    internal static void PlaybackDeviceSetLowFrequency(PlaybackDevice* p, float value) { Output(p).LowFrequency = value; }
    internal static float PlaybackDeviceGetLowGain(PlaybackDevice* p) { return Output(p).LowGain; }
    internal static void PlaybackDeviceSetLowGain(PlaybackDevice* p, float value) { Output(p).LowGain = value; }
    internal static float PlaybackDeviceGetHighFrequency(PlaybackDevice* p) { return Output(p).HighFrequency; }
    internal static void PlaybackDeviceSetHighFrequency(PlaybackDevice* p, float value) { Output(p).HighFrequency = value; }
    internal static float PlaybackDeviceGetHighGain(PlaybackDevice* p) { return Output(p).HighGain; }
    internal static void PlaybackDeviceSetHighGain(PlaybackDevice* p, float value) { Output(p).HighGain = value; }
    internal static void PlaybackDeviceResetCutoffFilter(PlaybackDevice* p) { Output(p).ResetCutoff(); }

    internal static void PlaybackDeviceInitEQ(PlaybackDevice* p, float* bandFrequencies, int count)
    {
        float[] frequencies = new float[count];
        Marshal.Copy((IntPtr)bandFrequencies, frequencies, 0, count);
        Output(p).InitEQ(frequencies);
    }

    internal static int PlaybackDeviceGetBandCount(PlaybackDevice* p) { return Output(p).BandCount; }
    internal static float PlaybackDeviceGetBandFrequency(PlaybackDevice* p, int index) { return Output(p).GetBandFrequency(index); }
    internal static float PlaybackDeviceGetPeakGain(PlaybackDevice* p, int index) { return Output(p).GetPeakGain(index); }
    internal static void PlaybackDeviceSetPeakGain(PlaybackDevice* p, int index, float peakGainDB) { Output(p).SetPeakGain(index, peakGainDB); }
    internal static void PlaybackDeviceResetEQ(PlaybackDevice* p) { Output(p).ResetEQ(); }

    // Frames and frame events
    internal static XAudioFrame* CopyAudioFrame(XAudioFrame* frame)
    {
        float[] samples = NativeMemory.Samples(frame);
        return NativeMemory.NewFrame(samples, frame->channels, frame->sampleRate, frame->timestamp);
    }

    internal static void DestroyAudioFrame(XAudioFrame* frame) { NativeMemory.DestroyFrame(frame); }
    internal static long GetAudioFrameTimestamp(XAudioFrame* frame) { return frame->timestamp; }
    internal static int GetAudioFrameChannels(XAudioFrame* frame) { return frame->channels; }
    internal static int GetAudioFrameSampleCount(XAudioFrame* frame) { return frame->sampleCount; }
    internal static float* GetAudioFrameSamples(XAudioFrame* frame) { return frame->samples; }
    internal static long GetFrameReadyIndex(AudioFrameReadyEventArgs* args) { return args->frameIndex; }
    internal static XAudioFrame* GetFrameReadyFrame(AudioFrameReadyEventArgs* args) { return args->frame; }

    // Results events
    internal static AudioResultsReadyEventArgs* CopyResultsReadyEventArgs(AudioResultsReadyEventArgs* args)
    {
        AudioResultsReadyEventArgs* copy = (AudioResultsReadyEventArgs*)NativeMemory.Alloc(sizeof(AudioResultsReadyEventArgs));
        copy->timestamp = args->timestamp;
        copy->frame = CopyAudioFrame(args->frame);
        copy->results = AudioAnalyser.CopyResults(args->results);
        return copy;
    }

    internal static void DestroyResultsReadyEventArgs(AudioResultsReadyEventArgs* args) { AudioAnalyser.DestroyArgs(args); }
    internal static long GetResultsReadyTimestamp(AudioResultsReadyEventArgs* args) { return args->timestamp; }
    internal static XAudioFrame* GetResultsReadyFrame(AudioResultsReadyEventArgs* args) { return args->frame; }
    internal static CMAResults* GetResultsReadyStats(AudioResultsReadyEventArgs* args) { return (CMAResults*)args->results; }

    // Audio processor
    internal static AudioProcessor* CreateAudioProcessor(uint framesToBuffer, uint fftSize, bool lowPassEnabled, float lowPassFrequency, bool highPassEnabled, float highPassFrequency)
    {
        return NativeMemory.New<AudioProcessor>(new AudioAnalyser(framesToBuffer, fftSize, lowPassEnabled, lowPassFrequency, highPassEnabled, highPassFrequency));
    }

    private static AudioAnalyser Analyser(AudioProcessor* p) { return NativeMemory.State<AudioAnalyser>(p); }

    internal static void DestroyAudioProcessor(AudioProcessor* p)
    {
        Analyser(p).Destroy();
        NativeMemory.ReleaseState(p);
    }

    internal static void AddResultsSink(AudioProcessor* p, AudioResultsEventSink* sink) { Analyser(p).AddSink(sink); }

    /// <summary>A null processor has no sinks to remove.</summary>
    internal static void RemoveResultsSink(AudioProcessor* p, AudioResultsEventSink* sink)
    {
        if (p != null)
        {
            Analyser(p).RemoveSink(sink);
        }
    }

    internal static void SetAudioProcessorSource(AudioProcessor* p, IAudioFrameEventSource* source) { Analyser(p).SetSource(source != null ? NativeMemory.State<FrameSource>(source) : null); }
    internal static CMAParameters* GetAudioProcessorParameters(AudioProcessor* p) { return Analyser(p).Parameters; }
    internal static uint GetFramesToBuffer(AudioProcessor* p) { return Analyser(p).FramesToBuffer; }
    internal static bool GetLowPassFilterEnabled(AudioProcessor* p) { return Analyser(p).LowPassEnabled; }
    internal static float GetLowPassFilterFrequency(AudioProcessor* p) { return Analyser(p).LowPassFrequency; }
    internal static bool GetHighPassFilterEnabled(AudioProcessor* p) { return Analyser(p).HighPassEnabled; }
    internal static float GetHighPassFilterFrequency(AudioProcessor* p) { return Analyser(p).HighPassFrequency; }
    internal static uint GetFFTSize(AudioProcessor* p) { return Analyser(p).FFTSize; }

    // Machine-audio parameters and results
    internal static bool GetParametersEnabled(CMAParameters* p) { return p->enabled != 0; }
    internal static void SetParametersEnabled(CMAParameters* p, bool enabled) { p->enabled = enabled ? (byte)1 : (byte)0; }
    internal static MAProcessStatus GetResultsProcessStatus(CMAResults* p) { return p->processStatus; }
    internal static void SetResultsProcessStatus(CMAResults* p, MAProcessStatus status) { p->processStatus = status; }
    internal static int GetResultsHandle(CMAResults* p) { return p->handle; }
    internal static MAType GetResultsType(CMAResults* p) { return p->type; }
    internal static MAResultStatus GetResultsStatus(CMAResults* p) { return p->resultStatus; }
    internal static void SetResultsStatus(CMAResults* p, MAResultStatus status) { p->resultStatus = status; }

    internal static std.NativeFloatArray* GetMFCC0(CAudioStatsResults* p) { return AudioAnalyser.Series(p, 0); }
    internal static std.NativeFloatArray* GetMFCC1(CAudioStatsResults* p) { return AudioAnalyser.Series(p, 1); }
    internal static std.NativeFloatArray* GetMFCC2(CAudioStatsResults* p) { return AudioAnalyser.Series(p, 2); }
    internal static std.NativeFloatArray* GetMFCC3(CAudioStatsResults* p) { return AudioAnalyser.Series(p, 3); }
    internal static std.NativeFloatArray* GetSpectralCentroid(CAudioStatsResults* p) { return AudioAnalyser.Series(p, 4); }
    internal static std.NativeFloatArray* GetSpectralFlatness(CAudioStatsResults* p) { return AudioAnalyser.Series(p, 5); }
    internal static std.NativeFloatArray* GetRootMeanSquareEnergy(CAudioStatsResults* p) { return AudioAnalyser.Series(p, 6); }
    internal static std.NativeFloatArray* GetZeroCrossingRate(CAudioStatsResults* p) { return AudioAnalyser.Series(p, 7); }
    internal static std.NativeFloatArray* GetMelBin0(CAudioStatsResults* p) { return AudioAnalyser.Series(p, 8); }
    internal static std.NativeFloatArray* GetMelBin1(CAudioStatsResults* p) { return AudioAnalyser.Series(p, 9); }
    internal static std.NativeFloatArray* GetMelBin2(CAudioStatsResults* p) { return AudioAnalyser.Series(p, 10); }
    internal static std.NativeFloatArray* GetMelBin3(CAudioStatsResults* p) { return AudioAnalyser.Series(p, 11); }
    internal static float* GetAvgMFCC0(CAudioStatsResults* p) { return p->averages + 0; }
    internal static float* GetAvgMFCC1(CAudioStatsResults* p) { return p->averages + 1; }
    internal static float* GetAvgMFCC2(CAudioStatsResults* p) { return p->averages + 2; }
    internal static float* GetAvgMFCC3(CAudioStatsResults* p) { return p->averages + 3; }
    internal static float* GetAvgSpectralCentroid(CAudioStatsResults* p) { return p->averages + 4; }
    internal static float* GetAvgSpectralFlatness(CAudioStatsResults* p) { return p->averages + 5; }
    internal static float* GetAvgRootMeanSquareEnergy(CAudioStatsResults* p) { return p->averages + 6; }
    internal static float* GetAvgZeroCrossingRate(CAudioStatsResults* p) { return p->averages + 7; }
    internal static float* GetAvgMelBin0(CAudioStatsResults* p) { return p->averages + 8; }
    internal static float* GetAvgMelBin1(CAudioStatsResults* p) { return p->averages + 9; }
    internal static float* GetAvgMelBin2(CAudioStatsResults* p) { return p->averages + 10; }
    internal static float* GetAvgMelBin3(CAudioStatsResults* p) { return p->averages + 11; }
}
