/*
 * Converts values between this namespace's machine-vision types and their counterparts in
 * MachineVisionLib and LorlaviaCommon, in both directions. Most conversions are switch expressions
 * that pair members by name. Each has a fallback arm, so an unlisted input yields a fixed default
 * rather than an exception; the process-status pair instead falls back to a numeric cast. Two
 * unsafe methods read native edge and edge-pair structs through pointers into managed Edge and
 * EdgePair objects: the pair conversion reuses the single-edge one, which in turn reuses the
 * polarity conversion. Direction is picked by the argument's type through overloads, or in some
 * cases only by letter case, as in GetMVType and GetmvType.
 */
using MachineVisionLib;

namespace BrataLix.MV
{
	/// 
	/// <summary>
	///  Provides some conversions.
	/// </summary>
	/// 
	public class MVUtility
	{
		/// <summary>
		/// Copies a native edge, its polarity mapped by name.
		/// </summary>
		public static unsafe Edge GetEdge(LorlaviaCommon.XEdge* e)
		{
			// The pointer must address a valid XEdge for the whole call. Each field is read
			// through it into a new Edge, and the native polarity goes through the XPolarity
			// overload of GetEdgePolarity, so an unrecognized native polarity becomes
			// EdgePolarity.Any.
			return new Edge { Polarity = GetEdgePolarity(e->Polarity), Strength = e->Strength, Position = e->Position, Score = e->Score, X = e->X, Y = e->Y };
		}

		/// <summary>
		/// Copies a native edge pair with both of its edges.
		/// </summary>
		public static unsafe EdgePair GetEdgePair(LorlaviaCommon.XEdgePair* p)
		{
			// &p->Edge1 and &p->Edge2 are addresses inside the struct p points to, so GetEdge
			// reads them in place, and p must stay valid until both edges are read. Score,
			// Position and Size come from the pair itself, not from its edges.
			return new EdgePair { Score = p->Score, Position = p->Position, Size = p->Size, Edge1 = GetEdge(&p->Edge1), Edge2 = GetEdge(&p->Edge2) };
		}

		/// <summary>
		/// Maps each listed library status to the local member of the same name. Anything else is
		/// cast by its underlying number, so an unlisted library value keeps its number in the
		/// local enum even if no local member has that number; this does not throw.
		/// </summary>
		public static MVProcessStatus GetMVProcessStatus(MachineVisionLib.MVProcessStatus ps)
		{
			return ps switch
			{
                MachineVisionLib.MVProcessStatus.Learning => MVProcessStatus.Learning,
                MachineVisionLib.MVProcessStatus.LearnOk => MVProcessStatus.LearnOk,
                MachineVisionLib.MVProcessStatus.LearnError => MVProcessStatus.LearnError,
                MachineVisionLib.MVProcessStatus.Processing => MVProcessStatus.Processing,
                MachineVisionLib.MVProcessStatus.ProcessError => MVProcessStatus.ProcessError,
                MachineVisionLib.MVProcessStatus.ProcessOk => MVProcessStatus.ProcessOk,
                MachineVisionLib.MVProcessStatus.Initializing => MVProcessStatus.Initializing,
                MachineVisionLib.MVProcessStatus.Error => MVProcessStatus.Error,
                MachineVisionLib.MVProcessStatus.Disabled => MVProcessStatus.Disabled,
                MachineVisionLib.MVProcessStatus.ImageUnavailable => MVProcessStatus.ImageUnavailable,
                _ => (MVProcessStatus) ps,
            };
		}

		/// <summary>
		/// Reverse of GetMVProcessStatus, told apart only by the lowercase mv and the parameter
		/// type. LearnOk, ProcessOk and ImageUnavailable have no arm of their own. Like any
		/// unlisted value, they go through the numeric cast and arrive as whatever library member
		/// shares their number.
		/// </summary>
		public static MachineVisionLib.MVProcessStatus GetmvProcessStatus(MVProcessStatus ps)
		{
			return ps switch
			{
				MVProcessStatus.Learning => MachineVisionLib.MVProcessStatus.Learning,
				MVProcessStatus.LearnOk => MachineVisionLib.MVProcessStatus.LearnOk,
				MVProcessStatus.LearnError => MachineVisionLib.MVProcessStatus.LearnError,
				MVProcessStatus.Processing => MachineVisionLib.MVProcessStatus.Processing,
				MVProcessStatus.ProcessError => MachineVisionLib.MVProcessStatus.ProcessError,
				MVProcessStatus.Initializing => MachineVisionLib.MVProcessStatus.Initializing,
				MVProcessStatus.Error => MachineVisionLib.MVProcessStatus.Error,
				MVProcessStatus.Disabled => MachineVisionLib.MVProcessStatus.Disabled,
				_ => (MachineVisionLib.MVProcessStatus) ps,
			};
		}

