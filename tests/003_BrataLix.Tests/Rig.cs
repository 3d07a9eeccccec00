using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using BrataLix;
using BrataLix.MV;
using Xunit;

// The cameras and vision tools are named by process-wide settings, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Draws test images, writes a camera folder and names it (and every vision tool) in the settings.</summary>
static class Rig
{
    public const string Address = "127.0.0.1";
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "bratalix-tests-" + Guid.NewGuid().ToString("N"));
    public static readonly MVTypes[] Tools =
    {
        MVTypes.BlurFilter, MVTypes.Convolution, MVTypes.Sobel, MVTypes.FourierTransform, MVTypes.BlobAnalysis, MVTypes.EdgeDetection,
        MVTypes.Caliper, MVTypes.LightMeter, MVTypes.SharpnessIndex, MVTypes.LineProfile, MVTypes.TemplMatch, MVTypes.CannyEdge, MVTypes.WeldPool,
    };

    static Rig()
    {
        Directory.CreateDirectory(Folder);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(Folder, true);
        for (int i = 0; i < 3; i++)
            using (Bitmap frame = Draw(g => g.FillRectangle(Brushes.White, 10 + 10 * i, 10, 20, 20)))
                frame.Save(Path.Combine(Folder, $"f{i}.png"), ImageFormat.Png);
        Environment.SetEnvironmentVariable("BRATALIX_CAMERAS", $"XVC1x00,SN42,{Address},{Folder}");
        Environment.SetEnvironmentVariable("BRATALIX_MV_TOOLS", string.Join(",", Tools));
    }

    public static void Init() { }

    /// <summary>A 64x48 black picture with what paint draws on it.</summary>
    public static Bitmap Draw(Action<Graphics> paint)
    {
        var b = new Bitmap(64, 48, PixelFormat.Format24bppRgb);
        using (Graphics g = Graphics.FromImage(b))
        {
            g.Clear(Color.Black);
            paint(g);
        }
        return b;
    }

    public static unsafe RawImage Raw(Action<Graphics> paint)
    {
        using (Bitmap b = Draw(paint))
        using (var view = new MImageInfo(b))
            return new RawImage(view.GetXImage(), RawImage.PixelCopyMode.Deep);
    }

    public static Camera Connected()
    {
        Init();
        var camera = new Camera();
        Assert.True(camera.Connect(Address));
        return camera;
    }

    public static VirtualCamera Player()
    {
        Init();
        return new VirtualCamera(Folder);
    }

    public static T Tool<T>(IImageStreamingSource source, MVTypes type) where T : MVParameters
    {
        var p = (T)((MachineVisionSet)source.MachineVision).GetParameters(Array.IndexOf(Tools, type));
        p.Enabled = true;
        return p;
    }

    /// <summary>Runs a drawn image through the player's tools and returns the result of the tool of that type.</summary>
    public static T Run<T>(VirtualCamera player, MVTypes type, Action<Graphics> paint) where T : MVResults
    {
        IMVResults[] results = null;
        EventHandler<CameraBufferReadyEventArgs> grab = (s, e) => results = e.MVResults;
        player.BufferReady += grab;
        using (RawImage image = Raw(paint)) player.ProcessRawImage(image);
        player.BufferReady -= grab;
        return (T)results[Array.IndexOf(Tools, type)];
    }

    public static bool Until(Func<bool> condition, int ms = 5000)
    {
        return SpinWait.SpinUntil(condition, ms);
    }
}
