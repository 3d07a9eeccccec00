// Stand-in for the native audio SDK's entry points (temporary declarations; bodies follow).
using XAudioSDK;
using LorlaviaCommon;
using MachineAudioLib;

internal static unsafe class NativeMethods
{
    internal static extern void Delete(void* p, ulong size);
    internal static extern void DeleteArray(void* p);
    internal static extern void __ExceptionPtrCopy(void* target, void* source);
    internal static extern void __ExceptionPtrDestroy(void* p);
    internal static extern void DestroyNativeBlock(std.NativeBlockBase* p);
    internal static extern void AssignJsonContainer(nlohmann.NativeJsonContainer* target, nlohmann.NativeJsonContainer* source);

    internal static extern bool GetDeviceMuted(void* device);
    internal static extern void SetDeviceMuted(void* device, bool muted);
    internal static extern float GetDeviceVolume(void* device);
    internal static extern void SetDeviceVolume(void* device, float volume);

    internal static extern void AddFrameSink(IAudioFrameEventSource* source, AudioFrameEventSink* sink);
    internal static extern bool AudioSourceStart(IAudioFrameEventSource* source);
    internal static extern bool AudioSourceStop(IAudioFrameEventSource* source);
    internal static extern bool AudioSourceIsStreaming(IAudioFrameEventSource* source);

    internal static extern VirtualMicrophone* CreateVirtualMicrophone();
    internal static extern void DestroyVirtualMicrophone(VirtualMicrophone* p);
    internal static extern bool VirtualMicrophoneOpen(VirtualMicrophone* p, char* fileName);
    internal static extern bool VirtualMicrophoneIsFileOpen(VirtualMicrophone* p);
    internal static extern bool VirtualMicrophoneClose(VirtualMicrophone* p);
    internal static extern ulong VirtualMicrophoneGetCurrentFrameIndex(VirtualMicrophone* p);
    internal static extern ulong VirtualMicrophoneGetFrameCount(VirtualMicrophone* p);

    internal static extern Gen1WeldMIC* CreateGen1WeldMIC();
    internal static extern void DestroyGen1WeldMIC(Gen1WeldMIC* p);
    internal static extern void AddDeviceSink(Gen1WeldMIC* p, AudioDeviceEventSink* sink);

    internal static extern PlaybackDevice* CreatePlaybackDevice();
    internal static extern void DestroyPlaybackDevice(PlaybackDevice* p);
    internal static extern bool ConnectPlaybackDevice(PlaybackDevice* p, uint outputIndex);
    internal static extern void PlaybackDevicePlayFrame(PlaybackDevice* p, XAudioFrame* frame);
    internal static extern void PlaybackDeviceInitCutoffFilter(PlaybackDevice* p, float lowFreq, float lowGain, float highFreq, float highGain);
    internal static extern float PlaybackDeviceGetLowFrequency(PlaybackDevice* p);
    internal static extern void PlaybackDeviceSetLowFrequency(PlaybackDevice* p, float value);
    internal static extern float PlaybackDeviceGetLowGain(PlaybackDevice* p);
    internal static extern void PlaybackDeviceSetLowGain(PlaybackDevice* p, float value);
    internal static extern float PlaybackDeviceGetHighFrequency(PlaybackDevice* p);
    internal static extern void PlaybackDeviceSetHighFrequency(PlaybackDevice* p, float value);
    internal static extern float PlaybackDeviceGetHighGain(PlaybackDevice* p);
    internal static extern void PlaybackDeviceSetHighGain(PlaybackDevice* p, float value);
    internal static extern void PlaybackDeviceResetCutoffFilter(PlaybackDevice* p);
    internal static extern void PlaybackDeviceInitEQ(PlaybackDevice* p, float* bandFrequencies, int count);
    internal static extern int PlaybackDeviceGetBandCount(PlaybackDevice* p);
    internal static extern float PlaybackDeviceGetBandFrequency(PlaybackDevice* p, int index);
    internal static extern float PlaybackDeviceGetPeakGain(PlaybackDevice* p, int index);
    internal static extern void PlaybackDeviceSetPeakGain(PlaybackDevice* p, int index, float peakGainDB);
    internal static extern void PlaybackDeviceResetEQ(PlaybackDevice* p);

    internal static extern XAudioFrame* CopyAudioFrame(XAudioFrame* frame);
    internal static extern void DestroyAudioFrame(XAudioFrame* frame);
    internal static extern long GetAudioFrameTimestamp(XAudioFrame* frame);
    internal static extern int GetAudioFrameChannels(XAudioFrame* frame);
    internal static extern int GetAudioFrameSampleCount(XAudioFrame* frame);
    internal static extern float* GetAudioFrameSamples(XAudioFrame* frame);