        /// <summary>
        /// Only an exact Valid maps to Valid. NotValid and every other value, such as an
        /// out-of-range number cast to the enum, map to NotValid, so this conversion never reports
        /// an unknown status as valid.
        /// </summary>
        public static MVResultStatus GetMVResultStatus(MachineVisionLib.MVResultStatus rs)
        {
	        return rs == MachineVisionLib.MVResultStatus.NotValid ? 
		        MVResultStatus.NotValid : (rs == MachineVisionLib.MVResultStatus.Valid ? 
			        MVResultStatus.Valid : MVResultStatus.NotValid);
        }


		/// <summary>
		/// Same rule in the other direction: Valid gives the library's Valid, and any other input
		/// gives NotValid. The first comparison against NotValid returns the same result as the
		/// fallback, so the outcome depends only on whether rs equals Valid.
		/// </summary>
		public static MachineVisionLib.MVResultStatus GetmvResultStatus(MVResultStatus rs)
		{
			return rs == MVResultStatus.NotValid ? 
				MachineVisionLib.MVResultStatus.NotValid : 
				(rs == MVResultStatus.Valid ? 
					MachineVisionLib.MVResultStatus.Valid : 
					MachineVisionLib.MVResultStatus.NotValid);
		}

		/// <summary>
		/// Pairs each library operation type with the local member of the same name. Any other
		/// input falls to MVTypes.None, including the library's NoOp, which has no arm.
		/// </summary>
		public static MVTypes GetMVType(MachineVisionLib.MVType t)
		{
			return t switch
			{
				MachineVisionLib.MVType.SharpnessIndex => MVTypes.SharpnessIndex,
				MachineVisionLib.MVType.Convolution => MVTypes.Convolution,
				MachineVisionLib.MVType.BlobAnalysis => MVTypes.BlobAnalysis,
				MachineVisionLib.MVType.EdgeDetection => MVTypes.EdgeDetection,
				MachineVisionLib.MVType.Caliper => MVTypes.Caliper,
				MachineVisionLib.MVType.LightMeter => MVTypes.LightMeter,
				MachineVisionLib.MVType.SeamTracker => MVTypes.SeamTracker,
				MachineVisionLib.MVType.PatternMatch => MVTypes.PatternMatch,
				MachineVisionLib.MVType.CannyEdge => MVTypes.CannyEdge,
				MachineVisionLib.MVType.HoughTransform => MVTypes.HoughTransform,
				MachineVisionLib.MVType.Sobel => MVTypes.Sobel,
				MachineVisionLib.MVType.TemplMatch => MVTypes.TemplMatch,
				MachineVisionLib.MVType.LineProfile => MVTypes.LineProfile,
				MachineVisionLib.MVType.WeldPool => MVTypes.WeldPool,
				MachineVisionLib.MVType.BlurFilter => MVTypes.BlurFilter,
				MachineVisionLib.MVType.FourierTransform => MVTypes.FourierTransform,
				MachineVisionLib.MVType.FeatureMatching => MVTypes.FeatureMatching,
				_ => MVTypes.None,
			};
		}

		/// <summary>
		/// Local None goes to the library's NoOp explicitly, and the fallback does too, so NoOp
		/// survives a round trip: NoOp to None to NoOp. The arm order differs from GetMVType, which
		/// has no effect because each arm matches a single value.
		/// </summary>
		public static MachineVisionLib.MVType GetmvType(MVTypes t)
		{
			return t switch
			{
				MVTypes.None => MachineVisionLib.MVType.NoOp,
				MVTypes.SharpnessIndex => MachineVisionLib.MVType.SharpnessIndex,
				MVTypes.BlobAnalysis => MachineVisionLib.MVType.BlobAnalysis,
				MVTypes.EdgeDetection => MachineVisionLib.MVType.EdgeDetection,
				MVTypes.Caliper => MachineVisionLib.MVType.Caliper,
				MVTypes.LightMeter => MachineVisionLib.MVType.LightMeter,
				MVTypes.SeamTracker => MachineVisionLib.MVType.SeamTracker,
				MVTypes.Convolution => MachineVisionLib.MVType.Convolution,
				MVTypes.PatternMatch => MachineVisionLib.MVType.PatternMatch,
				MVTypes.CannyEdge => MachineVisionLib.MVType.CannyEdge,
				MVTypes.HoughTransform => MachineVisionLib.MVType.HoughTransform,
				MVTypes.Sobel => MachineVisionLib.MVType.Sobel,
				MVTypes.TemplMatch => MachineVisionLib.MVType.TemplMatch,
				MVTypes.LineProfile => MachineVisionLib.MVType.LineProfile,
				MVTypes.WeldPool => MachineVisionLib.MVType.WeldPool,
				MVTypes.BlurFilter => MachineVisionLib.MVType.BlurFilter,
				MVTypes.FourierTransform => MachineVisionLib.MVType.FourierTransform,
				MVTypes.FeatureMatching => MachineVisionLib.MVType.FeatureMatching,
				_ => MachineVisionLib.MVType.NoOp,
			};
		}

