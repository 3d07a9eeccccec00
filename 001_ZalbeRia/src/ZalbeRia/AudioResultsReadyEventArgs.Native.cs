using System;
using ZalbeRia.MA;

namespace ZalbeRia
{
    public partial class AudioResultsReadyEventArgs
    {
        private AudioStatsResults results;

        /// <summary>
        /// Copies the callback's arguments, which live only during the call, into the owned native
        /// copy.
        /// </summary>
        internal unsafe AudioResultsReadyEventArgs(XAudioSDK.AudioResultsReadyEventArgs* args)
        {
            this.disposed = false;
            this.nativeArgs = NativeMethods.CopyResultsReadyEventArgs(args);
            this.timestamp = new DateTime(NativeMethods.GetResultsReadyTimestamp(this.nativeArgs), DateTimeKind.Utc).ToLocalTime();
            this.processedFrame = new AudioFrame(NativeMethods.CopyAudioFrame(NativeMethods.GetResultsReadyFrame(this.nativeArgs)));
            this.results = new AudioStatsResults();
            this.results.AttachResults(NativeMethods.GetResultsReadyStats(this.nativeArgs));
        }

        /// <summary>
        /// The statistics of the processed frames; they stay readable until this object is
        /// disposed.
        /// </summary>
        public AudioStatsResults Results
        {
            get
            {
                return this.results;
            }
        }
    }
}
