// Stand-in for the camera SDK's vision engine: the tool set of a streaming source. The tools are
// named by the setting BRATALIX_MV_TOOLS (MV type names separated by ',', e.g.
// "BlobAnalysis,EdgeDetection"), read when the source is made; their handles are their positions.
// Each frame runs the enabled tools in order on the image they ask for (unpacked, or tone-mapped
// through the pseudo-colour window); a filter tool's output image is the input of the tools after it.
using System;
using System.Collections.Generic;
using System.Linq;
using LorlaviaCommon;
using MachineVisionLib;
using WeldSDK.Emulation;

namespace WeldSDK.MV
{
    internal sealed unsafe class MVTool
    {
        internal MVType Type;
        internal CMVParameters* Parameters;
        internal CMVResults* Results;
        internal object Model;
    }

    internal sealed unsafe class MVEngine
    {
        internal const string Setting = "BRATALIX_MV_TOOLS";
        internal readonly List<MVTool> Tools = new List<MVTool>();

        internal MVEngine()
        {
            foreach (string name in (Environment.GetEnvironmentVariable(Setting) ?? "").Split(','))
                if (Enum.TryParse(name.Trim(), out MVType type) && type != MVType.None) Add(type);
        }

        void Add(MVType type)
        {
            var tool = new MVTool { Type = type, Parameters = (CMVParameters*)Img.Alloc(ParametersSize(type)), Results = (CMVResults*)Img.Alloc(ResultsSize(type)) };
            *tool.Parameters = new CMVParameters { MVType = type, ImageToProcess = ProcessImageType.Unpacked };
            *tool.Results = new CMVResults { Handle = Tools.Count, MVType = type, ProcessStatus = MVProcessStatus.Initializing };
            Vision.Defaults(tool);
            Tools.Add(tool);
        }

        internal MVType Type(int tool) => tool >= 0 && tool < Tools.Count ? Tools[tool].Type : MVType.None;

        internal CMVParameters* Parameters(int tool) => tool >= 0 && tool < Tools.Count ? Tools[tool].Parameters : null;

        static ulong ParametersSize(MVType t)
        {
            switch (t)
            {
                case MVType.BlobAnalysis: return (ulong)sizeof(CBlobDetectorParameters);
                case MVType.EdgeDetection: case MVType.Caliper: return (ulong)sizeof(CCaliperParameters);
                case MVType.CannyEdge: return (ulong)sizeof(CCannyEdgeParameters);
                case MVType.HoughTransform: return (ulong)sizeof(CHoughTransformParameters);
                case MVType.PatternMatch: return (ulong)sizeof(CGeoMatchParameters);
                case MVType.LightMeter: return (ulong)sizeof(CLightMeterParameters);
                case MVType.LineProfile: return (ulong)sizeof(CLineProfileParameters);
                case MVType.Sobel: return (ulong)sizeof(CSobelParameters);
                case MVType.BlurFilter: return (ulong)sizeof(CBlurFilterParameters);
                case MVType.TemplMatch: return (ulong)sizeof(CTemplMatchParameters);
                case MVType.Convolution: return (ulong)sizeof(CConvolutionParameters);
                case MVType.FeatureMatching: return (ulong)sizeof(CFeatureMatchingParameters);
                default: return (ulong)sizeof(CMVParameters);
            }
        }

        static ulong ResultsSize(MVType t)
        {
            switch (t)
            {
                case MVType.BlobAnalysis: return (ulong)sizeof(CBlobDetectorResults);
                case MVType.EdgeDetection: return (ulong)sizeof(CEdgeDetectorResults);
                case MVType.Caliper: return (ulong)sizeof(CCaliperResults);
                case MVType.SharpnessIndex: return (ulong)sizeof(CSharpnessIndexResults);
                case MVType.LightMeter: return (ulong)sizeof(CLightMeterResults);
                case MVType.TemplMatch: return (ulong)sizeof(CTemplMatchResults);
                case MVType.PatternMatch: return (ulong)sizeof(CGeoMatchResults);
                case MVType.CannyEdge: return (ulong)sizeof(CCannyEdgeResults);
                case MVType.LineProfile: return (ulong)sizeof(CLineProfileResults);
                case MVType.WeldPool: return (ulong)sizeof(CWeldPoolResults);
                case MVType.FeatureMatching: return (ulong)sizeof(CFeatureMatchingResults);
                default: return (ulong)sizeof(CFilterResults);
            }
        }