		/// <summary>
		/// Maps each thresholding method to the native mode of matching name with an X prefix. An
		/// unlisted method falls back to XFixedAboveLower rather than failing, so a ThresholdMethod
		/// member without an arm here is sent as fixed-above-lower.
		/// </summary>
		public static LorlaviaCommon.XThresholdMode GetThresholdMode(ThresholdMethod m)
		{
			return m switch
			{
				ThresholdMethod.FixedAboveLower => LorlaviaCommon.XThresholdMode.XFixedAboveLower,
				ThresholdMethod.FixedBelowLower => LorlaviaCommon.XThresholdMode.XFixedBelowLower,
				ThresholdMethod.FixedBetween => LorlaviaCommon.XThresholdMode.XFixedBetween,
				ThresholdMethod.FixedOutside => LorlaviaCommon.XThresholdMode.XFixedOutside,
				ThresholdMethod.Adaptive => LorlaviaCommon.XThresholdMode.XAdaptive,
				ThresholdMethod.OtsuThreshold => LorlaviaCommon.XThresholdMode.XOtsuThreshold,
				ThresholdMethod.OtsuThresholdInv => LorlaviaCommon.XThresholdMode.XOtsuThresholdInv,
				ThresholdMethod.MultiOtsuThreshold => LorlaviaCommon.XThresholdMode.XMultiOtsuThreshold,
				ThresholdMethod.TriangleThreshold => LorlaviaCommon.XThresholdMode.XTriangleThreshold,
				ThresholdMethod.TriangleThresholdInv => LorlaviaCommon.XThresholdMode.XTriangleThresholdInv,
				ThresholdMethod.AdaptiveMean => LorlaviaCommon.XThresholdMode.XAdaptiveMean,
				ThresholdMethod.AdaptiveMeanInv => LorlaviaCommon.XThresholdMode.XAdaptiveMeanInv,
				ThresholdMethod.AdaptiveGauss => LorlaviaCommon.XThresholdMode.XAdaptiveGauss,
				ThresholdMethod.AdaptiveGaussInv => LorlaviaCommon.XThresholdMode.XAdaptiveGaussInv,
				_ => LorlaviaCommon.XThresholdMode.XFixedAboveLower,
			};
		}

		/// <summary>
		/// Inverse of GetThresholdMode with the same fourteen pairs. Any unlisted native mode comes
		/// back as FixedAboveLower, so a value outside the pairs converted there and back ends as
		/// FixedAboveLower.
		/// </summary>
		public static ThresholdMethod GetThresholdMethod(LorlaviaCommon.XThresholdMode m)
		{
			return m switch
			{
				LorlaviaCommon.XThresholdMode.XFixedAboveLower => ThresholdMethod.FixedAboveLower,
				LorlaviaCommon.XThresholdMode.XFixedBelowLower => ThresholdMethod.FixedBelowLower,
				LorlaviaCommon.XThresholdMode.XFixedBetween => ThresholdMethod.FixedBetween,
				LorlaviaCommon.XThresholdMode.XFixedOutside => ThresholdMethod.FixedOutside,
				LorlaviaCommon.XThresholdMode.XAdaptive => ThresholdMethod.Adaptive,
				LorlaviaCommon.XThresholdMode.XOtsuThreshold => ThresholdMethod.OtsuThreshold,
				LorlaviaCommon.XThresholdMode.XOtsuThresholdInv => ThresholdMethod.OtsuThresholdInv,
				LorlaviaCommon.XThresholdMode.XTriangleThreshold => ThresholdMethod.TriangleThreshold,
				LorlaviaCommon.XThresholdMode.XTriangleThresholdInv => ThresholdMethod.TriangleThresholdInv,
				LorlaviaCommon.XThresholdMode.XMultiOtsuThreshold => ThresholdMethod.MultiOtsuThreshold,
				LorlaviaCommon.XThresholdMode.XAdaptiveMean => ThresholdMethod.AdaptiveMean,
				LorlaviaCommon.XThresholdMode.XAdaptiveGauss => ThresholdMethod.AdaptiveGauss,
				LorlaviaCommon.XThresholdMode.XAdaptiveMeanInv => ThresholdMethod.AdaptiveMeanInv,
				LorlaviaCommon.XThresholdMode.XAdaptiveGaussInv => ThresholdMethod.AdaptiveGaussInv,
                _ => ThresholdMethod.FixedAboveLower,
			};
		}

