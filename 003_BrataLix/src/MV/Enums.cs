/*
 * Defines the options and states for the machine-vision tools. MVTypes picks the tool, and the
 * other enums set each tool's parameters and report its learn and process status. Names and
 * numbers are assigned per enum, so a member name shared between two enums does not share a value.
 */
namespace BrataLix.MV
{
    public enum BlurFilterTypes
    {
        Blur = 0,
        Gaussian = 1,
        Median = 2,
    }

    public enum DescriptorForm
    {
        HOG = 0,
        BINARY = 1,
    }

    public enum DualEdgeSliderMode
    {
        Both = 0,
        Left = 1,
        Right = 2,
    }

    public enum EdgePolarity
    {
        Any = 0,
        Positive = 1,
        Negative = 2,
        /// <summary>
        /// DontCare and Any are both 0 and so compare equal. Enum.ToString on that value may print
        /// either name, so code should compare values, not names.
        /// </summary>
        DontCare = 0,
    }

    public enum EdgeScoreFuncType
    {
        PositionE1 = 0,
        StrengthE1 = 1,
        PairPosition = 2,
        PairSize = 3,
        PositionE2 = 4,
        StrengthE2 = 5,
        Straddle = 6,
    }

    public enum EdgeSortOrder
    {
        Score = 0,
        Position = 1,
        InvertedPosition = 2,
    }

    /// <summary>
    /// Several names also appear in FeatureDetectorType with different numbers: BRISK is 0 here but
    /// 3 there, and SIFT is 5 here but 6 there. Converting between the two enums must go by name,
    /// not by casting the number.
    /// </summary>
    public enum FeatureDescriptorType
    {
        BRISK = 0,
        BRIEF = 1,
        ORB = 2,
        FREAK = 3,
        AKAZE = 4,
        SIFT = 5,
    }

    public enum FeatureDetectorType
    {
        HARRIS = 0,
        SHITOMASI = 1,
        FAST = 2,
        BRISK = 3,
        ORB = 4,
        AKAZE = 5,
        SIFT = 6,
    }

    public enum FeatureMatcherType
    {
        BF = 0,
        FLANN = 1,
    }

    public enum HoughTransformTypes
    {
        Standard = 0,
        ProbabilisticLines = 1,
        Circles = 2,
        Ellipses = 3,
        Generalized = 4,
    }

    public enum KernelType
    {
        Identity = 0,
        Blur = 1,
        Gaussian = 2,
        Laplacian = 3,
        LaplOfGauss = 4,
        Unsharp = 5,
        Sobel_Horizontal = 6,
        Sobel_Vertical = 7,
    }

    public enum LightMeterModes
    {
        Conventional = 0,
        HotSpot = 1,
        ColdSpot = 2,
    }

    public enum MVAction
    {
        None = 0,
        Learn = 1,
        Process = 2,
    }

    public enum MVImageType
    {
        Unpacked = 0,
        ToneMapped = 1,
        Temperature = 2,
    }

    public enum MVProcessStatus
    {
        /// <summary>
        /// Learning is 0, so a default-initialized status reads as Learning, not as Initializing,
        /// Error or Disabled.
        /// </summary>
        Learning = 0,
        LearnOk = 1,
        LearnError = 2,
        Processing = 3,
        ProcessError = 4,
        ProcessOk = 5,
        Initializing = 6,
        Error = 7,
        Disabled = 8,
        ImageUnavailable = 9,
    }

    public enum MVResultStatus
    {
        /// <summary>
        /// NotValid is 0, so a result whose status was never set counts as not valid.
        /// </summary>
        NotValid = 0,
        Valid = 1,
    }

    public enum MVTypes
    {
        /// <summary>
        /// None is 0 and FeatureMatching, at 17, is the highest, with no gaps between them.
        /// </summary>
        None = 0,
        SharpnessIndex = 1,
        BlobAnalysis = 2,
        EdgeDetection = 3,
        Caliper = 4,
        LightMeter = 5,
        SeamTracker = 6,
        Convolution = 7,
        PatternMatch = 8,
        CannyEdge = 9,
        HoughTransform = 10,
        Sobel = 11,
        TemplMatch = 12,
        BlurFilter = 13,
        FourierTransform = 14,
        LineProfile = 15,
        WeldPool = 16,
        FeatureMatching = 17,
    }

    public enum MatchesSelectorType
    {
        NN = 0,
        KNN = 1,
    }

    public enum PerimeterMode
    {
        Crofton = 0,
        Interior = 1,
        RectangleFit = 2,
    }

    public enum ReverseMatchingType
    {
        ReverseBox = 0,
        ReverseAllImage = 1,
        ReverseNone = 2,
    }

    public enum SearchMode
    {
        /// <summary>
        /// The first mode keeps one match per left item, while the second keeps every match above
        /// the accept threshold and so can return several per item.
        /// </summary>
        BestRightForEachLeft = 0,
        AllAboveAcceptThresh = 1,
    }

    public enum SegmentMode
    {
        Linear = 0,
        NonLinear = 1,
        Unknown = 2,
    }

    public enum ThresholdMethod
    {
        /// <summary>
        /// The Fixed members use explicit bounds, while most of the later methods come in pairs
        /// where the Inv member inverts the result of the one before it, for example OtsuThreshold
        /// and OtsuThresholdInv.
        /// </summary>
        FixedAboveLower = 0,
        FixedBelowLower = 1,
        FixedBetween = 2,
        FixedOutside = 3,
        Adaptive = 4,
        OtsuThreshold = 5,
        OtsuThresholdInv = 6,
        MultiOtsuThreshold = 7,
        TriangleThreshold = 8,
        TriangleThresholdInv = 9,
        AdaptiveMean = 10,
        AdaptiveMeanInv = 11,
        AdaptiveGauss = 12,
        AdaptiveGaussInv = 13,
    }
}
