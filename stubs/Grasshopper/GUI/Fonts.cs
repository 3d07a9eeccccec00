// Stand-in for Grasshopper's font server, preview arguments and number slider (Rhino's visual
// programming host): the fonts the canvas draws with, measured through System.Drawing.
using System;
using System.Drawing;
using Rhino.Display;

namespace Grasshopper.Kernel
{
    public static class GH_FontServer
    {
        private static readonly Graphics measure = Graphics.FromImage(new Bitmap(1, 1));

        public static FontFamily FamilyStandard => FontFamily.GenericSansSerif;
        public static Font Standard { get; } = new Font(FamilyStandard, 8f);
        public static Font StandardAdjusted => Standard;

        public static int StringWidth(string text, Font font)
        {
            if (string.IsNullOrEmpty(text)) return 0;
            lock (measure) return (int)Math.Ceiling(measure.MeasureString(text, font).Width);
        }
    }

    /// <summary>What a component draws its viewport preview with.</summary>
    public interface IGH_PreviewArgs
    {
        DisplayPipeline Display { get; }
        Color WireColour { get; }
        Color WireColour_Selected { get; }
    }

    public class GH_PreviewWireArgs
    {
        public GH_PreviewWireArgs(DisplayPipeline pipeline) { Pipeline = pipeline; }

        public DisplayPipeline Pipeline { get; }
    }
}

namespace Grasshopper.Kernel.Special
{
    /// <summary>A number slider's values, as the slider editor shows and changes them.</summary>
    public class GH_NumberSlider
    {
        public string NickName { get; set; }
        public GH_SliderValues Slider { get; } = new GH_SliderValues();
    }

    public class GH_SliderValues
    {
        public decimal Minimum { get; set; }
        public decimal Maximum { get; set; }
        public decimal Value { get; set; }
        public int DecimalPlaces { get; set; }
        public GUI.Base.GH_SliderAccuracy Type { get; set; }
    }
}