		/// <summary>
		/// Linear and NonLinear map across; any other value becomes XNONE.
		/// </summary>
		public static LorlaviaCommon.XSegmentMode GetSegmentMode(SegmentMode ep)
		{
			return ep switch
			{
				SegmentMode.Linear => LorlaviaCommon.XSegmentMode.XLinear,
				SegmentMode.NonLinear => LorlaviaCommon.XSegmentMode.XNonLinear,
                _ => LorlaviaCommon.XSegmentMode.XNONE,
			};
		}

        /// <summary>
        /// This overload is chosen by parameter type. XNONE has no arm, so it and any other
        /// unlisted native value become SegmentMode.Unknown, and Unknown to XNONE to Unknown is
        /// stable across a round trip.
        /// </summary>
        public static SegmentMode GetSegmentMode(LorlaviaCommon.XSegmentMode ep)
        {
	        return ep switch
	        {
		        LorlaviaCommon.XSegmentMode.XLinear => SegmentMode.Linear,
		        LorlaviaCommon.XSegmentMode.XNonLinear => SegmentMode.NonLinear,
		        _ => SegmentMode.Unknown,
	        };
        }

		/// <summary>
		/// Any, Positive and Negative map by name. An unlisted polarity is sent as XAny, the same
		/// as Any.
		/// </summary>
		public static LorlaviaCommon.XPolarity GetEdgePolarity(EdgePolarity ep)
		{
			return ep switch
			{
				EdgePolarity.Any => LorlaviaCommon.XPolarity.XAny,
				EdgePolarity.Positive => LorlaviaCommon.XPolarity.XPositive,
				EdgePolarity.Negative => LorlaviaCommon.XPolarity.XNegative,
				_ => LorlaviaCommon.XPolarity.XAny,
			};
		}

		/// <summary>
		/// GetEdge uses this for every native edge it reads. An unlisted native polarity comes back
		/// as Any, so a caller testing for Positive or Negative will not match it.
		/// </summary>
		public static EdgePolarity GetEdgePolarity(LorlaviaCommon.XPolarity ep)
		{
			return ep switch
			{
				LorlaviaCommon.XPolarity.XAny => EdgePolarity.Any,
				LorlaviaCommon.XPolarity.XPositive => EdgePolarity.Positive,
				LorlaviaCommon.XPolarity.XNegative => EdgePolarity.Negative,
				_ => EdgePolarity.Any,
			};
		}

		/// <summary>
		/// Position maps to the increasing native sort mode and InvertedPosition to the decreasing
		/// one. An unlisted order falls back to XSortScore.
		/// </summary>
		public static LorlaviaCommon.XSortMode GetEdgeSortOrder(EdgeSortOrder ep)
		{
			return ep switch
			{
				EdgeSortOrder.Score => LorlaviaCommon.XSortMode.XSortScore,
				EdgeSortOrder.Position => LorlaviaCommon.XSortMode.XSortPositionInc,
				EdgeSortOrder.InvertedPosition => LorlaviaCommon.XSortMode.XSortPositionDec,
				_ => LorlaviaCommon.XSortMode.XSortScore,
			};
		}

		/// <summary>
		/// Inverse of the overload above, with the same pairs. XSortPositionInc gives Position,
		/// XSortPositionDec gives InvertedPosition, and any other native mode gives Score.
		/// </summary>
		public static EdgeSortOrder GetEdgeSortOrder(LorlaviaCommon.XSortMode so)
		{
			return so switch
			{
				LorlaviaCommon.XSortMode.XSortScore => EdgeSortOrder.Score,
                LorlaviaCommon.XSortMode.XSortPositionInc => EdgeSortOrder.Position,
				LorlaviaCommon.XSortMode.XSortPositionDec => EdgeSortOrder.InvertedPosition,
				_ => EdgeSortOrder.Score,
			};
		}

