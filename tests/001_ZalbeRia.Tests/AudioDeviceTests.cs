using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZalbeRia;

namespace ZalbeRia.Tests
{
    public class AudioDeviceTests
    {
        [Fact]
        public void WeldMICStreamsTheMicrophoneBetweenConnectAndDisconnect()
        {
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
                    e.AudioFrame.Dispose();
                };

                mic.Volume = 0.5f;
                Assert.True(mic.Start());
                Assert.True(mic.IsStreaming);
                AudioFiles.WaitWhileStreaming(mic);
                Assert.Equal(new[] { "connected", "frame 0", "frame 1", "frame 2", "disconnected" }, events);
                Assert.All(peaks, p => Assert.InRange(p, 0.39f, 0.41f));

                mic.Muted = true;
                peaks.Clear();
                Assert.True(mic.Start());
                AudioFiles.WaitWhileStreaming(mic);
                Assert.Equal(new[] { 0f, 0f, 0f }, peaks);
                Assert.False(mic.Stop());

                Environment.SetEnvironmentVariable("ZALBERIA_MIC_WAV", null);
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
                Assert.False(mic.Start());
                Assert.False(mic.Open(Path.Combine(Path.GetTempPath(), "missing.wav")));

                Assert.True(mic.Open(AudioFiles.WriteSine(440, 0.5f, 8000, 2 * 1024 + 100)));
                Assert.True(mic.IsFileOpen);
                Assert.Equal(3, mic.FrameCount);
                Assert.True(mic.Start());
                AudioFiles.WaitWhileStreaming(mic);
                Assert.Equal(new[] { 0, 1, 2 }, indices);
                Assert.Equal(3, mic.CurrentFrameIndex);
                Assert.False(mic.Start());

                Assert.True(mic.Close());
                Assert.False(mic.IsFileOpen);
                Assert.False(mic.Close());

                Assert.True(mic.Open(AudioFiles.WriteSine(440, 0.5f, 8000, 20 * 1024)));
                indices.Clear();
                Assert.True(mic.Start());
                Assert.True(mic.Stop());
                Assert.False(mic.IsStreaming);
                Assert.True(indices.Count < 20);
                Assert.Equal(indices.Count, mic.CurrentFrameIndex);
            }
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
                Assert.False(device.Connect(1));
                Assert.True(device.Connect(0));
                device.Volume = 0.5f;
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
            Assert.Equal(0.5 * 0.5 / Math.Sqrt(2), plain, 2);
            Assert.Equal(2.0, AudioFiles.Rms(played, segment * 3 / 2, segment / 2) / plain, 1);
            Assert.InRange(AudioFiles.Rms(played, segment * 5 / 2, segment / 2) / plain, 0.05, 0.2);
            Assert.Equal(0.0, AudioFiles.Rms(played, segment * 3, segment));
        }
    }
}
