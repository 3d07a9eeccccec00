// Stand-in for the camera SDK's accessor classes over the vision tools' native parameter blocks
// (generated beside MachineVisionLib in the mixed-mode assembly): one getter and setter per field.
using System;
using LorlaviaCommon;
using MachineVisionLib;

namespace BrataLix.MV
{
    internal static unsafe class LightMeter
    {
        internal static double GetLeftTailSize(CLightMeterParameters* p) => p->LeftTailSize;
        internal static void SetLeftTailSize(CLightMeterParameters* p, double v) => p->LeftTailSize = v;
        internal static double GetRightTailSize(CLightMeterParameters* p) => p->RightTailSize;
        internal static void SetRightTailSize(CLightMeterParameters* p, double v) => p->RightTailSize = v;
        internal static double GetUpperLimit(CLightMeterParameters* p) => p->UpperLimit;
        internal static void SetUpperLimit(CLightMeterParameters* p, double v) => p->UpperLimit = v;
        internal static double GetLowerLimit(CLightMeterParameters* p) => p->LowerLimit;
        internal static void SetLowerLimit(CLightMeterParameters* p, double v) => p->LowerLimit = v;
        internal static int GetBlurFilterSize(CLightMeterParameters* p) => p->BlurFilterSize;
        internal static void SetBlurFilterSize(CLightMeterParameters* p, int v) => p->BlurFilterSize = v;
        internal static int GetMinBlobSize(CLightMeterParameters* p) => p->MinBlobSize;
        internal static void SetMinBlobSize(CLightMeterParameters* p, int v) => p->MinBlobSize = v;
        internal static LightMeterMode GetLightMeterMode(CLightMeterParameters* p) => p->Mode;
        internal static void SetLightMeterMode(CLightMeterParameters* p, LightMeterMode v) => p->Mode = v;
    }

    internal static unsafe class LineProfile
    {
        internal static double GetInclination(CLineProfileParameters* p) => p->Inclination;
        internal static void SetInclination(CLineProfileParameters* p, double v) => p->Inclination = v;
        internal static double GetViewportThickness(CLineProfileParameters* p) => p->ViewportThickness;
        internal static void SetViewportThickness(CLineProfileParameters* p, double v) => p->ViewportThickness = v;
        internal static double GetViewportLength(CLineProfileParameters* p) => p->ViewportLength;
        internal static void SetViewportLength(CLineProfileParameters* p, double v) => p->ViewportLength = v;
    }

    internal static unsafe class Sobel
    {
        internal static int GetKernelSize(CSobelParameters* p) => p->KernelSize;
        internal static void SetKernelSize(CSobelParameters* p, int v) => p->KernelSize = v;
    }

    internal static unsafe class BlurFilter
    {
        internal static int GetBlurKernelSize(CBlurFilterParameters* p) => p->BlurKernelSize;
        internal static void SetBlurKernelSize(CBlurFilterParameters* p, int v) => p->BlurKernelSize = v;
        internal static BlurFilterType GetBlurFilterType(CBlurFilterParameters* p) => p->Type;
        internal static void SetBlurFilterType(CBlurFilterParameters* p, BlurFilterType v) => p->Type = v;
    }

    internal static unsafe class TemplateMatching
    {
        internal static MachineVisionLib.MVAction GetAction(CTemplMatchParameters* p) => p->Action;
        internal static void SetAction(CTemplMatchParameters* p, MachineVisionLib.MVAction v) => p->Action = v;
        internal static double GetMatchingThreshold(CTemplMatchParameters* p) => p->MatchingThreshold;
        internal static void SetMatchingThreshold(CTemplMatchParameters* p, double v) => p->MatchingThreshold = v;
    }