		/// <summary>
		/// Pairs seven scoring functions by name, one arm each. An unlisted value is sent as
		/// XPositionE1.
		/// </summary>
		public static LorlaviaCommon.XScoreFuncType GetScoreFuncType(EdgeScoreFuncType ep)
		{
			return ep switch
			{
				EdgeScoreFuncType.PositionE1 => LorlaviaCommon.XScoreFuncType.XPositionE1,
				EdgeScoreFuncType.StrengthE1 => LorlaviaCommon.XScoreFuncType.XStrengthE1,
				EdgeScoreFuncType.PairPosition => LorlaviaCommon.XScoreFuncType.XPairPosition,
				EdgeScoreFuncType.PairSize => LorlaviaCommon.XScoreFuncType.XPairSize,
				EdgeScoreFuncType.PositionE2 => LorlaviaCommon.XScoreFuncType.XPositionE2,
				EdgeScoreFuncType.StrengthE2 => LorlaviaCommon.XScoreFuncType.XStrengthE2,
				EdgeScoreFuncType.Straddle => LorlaviaCommon.XScoreFuncType.XStraddle,
				_ => LorlaviaCommon.XScoreFuncType.XPositionE1,
			};
		}

		/// <summary>
		/// Reverse mapping with the same seven pairs. Any other native value comes back as
		/// PositionE1, so once converted, an unknown function cannot be told apart from PositionE1.
		/// </summary>
		public static EdgeScoreFuncType GetScoreFuncType(LorlaviaCommon.XScoreFuncType so)
		{
			return so switch
			{
				LorlaviaCommon.XScoreFuncType.XPositionE1 => EdgeScoreFuncType.PositionE1,
				LorlaviaCommon.XScoreFuncType.XStrengthE1 => EdgeScoreFuncType.StrengthE1,
				LorlaviaCommon.XScoreFuncType.XPairPosition => EdgeScoreFuncType.PairPosition,
				LorlaviaCommon.XScoreFuncType.XPairSize => EdgeScoreFuncType.PairSize,
				LorlaviaCommon.XScoreFuncType.XPositionE2 => EdgeScoreFuncType.PositionE2,
				LorlaviaCommon.XScoreFuncType.XStrengthE2 => EdgeScoreFuncType.StrengthE2,
				LorlaviaCommon.XScoreFuncType.XStraddle => EdgeScoreFuncType.Straddle,
				_ => EdgeScoreFuncType.PositionE1,
			};
		}

		/// <summary>
		/// The local names with an underscore, Sobel_Horizontal and Sobel_Vertical, map to
		/// XKernelSobelHor and XKernelSobelVert. Any unlisted kernel becomes XKernelIdentity.
		/// </summary>
		public static LorlaviaCommon.XKernelType GetKernelType(KernelType ep)
		{
			return ep switch
			{
				KernelType.Identity => LorlaviaCommon.XKernelType.XKernelIdentity,
				KernelType.Blur => LorlaviaCommon.XKernelType.XKernelBlur,
				KernelType.Gaussian => LorlaviaCommon.XKernelType.XKernelGaussian,
				KernelType.Laplacian => LorlaviaCommon.XKernelType.XKernelLaplacian,
				KernelType.LaplOfGauss => LorlaviaCommon.XKernelType.XKernelLaplOfGauss,
				KernelType.Unsharp => LorlaviaCommon.XKernelType.XKernelUnsharp,
				KernelType.Sobel_Horizontal => LorlaviaCommon.XKernelType.XKernelSobelHor,
				KernelType.Sobel_Vertical => LorlaviaCommon.XKernelType.XKernelSobelVert,
				_ => LorlaviaCommon.XKernelType.XKernelIdentity,
			};
		}

		/// <summary>
		/// Inverse of the overload above; an unlisted native kernel returns Identity.
		/// </summary>
		public static KernelType GetKernelType(LorlaviaCommon.XKernelType so)
		{
			return so switch
			{
				LorlaviaCommon.XKernelType.XKernelIdentity => KernelType.Identity,
				LorlaviaCommon.XKernelType.XKernelBlur => KernelType.Blur,
				LorlaviaCommon.XKernelType.XKernelGaussian => KernelType.Gaussian,
                LorlaviaCommon.XKernelType.XKernelLaplacian => KernelType.Laplacian,
				LorlaviaCommon.XKernelType.XKernelLaplOfGauss => KernelType.LaplOfGauss,
				LorlaviaCommon.XKernelType.XKernelUnsharp => KernelType.Unsharp,
				LorlaviaCommon.XKernelType.XKernelSobelHor => KernelType.Sobel_Horizontal,
				LorlaviaCommon.XKernelType.XKernelSobelVert => KernelType.Sobel_Vertical,
				_ => KernelType.Identity,
			};
		}

