// Stand-in for the camera SDK's native enumerations (WeldSDK, LorlaviaCommon, MachineVisionLib).
// The product casts between these and its own enums by number, so the numbers equal its own; where
// its files spell one native value in several ways, every spelling is a member with that number.
namespace WeldSDK
{
    public enum AutoControlModes { Off = 0, Once = 1, Continuous = 2 }
    public enum GlobalShutterGainMode { LowGain = 0, HighGain = 1 }
    public enum ShutterModes { Rolling = 0, Global = 1 }
    public enum ToneMapModes { Manual = 0, Automatic = 1 }
    public enum StrobeModes { MatchExposure = 0, UseStrobePulseLength = 1 }
    public enum TriggerModes { FreeRunning = 0, FixedExposure = 1, PulseWidthExposure = 2 }
    public enum TriggerPolarities { Positive = 0, Negative = 1 }
    public enum PixelDepths { Bpp8 = 0, Bpp12 = 1, Bpp14 = 2, Bpp16 = 3, Bpp64F = 4 }
    public enum TraceControlFlags { Essential = 0, Important = 1, Regular = 2, Verbose = 99, NoDebugTrace = 128 }
    public enum FlipModes { None = 0, FlipVertical = 1, FlipHorizontal = 2, FlipBoth = 3 }
    public enum PseudoColorSources { Image = 0, Temperature = 1 }
    public enum PseudoColorOpModes { Manual = 0, RangeFraction = 1 }
}

namespace LorlaviaCommon
{
    public enum XPixelType
    {
        XPT_NONE = 0, XPT_MONO8 = 1, XPT_MONO12PACKED = 2, XPT_BAYERGR8 = 3, XPT_BAYERRG8 = 4, XPT_BAYERGB8 = 5,
        XPT_BAYERBG8 = 6, XPT_BAYERRG12PACKED = 7, XPT_BAYERGR16 = 8, XPT_BAYERRG16 = 9, XPT_MONO16 = 10,
        XPT_RGB8 = 11, XPT_RGB16 = 12, XPT_RGBA8 = 13, XPT_RGBA16 = 14, XPT_MONO14 = 15, XPT_RGB14 = 16,
        XPT_MONO12 = 17, XPT_RGB12 = 18, XPT_MONOF = 19, XPT_MONOD = 20, XPT_BAYERRG12UNPACKED = 23,
        XPixelType_Mono8 = XPT_MONO8, XPixelType_Mono16 = XPT_MONO16,
    }

    public enum ProcessImageType { Unpacked = 0, ToneMapped = 1, Palette = 2, Temperature = 3 }

    public enum XPolarity { Any = 0, Positive = 1, Negative = 2, XAny = Any, XPositive = Positive, XNegative = Negative }

    public enum XThresholdMode
    {
        FixedAboveLower = 0, FixedBelowLower = 1, FixedBetween = 2, FixedOutside = 3, Adaptive = 4, OtsuThreshold = 5,
        OtsuThresholdInv = 6, MultiOtsuThreshold = 7, TriangleThreshold = 8, TriangleThresholdInv = 9, AdaptiveMean = 10,
        AdaptiveMeanInv = 11, AdaptiveGauss = 12, AdaptiveGaussInv = 13,
        XFixedAboveLower = FixedAboveLower, XFixedBelowLower = FixedBelowLower, XFixedBetween = FixedBetween,
        XFixedOutside = FixedOutside, XAdaptive = Adaptive, XOtsuThreshold = OtsuThreshold, XOtsuThresholdInv = OtsuThresholdInv,
        XMultiOtsuThreshold = MultiOtsuThreshold, XTriangleThreshold = TriangleThreshold, XTriangleThresholdInv = TriangleThresholdInv,
        XAdaptiveMean = AdaptiveMean, XAdaptiveMeanInv = AdaptiveMeanInv, XAdaptiveGauss = AdaptiveGauss, XAdaptiveGaussInv = AdaptiveGaussInv,
    }

    public enum XSortMode
    {
        SortByScore = 0, SortByPosition = 1, SortByInvPosition = 2,
        XSortScore = SortByScore, XSortPositionInc = SortByPosition, XSortPositionDec = SortByInvPosition,
    }

    public enum XSegmentMode { Linear = 0, NonLinear = 1, Unknown = 2, XLinear = Linear, XNonLinear = NonLinear, XNONE = Unknown }

    public enum XScoreFuncType
    {
        score_function_position_E1 = 0, score_function_strength_E1 = 1, score_function_pair_position = 2,
        score_function_pair_size = 3, score_function_position_E2 = 4, score_function_strength_E2 = 5, score_function_straddle = 6,
        XPositionE1 = 0, XStrengthE1 = 1, XPairPosition = 2, XPairSize = 3, XPositionE2 = 4, XStrengthE2 = 5, XStraddle = 6,
    }

