/*
 * Wraps a streaming source's machine-vision tools for managed code. The constructor keeps the
 * native source pointer and reads its tool count once. MakeParameters and MakeResults each map a
 * native type code through MVUtility.GetMVType to the matching managed wrapper class, then attach
 * that wrapper to the native parameters or results pointer. The two switches list the same sixteen
 * tool types in the same order, so a new tool type needs a case in both; an unlisted type falls
 * back to the base MVParameters or MVResults.
 */
using BrataLix.MV;
using MachineVisionLib;
using static BrataLix.NativeMethods;

namespace BrataLix
{
    public partial class MachineVisionSet
    {
        /// <summary>The vision tools of a streaming source; their handles run from 0 to NumMVObjects - 1.</summary>
        public unsafe MachineVisionSet(WeldSDK.StreamingSource* camera)
        {
            pCam = camera;
            // The count is fixed at construction; nothing here reads it again.
            numTools = GetMVToolCount(camera);
        }

        /// <summary>The parameters class of the tool's type over its native parameters (unattached for an unknown handle).</summary>
        private unsafe IMVParameters MakeParameters(int hTool)
        {
            // Fetched before the type switch; this same pointer is attached whatever class is
            // chosen, the base class included.
            CMVParameters* p = GetMVToolParameters(pCam, hTool);
            MVParameters result;
            // The native type code is translated to MVTypes first, so the cases compare managed
            // enum values.
            switch (MVUtility.GetMVType(GetMVToolType(pCam, hTool)))
            {
                case MVTypes.BlobAnalysis: result = new BlobDetectorParameters(); break;
                case MVTypes.EdgeDetection: result = new EdgeDetectorParameters(); break;
                case MVTypes.Caliper: result = new CaliperParameters(); break;
                case MVTypes.SharpnessIndex: result = new SharpnessIndexParameters(); break;
                case MVTypes.LightMeter: result = new LightMeterParameters(); break;
                case MVTypes.Convolution: result = new ConvolutionParameters(); break;
                case MVTypes.PatternMatch: result = new PatternMatchParameters(); break;
                case MVTypes.CannyEdge: result = new CannyEdgeParameters(); break;
                case MVTypes.HoughTransform: result = new HoughTransformParameters(); break;
                case MVTypes.Sobel: result = new SobelParameters(); break;
                case MVTypes.TemplMatch: result = new TemplMatchParameters(); break;
                case MVTypes.BlurFilter: result = new BlurFilterParameters(); break;
                case MVTypes.FourierTransform: result = new FourierTransformParameters(); break;
                case MVTypes.LineProfile: result = new LineProfileParameters(); break;
                case MVTypes.WeldPool: result = new WeldPoolParameters(); break;
                case MVTypes.FeatureMatching: result = new FeatureMatchingParameters(); break;
                // Unknown types get the base MVParameters, so the method never returns null.
                default: result = new MVParameters(); break;
            }
            // The local is typed MVParameters rather than the interface, so AttachParameters can
            // be called on whichever subclass was created.
            result.AttachParameters(p);
            return result;
        }

        /// <summary>The results class of the tool's type over native results.</summary>
        internal static unsafe IMVResults MakeResults(CMVResults* r)
        {
            MVResults result;
            // The type comes from the results object itself, so neither a source nor a tool handle
            // is needed and the method can be static.
            switch (MVUtility.GetMVType(CMVResultsGetMvType(r)))
            {
                case MVTypes.BlobAnalysis: result = new BlobDetectorResults(); break;
                case MVTypes.EdgeDetection: result = new EdgeDetectorResults(); break;
                case MVTypes.Caliper: result = new CaliperResults(); break;
                case MVTypes.SharpnessIndex: result = new SharpnessIndexResults(); break;
                case MVTypes.LightMeter: result = new LightMeterResults(); break;
                case MVTypes.Convolution: result = new ConvolutionResults(); break;
                case MVTypes.PatternMatch: result = new PatternMatchResults(); break;
                case MVTypes.CannyEdge: result = new CannyEdgeResults(); break;
                case MVTypes.HoughTransform: result = new HoughTransformResults(); break;
                case MVTypes.Sobel: result = new SobelResults(); break;
                case MVTypes.TemplMatch: result = new TemplMatchResults(); break;
                case MVTypes.BlurFilter: result = new BlurFilterResults(); break;
                case MVTypes.FourierTransform: result = new FourierTransformResults(); break;
                case MVTypes.LineProfile: result = new LineProfileResults(); break;
                case MVTypes.WeldPool: result = new WeldPoolResults(); break;
                case MVTypes.FeatureMatching: result = new FeatureMatchingResults(); break;
                // Same fallback as MakeParameters: an unlisted type yields a plain MVResults.
                default: result = new MVResults(); break;
            }
            result.AttachResults(r);
            return result;
        }
    }
}
