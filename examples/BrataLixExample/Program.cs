// Detects the stand-in cameras, connects to one, sets exposure and pseudo-colour, streams a few
// frames through a blob and an edge detector, then plays the same images back through VirtualCamera.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using BrataLix;
using BrataLix.MV;

static class Program
{
    /// <summary>
    /// Steps run in a fixed order: detect, connect, configure, stream three frames, disconnect,
    /// then replay. Each wait is capped at five seconds, so a silent device ends the run instead of
    /// hanging it.
    /// </summary>
    static void Main()
    {
        // The frames folder beside the executable is used twice: as the last field of the camera
        // entry below and as VirtualCamera's source.
        string frames = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "frames");
        // Both variables are set only when absent, so values from the shell win. They are set
        // before CameraDetector.Instance is first used.
        if (Environment.GetEnvironmentVariable("BRATALIX_CAMERAS") == null)
            Environment.SetEnvironmentVariable("BRATALIX_CAMERAS", "XVC1x00,SN1001,127.0.0.1," + frames);
        if (Environment.GetEnvironmentVariable("BRATALIX_MV_TOOLS") == null)
            Environment.SetEnvironmentVariable("BRATALIX_MV_TOOLS", "BlobAnalysis,EdgeDetection");

        // The handler can run once per detected camera; address keeps the first one reported, and
        // later cameras are only printed.
        var detected = new ManualResetEventSlim();
        string address = null;
        CameraDetector.Instance.CameraDetected += (s, e) =>
        {
            Console.WriteLine($"Detected {e.CameraType} at {e.CameraIPAddress}, MAC {e.CameraMACAddress}, can connect: {e.CanConnect}");
            address = address ?? e.CameraIPAddress;
            detected.Set();
        };
        // The handler is attached before waiting, so a camera reported at any time after
        // subscribing releases the wait.
        if (!detected.Wait(5000)) { Console.WriteLine("No camera detected"); return; }
        CameraDetector.Instance.StopMonitoring();

        using (var camera = new Camera())
        {
            var ready = new ManualResetEventSlim();
            camera.CameraReady += (s, e) => { Console.WriteLine("Camera ready: " + e.Reason); ready.Set(); };
            // When Connect returns false no wait happens; otherwise the call waits for
            // CameraReady. Returning here still disposes the camera through using.
            if (!camera.Connect(address) || !ready.Wait(5000)) { Console.WriteLine("Connection failed"); return; }
            Console.WriteLine($"Connected to {camera.CameraType} {camera.SerialNumber}, MAC {camera.MACAddress}, AOI {camera.AOI}");

            camera.ExposureTimeGlobal = 2000;
            camera.setPseudoColorOpMode(PseudoColorSources.Image, PseudoColorOpModes.Manual);
            camera.SetPseudoColorLevels(PseudoColorSources.Image, 20, 220);
            camera.GetPseudoColorLevels(PseudoColorSources.Image, out int left, out int right);
            Console.WriteLine($"Exposure {camera.ExposureTimeGlobal} us, pseudo-colour levels {left}..{right}");

            // Index 0 is used as the blob tool and 1 as the edge tool, here and in Print's
            // MVResults.
            var vision = (MachineVisionSet)camera.MachineVision;
            Console.WriteLine($"{vision.NumMVObjects} vision tools");
            var blob = (BlobDetectorParameters)vision.GetParameters(0);
            blob.Enabled = true;
            blob.LowerThreshold = 128;
            var edge = (EdgeDetectorParameters)vision.GetParameters(1);
            edge.Enabled = true;
            edge.StrengthThreshold = 40;
            // The edge search area spans the full AOI width and is 10 rows high, covering rows 25
            // to 34.
            edge.AOI = new Rectangle(0, 25, camera.AOI.Width, 10);

            int count = 0;
            var done = new ManualResetEventSlim();
            camera.BufferReady += (s, e) =>
            {
                // Interlocked.Increment keeps the count exact across threads. Calls 1 to 3 print,
                // and the fourth and later calls set done and return, so at most three frames are
                // printed.
                if (Interlocked.Increment(ref count) > 3) { done.Set(); return; }
                Print(e);
            };
            camera.Start();
            done.Wait(5000);
            camera.Stop();
            camera.Disconnect();
        }

        using (var player = new VirtualCamera(frames))
        {
            int played = 0;
            var stopped = new ManualResetEventSlim();
            player.BufferReady += (s, e) => played++;
            player.StreamingStateChanged += (s, e) => { if (e.NewState == StreamingMode.Stopped) stopped.Set(); };
            player.PlaybackSpeedFactor = 4;
            player.Start();
            stopped.Wait(5000);
            Console.WriteLine($"Played {played} frames of {player.Source} at x{player.PlaybackSpeedFactor}");
        }
    }

    static void Print(CameraBufferReadyEventArgs e)
    {
        var image = (MImageInfo)e.Image;
        Console.WriteLine($"Frame {e.MetaData.FrameCounter}: {image.Width}x{image.Height} {image.PixelType}, exposure {e.MetaData.ExposureTime} us, at {e.MetaData.Timestamp:HH:mm:ss.fff}");
        var histogram = new int[256];
        using (Bitmap bitmap = image.ToBitmap())
        {
            // The bitmap is locked in its own pixel format. Each row is copied whole, Stride bytes
            // with padding included, and only its first Width bytes are counted, one byte per
            // pixel.
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
            var row = new byte[data.Stride];
            for (int y = 0; y < bitmap.Height; y++)
            {
                System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                for (int x = 0; x < bitmap.Width; x++) histogram[row[x]]++;
            }
            bitmap.UnlockBits(data);
        }
        using (Bitmap chart = Camera.CreateHistogramImage(histogram, histogram.Length, 256, 64))
        {
            // Example: two pixels at level 10 and two at 30 give levels 10..30, mean (2*10+2*30)/4
            // = 20, and mode 10, since IndexOf returns the first of equal maxima. An image with no
            // pixels leaves levels empty, so First() throws.
            int[] levels = Enumerable.Range(0, 256).Where(i => histogram[i] > 0).ToArray();
            double mean = Enumerable.Range(0, 256).Sum(i => (double)i * histogram[i]) / histogram.Sum();
            Console.WriteLine($"  histogram: levels {levels.First()}..{levels.Last()}, mean {mean:F1}, mode {Array.IndexOf(histogram, histogram.Max())}, chart {chart.Width}x{chart.Height}");
        }
        var blobs = (BlobDetectorResults)e.MVResults[0];
        for (int i = 0; i < blobs.NumBlobs; i++)
            using (MBlob b = blobs.GetBlob(i))
                Console.WriteLine($"  blob {i}: area {b.Area}, centre ({b.Cx:F1}, {b.Cy:F1}), box {b.BoundingBox}");
        var edges = (EdgeDetectorResults)e.MVResults[1];
        for (int i = 0; i < edges.NumEdges; i++)
        {
            Edge d = edges.GetEdge(i);
            Console.WriteLine($"  edge {i}: {d.Polarity} at {d.Position:F1} ({d.X:F1}, {d.Y:F1}), strength {d.Strength:F0}");
        }
    }
}