		/// <summary>
		/// None, Learn and Process map by name from the library to the local enum, and anything
		/// else maps to None. Both directions share the name GetMVAction, so the argument's enum
		/// type selects the overload.
		/// </summary>
		public static MVAction GetMVAction(MachineVisionLib.MVAction rs)
		{
			return rs switch
			{
				MachineVisionLib.MVAction.None => MVAction.None,
                MachineVisionLib.MVAction.Learn => MVAction.Learn,
				MachineVisionLib.MVAction.Process => MVAction.Process,
				_ => MVAction.None,
			};
		}

		/// <summary>
		/// Local-to-library direction of the same three pairs; an unlisted action is sent as None.
		/// </summary>
		public static MachineVisionLib.MVAction GetMVAction(MVAction rs)
		{
			return rs switch
			{
				MVAction.None => MachineVisionLib.MVAction.None,
				MVAction.Learn => MachineVisionLib.MVAction.Learn,
				MVAction.Process => MachineVisionLib.MVAction.Process,
				_ => MachineVisionLib.MVAction.None,
			};
		}

		/// <summary>
		/// ReverseNone has no arm, so it reaches the fallback along with any unlisted value and
		/// gives XReverseNone. Only ReverseBox and ReverseAllImage select a native reverse mode.
		/// </summary>
		public static LorlaviaCommon.XReverseMatchingType GetReverseMatchingType(ReverseMatchingType rmt)
		{
			return rmt switch
			{
				ReverseMatchingType.ReverseBox => LorlaviaCommon.XReverseMatchingType.XReverseBox,
				ReverseMatchingType.ReverseAllImage => LorlaviaCommon.XReverseMatchingType.XReverseAllImage,
				_ => LorlaviaCommon.XReverseMatchingType.XReverseNone,
			};
		}

		/// <summary>
		/// Same shape in reverse: only XReverseBox and XReverseAllImage map to their namesakes, and
		/// everything else maps to ReverseNone.
		/// </summary>
		public static ReverseMatchingType GetReverseMatchingType(LorlaviaCommon.XReverseMatchingType rmt)
		{
			return rmt switch
			{
				LorlaviaCommon.XReverseMatchingType.XReverseBox => ReverseMatchingType.ReverseBox,
				LorlaviaCommon.XReverseMatchingType.XReverseAllImage => ReverseMatchingType.ReverseAllImage,
				_ => ReverseMatchingType.ReverseNone,
			};
		}

		/// <summary>
		/// Five transform types map by name, with ProbabilisticLines becoming HoughProbLines. An
		/// unlisted type falls back to HoughStandard.
		/// </summary>
		public static LorlaviaCommon.HoughTransformType GetHoughTransformType(HoughTransformTypes rmt)
		{
			return rmt switch
			{
				HoughTransformTypes.Standard => LorlaviaCommon.HoughTransformType.HoughStandard,
				HoughTransformTypes.ProbabilisticLines => LorlaviaCommon.HoughTransformType.HoughProbLines,
				HoughTransformTypes.Circles => LorlaviaCommon.HoughTransformType.HoughCircles,
				HoughTransformTypes.Ellipses => LorlaviaCommon.HoughTransformType.HoughEllipses,
				HoughTransformTypes.Generalized => LorlaviaCommon.HoughTransformType.HoughGeneralized,
				_ => LorlaviaCommon.HoughTransformType.HoughStandard,
			};
		}

		/// <summary>
		/// Inverse with the same five pairs; any other native value comes back as Standard.
		/// </summary>
		public static HoughTransformTypes GetHoughTransformType(LorlaviaCommon.HoughTransformType rmt)
		{
			return rmt switch
			{
				LorlaviaCommon.HoughTransformType.HoughStandard => HoughTransformTypes.Standard,
                LorlaviaCommon.HoughTransformType.HoughProbLines => HoughTransformTypes.ProbabilisticLines,
				LorlaviaCommon.HoughTransformType.HoughCircles => HoughTransformTypes.Circles,
				LorlaviaCommon.HoughTransformType.HoughEllipses => HoughTransformTypes.Ellipses,
				LorlaviaCommon.HoughTransformType.HoughGeneralized => HoughTransformTypes.Generalized,
				_ => HoughTransformTypes.Standard,
			};
		}

