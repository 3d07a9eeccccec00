using System;
using System.Runtime.ExceptionServices;

namespace BrataLix.MV
{
    /// <summary>
    /// Parameters for PatternMatch operations
    /// </summary>
    public class PatternMatchParameters : CannyEdgeParameters, ICannyParameters
    {
        /// <summary>
        /// Gets/Sets the tolerance of the percent match of the image 
        /// This the percent feature points in an image that need to match 
        /// points in the model to declare a match. For example, an image 
        /// fraction of 0.90 means that 90 percent of the feature points 
        /// in an image need to match with the model feature points at a 
        /// given location in the image to be declared a match.
        /// </summary>
        public unsafe double ImageFraction
        {
            // Both fractions fall back to 1 with no block attached, which is the strictest
            // setting: every feature point must match.
            get
            {
                if (_mvParams != null)
                {
                    // Calls into the geometric match block; the cast assumes the base pointer is a
                    // geo-match block, one that also carries the inherited Canny settings.
                    return GeomatrixMatch.Get_imageFraction((MachineVisionLib.CGeoMatchParameters*)_mvParams);
                }
                return 1;
            }
            set
            {
                if (_mvParams != null)
                {
                    GeomatrixMatch.Set_imageFraction((MachineVisionLib.CGeoMatchParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the tolerance on the edge pixel distance between image and model.
        /// This is the pixel distance between edges of the model and edges of the image
        /// that will be considered a match between them.
        /// </summary>
        public unsafe int ImageDistanceThreshold
        {
            // Distance threshold in pixels. Falls back to 1 with no block attached.
            get
            {
                if (_mvParams != null)
                {
                    return GeomatrixMatch.Get_imageDistanceThreshold((MachineVisionLib.CGeoMatchParameters*)_mvParams);
                }
                return 1;
            }
            set
            {
                if (_mvParams != null)
                {
                    GeomatrixMatch.Set_imageDistanceThreshold((MachineVisionLib.CGeoMatchParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the tolerance of percent match of the model.
        /// This the percent feature points in the model that need to match points in the
        /// image to declare a match. For example, a model fraction of 0.85 means that 85
        /// percent of the feature points in the model need to match with the model feature
        /// points at a given location in the image to be declared a match.
        /// </summary>
        public unsafe double ModelFraction
        {
            // Model-side counterpart of ImageFraction. With both at 0.85, 85 of every 100 model
            // points and 85 of every 100 image points must fall within the distance thresholds.
            get
            {
                if (_mvParams != null)
                {
                    return GeomatrixMatch.Get_modelFraction((MachineVisionLib.CGeoMatchParameters*)_mvParams);
                }
                return 1;
            }
            set
            {
                if (_mvParams != null)
                {
                    GeomatrixMatch.Set_modelFraction((MachineVisionLib.CGeoMatchParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the tolerance on the edge pixel distance between model and image.
        /// This is the pixel distance between edges of the eimage and edges of the model
        /// that will be considered a match between them.
        /// </summary>
        public unsafe int ModelDistanceThreshold
        {
            get
            {
                if (_mvParams != null)
                {
                    return GeomatrixMatch.Get_modelDistanceThreshold((MachineVisionLib.CGeoMatchParameters*)_mvParams);
                }
                return 1;
            }
            set
            {
                if (_mvParams != null)
                {
                    GeomatrixMatch.Set_modelDistanceThreshold((MachineVisionLib.CGeoMatchParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the number of pixels to skip when searching at each point of the image.
        /// </summary>
        public unsafe int NumPtsToSkip
        {
            // Falls back to 1 with no block attached. Writes are passed through unchecked, so zero
            // or negative values reach native code as they are.
            get
            {
                if (_mvParams != null)
                {
                    return GeomatrixMatch.Get_numPtsToSkip((MachineVisionLib.CGeoMatchParameters*)_mvParams);
                }
                return 1;
            }
            set
            {
                if (_mvParams != null)
                {
                    GeomatrixMatch.Set_numPtsToSkip((MachineVisionLib.CGeoMatchParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the performed action: none, learn (learn a new model) or process (recognition).
        /// </summary>
        public virtual unsafe MVAction Action
        {
            // An unknown native action reads back as None; the setter likewise maps unknown values
            // to None, so an invalid action never reaches native code.
            get
            {
                if (_mvParams != null)
                {
                    MachineVisionLib.MVAction mvAction = GeomatrixMatch.Get_action((MachineVisionLib.CGeoMatchParameters*)_mvParams);
                    switch (mvAction)
                    {
                        case MachineVisionLib.MVAction.MV_ACTION_NONE:
                            return MVAction.None;

                        case MachineVisionLib.MVAction.MV_ACTION_LEARN:
                            return MVAction.Learn;

                        case MachineVisionLib.MVAction.MV_ACTION_PROCESS:
                            return MVAction.Process;

                        default:
                            return MVAction.None;
                    }
                }
                return MVAction.None;
            }
            set
            {
                if (_mvParams != null)
                {
                    MachineVisionLib.MVAction mvAction;

                    switch (value)
                    {
                        case MVAction.None:
                            mvAction = MachineVisionLib.MVAction.MV_ACTION_NONE;
                            break;
                        case MVAction.Learn:
                            mvAction = MachineVisionLib.MVAction.MV_ACTION_LEARN;
                            break;
                        case MVAction.Process:
                            mvAction = MachineVisionLib.MVAction.MV_ACTION_PROCESS;
                            break;
                        default:
                            mvAction = MachineVisionLib.MVAction.MV_ACTION_NONE;
                            break;
                    }

                    GeomatrixMatch.Set_action((MachineVisionLib.CGeoMatchParameters*)_mvParams, mvAction);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the type of reverse matching that will be used.
        /// When ReverseNone, 2D model match only.
        /// When ReverseBox, do model search and then search the box mode of interest.
        /// When ReverseAllImage, first search the image and find all the matches and use
        /// locations of matches to find supported model occurrences in image
        /// </summary>
        public virtual unsafe ReverseMatchingType MatchingType
        {
            // Only Box and AllImage are matched explicitly; native None and any unknown value both
            // read back as ReverseNone.
            get
            {
                if (_mvParams != null)
                {
                    LorlaviaCommon.XReverseMatchingType matchingType = GeomatrixMatch.Get_matchingType((MachineVisionLib.CGeoMatchParameters*)_mvParams);
                    switch (matchingType)
                    {
                        case LorlaviaCommon.XReverseMatchingType.X_REVERSE_MATCHING_BOX:
                            return ReverseMatchingType.ReverseBox;

                        case LorlaviaCommon.XReverseMatchingType.X_REVERSE_MATCHING_ALL_IMAGE:
                            return ReverseMatchingType.ReverseAllImage;

                        default:
                            return ReverseMatchingType.ReverseNone;
                    }
                }
                return ReverseMatchingType.ReverseNone;
            }
            // Unrecognised managed values are written as the native none type.
            set
            {
                if (_mvParams != null)
                {
                    LorlaviaCommon.XReverseMatchingType matchingType;

                    switch (value)
                    {
                        case ReverseMatchingType.ReverseBox:
                            matchingType = LorlaviaCommon.XReverseMatchingType.X_REVERSE_MATCHING_BOX;
                            break;
                        case ReverseMatchingType.ReverseAllImage:
                            matchingType = LorlaviaCommon.XReverseMatchingType.X_REVERSE_MATCHING_ALL_IMAGE;
                            break;
                        default:
                            matchingType = LorlaviaCommon.XReverseMatchingType.X_REVERSE_MATCHING_NONE;
                            break;
                    }

                    GeomatrixMatch.Set_matchingType((MachineVisionLib.CGeoMatchParameters*)_mvParams, matchingType);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the point density factor which specifies the resolution on the canny 
        /// edge features. This purpose of this parameter is to control the number of 
        /// features points used in the learn operation to build a model and for the process
        /// operation for recognition. Smaller value for this parameter
        /// is when the input image has smaller features and therefore need a higher 
        /// resolution canny for more accuracy. Higher value for this parameter will result
        /// in fewer features and faster processing time.
        /// </summary>
        public unsafe double PointDensityFactor
        {
            // Falls back to 1 with no block attached. Per the summary, larger values mean fewer
            // feature points and faster matching.
            get
            {
                if (_mvParams != null)
                {
                    return GeomatrixMatch.Get_pointDensityFactor((MachineVisionLib.CGeoMatchParameters*)_mvParams);
                }
                return 1;
            }
            set
            {
                if (_mvParams != null)
                {
                    GeomatrixMatch.Set_pointDensityFactor((MachineVisionLib.CGeoMatchParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Gets the model ID of the model used in the Process action.
        /// </summary>
        public unsafe int ModelId
        {
            // Read-only on the managed side; the ID is set by native code. Reads as 0 with no
            // block attached.
            get
            {
                if (_mvParams != null)
                {
                    return GeomatrixMatch.Get_modelID((MachineVisionLib.CGeoMatchParameters*)_mvParams);
                }
                return 0;
            }
        } //End of ModelID
    } //End of public class PatternMatchParameters
}
