/*
 * Wraps a native audio processor. Every filter, buffering and FFT property reads its value from
 * native code on each access, so nothing is cached on the managed side. GetParameters creates the
 * parameters object lazily and keeps it. HandleResultsReady wraps the native result arguments in
 * AudioResultsReadyEventArgs and passes them to subscribers of AudioResultsReady. Teardown runs in
 * a fixed order: the results sink is detached first, then the processor is destroyed and freed,
 * and then the sink block is freed. Only an explicit Dispose releases anything.
 */
using MachineAudioLib;
using System;
using ZalbeRia.MA;
using LorlaviaCommon;

namespace ZalbeRia
{
    public partial class AudioProcessor : IDisposable
    {
        /// <summary>
        /// Every property getter hands this to native code as it is, so the getters must not be
        /// called after Dispose, which sets it to null.
        /// </summary>
        private unsafe XAudioSDK.AudioProcessor* pImpl;
        private EventHandler<AudioResultsReadyEventArgs> resultsReady;
        /// <summary>
        /// The native sink registered to receive results; it is freed only after the processor it
        /// belongs to is gone.
        /// </summary>
        private unsafe AudioResultsEventHandler* pEventsHandler;
        private ZalbeRia.MA.IMAParameters parameters;
        private IAudioFrameSource attachedSource;

        private unsafe void ReleaseResources()
        {
            // The sink is detached before the processor is destroyed, so no result callback can
            // arrive at a handler whose block is about to be freed.
            NativeMethods.RemoveResultsSink(this.pImpl, (XAudioSDK.AudioResultsEventSink*)this.pEventsHandler);
            
            XAudioSDK.AudioProcessor* p = this.pImpl;
            if (p != null)
            {
                NativeMethods.DestroyAudioProcessor(p);
                
                // The processor's 16-byte block is freed and pImpl is cleared, so a second
                // Dispose does not repeat the release.
                NativeMethods.Delete(p, 16ul);
                this.pImpl = null;
            }

            // The sink block made by the constructor is freed once no processor can call it.
            NativeMethods.Delete(this.pEventsHandler, (ulong)sizeof(AudioResultsEventHandler));
            this.pEventsHandler = null;
        }

        public unsafe uint FramesToBuffer
        {
            get
            {
                return NativeMethods.GetFramesToBuffer(this.pImpl);
            }
        }

        public unsafe bool LowPassFilterEnabled
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return NativeMethods.GetLowPassFilterEnabled(this.pImpl);
            }
        }


        public unsafe float LowPassFilterFrequency
        {
            get
            {
                return NativeMethods.GetLowPassFilterFrequency(this.pImpl);
            }
        }

          public unsafe bool HighPassFilterEnabled
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return NativeMethods.GetHighPassFilterEnabled(this.pImpl);
            }
        }


        public unsafe float HighPassFilterFrequency
        {
            get
            {
                return NativeMethods.GetHighPassFilterFrequency(this.pImpl);
            }
        }

        public unsafe uint FFTSize
        {
            get
            {
                return NativeMethods.GetFFTSize(this.pImpl);
            }
        }

        /// <summary>
        /// Created on the first call and cached in the field, so later calls return the same
        /// instance; if MakeParameters returns null, the next call tries again.
        /// </summary>
        public IMAParameters GetParameters()
        {
            if (parameters == null)
            {
                parameters = this.MakeParameters();
            }
            return parameters;
        }

        
        public event EventHandler<AudioResultsReadyEventArgs> AudioResultsReady
        {
            add
            {
                // Combine with a null field yields the new handler alone; Remove sets the field
                // back to null once the last handler leaves.
                this.resultsReady = (EventHandler<AudioResultsReadyEventArgs>)global::System.Delegate.Combine(this.resultsReady, value);
            }
            remove
            {
                this.resultsReady = (EventHandler<AudioResultsReadyEventArgs>)
                    global::System.Delegate.Remove(this.resultsReady, value);
            }
        }

        private unsafe void HandleResultsReady(XAudioSDK.AudioResultsReadyEventArgs* args)
        {
            // No event args are built when nobody subscribes; otherwise one new args object is
            // shared by every subscriber in the invocation list.
            if (this.resultsReady != null)
            {
                this.resultsReady.Invoke(this, new AudioResultsReadyEventArgs(args));
            }
        }

        /// <summary>
        /// With disposing false nothing is released, so the processor and sink are freed only
        /// through an explicit Dispose.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                this.ReleaseResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