        /// <summary>
        /// Blur, Gaussian and Median map to the native types with the BlurFilter prefix. An
        /// unlisted type is sent as BlurFilterBlur.
        /// </summary>
        public static LorlaviaCommon.BlurFilterType GetBlurFilterType(BlurFilterTypes rmt)
        {
            return rmt switch
            {
                BlurFilterTypes.Blur => LorlaviaCommon.BlurFilterType.BlurFilterBlur,
                BlurFilterTypes.Gaussian => LorlaviaCommon.BlurFilterType.BlurFilterGaussian,
                BlurFilterTypes.Median => LorlaviaCommon.BlurFilterType.BlurFilterMedian,
                _ => LorlaviaCommon.BlurFilterType.BlurFilterBlur,
            };
		}

		/// <summary>
		/// Reverse of the overload above; an unlisted native value returns Blur.
		/// </summary>
		public static BlurFilterTypes GetBlurFilterType(LorlaviaCommon.BlurFilterType rmt)
		{
			return rmt switch
			{
				LorlaviaCommon.BlurFilterType.BlurFilterBlur => BlurFilterTypes.Blur,
				LorlaviaCommon.BlurFilterType.BlurFilterGaussian => BlurFilterTypes.Gaussian,
				LorlaviaCommon.BlurFilterType.BlurFilterMedian => BlurFilterTypes.Median,
				_ => BlurFilterTypes.Blur,
			};
		}

		/// <summary>
		/// Conventional, HotSpot and ColdSpot map by name; any other native mode gives
		/// Conventional.
		/// </summary>
		public static LightMeterModes GetLightMeterMode(LorlaviaCommon.LightMeterMode rmt)
		{
			return rmt switch
			{
				LorlaviaCommon.LightMeterMode.LightMeterConventional => LightMeterModes.Conventional,
				LorlaviaCommon.LightMeterMode.LightMeterHotSpot => LightMeterModes.HotSpot,
				LorlaviaCommon.LightMeterMode.LightMeterColdSpot => LightMeterModes.ColdSpot,
				_ => LightMeterModes.Conventional,
			};
		}

		/// <summary>
		/// Local to native with the same three pairs; an unlisted mode is sent as
		/// LightMeterConventional.
		/// </summary>
		public static LorlaviaCommon.LightMeterMode GetLightMeterMode(LightMeterModes rmt)
		{
			return rmt switch
			{
				LightMeterModes.Conventional => LorlaviaCommon.LightMeterMode.LightMeterConventional,
                LightMeterModes.HotSpot => LorlaviaCommon.LightMeterMode.LightMeterHotSpot,
				LightMeterModes.ColdSpot => LorlaviaCommon.LightMeterMode.LightMeterColdSpot,
				_ => LorlaviaCommon.LightMeterMode.LightMeterConventional,
			};
		}

        /// <summary>
        /// Seven native detectors map to the local members named after the XFeaDet_ prefix. The
        /// fallback is SIFT, so once converted, an unknown detector cannot be told apart from SIFT.
        /// </summary>
        public static FeatureDetectorType GetFeatureDetectorType(LorlaviaCommon.XFeatureDetectorType val)
        {
	        return val switch
	        {
		        LorlaviaCommon.XFeatureDetectorType.XFeaDet_HARRIS => FeatureDetectorType.HARRIS,
		        LorlaviaCommon.XFeatureDetectorType.XFeaDet_SHITOMASI => FeatureDetectorType.SHITOMASI,
		        LorlaviaCommon.XFeatureDetectorType.XFeaDet_FAST => FeatureDetectorType.FAST,
		        LorlaviaCommon.XFeatureDetectorType.XFeaDet_BRISK => FeatureDetectorType.BRISK,
		        LorlaviaCommon.XFeatureDetectorType.XFeaDet_ORB => FeatureDetectorType.ORB,
		        LorlaviaCommon.XFeatureDetectorType.XFeaDet_AKAZE => FeatureDetectorType.AKAZE,
		        LorlaviaCommon.XFeatureDetectorType.XFeaDet_SIFT => FeatureDetectorType.SIFT,
		        _ => FeatureDetectorType.SIFT,
	        };
        }

