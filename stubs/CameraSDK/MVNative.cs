// Stand-in for the camera SDK's vision library (MachineVisionLib): the native parameter and result
// blocks of each tool. Every parameter block starts with CMVParameters and every result block with
// CMVResults, as the derived C++ classes did, so the product casts the base pointers to them.
using System;
using LorlaviaCommon;

namespace LorlaviaCommon
{
    public struct XBlob
    {
        internal int Label, Area, HoleCount, BBLeft, BBRight, BBTop, BBBottom;
        internal bool TouchesBorder;
        internal double Moment1X, Moment1Y, Moment2X, Moment2Y, MomentXY, Perimeter, FormFactor, Orientation, Eccentricity,
            EulerNumber, FeretDiameter0, FeretDiameter90, GrayMass, GrayMean, Compactness, EquivDiameter;
    }

    public struct XEdge
    {
        internal XPolarity Polarity;
        internal double Strength, Position, Score, X, Y;
    }

    public struct XEdgePair
    {
        internal double Score, Position, Size;
        internal XEdge Edge1, Edge2;
    }
}

namespace MachineVisionLib
{
    public struct CMVParameters
    {
        internal MVType MVType;
        internal int Enabled;
        internal int FramesToSkip;
        internal ProcessImageType ImageToProcess;
        internal int AoiX, AoiY, AoiWidth, AoiHeight;
        internal int Frames;

        /// <summary>Filters and matchers work on image intensities only; measuring tools also take temperatures.</summary>
        internal bool CanProcess(ProcessImageType type)
        {
            if (type != ProcessImageType.Temperature) return true;
            switch (MVType)
            {
                case MVType.BlobAnalysis: case MVType.EdgeDetection: case MVType.Caliper: case MVType.LightMeter:
                case MVType.LineProfile: case MVType.WeldPool: case MVType.SharpnessIndex: return true;
                default: return false;
            }
        }
    }

    public struct CBlobDetectorParameters
    {
        internal CMVParameters Header;
        internal double LowerThreshold, HigherThreshold, CConstant;
        internal bool IncludeBorderBlobs, ReturnAllBlobs, BlobFillArea, Dilate;
        internal XThresholdMode ThresholdMode;
        internal XSegmentMode SegmentationMode;
        internal int BlockSize, NumRegions;
    }

    public unsafe struct CEdgeDetectorParameters
    {
        internal CMVParameters Header;
        internal double StrengthThreshold, ScoreThreshold, Inclination, Rotation;
        internal XSortMode SortOrder;
        internal XPolarity ExpectedPolarity;
        internal int FilterSize;
        internal fixed byte ScoreFuncActive[7];

        /// <summary>The scan runs along the AOI's width, averaged across its height.</summary>
        internal double ViewportLength => Header.AoiWidth;
        internal double ViewportThickness => Header.AoiHeight;

        internal void SetScoreFuncIsActive(XScoreFuncType f, bool active) => ScoreFuncActive[(int)f] = (byte)(active ? 1 : 0);
        internal bool GetScoreFuncIsActive(XScoreFuncType f) => ScoreFuncActive[(int)f] != 0;
    }

    public struct CCaliperParameters
    {
        internal CEdgeDetectorParameters Edge;
        internal XPolarity LeftExpectedPolarity, RightExpectedPolarity;
        internal double LeftExpectedPosition, RightExpectedPosition;

        /// <summary>Scores pairs by their size against the expected one and by both edges' strength.</summary>
        internal void SetStandardSizeScoring() => Score(XScoreFuncType.XPairSize, XScoreFuncType.XStrengthE1, XScoreFuncType.XStrengthE2);

        /// <summary>Scores pairs by each edge's position against the expected one.</summary>
        internal void SetStandardPositionScoring() => Score(XScoreFuncType.XPositionE1, XScoreFuncType.XPositionE2);

        void Score(params XScoreFuncType[] active)
        {
            for (int i = 0; i < 7; i++) Edge.SetScoreFuncIsActive((XScoreFuncType)i, Array.IndexOf(active, (XScoreFuncType)i) >= 0);
        }
    }

    public struct CCannyEdgeParameters
    {
        internal CMVParameters Header;
        internal int LowEdgeThreshold, HighEdgeThreshold, BlurKernelSize;
    }

    public struct CHoughTransformParameters
    {
        internal CCannyEdgeParameters Canny;
        internal double threshold, distanceResolution, angleResolution, minAngle, maxAngle, lineLength, lineGap, minDist, angleTolerance;
        internal HoughTransformType houghTransformType;
    }

    public struct CGeoMatchParameters
    {
        internal CCannyEdgeParameters Canny;
        internal double imageFraction, modelFraction, pointDensityFactor;
        internal int imageDistanceThreshold, modelDistanceThreshold, numPtsToSkip, modelID;
        internal MVAction action;
        internal XReverseMatchingType matchingType;
    }

    public struct CLightMeterParameters
    {
        internal CMVParameters Header;
        internal double LeftTailSize, RightTailSize, UpperLimit, LowerLimit;
        internal int BlurFilterSize, MinBlobSize;
        internal LightMeterMode Mode;
    }

