/*
 * Exposes Hough transform settings held in a native parameter block, adding line and shape
 * detection controls on top of the inherited Canny edge thresholds and blur size. Each property
 * here casts the shared _mvParams pointer to the Hough native struct and forwards to a
 * HoughTransform getter or setter, while the inherited Canny properties cast that same pointer to
 * the Canny struct. With no block attached, setters do nothing and getters return a fixed default:
 * 1 for the numeric settings and Standard for the transform type. No constructor is declared, so
 * instances come only from the implicit parameterless constructor, which runs
 * CannyEdgeParameters().
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace BrataLix.MV
{
    /// <summary>
    /// Parameters for HoughTransform operations
    /// </summary>
    public class HoughTransformParameters : CannyEdgeParameters, ICannyParameters
    {
        /// <summary>
        /// Gets/Sets the accumulator threshold parameter. Only those lines are returned that get enough votes (greater in this threshold value.
        /// </summary>
        public unsafe double AccumulatorThreshold
        {
            // Returns the native accumulator vote threshold. When no block is attached it returns
            // 1, which looks the same as a stored threshold of 1.
            get
            {
                if (_mvParams != null)
                {
                    return HoughTransform.Get_threshold((MachineVisionLib.CHoughTransformParameters*)_mvParams);
                }
                return 1;
            }
            // Forwards the value as given; no range check is made here, so 0 or a negative
            // threshold reaches the native setter unchanged.
            set
            {
                if (_mvParams != null)
                {
                    HoughTransform.Set_threshold((MachineVisionLib.CHoughTransformParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the accumulator distance resolution parameter in pixels. Accumulator bin spacing along the distance from origin axis.
        /// </summary>
        public unsafe double DistanceResolution
        {
            // Returns the distance bin spacing in pixels, falling back to 1 when no block is
            // attached.
            get
            {
                if (_mvParams != null)
                {
                    return HoughTransform.Get_distanceResolution((MachineVisionLib.CHoughTransformParameters*)_mvParams);
                }
                return 1;
            }
            // Passed through unchecked; this class does not guard against a spacing of 0.
            set
            {
                if (_mvParams != null)
                {
                    HoughTransform.Set_distanceResolution((MachineVisionLib.CHoughTransformParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the angle resolution in degrees. Accumulator bin spacing along the line angle axis.
        /// </summary>
        public unsafe double AngleResolution
        {
            // Returns the angle bin spacing in degrees, or 1 when no block is attached.
            get
            {
                if (_mvParams != null)
                {
                    return HoughTransform.Get_angleResolution((MachineVisionLib.CHoughTransformParameters*)_mvParams);
                }
                return 1;
            }
            // Forwarded as given, with the same lack of range checks as the other numeric setters.
            set
            {
                if (_mvParams != null)
                {
                    HoughTransform.Set_angleResolution((MachineVisionLib.CHoughTransformParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the minimum Angle. Void if minAngle >= maxAngle, that is, no filtering by line angle.
        /// </summary>
        public unsafe double MinAngle
        {
            // MinAngle and MaxAngle both fall back to 1, so with no block attached the pair reads
            // as equal.
            get
            {
                if (_mvParams != null)
                {
                    return HoughTransform.Get_minAngle((MachineVisionLib.CHoughTransformParameters*)_mvParams);
                }
                return 1;
            }
            // Written on its own; nothing in this class checks MinAngle against MaxAngle, so the
            // two can be set in either order.
            set
            {
                if (_mvParams != null)
                {
                    HoughTransform.Set_minAngle((MachineVisionLib.CHoughTransformParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the maximum Angle. Void if minAngle >= maxAngle, that is, no filtering by line angle.
        /// </summary>
        public unsafe double MaxAngle
        {
            // Reads the upper angle bound from the native block, or 1 when no block is attached.
            get
            {
                if (_mvParams != null)
                {
                    return HoughTransform.Get_maxAngle((MachineVisionLib.CHoughTransformParameters*)_mvParams);
                }
                return 1;
            }
            // Like MinAngle, stored without comparison to its partner.
            set
            {
                if (_mvParams != null)
                {
                    HoughTransform.Set_maxAngle((MachineVisionLib.CHoughTransformParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the HoughTransformType: Standard, ProbabilisticLines, Circles, Ellipses, Generalized.
        /// </summary>
        public virtual unsafe HoughTransformTypes HoughTransformType
        {
            // Translates the native enum into HoughTransformTypes case by case.
            get
            {
                if (_mvParams != null)
                {
                    LorlaviaCommon.HoughTransformType houghTransformType = HoughTransform.Get_houghTransformType((MachineVisionLib.CHoughTransformParameters*)_mvParams);
                    // The five native values map one to one. Any other native value reads as
                    // Standard, as does a missing block.
                    switch (houghTransformType)
                    {
                        case LorlaviaCommon.HoughTransformType.X_HOUGH_TRANSFORM_TYPE_STANDARD:
                            return HoughTransformTypes.Standard;

                        case LorlaviaCommon.HoughTransformType.X_HOUGH_TRANSFORM_TYPE_PROBABALISTIC_LINES:
                            return HoughTransformTypes.ProbabilisticLines;

                        case LorlaviaCommon.HoughTransformType.X_HOUGH_TRANSFORM_TYPE_CIRCLES:
                            return HoughTransformTypes.Circles;

                        case LorlaviaCommon.HoughTransformType.X_HOUGH_TRANSFORM_TYPE_ELLIPSES:
                            return HoughTransformTypes.Ellipses;

                        case LorlaviaCommon.HoughTransformType.X_HOUGH_TRANSFORM_TYPE_GENERALIZED:
                            return HoughTransformTypes.Generalized;

                        default:
                            return HoughTransformTypes.Standard;
                    }
                }
                return HoughTransformTypes.Standard;
            }
            // Reverse of the getter's mapping. An out-of-range managed value, such as
            // (HoughTransformTypes)99, is stored as Standard, so reading it back yields Standard
            // rather than the value written.
            set
            {
                if (_mvParams != null)
                {
                    LorlaviaCommon.HoughTransformType htt;

                    switch (value)
                    {
                        case HoughTransformTypes.Standard:
                            htt = LorlaviaCommon.HoughTransformType.X_HOUGH_TRANSFORM_TYPE_STANDARD;
                            break;
                        case HoughTransformTypes.ProbabilisticLines:
                            htt = LorlaviaCommon.HoughTransformType.X_HOUGH_TRANSFORM_TYPE_PROBABALISTIC_LINES;
                            break;
                        case HoughTransformTypes.Circles:
                            htt = LorlaviaCommon.HoughTransformType.X_HOUGH_TRANSFORM_TYPE_CIRCLES;
                            break;
                        case HoughTransformTypes.Ellipses:
                            htt = LorlaviaCommon.HoughTransformType.X_HOUGH_TRANSFORM_TYPE_ELLIPSES;
                            break;
                        case HoughTransformTypes.Generalized:
                            htt = LorlaviaCommon.HoughTransformType.X_HOUGH_TRANSFORM_TYPE_GENERALIZED;
                            break;
                        default:
                            htt = LorlaviaCommon.HoughTransformType.X_HOUGH_TRANSFORM_TYPE_STANDARD;
                            break;
                    } //End of switch

                    // The type is written only after the switch has settled on one of the five
                    // native values.
                    HoughTransform.Set_houghTransformType((MachineVisionLib.CHoughTransformParameters*)_mvParams, htt);
                } //End of if

            } //End of public set
        } //End of public property HoughTransformType

        /// <summary>
        /// Gets/Sets Minimum length of line segment. Line segments shorter than this are rejected.
        /// </summary>
        public unsafe double MinLineLength
        {
            // Backed by the native lineLength accessor pair; returns 1 when no block is attached.
            get
            {
                if (_mvParams != null)
                {
                    return HoughTransform.Get_lineLength((MachineVisionLib.CHoughTransformParameters*)_mvParams);
                }
                return 1;
            }
            // Stores the length unchanged; a value of 0 or below is not rejected here.
            set
            {
                if (_mvParams != null)
                {
                    HoughTransform.Set_lineLength((MachineVisionLib.CHoughTransformParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets Maximum allowed gap between points on the same line to link them.
        /// </summary>
        public unsafe double MaxLineGap
        {
            // Backed by the native lineGap accessor pair; returns 1 when no block is attached.
            get
            {
                if (_mvParams != null)
                {
                    return HoughTransform.Get_lineGap((MachineVisionLib.CHoughTransformParameters*)_mvParams);
                }
                return 1;
            }
            // Passed through to the native setter without validation.
            set
            {
                if (_mvParams != null)
                {
                    HoughTransform.Set_lineGap((MachineVisionLib.CHoughTransformParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the maximum distance between two lines to combine them.
        /// </summary>
        public unsafe double DistanceTolerance
        {
            // DistanceTolerance is backed by the native minDist accessor pair; returns 1 when no
            // block is attached.
            get
            {
                if (_mvParams != null)
                {
                    return HoughTransform.Get_minDist((MachineVisionLib.CHoughTransformParameters*)_mvParams);
                }
                return 1;
            }
            // Writes through Set_minDist, so the property name and the native field name differ.
            set
            {
                if (_mvParams != null)
                {
                    HoughTransform.Set_minDist((MachineVisionLib.CHoughTransformParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the angle combination criterion, in degrees.
        /// </summary>
        public unsafe double AngleTolerance
        {
            // Returns the angle combination criterion, or 1 when no block is attached.
            get
            {
                if (_mvParams != null)
                {
                    return HoughTransform.Get_angleTolerance((MachineVisionLib.CHoughTransformParameters*)_mvParams);
                }
                return 1;
            }
            // Forwards the tolerance in degrees unchanged.
            set
            {
                if (_mvParams != null)
                {
                    HoughTransform.Set_angleTolerance((MachineVisionLib.CHoughTransformParameters*)_mvParams, value);
                }
            }
        }
    } //End of public class HoughTransformParameters: CannyEdgeParameters

}
