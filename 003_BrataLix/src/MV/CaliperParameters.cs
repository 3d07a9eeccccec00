/*
 * Extends the edge-detector wrapper with the two-edge settings of a caliper: an expected polarity
 * and position for a left and a right edge, plus two calls that switch on the library's standard
 * scoring. Like its base, it stores nothing itself and reinterprets the inherited _mvParams
 * pointer, here as CCaliperParameters*, so the attached block must have that layout. Unattached,
 * polarities read as Any and positions as 1.0, while setters and the scoring calls do nothing.
 */
using System.Linq;


using LorlaviaCommon;
using MachineVisionLib;


namespace BrataLix.MV
{
    /// <summary>
    /// Declares no constructors, so only the implicit parameterless one exists. It chains to
    /// EdgeDetectorParameters(), which leaves _mvParams null, so a caliper wrapper always starts
    /// unattached. AttachParameters must be called before any setting reaches native memory.
    /// </summary>
    public class CaliperParameters : EdgeDetectorParameters
    {

        /// <summary>
        /// Left edge expected polarity
        /// </summary>
        public virtual EdgePolarity LeftExpectedPolarity
        {
            get
            {
                unsafe {
                    // Any, Positive and Negative map one to one. An unrecognised native polarity
                    // reads as Any, which cannot be told apart from a stored Any.
                    if (_mvParams != null) {
                        LorlaviaCommon.XPolarity polarity = ((CCaliperParameters*)_mvParams)->LeftExpectedPolarity;
                        if (polarity == LorlaviaCommon.XPolarity.Any)
                            return EdgePolarity.Any;
                        if (polarity == LorlaviaCommon.XPolarity.Positive)
                            return EdgePolarity.Positive;
                        if (polarity == LorlaviaCommon.XPolarity.Negative)
                            return EdgePolarity.Negative;
                        return EdgePolarity.Any;
                    }
                    return EdgePolarity.Any;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null) {
                        LorlaviaCommon.XPolarity val;

                        // Any managed value outside the three named members is stored as Any.
                        if (value == EdgePolarity.Any)
                            val = LorlaviaCommon.XPolarity.Any;
                        else if (value == EdgePolarity.Positive)
                            val = LorlaviaCommon.XPolarity.Positive;
                        else if (value == EdgePolarity.Negative)
                            val = LorlaviaCommon.XPolarity.Negative;
                        else
                            val = LorlaviaCommon.XPolarity.Any;

                        ((CCaliperParameters*)_mvParams)->LeftExpectedPolarity = val;
                    }
                }
            }
        }

        /// <summary>
        /// Right edge expected polarity
        /// </summary>
        public virtual EdgePolarity RightExpectedPolarity
        {
            get
            {
                unsafe {
                    // Uses the same mapping as the left edge but on the separate
                    // RightExpectedPolarity field, so each edge keeps its own expected contrast
                    // direction.
                    if (_mvParams != null) {
                        LorlaviaCommon.XPolarity polarity = ((CCaliperParameters*)_mvParams)->RightExpectedPolarity;
                        if (polarity == LorlaviaCommon.XPolarity.Any)
                            return EdgePolarity.Any;
                        if (polarity == LorlaviaCommon.XPolarity.Positive)
                            return EdgePolarity.Positive;
                        if (polarity == LorlaviaCommon.XPolarity.Negative)
                            return EdgePolarity.Negative;
                        return EdgePolarity.Any;
                    }
                    return EdgePolarity.Any;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null) {
                        LorlaviaCommon.XPolarity val;

                        if (value == EdgePolarity.Any)
                            val = LorlaviaCommon.XPolarity.Any;
                        else if (value == EdgePolarity.Positive)
                            val = LorlaviaCommon.XPolarity.Positive;
                        else if (value == EdgePolarity.Negative)
                            val = LorlaviaCommon.XPolarity.Negative;
                        else
                            val = LorlaviaCommon.XPolarity.Any;

                        ((CCaliperParameters*)_mvParams)->RightExpectedPolarity = val;
                    }
                }
            }
        }


        /// <summary>
        /// Left expected edge position (in Pixel Units)
        /// </summary>
        public double LeftExpectedPosition
        {
            get
            {
                unsafe {
                    // Positions are written as given. Nothing here checks that the left position
                    // lies before the right one. Unattached reads return 1.0.
                    return _mvParams != null ? ((CCaliperParameters*)_mvParams)->LeftExpectedPosition : 1.0;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null)
                        ((CCaliperParameters*)_mvParams)->LeftExpectedPosition = value;
                }
            }
        }

        /// <summary>
        /// Right expected edge position (in Pixel Units)
        /// </summary>
        public double RightExpectedPosition
        {
            get
            {
                unsafe {
                    return _mvParams != null ? ((CCaliperParameters*)_mvParams)->RightExpectedPosition : 1.0;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null)
                        ((CCaliperParameters*)_mvParams)->RightExpectedPosition = value;
                }
            }
        }

        /// <summary>
        /// Method to enable standard size scoring
        /// </summary>
        public void SetStandardSizeScoring()
        {
            unsafe {
                // Delegates to the native block's own method, so which score functions get enabled
                // is decided there. Unattached, the call does nothing.
                if (_mvParams != null)
                    ((CCaliperParameters*)_mvParams)->SetStandardSizeScoring();
            }
        }

        /// <summary>
        /// Method to enable standard position scoring
        /// </summary>
        public void SetStandardPositionScoring()
        {
            unsafe {
                // Same pattern as SetStandardSizeScoring: a native call when attached, and no
                // effect otherwise.
                if (_mvParams != null)
                    ((CCaliperParameters*)_mvParams)->SetStandardPositionScoring();
            }
        }
    }
}
