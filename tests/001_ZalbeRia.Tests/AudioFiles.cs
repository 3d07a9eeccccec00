/*
 * Helpers for the audio tests. WriteSine writes a sine tone to a temporary WAV file with its own
 * name, and ReadSamples reads a WAV file back as one flat array of floats. Rms measures the energy
 * of a slice of samples, and WaitWhileStreaming blocks until a playback source stops streaming or
 * ten seconds pass. The tests shown write a file, open it in a virtual microphone, start it and
 * call WaitWhileStreaming before they check what the events delivered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NAudio.Wave;
using ZalbeRia;

namespace ZalbeRia.Tests
{
    /// <summary>WAV files written and read by the tests, and a wait for streaming to end.</summary>
    internal static class AudioFiles
    {
        /// <summary>A sine over all samples, interleaved through the channels of format (16-bit mono when null).</summary>
        internal static string WriteSine(float frequency, float amplitude, int sampleRate, int samples, WaveFormat format = null)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            float[] data = new float[samples];
            for (int i = 0; i < samples; i++)
            {
                // Sample i is amplitude·sin(2π·f·i/rate), so a 1000 Hz tone at 16000 Hz repeats
                // every 16 samples.
                data[i] = amplitude * (float)Math.Sin(2 * Math.PI * frequency * i / sampleRate);
            }
            // A supplied format replaces the default whole, so its own rate goes into the header
            // even though the sine was computed with sampleRate.
            using (WaveFileWriter writer = new WaveFileWriter(path, format ?? new WaveFormat(sampleRate, 16, 1)))
            {
                writer.WriteSamples(data, 0, data.Length);
            }
            return path;
        }

        internal static float[] ReadSamples(string path)
        {
            using (WaveFileReader reader = new WaveFileReader(path))
            {
                List<float> all = new List<float>();
                // ToSampleProvider turns the file's encoding into floats, so 16-bit data comes
                // back scaled to about -1..1 with channels still interleaved.
                ISampleProvider provider = reader.ToSampleProvider();
                float[] buffer = new float[4096];
                int n;
                while ((n = provider.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < n; i++)
                    {
                        all.Add(buffer[i]);
                    }
                }
                return all.ToArray();
            }
        }

        /// <summary>
        /// Takes the square root of the mean square over [start, start+count). For a sine of
        /// amplitude 0.5 over whole cycles this is about 0.354. A count of zero gives 0/0, which is
        /// NaN.
        /// </summary>
        internal static double Rms(float[] samples, int start, int count)
        {
            double sum = 0;
            for (int i = start; i < start + count; i++)
            {
                sum += samples[i] * samples[i];
            }
            return Math.Sqrt(sum / count);
        }

        internal static void WaitWhileStreaming(IPlaybackControl source)
        {
            // The ten-second limit stops a source that never ends from hanging a test. The method
            // returns quietly in both cases, so a timeout shows up only through the caller's own
            // asserts.
            DateTime limit = DateTime.Now.AddSeconds(10);
            while (source.IsStreaming && DateTime.Now < limit)
            {
                Thread.Sleep(10);
            }
        }
    }
}