    internal static extern long GetFrameReadyIndex(AudioFrameReadyEventArgs* args);
    internal static extern XAudioFrame* GetFrameReadyFrame(AudioFrameReadyEventArgs* args);

    internal static extern AudioResultsReadyEventArgs* CopyResultsReadyEventArgs(AudioResultsReadyEventArgs* args);
    internal static extern void DestroyResultsReadyEventArgs(AudioResultsReadyEventArgs* args);
    internal static extern long GetResultsReadyTimestamp(AudioResultsReadyEventArgs* args);
    internal static extern XAudioFrame* GetResultsReadyFrame(AudioResultsReadyEventArgs* args);
    internal static extern CMAResults* GetResultsReadyStats(AudioResultsReadyEventArgs* args);

    internal static extern AudioProcessor* CreateAudioProcessor(uint framesToBuffer, uint fftSize, bool lowPassEnabled, float lowPassFrequency, bool highPassEnabled, float highPassFrequency);
    internal static extern void DestroyAudioProcessor(AudioProcessor* p);
    internal static extern void AddResultsSink(AudioProcessor* p, AudioResultsEventSink* sink);
    internal static extern void RemoveResultsSink(AudioProcessor* p, AudioResultsEventSink* sink);
    internal static extern void SetAudioProcessorSource(AudioProcessor* p, IAudioFrameEventSource* source);
    internal static extern CMAParameters* GetAudioProcessorParameters(AudioProcessor* p);
    internal static extern uint GetFramesToBuffer(AudioProcessor* p);
    internal static extern bool GetLowPassFilterEnabled(AudioProcessor* p);
    internal static extern float GetLowPassFilterFrequency(AudioProcessor* p);
    internal static extern bool GetHighPassFilterEnabled(AudioProcessor* p);
    internal static extern float GetHighPassFilterFrequency(AudioProcessor* p);
    internal static extern uint GetFFTSize(AudioProcessor* p);

    internal static extern bool GetParametersEnabled(CMAParameters* p);
    internal static extern void SetParametersEnabled(CMAParameters* p, bool enabled);
    internal static extern MAProcessStatus GetResultsProcessStatus(CMAResults* p);
    internal static extern void SetResultsProcessStatus(CMAResults* p, MAProcessStatus status);
    internal static extern int GetResultsHandle(CMAResults* p);
    internal static extern MAType GetResultsType(CMAResults* p);
    internal static extern MAResultStatus GetResultsStatus(CMAResults* p);
    internal static extern void SetResultsStatus(CMAResults* p, MAResultStatus status);

    internal static extern std.NativeFloatArray* GetMFCC0(CAudioStatsResults* p);
    internal static extern std.NativeFloatArray* GetMFCC1(CAudioStatsResults* p);
    internal static extern std.NativeFloatArray* GetMFCC2(CAudioStatsResults* p);
    internal static extern std.NativeFloatArray* GetMFCC3(CAudioStatsResults* p);
    internal static extern std.NativeFloatArray* GetSpectralCentroid(CAudioStatsResults* p);
    internal static extern std.NativeFloatArray* GetSpectralFlatness(CAudioStatsResults* p);
    internal static extern std.NativeFloatArray* GetRootMeanSquareEnergy(CAudioStatsResults* p);
    internal static extern std.NativeFloatArray* GetZeroCrossingRate(CAudioStatsResults* p);
    internal static extern std.NativeFloatArray* GetMelBin0(CAudioStatsResults* p);
    internal static extern std.NativeFloatArray* GetMelBin1(CAudioStatsResults* p);
    internal static extern std.NativeFloatArray* GetMelBin2(CAudioStatsResults* p);
    internal static extern std.NativeFloatArray* GetMelBin3(CAudioStatsResults* p);
    internal static extern float* GetAvgMFCC0(CAudioStatsResults* p);
    internal static extern float* GetAvgMFCC1(CAudioStatsResults* p);
    internal static extern float* GetAvgMFCC2(CAudioStatsResults* p);
    internal static extern float* GetAvgMFCC3(CAudioStatsResults* p);
    internal static extern float* GetAvgSpectralCentroid(CAudioStatsResults* p);
    internal static extern float* GetAvgSpectralFlatness(CAudioStatsResults* p);
    internal static extern float* GetAvgRootMeanSquareEnergy(CAudioStatsResults* p);
    internal static extern float* GetAvgZeroCrossingRate(CAudioStatsResults* p);
    internal static extern float* GetAvgMelBin0(CAudioStatsResults* p);
    internal static extern float* GetAvgMelBin1(CAudioStatsResults* p);
    internal static extern float* GetAvgMelBin2(CAudioStatsResults* p);
    internal static extern float* GetAvgMelBin3(CAudioStatsResults* p);
}