        /// <summary>Runs the tools over a frame; returns the result blocks of every tool, in handle order.</summary>
        internal CMVResults*[] Process(XImage* frame, FrameSource source)
        {
            var results = new CMVResults*[Tools.Count];
            double[] current = null, toneMapped = null;
            int width = frame->Width, height = frame->Height;
            double max = Img.MaxValue(frame);
            for (int i = 0; i < Tools.Count; i++)
            {
                MVTool tool = Tools[i];
                CMVParameters* p = tool.Parameters;
                results[i] = tool.Results;
                if (p->Enabled == 0) { Status(tool, MVProcessStatus.Disabled, false); continue; }
                if (p->Frames++ % (Math.Max(0, p->FramesToSkip) + 1) != 0) continue;
                current = current ?? Img.Plane(frame);
                double[] input;
                double range = max;
                switch (p->ImageToProcess)
                {
                    case ProcessImageType.Unpacked: input = current; break;
                    case ProcessImageType.Temperature: Status(tool, MVProcessStatus.ImageUnavailable, false); continue;
                    default: input = toneMapped = toneMapped ?? ToneMap(current, source.PseudoColor); range = 255; break;
                }
                var image = new Plane(input, width, height, range, p);
                try
                {
                    double[] output = Vision.Run(tool, image);
                    if (output != null && p->ImageToProcess == ProcessImageType.Unpacked) current = output;
                    else if (output != null) toneMapped = output;
                }
                catch (Exception) { Status(tool, MVProcessStatus.ProcessError, false); }
            }
            return results;
        }

        internal static void Status(MVTool tool, MVProcessStatus status, bool valid)
        {
            tool.Results->ProcessStatus = status;
            tool.Results->ResultStatus = valid ? MVResultStatus.Valid : MVResultStatus.NotValid;
        }

        /// <summary>8-bit image through the pseudo-colour window of the image source.</summary>
        static double[] ToneMap(double[] plane, PseudoColorState pc)
        {
            pc.Window(plane.Min(), plane.Max(), out double lo, out double hi);
            return plane.Select(v => Math.Max(0, Math.Min(255, Math.Round((v - lo) * 255 / (hi - lo))))).ToArray();
        }
    }

    /// <summary>A grey image given to a tool: values row by row, their full-scale value and the tool's area of interest.</summary>
    internal sealed unsafe class Plane
    {
        internal readonly double[] V;
        internal readonly int W, H;
        internal readonly double Range;
        internal readonly System.Drawing.Rectangle Aoi;

        internal Plane(double[] values, int width, int height, double range, CMVParameters* p)
        {
            V = values; W = width; H = height; Range = range;
            var aoi = new System.Drawing.Rectangle(p->AoiX, p->AoiY, p->AoiWidth, p->AoiHeight);
            Aoi = aoi.Width > 0 && aoi.Height > 0 ? System.Drawing.Rectangle.Intersect(aoi, new System.Drawing.Rectangle(0, 0, width, height)) : new System.Drawing.Rectangle(0, 0, width, height);
        }

        internal double this[int x, int y] => V[y * W + x];

        /// <summary>Bilinear sample, clamped to the image.</summary>
        internal double At(double x, double y)
        {
            x = Math.Max(0, Math.Min(W - 1, x)); y = Math.Max(0, Math.Min(H - 1, y));
            int x0 = (int)x, y0 = (int)y, x1 = Math.Min(W - 1, x0 + 1), y1 = Math.Min(H - 1, y0 + 1);
            double fx = x - x0, fy = y - y0;
            return (this[x0, y0] * (1 - fx) + this[x1, y0] * fx) * (1 - fy) + (this[x0, y1] * (1 - fx) + this[x1, y1] * fx) * fy;
        }
    }
}
