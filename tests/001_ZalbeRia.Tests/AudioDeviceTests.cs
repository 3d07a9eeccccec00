/*
 * Drives the audio devices end to end through WAV files. ZALBERIA_MIC_WAV gives WeldMIC its input
 * and ZALBERIA_PLAYBACK_WAV names the file PlaybackDevice writes. Sines from AudioFiles feed
 * WeldMIC or VirtualMicrophone, and each frame raised by AudioFrameReady is either checked
 * directly or passed to PlaybackDevice.PlayFrame. The output file is then read back to measure its
 * level. The tests check event order, frame counting, refusal of missing or unreadable input, and
 * the gain of volume, mute, equalizer and cutoff filter. The environment variables are
 * process-wide, so a value set by one test is still in place for the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NAudio.Wave;
using Xunit;
using ZalbeRia;

namespace ZalbeRia.Tests
{
    public class AudioDeviceTests
    {
        [Fact]
        public void WeldMICStreamsTheMicrophoneBetweenConnectAndDisconnect()
        {
            // 3 * 1024 samples are expected to give exactly the three frames asserted below.
            // Amplitude 0.8 at Volume 0.5 gives the expected peak of 0.4.
            Environment.SetEnvironmentVariable("ZALBERIA_MIC_WAV", AudioFiles.WriteSine(500, 0.8f, 8000, 3 * 1024));
            using (WeldMIC mic = new WeldMIC())
            {
                List<string> events = new List<string>();
                List<float> peaks = new List<float>();
                mic.Connected += (s, e) => events.Add("connected");
                mic.Disconnected += (s, e) => events.Add("disconnected");
                mic.AudioFrameReady += (s, e) =>
                {
                    events.Add("frame " + e.FrameIndex);
                    peaks.Add(e.AudioFrame.MinMax[0].max);
                    // Each handler disposes the frame it is given; the last test instead keeps its
                    // frames and disposes them after replaying them.
                    e.AudioFrame.Dispose();
                };

                mic.Volume = 0.5f;
                Assert.True(mic.Start());
                Assert.True(mic.IsStreaming);
                AudioFiles.WaitWhileStreaming(mic);
                // Connected must come before the first frame and Disconnected after the last, once
                // the file is used up.
                Assert.Equal(new[] { "connected", "frame 0", "frame 1", "frame 2", "disconnected" }, events);
                Assert.All(peaks, p => Assert.InRange(p, 0.39f, 0.41f));

                mic.Muted = true;
                peaks.Clear();
                Assert.True(mic.Start());
                AudioFiles.WaitWhileStreaming(mic);
                // Muting still delivers all three frames, but they carry silence.
                Assert.Equal(new[] { 0f, 0f, 0f }, peaks);
                // Streaming has already ended by itself, so Stop has nothing to stop and reports
                // false.
                Assert.False(mic.Stop());

                Environment.SetEnvironmentVariable("ZALBERIA_MIC_WAV", null);
                // With the variable cleared, WeldMIC has no input and Start fails.
                Assert.False(mic.Start());
            }
        }

        [Fact]
        public void VirtualMicrophoneStreamsAnOpenedFileOnce()
        {
            using (VirtualMicrophone mic = new VirtualMicrophone())
            {
                List<int> indices = new List<int>();
                mic.AudioFrameReady += (s, e) =>
                {
                    indices.Add(e.FrameIndex);
                    e.AudioFrame.Dispose();
                };
                // Start fails before any file is opened, and Open fails for a file that does not
                // exist.
                Assert.False(mic.Start());
                Assert.False(mic.Open(Path.Combine(Path.GetTempPath(), "missing.wav")));

                Assert.True(mic.Open(AudioFiles.WriteSine(440, 0.5f, 8000, 2 * 1024 + 100)));
                Assert.True(mic.IsFileOpen);
                // 2 * 1024 + 100 samples count as three frames, so the partial last frame is still
                // streamed.
                Assert.Equal(3, mic.FrameCount);
                Assert.True(mic.Start());
                AudioFiles.WaitWhileStreaming(mic);
                Assert.Equal(new[] { 0, 1, 2 }, indices);
                Assert.Equal(3, mic.CurrentFrameIndex);
                // The opened file streams once; after its last frame, Start refuses until a file
                // is opened again.
                Assert.False(mic.Start());

                Assert.True(mic.Close());
                Assert.False(mic.IsFileOpen);
                Assert.False(mic.Close());

                Assert.True(mic.Open(AudioFiles.WriteSine(440, 0.5f, 8000, 20 * 1024)));
                indices.Clear();
                Assert.True(mic.Start());
                Assert.True(mic.Stop());
                Assert.False(mic.IsStreaming);
                // Stopping at once cuts the 20-frame file short, and CurrentFrameIndex counts
                // exactly the frames delivered.
                Assert.True(indices.Count < 20);
                Assert.Equal(indices.Count, mic.CurrentFrameIndex);
            }
        }

        [Fact]
        public void VirtualMicrophoneStreamsExtensibleFilesAndRefusesEncodingsItCannotRead()
        {
            string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            Environment.SetEnvironmentVariable("ZALBERIA_PLAYBACK_WAV", output);
            string muLaw = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            using (WaveFileWriter writer = new WaveFileWriter(muLaw, WaveFormat.CreateMuLawFormat(8000, 1)))
            {
                writer.Write(new byte[2048], 0, 2048);
            }
            using (VirtualMicrophone mic = new VirtualMicrophone())
            using (PlaybackDevice device = new PlaybackDevice())
            {
                // Mu-law input is refused and leaves no file open.
                Assert.False(mic.Open(muLaw));
                Assert.False(mic.IsFileOpen);

                device.Connect(0);
                mic.AudioFrameReady += (s, e) =>
                {
                    device.PlayFrame(e.AudioFrame);
                    e.AudioFrame.Dispose();
                };
                // A 24-bit, four-channel WaveFormatExtensible file at 16000 Hz must stream as two
                // frames. Its playback must match the source sine within 1e-6.
                Assert.True(mic.Open(AudioFiles.WriteSine(440, 0.5f, 16000, 4 * 2 * 1024, new WaveFormatExtensible(16000, 24, 4))));
                Assert.Equal(2, mic.FrameCount);
                Assert.True(mic.Start());
                AudioFiles.WaitWhileStreaming(mic);
            }

            float[] played = AudioFiles.ReadSamples(output);
            Assert.Equal(4 * 2 * 1024, played.Length);
            Assert.InRange(played.Select((p, i) => Math.Abs(p - 0.5 * Math.Sin(2 * Math.PI * 440 * i / 16000))).Max(), 0, 1e-6);
        }

        [Fact]
        public void PlaybackDeviceTakesEqualizerChangesWhilePlaying()
        {
            string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            Environment.SetEnvironmentVariable("ZALBERIA_PLAYBACK_WAV", output);
            using (VirtualMicrophone mic = new VirtualMicrophone())
            using (PlaybackDevice device = new PlaybackDevice())
            {
                device.Connect(0);
                device.InitEQ(new float[] { 1000f });
                mic.AudioFrameReady += (s, e) =>
                {
                    device.PlayFrame(e.AudioFrame);
                    e.AudioFrame.Dispose();
                };
                mic.Open(AudioFiles.WriteSine(1000, 0.5f, 16000, 16 * 1024));
                mic.Start();
                DateTime limit = DateTime.Now.AddSeconds(10);
                // Flips the first band between +12 and -12 dB while frames stream, until frame 8
                // or a 10 second limit. The final 6 dB setting must be the one that holds at the
                // end.
                for (int i = 0; mic.CurrentFrameIndex < 8 && DateTime.Now < limit; i++)
                {
                    device.SetPeakGain(0, i % 2 == 0 ? 12f : -12f);
                }
                device.SetPeakGain(0, 6f);
                AudioFiles.WaitWhileStreaming(mic);
            }

            float[] played = AudioFiles.ReadSamples(output);
            Assert.Equal(16 * 1024, played.Length);
            // The last 4 * 1024 samples are compared with the unprocessed sine's RMS of 0.5 / √2.
            // A 6 dB peak at the tone's own 1000 Hz gives 10^(6/20) ≈ 2.0.
            Assert.Equal(2.0, AudioFiles.Rms(played, 12 * 1024, 4 * 1024) / (0.5 / Math.Sqrt(2)), 1);
        }

        [Fact]
        public void PlaybackDeviceWritesFramesAfterVolumeEqualizerAndCutoff()
        {
            string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            Environment.SetEnvironmentVariable("ZALBERIA_PLAYBACK_WAV", output);
            List<AudioFrame> frames = new List<AudioFrame>();
            using (VirtualMicrophone mic = new VirtualMicrophone())
            {
                mic.AudioFrameReady += (s, e) => frames.Add(e.AudioFrame);
                mic.Open(AudioFiles.WriteSine(1000, 0.5f, 16000, 4 * 1024));
                mic.Start();
                AudioFiles.WaitWhileStreaming(mic);
            }

            using (PlaybackDevice device = new PlaybackDevice())
            {
                // Only device index 0 can be connected.
                Assert.False(device.Connect(1));
                Assert.True(device.Connect(0));
                device.Volume = 0.5f;
                // The frames are played four times, once per setting, giving four segments of 4 *
                // 1024 samples each.
                frames.ForEach(device.PlayFrame);
                device.InitEQ(new float[] { 1000f, 3000f });
                device.SetPeakGain(0, 6f);
                frames.ForEach(device.PlayFrame);
                device.ResetEQ();
                device.InitCutoffFilter(4000f, -20f, 6000f, 0f);
                frames.ForEach(device.PlayFrame);
                device.ResetCutoffFilter();
                device.Muted = true;
                frames.ForEach(device.PlayFrame);
            }
            frames.ForEach(f => f.Dispose());

            float[] played = AudioFiles.ReadSamples(output);
            int segment = 4 * 1024;
            Assert.Equal(4 * segment, played.Length);
            double plain = AudioFiles.Rms(played, segment / 2, segment / 2);
            // A 0.5 sine at Volume 0.5 has an RMS of 0.25 / √2 ≈ 0.177.
            Assert.Equal(0.5 * 0.5 / Math.Sqrt(2), plain, 2);
            // Each level is measured over the second half of its segment. Here the 6 dB equalizer
            // band at 1000 Hz roughly doubles the plain level.
            Assert.Equal(2.0, AudioFiles.Rms(played, segment * 3 / 2, segment / 2) / plain, 1);
            // With the cutoff filter, the 1000 Hz tone must fall to between 0.05 and 0.2 of the
            // plain level, about -26 to -14 dB.
            Assert.InRange(AudioFiles.Rms(played, segment * 5 / 2, segment / 2) / plain, 0.05, 0.2);
            // The muted pass must write exact zeros.
            Assert.Equal(0.0, AudioFiles.Rms(played, segment * 3, segment));
        }
    }
}