        /// <summary>
        /// The same seven pairs toward the native enum, again defaulting to XFeaDet_SIFT for an
        /// unlisted value.
        /// </summary>
        public static LorlaviaCommon.XFeatureDetectorType GetFeatureDetectorType(FeatureDetectorType val)
        {
	        return val switch
	        {
		        FeatureDetectorType.HARRIS => LorlaviaCommon.XFeatureDetectorType.XFeaDet_HARRIS,
		        FeatureDetectorType.SHITOMASI => LorlaviaCommon.XFeatureDetectorType.XFeaDet_SHITOMASI,
		        FeatureDetectorType.FAST => LorlaviaCommon.XFeatureDetectorType.XFeaDet_FAST,
                FeatureDetectorType.BRISK => LorlaviaCommon.XFeatureDetectorType.XFeaDet_BRISK,
		        FeatureDetectorType.ORB => LorlaviaCommon.XFeatureDetectorType.XFeaDet_ORB,
		        FeatureDetectorType.AKAZE => LorlaviaCommon.XFeatureDetectorType.XFeaDet_AKAZE,
		        FeatureDetectorType.SIFT => LorlaviaCommon.XFeatureDetectorType.XFeaDet_SIFT,
		        _ => LorlaviaCommon.XFeatureDetectorType.XFeaDet_SIFT,
	        };
        }

        /// <summary>
        /// Six descriptor types map by the name after XFeaDesc_, and any other native value gives
        /// SIFT. The descriptor and detector enums are separate, so BRISK, ORB, AKAZE and SIFT here
        /// are descriptor members even though the detector enum has members of the same names.
        /// </summary>
        public static FeatureDescriptorType GetFeatureDescriptorType(LorlaviaCommon.XFeatureDescriptorType val)
        {
	        return val switch
	        {
		        LorlaviaCommon.XFeatureDescriptorType.XFeaDesc_BRISK => FeatureDescriptorType.BRISK,
		        LorlaviaCommon.XFeatureDescriptorType.XFeaDesc_BRIEF => FeatureDescriptorType.BRIEF,
		        LorlaviaCommon.XFeatureDescriptorType.XFeaDesc_ORB => FeatureDescriptorType.ORB,
		        LorlaviaCommon.XFeatureDescriptorType.XFeaDesc_FREAK => FeatureDescriptorType.FREAK,
		        LorlaviaCommon.XFeatureDescriptorType.XFeaDesc_AKAZE => FeatureDescriptorType.AKAZE,
		        LorlaviaCommon.XFeatureDescriptorType.XFeaDesc_SIFT => FeatureDescriptorType.SIFT,
		        _ => FeatureDescriptorType.SIFT,
	        };
        }

        /// <summary>
        /// Local to native for the same six descriptors, with XFeaDesc_SIFT as the fallback.
        /// </summary>
        public static LorlaviaCommon.XFeatureDescriptorType GetFeatureDescriptorType(FeatureDescriptorType val)
        {
	        return val switch
	        {
		        FeatureDescriptorType.BRISK => LorlaviaCommon.XFeatureDescriptorType.XFeaDesc_BRISK,
		        FeatureDescriptorType.BRIEF => LorlaviaCommon.XFeatureDescriptorType.XFeaDesc_BRIEF,
		        FeatureDescriptorType.ORB => LorlaviaCommon.XFeatureDescriptorType.XFeaDesc_ORB,
		        FeatureDescriptorType.FREAK => LorlaviaCommon.XFeatureDescriptorType.XFeaDesc_FREAK,
		        FeatureDescriptorType.AKAZE => LorlaviaCommon.XFeatureDescriptorType.XFeaDesc_AKAZE,
		        FeatureDescriptorType.SIFT => LorlaviaCommon.XFeatureDescriptorType.XFeaDesc_SIFT,
		        _ => LorlaviaCommon.XFeatureDescriptorType.XFeaDesc_SIFT,
	        };
        }

        /// <summary>
        /// Only BF and FLANN are listed; any other native matcher becomes BF.
        /// </summary>
        public static FeatureMatcherType GetFeatureMatcherType(LorlaviaCommon.XFeatureMatcherType val)
        {
	        return val switch
	        {
                LorlaviaCommon.XFeatureMatcherType.XFeaMatch_BF => FeatureMatcherType.BF,
		        LorlaviaCommon.XFeatureMatcherType.XFeaMatch_FLANN => FeatureMatcherType.FLANN,
		        _ => FeatureMatcherType.BF,
	        };
        }

        /// <summary>
        /// Reverse of the two matcher pairs, defaulting to XFeaMatch_BF.
        /// </summary>
        public static LorlaviaCommon.XFeatureMatcherType GetFeatureMatcherType(FeatureMatcherType val)
        {
	        return val switch
	        {
		        FeatureMatcherType.BF => LorlaviaCommon.XFeatureMatcherType.XFeaMatch_BF,
		        FeatureMatcherType.FLANN => LorlaviaCommon.XFeatureMatcherType.XFeaMatch_FLANN,
		        _ => LorlaviaCommon.XFeatureMatcherType.XFeaMatch_BF,
	        };
        }


    }
}