    public struct CLineProfileParameters
    {
        internal CMVParameters Header;
        internal double Inclination, ViewportThickness, ViewportLength;
    }

    public struct CSobelParameters
    {
        internal CMVParameters Header;
        internal int KernelSize;
    }

    public struct CBlurFilterParameters
    {
        internal CMVParameters Header;
        internal int BlurKernelSize;
        internal BlurFilterType Type;
    }

    public struct CTemplMatchParameters
    {
        internal CMVParameters Header;
        internal MVAction Action;
        internal double MatchingThreshold;
    }

    public unsafe struct CConvolutionParameters
    {
        internal const int MaxSide = 15;
        internal CMVParameters Header;
        internal int Radius;
        internal double ScaleFactor;
        internal fixed double Kernel[MaxSide * MaxSide];
    }

    public struct CFeatureMatchingParameters
    {
        internal CMVParameters Header;
        MVAction action;
        XFeatureDetectorType detector;
        XFeatureDescriptorType descriptor;
        XFeatureMatcherType matcher;

        internal MVAction GetAction() => action;
        internal void SetAction(MVAction v) => action = v;
        internal XFeatureDetectorType GetFeatureDetectorType() => detector;
        internal void SetFeatureDetectorType(XFeatureDetectorType v) => detector = v;
        internal XFeatureDescriptorType GetFeatureDescriptorType() => descriptor;
        internal void SetFeatureDescriptorType(XFeatureDescriptorType v) => descriptor = v;
        internal XFeatureMatcherType GetFeatureMatcherType() => matcher;
        internal void SetFeatureMatcherType(XFeatureMatcherType v) => matcher = v;
    }

    public struct CMVResults
    {
        internal MVProcessStatus ProcessStatus;
        internal MVResultStatus ResultStatus;
        internal int Handle;
        internal MVType MVType;
    }

    public unsafe struct CBlobDetectorResults
    {
        internal CMVResults Header;
        internal int Count;
        internal XBlob* Blobs;
        internal XBlob* GetBlob(int i) => Blobs + i;
        internal int GetNumBlobs() => Count;
    }

    public unsafe struct CEdgeDetectorResults
    {
        internal CMVResults Header;
        internal int Count;
        internal XEdge* Edges;
        internal XEdge* GetEdge(int i) => Edges + i;
        internal int GetNumEdges() => Count;
    }

    public unsafe struct CCaliperResults
    {
        internal CMVResults Header;
        internal int Count;
        internal XEdgePair* Pairs;
        internal XEdgePair* GetEdgePair(int i) => Pairs + i;
        internal int GetNumEdgePairs() => Count;
    }

    public struct CSharpnessIndexResults
    {
        internal CMVResults Header;
        internal double Index;
        internal double GetSharpnessIndex() => Index;
    }

    public unsafe struct CLightMeterResults
    {
        internal CMVResults Header;
        internal XBlob* Spot;
        internal XBlob* GetSpotBlob() => Spot;
    }

    public struct CTemplMatchResults
    {
        internal CMVResults Header;
        internal double Score;
        internal bool Taught;
        internal double GetMatchingScore() => Score;
        internal bool isTaught() => Taught;
    }

    public struct CGeoMatchResults
    {
        internal CMVResults Header;
        internal int ModelId, ModelWidth, ModelHeight, NumModelPoints, NumReversePoints;
        internal bool Taught;
        internal double MatchingScore, ModelFraction, ImageFraction, ModelDistance, ImageDistance, X, Y;
        internal int GetModelId() => ModelId;
        internal bool isTaught() => Taught;
        internal double GetMatchingScore() => MatchingScore;
        internal double GetModelFraction() => ModelFraction;
        internal double GetModelDistance() => ModelDistance;
        internal double GetImageFraction() => ImageFraction;
        internal double GetImageDistance() => ImageDistance;
        internal double GetX() => X;
        internal double GetY() => Y;
        internal int GetModelWidth() => ModelWidth;
        internal int GetModelHeight() => ModelHeight;
        internal int GetNumModelPoints() => NumModelPoints;
        internal int GetNumReversePoints() => NumReversePoints;
    }

    public unsafe struct CCannyEdgeResults
    {
        internal CMVResults Header;
        internal XImage* Image;
        internal XImage* GetEdgeImage() => Image;
    }

    public unsafe struct CLineProfileResults
    {
        internal CMVResults Header;
        internal int Length;
        internal int* Values;
    }

    public unsafe struct CWeldPoolResults
    {
        internal CMVResults Header;
        internal XBlob* Blob;
    }

    public unsafe struct CFeatureMatchingResults
    {
        internal CMVResults Header;
        internal bool Taught;
        internal int Matches;
    }

    /// <summary>Result of a filter tool (convolution, blur, Sobel, Fourier): the filtered image; of Hough: the lines found.</summary>
    public unsafe struct CFilterResults
    {
        internal CMVResults Header;
        internal XImage* Image;
        internal int Count;
    }
}
