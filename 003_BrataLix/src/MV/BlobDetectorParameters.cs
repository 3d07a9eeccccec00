/*
 * Exposes blob-detection settings as managed properties that read and write straight through to a
 * native parameter block from MachineVisionLib. Each property reinterprets the inherited _mvParams
 * pointer as CBlobDetectorParameters*, so reads show the current native values and writes take
 * effect at once, with no separate sync step. While no block is attached, each getter returns a
 * fixed fallback and each setter drops its value, so values assigned before AttachParameters are
 * lost. The two enum properties translate between ThresholdMethod/SegmentMode and the
 * LorlaviaCommon enums one member at a time.
 */
using LorlaviaCommon;
using MachineVisionLib;

namespace BrataLix.MV
{ 
    /// <summary>
    /// Adds no fields of its own. All state lives in the native block behind _mvParams, which must
    /// actually have the CBlobDetectorParameters layout, because each accessor casts to that type
    /// and reads fields at its offsets.
    /// </summary>
    public class BlobDetectorParameters : MVParameters
    {
        /// <summary>
        /// Constructor defining parameters from specified pointer (passed back from MachineVisionLib)
        /// </summary>
        /// <param name="mvParams"></param>
        public unsafe BlobDetectorParameters(CMVParameters* mvParams) : base (mvParams)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public BlobDetectorParameters() : base ()
        {
        }

        /// <summary>
        /// lower threshold
        /// </summary>
        public double LowerThreshold
        {
            get
            {
                unsafe {
                    // With no block attached this returns 1.0 whatever was assigned earlier,
                    // because the setter had nowhere to store the value.
                    return _mvParams != null ? ((CBlobDetectorParameters*)_mvParams)->LowerThreshold : 1.0;
                }
            }
            set
            {
                unsafe {
                    // Writes go into native memory immediately. With no block attached the
                    // assignment is discarded without any error.
                    if (_mvParams != null)
                        ((CBlobDetectorParameters*)_mvParams)->LowerThreshold = value;
                }
            }
        }

        /// <summary>
        /// higher threshold
        /// </summary>
        public double HigherThreshold
        {
            get
            {
                unsafe {
                    // The two thresholds are separate native fields. Nothing here keeps
                    // HigherThreshold at or above LowerThreshold, and each setter writes its value
                    // as given.
                    return _mvParams  != null ? ((CBlobDetectorParameters*)_mvParams)->HigherThreshold : 1.0;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null)
                        ((CBlobDetectorParameters*)_mvParams)->HigherThreshold = value;
                }
            }
        }



