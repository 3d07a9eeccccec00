using System;
using ZalbeRia.MA;

namespace ZalbeRia
{
    public partial class AudioProcessor
    {
        /// <summary>
        /// Held in a field so it is not collected while the native processor may call it.
        /// </summary>
        private AudioResultsReadyDelegate resultsReadyDlg;

        /// <summary>
        /// Creates the native processor with its analysis settings and registers HandleResultsReady
        /// as its results sink. Results come every framesToBuffer frames, analysed in windows of
        /// fftSize samples; a filter frequency of 0 leaves that filter off.
        /// </summary>
        public unsafe AudioProcessor(uint framesToBuffer = 1, uint fftSize = 1024, float lowPassFrequency = 0f, float highPassFrequency = 0f)
        {
            this.pImpl = NativeMethods.CreateAudioProcessor(framesToBuffer, fftSize, lowPassFrequency > 0f, lowPassFrequency, highPassFrequency > 0f, highPassFrequency);
            this.resultsReadyDlg = new AudioResultsReadyDelegate(this.HandleResultsReady);
            this.pEventsHandler = AudioResultsEventHandler.Create(this.resultsReadyDlg);
            NativeMethods.AddResultsSink(this.pImpl, (XAudioSDK.AudioResultsEventSink*)this.pEventsHandler);
        }

        /// <summary>
        /// Analyses the frames of the source from now on; null detaches the current source.
        /// </summary>
        public unsafe void AttachSource(IAudioFrameSource source)
        {
            NativeMethods.SetAudioProcessorSource(this.pImpl, source != null ? source.GetNativeFrameSource() : null);
            this.attachedSource = source;
        }

        private unsafe IMAParameters MakeParameters()
        {
            return new MAParameters(NativeMethods.GetAudioProcessorParameters(this.pImpl));
        }
    }
}
