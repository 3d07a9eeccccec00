/*
 * Streams a WAV file from a virtual microphone into a playback device and into an audio processor
 * that uses the microphone as its source. Each microphone frame is played and then disposed. Each
 * processor result is printed, added to running sums and disposed. The main thread polls
 * IsStreaming every 20 ms, and once streaming stops it prints the averages of the six statistics
 * and the playback path.
 */
using System;
using System.Threading;
using ZalbeRia;
using ZalbeRia.MA;

/// <summary>
/// Streams a WAV file through a virtual microphone, prints the statistics an audio processor
/// reports for each frame and their averages, and plays the frames on an output with its volume
/// and one equalizer band set.
/// </summary>
internal static class Program
{
    private static int Main(string[] args)
    {
        // Exit code 2 means a wrong argument count, 1 means the file could not be opened, and 0
        // means success.
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: ZalbeRiaExample <file.wav>");
            return 2;
        }
        // An existing ZALBERIA_PLAYBACK_WAV is kept; otherwise it is set to a file in the temp
        // folder, the same path printed at the end.
        if (Environment.GetEnvironmentVariable("ZALBERIA_PLAYBACK_WAV") == null)
        {
            Environment.SetEnvironmentVariable("ZALBERIA_PLAYBACK_WAV", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ZalbeRiaExample.played.wav"));
        }

        using (VirtualMicrophone mic = new VirtualMicrophone())
        using (AudioProcessor processor = new AudioProcessor(1, 1024))
        using (PlaybackDevice output = new PlaybackDevice())
        {
            if (!mic.Open(args[0]))
            {
                Console.Error.WriteLine("cannot read " + args[0]);
                return 1;
            }
            Console.WriteLine("{0}: {1} frames", args[0], mic.FrameCount);
            output.Connect(0);
            output.Volume = 0.8f;
            output.InitEQ(new float[] { 1000f });
            output.SetPeakGain(0, 6f);
            mic.AudioFrameReady += (s, e) =>
            {
                output.PlayFrame(e.AudioFrame);
                e.AudioFrame.Dispose();
            };

            // The sums follow the order of row. Each is divided by results only when at least one
            // result arrived, so a stream that yields no results prints no averages.
            float[] sums = new float[6];
            int results = 0;
            processor.AudioResultsReady += (s, e) =>
            {
                AudioStatsResults r = e.Results;
                float[] row = { r.AvgRootMeanSquareEnergy, r.AvgZeroCrossingRate, r.AvgSpectralCentroid, r.AvgSpectralFlatness, r.AvgMFCC0, r.AvgMelBin0 };
                Console.WriteLine("frame {0,4}: rms {1:F4}  zcr {2:F4}  centroid {3,7:F1} Hz  flatness {4:F4}  mfcc0 {5,8:F2}  mel0 {6:G4}",
                    results, row[0], row[1], row[2], row[3], row[4], row[5]);
                for (int i = 0; i < row.Length; i++)
                {
                    sums[i] += row[i];
                }
                results++;
                e.Dispose();
            };
            processor.AttachSource(mic);

            mic.Start();
            while (mic.IsStreaming)
            {
                Thread.Sleep(20);
            }
            if (results > 0)
            {
                Console.WriteLine("average   : rms {0:F4}  zcr {1:F4}  centroid {2,7:F1} Hz  flatness {3:F4}  mfcc0 {4,8:F2}  mel0 {5:G4}",
                    sums[0] / results, sums[1] / results, sums[2] / results, sums[3] / results, sums[4] / results, sums[5] / results);
            }
            Console.WriteLine("played to " + Environment.GetEnvironmentVariable("ZALBERIA_PLAYBACK_WAV"));
        }
        return 0;
    }
}