    internal static unsafe class HoughTransform
    {
        internal static double Get_threshold(CHoughTransformParameters* p) => p->threshold;
        internal static void Set_threshold(CHoughTransformParameters* p, double v) => p->threshold = v;
        internal static double Get_distanceResolution(CHoughTransformParameters* p) => p->distanceResolution;
        internal static void Set_distanceResolution(CHoughTransformParameters* p, double v) => p->distanceResolution = v;
        internal static double Get_angleResolution(CHoughTransformParameters* p) => p->angleResolution;
        internal static void Set_angleResolution(CHoughTransformParameters* p, double v) => p->angleResolution = v;
        internal static double Get_minAngle(CHoughTransformParameters* p) => p->minAngle;
        internal static void Set_minAngle(CHoughTransformParameters* p, double v) => p->minAngle = v;
        internal static double Get_maxAngle(CHoughTransformParameters* p) => p->maxAngle;
        internal static void Set_maxAngle(CHoughTransformParameters* p, double v) => p->maxAngle = v;
        internal static HoughTransformType Get_houghTransformType(CHoughTransformParameters* p) => p->houghTransformType;
        internal static void Set_houghTransformType(CHoughTransformParameters* p, HoughTransformType v) => p->houghTransformType = v;
        internal static double Get_lineLength(CHoughTransformParameters* p) => p->lineLength;
        internal static void Set_lineLength(CHoughTransformParameters* p, double v) => p->lineLength = v;
        internal static double Get_lineGap(CHoughTransformParameters* p) => p->lineGap;
        internal static void Set_lineGap(CHoughTransformParameters* p, double v) => p->lineGap = v;
        internal static double Get_minDist(CHoughTransformParameters* p) => p->minDist;
        internal static void Set_minDist(CHoughTransformParameters* p, double v) => p->minDist = v;
        internal static double Get_angleTolerance(CHoughTransformParameters* p) => p->angleTolerance;
        internal static void Set_angleTolerance(CHoughTransformParameters* p, double v) => p->angleTolerance = v;
    }

    internal static unsafe class GeomatrixMatch
    {
        internal static double Get_imageFraction(CGeoMatchParameters* p) => p->imageFraction;
        internal static void Set_imageFraction(CGeoMatchParameters* p, double v) => p->imageFraction = v;
        internal static int Get_imageDistanceThreshold(CGeoMatchParameters* p) => p->imageDistanceThreshold;
        internal static void Set_imageDistanceThreshold(CGeoMatchParameters* p, int v) => p->imageDistanceThreshold = v;
        internal static double Get_modelFraction(CGeoMatchParameters* p) => p->modelFraction;
        internal static void Set_modelFraction(CGeoMatchParameters* p, double v) => p->modelFraction = v;
        internal static int Get_modelDistanceThreshold(CGeoMatchParameters* p) => p->modelDistanceThreshold;
        internal static void Set_modelDistanceThreshold(CGeoMatchParameters* p, int v) => p->modelDistanceThreshold = v;
        internal static int Get_numPtsToSkip(CGeoMatchParameters* p) => p->numPtsToSkip;
        internal static void Set_numPtsToSkip(CGeoMatchParameters* p, int v) => p->numPtsToSkip = v;
        internal static MachineVisionLib.MVAction Get_action(CGeoMatchParameters* p) => p->action;
        internal static void Set_action(CGeoMatchParameters* p, MachineVisionLib.MVAction v) => p->action = v;
        internal static XReverseMatchingType Get_matchingType(CGeoMatchParameters* p) => p->matchingType;
        internal static void Set_matchingType(CGeoMatchParameters* p, XReverseMatchingType v) => p->matchingType = v;
        internal static double Get_pointDensityFactor(CGeoMatchParameters* p) => p->pointDensityFactor;
        internal static void Set_pointDensityFactor(CGeoMatchParameters* p, double v) => p->pointDensityFactor = v;
        internal static int Get_modelID(CGeoMatchParameters* p) => p->modelID;
    }