    public enum XReverseMatchingType
    {
        X_REVERSE_MATCHING_BOX = 0, X_REVERSE_MATCHING_ALL_IMAGE = 1, X_REVERSE_MATCHING_NONE = 2,
        XReverseBox = 0, XReverseAllImage = 1, XReverseNone = 2,
    }

    public enum LightMeterMode
    {
        XCONVENTIONAL = 0, XHOTSPOT = 1, XCOLDSPOT = 2,
        LightMeterConventional = 0, LightMeterHotSpot = 1, LightMeterColdSpot = 2,
    }

    public enum HoughTransformType
    {
        X_HOUGH_TRANSFORM_TYPE_STANDARD = 0, X_HOUGH_TRANSFORM_TYPE_PROBABALISTIC_LINES = 1, X_HOUGH_TRANSFORM_TYPE_CIRCLES = 2,
        X_HOUGH_TRANSFORM_TYPE_ELLIPSES = 3, X_HOUGH_TRANSFORM_TYPE_GENERALIZED = 4,
        HoughStandard = 0, HoughProbLines = 1, HoughCircles = 2, HoughEllipses = 3, HoughGeneralized = 4,
    }

    public enum BlurFilterType { X_BLUR = 0, X_GAUSSIAN = 1, X_MEDIAN = 2, BlurFilterBlur = 0, BlurFilterGaussian = 1, BlurFilterMedian = 2 }

    public enum XKernelType
    {
        X_KERNEL_IDENTITY = 0, X_KERNEL_BLUR = 1, X_KERNEL_GAUSSIAN = 2, X_KERNEL_LAPLACIAN = 3, X_KERNEL_LAPL_OF_GAUSS = 4,
        X_KERNEL_UNSHARP = 5, X_KERNEL_SOBEL_HORIZONTAL = 6, X_KERNEL_SOBEL_VERTICAL = 7,
        XKernelIdentity = 0, XKernelBlur = 1, XKernelGaussian = 2, XKernelLaplacian = 3, XKernelLaplOfGauss = 4,
        XKernelUnsharp = 5, XKernelSobelHor = 6, XKernelSobelVert = 7,
    }

    public enum XFeatureDetectorType
    {
        HARRIS = 0, SHITOMASI = 1, FAST = 2, BRISK = 3, ORB = 4, AKAZE = 5, SIFT = 6,
        XFeaDet_HARRIS = 0, XFeaDet_SHITOMASI = 1, XFeaDet_FAST = 2, XFeaDet_BRISK = 3, XFeaDet_ORB = 4, XFeaDet_AKAZE = 5, XFeaDet_SIFT = 6,
    }

    public enum XFeatureDescriptorType
    {
        BRISK = 0, BRIEF = 1, ORB = 2, FREAK = 3, AKAZE = 4, SIFT = 5,
        XFeaDesc_BRISK = 0, XFeaDesc_BRIEF = 1, XFeaDesc_ORB = 2, XFeaDesc_FREAK = 3, XFeaDesc_AKAZE = 4, XFeaDesc_SIFT = 5,
    }

    public enum XFeatureMatcherType { BF = 0, FLANN = 1, XFeaMatch_BF = 0, XFeaMatch_FLANN = 1 }
}

namespace MachineVisionLib
{
    public enum MVType
    {
        None = 0, SharpnessIndex = 1, BlobAnalysis = 2, EdgeDetection = 3, Caliper = 4, LightMeter = 5, SeamTracker = 6,
        Convolution = 7, PatternMatch = 8, CannyEdge = 9, HoughTransform = 10, Sobel = 11, TemplMatch = 12, BlurFilter = 13,
        FourierTransform = 14, LineProfile = 15, WeldPool = 16, FeatureMatching = 17,
        NoOp = None,
    }

    public enum MVProcessStatus
    {
        Learning = 0, LearnOk = 1, LearnError = 2, Processing = 3, ProcessError = 4, ProcessOk = 5, Initializing = 6,
        Error = 7, Disabled = 8, ImageUnavailable = 9,
    }

    public enum MVResultStatus { NotValid = 0, Valid = 1 }

    public enum MVAction
    {
        None = 0, Learn = 1, Process = 2,
        MV_ACTION_NONE = 0, MV_ACTION_LEARN = 1, MV_ACTION_PROCESS = 2,
        MVAction_None = 0, MVAction_Learn = 1, MVAction_Process = 2,
    }
}
