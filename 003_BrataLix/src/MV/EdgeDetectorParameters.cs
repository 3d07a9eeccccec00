/*
 * Wraps the native edge-detector settings: strength and score thresholds, sort order, expected
 * polarity, scan geometry, filter size, and per-function switches for the scoring functions. Each
 * accessor reinterprets the inherited _mvParams pointer as CEdgeDetectorParameters*.
 * CaliperParameters builds on this by casting the same pointer to its own layout, so one attached
 * block serves both levels. Managed enums are translated to LorlaviaCommon enums member by member,
 * with a fixed fallback for unmatched values. Without an attached block, getters return fallbacks,
 * setters and SetScoreFuncIsActive do nothing, and GetScoreFuncIsActive reports false.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using LorlaviaCommon;
using MachineVisionLib;


namespace BrataLix.MV
{   
    /// <summary>
    /// Adds no managed state. Both constructors only forward to MVParameters, which either records
    /// the given pointer or leaves it null.
    /// </summary>
    public class EdgeDetectorParameters : MVParameters
    {
        /// <summary>
        /// Constructor defining parameters from specified pointer (passed back from MachineVisionLib)
        /// </summary>
        /// <param name="mvParams"></param>
        public unsafe EdgeDetectorParameters(CMVParameters* mvParams) : base (mvParams)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public EdgeDetectorParameters() : base ()
        {
        }

        /// <summary>
        /// Activates or inactivates a score function such as score_function_position_E1 or ScoreFunctionStraddle.
        /// </summary>
        /// <param name="scoreFuncType">score function to activate or deactivate</param>
        /// <param name="bNewValue">new state of the function (active/inactive)</param>
        public void SetScoreFuncIsActive(EdgeScoreFuncType scoreFuncType, [MarshalAs(UnmanagedType.U1)]bool bNewValue)
        {
            unsafe {
                // Each managed score function selects the native enum member with the matching
                // name. An unlisted value falls back to score_function_position_E1, so it toggles
                // first-edge position scoring instead of failing.
                if (_mvParams != null) {
                    LorlaviaCommon.XScoreFuncType v;

                    if (scoreFuncType == EdgeScoreFuncType.PositionE1)
                        v = LorlaviaCommon.XScoreFuncType.score_function_position_E1;
                    else if (scoreFuncType == EdgeScoreFuncType.StrengthE1)
                        v = LorlaviaCommon.XScoreFuncType.score_function_strength_E1;
                    else if (scoreFuncType == EdgeScoreFuncType.PairPosition)
                        v = LorlaviaCommon.XScoreFuncType.score_function_pair_position;
                    else if (scoreFuncType == EdgeScoreFuncType.PairSize)
                        v = LorlaviaCommon.XScoreFuncType.score_function_pair_size;
                    else if (scoreFuncType == EdgeScoreFuncType.PositionE2)
                        v = LorlaviaCommon.XScoreFuncType.score_function_position_E2;
                    else if (scoreFuncType == EdgeScoreFuncType.StrengthE2)
                        v = LorlaviaCommon.XScoreFuncType.score_function_strength_E2;
                    else if (scoreFuncType == EdgeScoreFuncType.Straddle)
                        v = LorlaviaCommon.XScoreFuncType.score_function_straddle;
                    else
                        v = LorlaviaCommon.XScoreFuncType.score_function_position_E1;

                    ((CEdgeDetectorParameters*)_mvParams)->SetScoreFuncIsActive(v, bNewValue);
                }
            }
        }

        /// <summary>
        /// returns the state of a functions (active/inactive)
        /// </summary>
        /// <param name="scoreFuncType">score function to check the state</param>
        /// <returns>true if the scoring function is active</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetScoreFuncIsActive(EdgeScoreFuncType scoreFuncType)
        {
            unsafe {
                // Uses the same translation as SetScoreFuncIsActive, so an unlisted value reports
                // the state of score_function_position_E1.
                if (_mvParams != null) {
                    LorlaviaCommon.XScoreFuncType v;

                    if (scoreFuncType == EdgeScoreFuncType.PositionE1)
                        v = LorlaviaCommon.XScoreFuncType.score_function_position_E1;
                    else if (scoreFuncType == EdgeScoreFuncType.StrengthE1)
                        v = LorlaviaCommon.XScoreFuncType.score_function_strength_E1;
                    else if (scoreFuncType == EdgeScoreFuncType.PairPosition)
                        v = LorlaviaCommon.XScoreFuncType.score_function_pair_position;
                    else if (scoreFuncType == EdgeScoreFuncType.PairSize)
                        v = LorlaviaCommon.XScoreFuncType.score_function_pair_size;
                    else if (scoreFuncType == EdgeScoreFuncType.PositionE2)
                        v = LorlaviaCommon.XScoreFuncType.score_function_position_E2;
                    else if (scoreFuncType == EdgeScoreFuncType.StrengthE2)
                        v = LorlaviaCommon.XScoreFuncType.score_function_strength_E2;
                    else if (scoreFuncType == EdgeScoreFuncType.Straddle)
                        v = LorlaviaCommon.XScoreFuncType.score_function_straddle;
                    else
                        v = LorlaviaCommon.XScoreFuncType.score_function_position_E1;

                    return ((CEdgeDetectorParameters*)_mvParams)->GetScoreFuncIsActive(v);
                }
                // Unattached, every score function reads as inactive, even after
                // SetScoreFuncIsActive(..., true), because that call had nowhere to store the
                // state.
                return false;
            }
        }

        /// <summary>
        /// Gets/Sets the edge detection about the provided threshold.   Only edges above the provided threshold are
        /// returned.
        /// </summary>
        public double StrengthThreshold
        {
            get
            {
                unsafe {
                    // Unattached reads return 1.0. The setter writes the value as given, with no
                    // range check.
                    return _mvParams != null ? ((CEdgeDetectorParameters*)_mvParams)->StrengthThreshold : 1.0;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null)
                        ((CEdgeDetectorParameters*)_mvParams)->StrengthThreshold = value;
                }
            }
        }

        
        /// <summary>
        /// Sets the minimum overall score for which edges are enabled.
        /// </summary>
        public double ScoreThreshold
        {
            get
            {
                unsafe {
                    // Kept in a separate native field from StrengthThreshold, so setting one
                    // leaves the other unchanged. Unattached reads return 1.0.
                    return _mvParams != null ? ((CEdgeDetectorParameters*)_mvParams)->ScoreThreshold : 1.0;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null)
                        ((CEdgeDetectorParameters*)_mvParams)->ScoreThreshold = value;
                }
            }
        }

        /// <summary>
        /// Edge sort order defines which edges (from multiple detected) are sorted first.  Default is by Score.
        /// </summary>
        public virtual EdgeSortOrder EdgeSortOrder
        {
            get
            {
                unsafe {
                    if (_mvParams != null) {
                        // The managed property is named EdgeSortOrder but the native field is
                        // SortOrder, and InvertedPosition corresponds to SortByInvPosition. An
                        // unrecognised native mode, and the unattached case, both read as Score.
                        LorlaviaCommon.XSortMode mode = ((CEdgeDetectorParameters*)_mvParams)->SortOrder;
                        if (mode == LorlaviaCommon.XSortMode.SortByScore)
                            return EdgeSortOrder.Score;
                        if (mode == LorlaviaCommon.XSortMode.SortByPosition)
                            return EdgeSortOrder.Position;
                        if (mode == LorlaviaCommon.XSortMode.SortByInvPosition)
                            return EdgeSortOrder.InvertedPosition;
                        return EdgeSortOrder.Score;
                    }

                    return EdgeSortOrder.Score;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null) {
                        LorlaviaCommon.XSortMode val;

                        // Unlisted managed values are written as SortByScore, so an out-of-range
                        // cast never reaches the native field.
                        if (value == EdgeSortOrder.Score)
                            val = LorlaviaCommon.XSortMode.SortByScore;
                        else if (value == EdgeSortOrder.Position)
                            val = LorlaviaCommon.XSortMode.SortByPosition;
                        else if (value == EdgeSortOrder.InvertedPosition)
                            val = LorlaviaCommon.XSortMode.SortByInvPosition;
                        else
                            val = LorlaviaCommon.XSortMode.SortByScore;

                        ((CEdgeDetectorParameters*)_mvParams)->SortOrder = val;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the contrast direction expected by the detector.
        /// </summary>
        public virtual EdgePolarity ExpectedPolarity
        {
            get
            {
                unsafe {
                    if (_mvParams != null) {
                        // Same Any/Positive/Negative mapping as the caliper's left and right
                        // polarities, with Any as the fallback in both directions.
                        LorlaviaCommon.XPolarity polarity = ((CEdgeDetectorParameters*)_mvParams)->ExpectedPolarity;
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

                        ((CEdgeDetectorParameters*)_mvParams)->ExpectedPolarity = val;
                    }
                }
            }
        }

        /// <summary>
        /// This sets the expected inclination of an edge in degrees off the X axis.
        /// </summary>
        public double Inclination
        {
            get
            {
                unsafe {
                    // Degrees off the X axis, written as given with no wrapping into a fixed
                    // range. Unattached reads return 1.0.
                    return _mvParams != null ? ((CEdgeDetectorParameters*)_mvParams)->Inclination : 1.0;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null)
                        ((CEdgeDetectorParameters*)_mvParams)->Inclination = value;
                }
            }
        }

        /// <summary>
        /// This sets the rotation of the Caliper rectangle along it's primary axis in degrees
        /// the rotation specifies the scan angle of the line, in degrees, relative to the horizontal.
        /// </summary>
        public double Rotation
        {
            get
            {
                unsafe {
                    // Degrees relative to the horizontal, stored unchanged. Unattached reads
                    // return 1.0, not 0.
                    return _mvParams != null ? ((CEdgeDetectorParameters*)_mvParams)->Rotation : 1.0;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null)
                        ((CEdgeDetectorParameters*)_mvParams)->Rotation = value;
                }
            }
        }


        /// <summary>
        /// This sets the kernel size of the LineProfile Filter.
        /// </summary>
        public int FilterSize
        {
            get
            {
                unsafe {
                    // Unattached reads return 1. Zero, negative or even kernel sizes are passed
                    // through unchanged.
                    return _mvParams != null ? ((CEdgeDetectorParameters*)_mvParams)->FilterSize : 1;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null)
                        ((CEdgeDetectorParameters*)_mvParams)->FilterSize = value;
                }
            }
        }

        
        /// <summary>
        /// This returns the cross direction thickness of the current caliper rectangle
        /// </summary>
        public double ViewportThickness
        {
            get
            {
                unsafe {
                    // Read-only: the value comes from the native block. Unattached it falls back
                    // to 0.0, not the 1.0 used by the writable doubles.
                    return _mvParams != null ? ((CEdgeDetectorParameters*)_mvParams)->ViewportThickness : 0.0;
                }
            }
        }


        /// <summary>
        /// This returns the direction thickness of the current caliper rectangle
        /// </summary>
        public double ViewportLength
        {
            get
            {
                unsafe {
                    // Also read-only with a 0.0 fallback. There is no setter, so the viewport size
                    // changes only through the native block.
                    return _mvParams != null ? ((CEdgeDetectorParameters*)_mvParams)->ViewportLength : 0.0;
                }
            }
        }

        /// <summary>
        /// Dispose 
        /// </summary>
        /// <param name="disposing"></param>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]  bool disposing)
        {
            // The empty try means no cleanup of its own runs before the finally. Both branches
            // just forward the disposing flag to MVParameters.Dispose(bool), whose body is empty,
            // so disposing this wrapper does not free the native block that _mvParams points to.
            if (disposing) {
                try {
                } finally {
                    base.Dispose(true);
                }
            } else {
                base.Dispose(false);
            }
        }
    }
}