    /// <summary>Kernels are square, (2 radius + 1) wide, radius 0 to 7; elements are addressed row, column.</summary>
    internal static unsafe class ConvolutionKernels
    {
        internal static void CreateKernel(CConvolutionParameters* p, XKernelType type, int radius)
        {
            int r = Math.Max(0, Math.Min((CConvolutionParameters.MaxSide - 1) / 2, radius)), n = 2 * r + 1;
            double sigma = Math.Max(0.5, r / 2.0);
            p->Radius = r;
            p->ScaleFactor = 1;
            for (int y = -r; y <= r; y++)
                for (int x = -r; x <= r; x++)
                {
                    double g = Math.Exp(-(x * x + y * y) / (2 * sigma * sigma)), d2 = x * x + y * y, v;
                    switch (type)
                    {
                        case XKernelType.XKernelBlur: v = 1.0 / (n * n); break;
                        case XKernelType.XKernelGaussian: case XKernelType.XKernelUnsharp: v = g; break;
                        case XKernelType.XKernelLaplacian: v = x == 0 && y == 0 ? 1 - n * n : 1; break;
                        case XKernelType.XKernelLaplOfGauss: v = (d2 - 2 * sigma * sigma) / Math.Pow(sigma, 4) * g; break;
                        case XKernelType.XKernelSobelHor: v = d2 == 0 ? 0 : x / d2; break;
                        case XKernelType.XKernelSobelVert: v = d2 == 0 ? 0 : y / d2; break;
                        default: v = x == 0 && y == 0 ? 1 : 0; break;
                    }
                    p->Kernel[(y + r) * CConvolutionParameters.MaxSide + x + r] = v;
                }
            if (type == XKernelType.XKernelGaussian || type == XKernelType.XKernelUnsharp) Normalise(p, type == XKernelType.XKernelUnsharp);
            if (type == XKernelType.XKernelLaplOfGauss) ZeroSum(p);
        }

        /// <summary>Scales the Gaussian to sum 1; unsharp masking is then twice the identity less the Gaussian.</summary>
        static void Normalise(CConvolutionParameters* p, bool unsharp)
        {
            int n = 2 * p->Radius + 1;
            double sum = 0;
            for (int y = 0; y < n; y++) for (int x = 0; x < n; x++) sum += p->Kernel[y * CConvolutionParameters.MaxSide + x];
            for (int y = 0; y < n; y++)
                for (int x = 0; x < n; x++)
                {
                    double* k = &p->Kernel[y * CConvolutionParameters.MaxSide + x];
                    *k /= sum;
                    if (unsharp) *k = (x == p->Radius && y == p->Radius ? 2 : 0) - *k;
                }
        }

        static void ZeroSum(CConvolutionParameters* p)
        {
            int n = 2 * p->Radius + 1;
            double mean = 0;
            for (int y = 0; y < n; y++) for (int x = 0; x < n; x++) mean += p->Kernel[y * CConvolutionParameters.MaxSide + x] / (n * n);
            for (int y = 0; y < n; y++) for (int x = 0; x < n; x++) p->Kernel[y * CConvolutionParameters.MaxSide + x] -= mean;
        }

        static double* Element(CConvolutionParameters* p, ulong y, ulong x)
        {
            ulong n = (ulong)(2 * p->Radius + 1);
            if (y >= n || x >= n) throw new ArgumentOutOfRangeException(y >= n ? nameof(y) : nameof(x), "Outside the kernel");
            return &p->Kernel[(int)y * CConvolutionParameters.MaxSide + (int)x];
        }

        internal static double GetConvKernelElement(CConvolutionParameters* p, ulong y, ulong x) => *Element(p, y, x);
        internal static void SetConvKernelElement(CConvolutionParameters* p, ulong y, ulong x, double v) => *Element(p, y, x) = v;
        internal static int GetConvKernelRadius(CConvolutionParameters* p) => p->Radius;
        internal static void SetConvKernelRadius(CConvolutionParameters* p, int v) => p->Radius = Math.Max(0, Math.Min((CConvolutionParameters.MaxSide - 1) / 2, v));
        internal static double GetConvKernelScaleFactor(CConvolutionParameters* p) => p->ScaleFactor;
        internal static void SetConvKernelScaleFactor(CConvolutionParameters* p, double v) => p->ScaleFactor = v;
    }
}
