/*
 * Plays a 1024-sample sine of amplitude 0.5 through a virtual microphone and keeps the last frame.
 * The test expects that frame to carry a capture time inside the test run and one min/max pair
 * near ±0.5. It expects a native copy to wrap into an equal frame, Dispose to be repeatable and to
 * make later copies null, and a default frame to have no pairs and no copy.
 */
using System;
using Xunit;
using ZalbeRia;

namespace ZalbeRia.Tests
{
    public class AudioFrameTests
    {
        [Fact]
        public unsafe void FrameKeepsCaptureTimeBoundsAndCopiesUntilDisposed()
        {
            AudioFrame frame = null;
            DateTime start = DateTime.Now;
            using (VirtualMicrophone mic = new VirtualMicrophone())
            {
                mic.AudioFrameReady += (s, e) => frame = e.AudioFrame;
                mic.Open(AudioFiles.WriteSine(1000, 0.5f, 16000, 1024));
                mic.Start();
                AudioFiles.WaitWhileStreaming(mic);
            }

            Assert.InRange(frame.SystemTime, start, DateTime.Now);
            Assert.Single(frame.MinMax);
            Assert.InRange(frame.MinMax[0].min, -0.51f, -0.49f);
            Assert.InRange(frame.MinMax[0].max, 0.49f, 0.51f);

            using (AudioFrame copy = new AudioFrame(frame.MakeNativeCopy()))
            {
                Assert.Equal(frame.MinMax[0].max, copy.MinMax[0].max);
                Assert.Equal(frame.SystemTime, copy.SystemTime);
            }
            frame.Dispose();
            Assert.True(frame.MakeNativeCopy() == null);
            frame.Dispose();

            AudioFrame empty = new AudioFrame();
            Assert.Empty(empty.MinMax);
            Assert.True(empty.MakeNativeCopy() == null);
        }
    }
}
