/*
 * Tests an audio processor fed by a virtual microphone. Collect copies each set of statistics into
 * a Report and then disposes the event, so the lists hold plain arrays and no native objects. One
 * test plays a known 1000 Hz sine through a plain, a low-passed and a disabled processor at once.
 * Another overwrites statuses inside the handler to show that writes reach the results. The last
 * checks the enum mapping helpers in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZalbeRia;
using ZalbeRia.MA;

namespace ZalbeRia.Tests
{
    public class AudioProcessorTests
    {
        private sealed class Report
        {
            public DateTime Timestamp;
            public float[] Rms, Zcr, Centroid, Flatness, Mfcc0, MelBin3;
            public float AvgRms, AvgZcr, AvgCentroid, AvgMfcc0;
            public MAProcessStatus Status;
            public MAResultStatus ResultStatus;
            public float FrameMax;
        }

        /// <summary>
        /// The handler is added before any source is attached, and each Report is filled completely
        /// before e.Dispose() runs.
        /// </summary>
        private static List<Report> Collect(AudioProcessor processor)
        {
            List<Report> reports = new List<Report>();
            processor.AudioResultsReady += (s, e) =>
            {
                AudioStatsResults r = e.Results;
                reports.Add(new Report
                {
                    Timestamp = e.Timestamp,
                    Rms = r.RootMeanSquareEnergy(), Zcr = r.ZeroCrossingRate(), Centroid = r.SpectralCentroid(),
                    Flatness = r.SpectralFlatness(), Mfcc0 = r.MFCC0(), MelBin3 = r.MelBin3(),
                    AvgRms = r.AvgRootMeanSquareEnergy, AvgZcr = r.AvgZeroCrossingRate,
                    AvgCentroid = r.AvgSpectralCentroid, AvgMfcc0 = r.AvgMFCC0,
                    Status = r.ProcessStatus, ResultStatus = r.ResultStatus,
                    FrameMax = e.ProcessedFrame.MinMax[0].max,
                });
                e.Dispose();
            };
            return reports;
        }

        [Fact]
        public void ProcessorReportsTheStatisticsOfAKnownSine()
        {
            DateTime start = DateTime.Now;
            // The plain and low-passed processors differ only in the 200f argument, which the
            // asserts expect to turn LowPassFilterEnabled on.
            using (VirtualMicrophone mic = new VirtualMicrophone())
            using (AudioProcessor plain = new AudioProcessor(2, 512))
            using (AudioProcessor lowPassed = new AudioProcessor(2, 512, 200f))
            using (AudioProcessor disabled = new AudioProcessor())
            {
                List<Report> plainReports = Collect(plain), lowReports = Collect(lowPassed), offReports = Collect(disabled);
                plain.AttachSource(mic);
                lowPassed.AttachSource(mic);
                disabled.AttachSource(mic);
                Assert.True(plain.GetParameters().Enabled);
                // The processor is switched off through its parameters object. The asserts expect
                // it to keep raising events, with Disabled status and empty series.
                disabled.GetParameters().Enabled = false;
                Assert.True(lowPassed.LowPassFilterEnabled);
                Assert.False(plain.LowPassFilterEnabled);

                // The file holds 4096 samples. The plain processor is expected to report twice
                // with 4 values per series, and 2·4·512 = 4096 matches the file length.
                mic.Open(AudioFiles.WriteSine(1000, 0.5f, 16000, 4 * 1024));
                mic.Start();
                AudioFiles.WaitWhileStreaming(mic);

                Assert.Equal(2, plainReports.Count);
                foreach (Report r in plainReports)
                {
                    Assert.Equal(MAProcessStatus.ProcessOk, r.Status);
                    Assert.Equal(MAResultStatus.Valid, r.ResultStatus);
                    Assert.InRange(r.Timestamp, start, DateTime.Now);
                    Assert.Equal(4, r.Rms.Length);
                    Assert.All(new[] { r.Zcr, r.Centroid, r.Flatness, r.Mfcc0, r.MelBin3 }, series => Assert.Equal(4, series.Length));
                    // The RMS of a sine is amplitude/√2, here 0.5/1.414 ≈ 0.354, checked to two
                    // decimals, and it must equal the mean of the per-window values.
                    Assert.Equal(0.5 / Math.Sqrt(2), r.AvgRms, 2);
                    Assert.Equal(r.Rms.Average(), r.AvgRms, 5);
                    // A sine crosses zero twice per cycle, so 1000 Hz at 16000 Hz gives 2000
                    // crossings per 16000 samples, or 0.125 per sample.
                    Assert.Equal(2 * 1000.0 / 16000, r.AvgZcr, 2);
                    Assert.InRange(r.AvgCentroid, 990f, 1010f);
                    // A pure tone puts its energy in very few spectral bins, so the flatness stays
                    // near zero.
                    Assert.All(r.Flatness, f => Assert.InRange(f, 0f, 0.01f));
                    Assert.InRange(r.FrameMax, 0.49f, 0.51f);
                }

                Report low = lowReports[1];
                // Only the second report is compared. The 200f filter must cut the 1000 Hz tone
                // below a fifth of the plain RMS and lower MFCC0.
                Assert.InRange(low.AvgRms, 0f, plainReports[1].AvgRms / 5);
                Assert.True(low.AvgMfcc0 < plainReports[1].AvgMfcc0);

                // For the same file the disabled default processor reports four times, twice as
                // often as the plain one.
                Assert.Equal(4, offReports.Count);
                Assert.All(offReports, r => Assert.Equal(MAProcessStatus.Disabled, r.Status));
                Assert.All(offReports, r => Assert.Equal(MAResultStatus.NotValid, r.ResultStatus));
                Assert.All(offReports, r => Assert.Empty(r.Rms));
                // The using block disposes plain again right after this call, so a second Dispose
                // must not throw.
                plain.Dispose();
            }
        }

        [Fact]
        public void ResultsStatusesPassThroughTheNativeResults()
        {
            using (VirtualMicrophone mic = new VirtualMicrophone())
            using (AudioProcessor processor = new AudioProcessor())
            {
                List<MAProcessStatus> statuses = new List<MAProcessStatus>();
                List<MAResultStatus> resultStatuses = new List<MAResultStatus>();
                List<int> handles = new List<int>();
                processor.AudioResultsReady += (s, e) =>
                {
                    // Each written status is read straight back, so the list records whether the
                    // setter reaches the underlying results. Casting 7 to a result status gives a
                    // value the asserts expect to read back as NotValid.
                    e.Results.ProcessStatus = MAProcessStatus.AudioUnavailable;
                    statuses.Add(e.Results.ProcessStatus);
                    e.Results.ProcessStatus = MAProcessStatus.LearnError;
                    statuses.Add(e.Results.ProcessStatus);
                    e.Results.ResultStatus = (MAResultStatus)7;
                    resultStatuses.Add(e.Results.ResultStatus);
                    handles.Add(e.Results.Handle);
                    Assert.Equal(MATypes.None, e.Results.MAType);
                    e.Dispose();
                };
                processor.AttachSource(mic);
                mic.Open(AudioFiles.WriteSine(300, 0.5f, 8000, 2 * 1024));
                mic.Start();
                AudioFiles.WaitWhileStreaming(mic);

                // The 2048-sample file produces two reports, and each adds two statuses in the
                // order written.
                Assert.Equal(new[] { MAProcessStatus.AudioUnavailable, MAProcessStatus.LearnError, MAProcessStatus.AudioUnavailable, MAProcessStatus.LearnError }, statuses.ToArray());
                Assert.Equal(new[] { MAResultStatus.NotValid, MAResultStatus.NotValid }, resultStatuses.ToArray());
                // The results handle of each report is expected to count up from 1.
                Assert.Equal(new[] { 1, 2 }, handles);
            }

            // Objects not attached to a processor ignore writes, so the status reads Error, the
            // handle reads 0 and Enabled stays false.
            MAResults detached = new MAResults();
            detached.ProcessStatus = MAProcessStatus.ProcessOk;
            Assert.Equal(MAProcessStatus.Error, detached.ProcessStatus);
            Assert.Equal(MAResultStatus.NotValid, detached.ResultStatus);
            Assert.Equal(0, detached.Handle);
            MAParameters unattached = new MAParameters();
            unattached.Enabled = true;
            Assert.False(unattached.Enabled);
        }

        [Fact]
        public void UtilityMapsActionsAndStatusesBothWays()
        {
            // Every process status must survive the round trip and keep the same integer value in
            // both enum types.
            foreach (MAProcessStatus status in Enum.GetValues(typeof(MAProcessStatus)))
            {
                Assert.Equal(status, MAUtility.GetMAProcessStatus(MAUtility.GetmaProcessStatus(status)));
                Assert.Equal((int)status, (int)MAUtility.GetmaProcessStatus(status));
            }
            Assert.Equal(MAAction.Process, MAUtility.GetMAAction(MachineAudioLib.MAAction.Process));
            Assert.Equal(MachineAudioLib.MAAction.Learn, MAUtility.GetMAAction(MAAction.Learn));
            // Out-of-range values such as 5, 3 and 4 are expected to map to None or NotValid
            // without throwing.
            Assert.Equal(MAAction.None, MAUtility.GetMAAction((MachineAudioLib.MAAction)5));
            Assert.Equal(MachineAudioLib.MAAction.None, MAUtility.GetMAAction((MAAction)5));
            Assert.Equal(MAResultStatus.Valid, MAUtility.GetMAResultStatus(MachineAudioLib.MAResultStatus.Valid));
            Assert.Equal(MAResultStatus.NotValid, MAUtility.GetMAResultStatus((MachineAudioLib.MAResultStatus)3));
            Assert.Equal(MachineAudioLib.MAResultStatus.Valid, MAUtility.GetmaResultStatus(MAResultStatus.Valid));
            Assert.Equal(MachineAudioLib.MAResultStatus.NotValid, MAUtility.GetmaResultStatus((MAResultStatus)3));
            Assert.Equal(MATypes.None, MAUtility.GetMAType((MachineAudioLib.MAType)4));
        }
    }
}