        /// <summary>
        /// Determine if blob is rejected if entirely contained in border
        /// </summary>
        public bool IncludeBorderBlobs
        {
            get
            {
                unsafe {
                    // Unattached reads report true for this flag, as they do for ReturnAllBlobs,
                    // BlobFillArea and Dilate.
                    return _mvParams != null ? ((CBlobDetectorParameters*)_mvParams)->IncludeBorderBlobs : true;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null)
                        ((CBlobDetectorParameters*)_mvParams)->IncludeBorderBlobs = value;
                }
            }
        }


        /// <summary>
        /// return all blobs found (vs only the largest blob found)
        /// </summary>
        public bool ReturnAllBlobs
        {
            get
            {
                unsafe {
                    // There is no managed copy of this flag. Two wrappers attached to the same
                    // pointer therefore see each other's changes at once.
                    return _mvParams != null ? ((CBlobDetectorParameters*)_mvParams)->ReturnAllBlobs : true;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null)
                        ((CBlobDetectorParameters*)_mvParams)->ReturnAllBlobs = value;
                }
            }
        }

        /// <summary>
        /// Indicate how to use upper and lower thresholds
        /// </summary>
        public virtual ThresholdMethod ThresholdMode
        {
            get
            {
                unsafe {
                    // Each native mode maps to the managed member of the same name. A native value
                    // outside these fourteen falls through to FixedAboveLower, which is also the
                    // unattached result, so reading FixedAboveLower does not prove the native
                    // field holds that mode.
                    if (_mvParams != null) {
                        LorlaviaCommon.XThresholdMode mode = ((CBlobDetectorParameters*)_mvParams)->ThresholdMode;
                        if (mode == LorlaviaCommon.XThresholdMode.FixedAboveLower)
                            return ThresholdMethod.FixedAboveLower;
                        if (mode == LorlaviaCommon.XThresholdMode.FixedBelowLower)
                            return ThresholdMethod.FixedBelowLower;
                        if (mode == LorlaviaCommon.XThresholdMode.FixedBetween)
                            return ThresholdMethod.FixedBetween;
                        if (mode == LorlaviaCommon.XThresholdMode.FixedOutside)
                            return ThresholdMethod.FixedOutside;
                        if (mode == LorlaviaCommon.XThresholdMode.Adaptive)
                            return ThresholdMethod.Adaptive;
                        if (mode == LorlaviaCommon.XThresholdMode.OtsuThreshold)
                            return ThresholdMethod.OtsuThreshold;
                        if (mode == LorlaviaCommon.XThresholdMode.OtsuThresholdInv)
                            return ThresholdMethod.OtsuThresholdInv;
                        if (mode == LorlaviaCommon.XThresholdMode.TriangleThreshold)
                            return ThresholdMethod.TriangleThreshold;
                        if (mode == LorlaviaCommon.XThresholdMode.TriangleThresholdInv)
                            return ThresholdMethod.TriangleThresholdInv;
                        if (mode == LorlaviaCommon.XThresholdMode.MultiOtsuThreshold)
                            return ThresholdMethod.MultiOtsuThreshold;
                        if (mode == LorlaviaCommon.XThresholdMode.AdaptiveMean)
                            return ThresholdMethod.AdaptiveMean;
                        if (mode == LorlaviaCommon.XThresholdMode.AdaptiveMeanInv)
                            return ThresholdMethod.AdaptiveMeanInv;
                        if (mode == LorlaviaCommon.XThresholdMode.AdaptiveGauss)
                            return ThresholdMethod.AdaptiveGauss;
                        if (mode == LorlaviaCommon.XThresholdMode.AdaptiveGaussInv)
                            return ThresholdMethod.AdaptiveGaussInv;
                        return ThresholdMethod.FixedAboveLower;
                    }

                    return ThresholdMethod.FixedAboveLower;
                }
            }
            set
            {
                unsafe {
                    // The setter tests members in a different order from the getter. That is
                    // harmless because each test is an exact equality: setting MultiOtsuThreshold
                    // stores XThresholdMode.MultiOtsuThreshold and reads back as
                    // MultiOtsuThreshold. Any managed value not listed, such as a cast integer, is
                    // written as FixedAboveLower.
                    if (_mvParams != null) {
                        LorlaviaCommon.XThresholdMode val;
                        if (value == ThresholdMethod.FixedAboveLower)
                            val = LorlaviaCommon.XThresholdMode.FixedAboveLower;
                        else if (value == ThresholdMethod.FixedBelowLower)
                            val = LorlaviaCommon.XThresholdMode.FixedBelowLower;
                        else if (value == ThresholdMethod.FixedBetween)
                            val = LorlaviaCommon.XThresholdMode.FixedBetween;
                        else if (value == ThresholdMethod.FixedOutside)
                            val = LorlaviaCommon.XThresholdMode.FixedOutside;
                        else if (value == ThresholdMethod.Adaptive)
                            val = LorlaviaCommon.XThresholdMode.Adaptive;
                        else if (value == ThresholdMethod.OtsuThreshold)
                            val = LorlaviaCommon.XThresholdMode.OtsuThreshold;
                        else if (value == ThresholdMethod.OtsuThresholdInv)
                            val = LorlaviaCommon.XThresholdMode.OtsuThresholdInv;
                        else if (value == ThresholdMethod.MultiOtsuThreshold)
                            val = LorlaviaCommon.XThresholdMode.MultiOtsuThreshold;
                        else if (value == ThresholdMethod.TriangleThreshold)
                            val = LorlaviaCommon.XThresholdMode.TriangleThreshold;
                        else if (value == ThresholdMethod.TriangleThresholdInv)
                            val = LorlaviaCommon.XThresholdMode.TriangleThresholdInv;
                        else if (value == ThresholdMethod.AdaptiveMean)
                            val = LorlaviaCommon.XThresholdMode.AdaptiveMean;
                        else if (value == ThresholdMethod.AdaptiveMeanInv)
                            val = LorlaviaCommon.XThresholdMode.AdaptiveMeanInv;
                        else if (value == ThresholdMethod.AdaptiveGauss)
                            val = LorlaviaCommon.XThresholdMode.AdaptiveGauss;
                        else if (value == ThresholdMethod.AdaptiveGaussInv)
                            val = LorlaviaCommon.XThresholdMode.AdaptiveGaussInv;
                        else
                            val = LorlaviaCommon.XThresholdMode.FixedAboveLower;

                        ((CBlobDetectorParameters*)_mvParams)->ThresholdMode = val;
                    }
                }

            }
        }


        /// <summary>
        /// fill area enclosed by blob
        /// </summary>
        public bool BlobFillArea
        {
            get
            {
                unsafe {
                    // Reads the native fill flag directly. Unattached it reports true, and
                    // assignments are dropped.
                    return _mvParams != null ? ((CBlobDetectorParameters*)_mvParams)->BlobFillArea : true;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null)
                        ((CBlobDetectorParameters*)_mvParams)->BlobFillArea = value;
                }
            }
        }

        /// <summary>
        /// Size of block window for local threshold
        /// </summary>
        public int BlockSize
        {
            get
            {
                unsafe {
                    // Unattached reads return 1. The setter passes any integer through unchanged,
                    // including zero, negative or even window sizes.
                    return _mvParams != null ? ((CBlobDetectorParameters*)_mvParams)->BlockSize : 1;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null)
                        ((CBlobDetectorParameters*)_mvParams)->BlockSize = value;
                }
            }
        }

        /// <summary>
        /// The C contstant detected using local threshold techniques
        /// </summary>
        public double CConstant
        {
            get
            {
                unsafe {
                    // Unattached reads return 1.0. The constant is written as given, with no sign
                    // or range adjustment.
                    return _mvParams != null ? ((CBlobDetectorParameters*)_mvParams)->CConstant : 1.0;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null)
                        ((CBlobDetectorParameters*)_mvParams)->CConstant = value;
                }
            }
        }

        /// <summary>
        /// NumRegions sets the number of segments used for Otsu (1 to 4).
        /// </summary>
        public int NumRegions
        {
            get
            {
                unsafe {
                    // The summary's range of 1 to 4 is not enforced here: the setter stores the
                    // integer as given. Unattached reads return 1.
                    return _mvParams != null ? ((CBlobDetectorParameters*)_mvParams)->NumRegions : 1;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null)
                        ((CBlobDetectorParameters*)_mvParams)->NumRegions = value;
                }
            }
        }


        /// <summary>
        /// Segment mode 
        /// </summary>
        public virtual SegmentMode SegmentationMode
        {
            get
            {
                unsafe {
                    if (_mvParams != null) {
                        // Only Linear and NonLinear have managed counterparts. Any other native
                        // value, and the unattached case, read as Unknown, which is a separate
                        // answer rather than one of the real modes.
                        LorlaviaCommon.XSegmentMode mode = ((CBlobDetectorParameters*)_mvParams)->SegmentationMode;
                        if (mode == LorlaviaCommon.XSegmentMode.Linear)
                            return SegmentMode.Linear;
                        if (mode == LorlaviaCommon.XSegmentMode.NonLinear)
                            return SegmentMode.NonLinear;
                        return SegmentMode.Unknown;
                    }
                    return SegmentMode.Unknown;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null) {
                        LorlaviaCommon.XSegmentMode val;

                        // Setting Unknown, or any unlisted value, writes XSegmentMode.Unknown into
                        // the native block instead of keeping the previous mode.
                        if (value == SegmentMode.Linear)
                            val = LorlaviaCommon.XSegmentMode.Linear;
                        else if (value == SegmentMode.NonLinear)
                            val = LorlaviaCommon.XSegmentMode.NonLinear;
                        else
                            val = LorlaviaCommon.XSegmentMode.Unknown;

                        ((CBlobDetectorParameters*)_mvParams)->SegmentationMode = val;
                    }
                }
            }
        }

        /// <summary>
        /// dilate to fill holes in blob
        /// </summary>
        public bool Dilate
        {
            get
            {
                unsafe {
                    // Reads the native dilation flag directly. Unattached it reports true, and
                    // assignments are dropped.
                    return _mvParams != null ? ((CBlobDetectorParameters*)_mvParams)->Dilate : true;
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null)
                        ((CBlobDetectorParameters*)_mvParams)->Dilate = value;
                }
            }
        }
    }
}
