/*
 * Typed managed view over a native feature-matching parameter block held by the MVParameters base.
 * Each property reads or writes the native object through the featureMC pointer and translates
 * between the managed enums and the native enums case by case. When the base holds no native
 * pointer, setters do nothing and getters return fixed defaults: None, SIFT, SIFT and BF. Callers
 * choose Learn to store the reference image before switching to Process, which matches frames
 * against it.
 */
using System;

using LorlaviaCommon;

namespace BrataLix.MV
{
    public class FeatureMatchingParameters : MVParameters
    {
        /// <summary>
        /// Reinterprets the base's generic _mvParams pointer as the feature-matching type, so it is
        /// only meaningful when the wrapped native object really is one; every use below first
        /// checks _mvParams for null.
        /// </summary>
        private unsafe MachineVisionLib.CFeatureMatchingParameters* featureMC { get { return (MachineVisionLib.CFeatureMatchingParameters*)_mvParams; } }


        /// <summary>
        /// Wraps an existing native parameter block; the base constructor stores it in _mvParams.
        /// </summary>
        public unsafe FeatureMatchingParameters(MachineVisionLib.CMVParameters* mvParams) : base (mvParams)
        {
        }

        public FeatureMatchingParameters() : base()
        {
        }

        /// <summary>
        /// Gets or sets the action to be performed.
        /// <para>None - no action</para>
        /// <para>Learn - Store the learning image which we will match to</para>
        /// <para>Process - Process a frame and return data about matching features</para>
        /// </summary>
        public virtual unsafe MVAction Action
        {
            set
            {
                // Starts at MVAction_None, so a managed value not matched by the switch is written
                // to native code as None.
                MachineVisionLib.MVAction act = MachineVisionLib.MVAction.MVAction_None;

                if (_mvParams != null)
                {
                    switch(value)
                    {
                        case MVAction.None: act = MachineVisionLib.MVAction.MVAction_None; break;
                        case MVAction.Learn: act = MachineVisionLib.MVAction.MVAction_Learn; break;
                        case MVAction.Process: act = MachineVisionLib.MVAction.MVAction_Process; break;
                    }

                    // The native action is written only when a native object exists; without one
                    // the assignment is silently dropped.
                    this.featureMC->SetAction(act);
                }
             }
            get
            {
                if (_mvParams != null)
                {
                    // Native values outside the three mapped cases fall through to the final
                    // return None, as does a null native pointer.
                    MachineVisionLib.MVAction act = this.featureMC->GetAction();
                    switch(act)
                    {
                        case MachineVisionLib.MVAction.MVAction_None: return MVAction.None;
                        case MachineVisionLib.MVAction.MVAction_Learn: return MVAction.Learn;
                        case MachineVisionLib.MVAction.MVAction_Process: return MVAction.Process;
                    }
                }

                return MVAction.None;
            }
        }


        /// <summary>
        /// Gets or sets the method by which features should be detected.
        /// </summary>
        public virtual unsafe FeatureDetectorType FeatureDetectorType
        {
            set
            {
                // Defaults to SIFT, so any detector value missing from the switch is stored
                // natively as SIFT.
                XFeatureDetectorType type = XFeatureDetectorType.SIFT;

                if (_mvParams != null)
                {
                    switch (value)
                    {
                        case FeatureDetectorType.HARRIS: type = XFeatureDetectorType.HARRIS; break;
                        case FeatureDetectorType.SHITOMASI: type = XFeatureDetectorType.SHITOMASI; break;
                        case FeatureDetectorType.FAST: type = XFeatureDetectorType.FAST; break;
                        case FeatureDetectorType.BRISK: type = XFeatureDetectorType.BRISK; break;
                        case FeatureDetectorType.ORB: type = XFeatureDetectorType.ORB; break;
                        case FeatureDetectorType.AKAZE: type = XFeatureDetectorType.AKAZE; break;
                        case FeatureDetectorType.SIFT: type = XFeatureDetectorType.SIFT; break;
                    }

                    this.featureMC->SetFeatureDetectorType(type);

                }
            }
            get
            {
                if (_mvParams != null)
                {
                    // The native detector type is read back and mapped; an unmapped native value,
                    // like a null pointer, yields SIFT.
                    XFeatureDetectorType type = this.featureMC->GetFeatureDetectorType();
                    switch (type)
                    {
                        case XFeatureDetectorType.HARRIS: return FeatureDetectorType.HARRIS;
                        case XFeatureDetectorType.SHITOMASI: return FeatureDetectorType.SHITOMASI;
                        case XFeatureDetectorType.FAST: return FeatureDetectorType.FAST;
                        case XFeatureDetectorType.BRISK: return FeatureDetectorType.BRISK;
                        case XFeatureDetectorType.ORB: return FeatureDetectorType.ORB;
                        case XFeatureDetectorType.AKAZE: return FeatureDetectorType.AKAZE;
                        case XFeatureDetectorType.SIFT: return FeatureDetectorType.SIFT;
                    }
                }

                return FeatureDetectorType.SIFT;
            }
        }

        /// <summary>
        /// Gets or sets the method by which features are stored/retrieved for matching.
        /// </summary>
        public virtual unsafe FeatureDescriptorType FeatureDescriptorType
        {
            set
            {
                // The descriptor set differs from the detector set (BRIEF and FREAK here, no
                // HARRIS, SHITOMASI or FAST), and any unmapped value is written as SIFT.
                XFeatureDescriptorType type = XFeatureDescriptorType.SIFT;

                if (_mvParams != null)
                {
                    switch (value)
                    {
                        case FeatureDescriptorType.BRISK: type = XFeatureDescriptorType.BRISK; break;
                        case FeatureDescriptorType.BRIEF: type = XFeatureDescriptorType.BRIEF; break;
                        case FeatureDescriptorType.ORB: type = XFeatureDescriptorType.ORB; break;
                        case FeatureDescriptorType.FREAK: type = XFeatureDescriptorType.FREAK; break;
                        case FeatureDescriptorType.AKAZE: type = XFeatureDescriptorType.AKAZE; break;
                        case FeatureDescriptorType.SIFT: type = XFeatureDescriptorType.SIFT; break;
                    }

                    this.featureMC->SetFeatureDescriptorType(type);

                }
            }
            get
            {
                if (_mvParams != null)
                {
                    // Example: a native FREAK returns FeatureDescriptorType.FREAK, while a null
                    // _mvParams returns SIFT without touching native code.
                    XFeatureDescriptorType type = this.featureMC->GetFeatureDescriptorType();
                    switch (type)
                    {
                        case XFeatureDescriptorType.BRISK: return FeatureDescriptorType.BRISK;
                        case XFeatureDescriptorType.BRIEF: return FeatureDescriptorType.BRIEF;
                        case XFeatureDescriptorType.ORB: return FeatureDescriptorType.ORB;
                        case XFeatureDescriptorType.FREAK: return FeatureDescriptorType.FREAK;
                        case XFeatureDescriptorType.AKAZE: return FeatureDescriptorType.AKAZE;
                        case XFeatureDescriptorType.SIFT: return FeatureDescriptorType.SIFT;
                    }
                }

                return FeatureDescriptorType.SIFT;

            }
        }

        /// <summary>
        /// Gets or sets the matching algorithm used to match feature descriptors between learned image and processed image.
        /// </summary>
        public virtual unsafe FeatureMatcherType FeatureMatcherType
        {
            set
            {
                // Only BF and FLANN are mapped; anything else is written as BF.
                XFeatureMatcherType type = XFeatureMatcherType.BF;

                if (_mvParams != null)
                {
                    switch (value)
                    {
                        case FeatureMatcherType.BF: type = XFeatureMatcherType.BF; break;
                        case FeatureMatcherType.FLANN: type = XFeatureMatcherType.FLANN; break;
                    }

                    this.featureMC->SetFeatureMatcherType(type);

                }
            }
            get
            {
                if (_mvParams != null)
                {
                    // Reads the native matcher; BF is returned for an unknown value or a missing
                    // native object.
                    XFeatureMatcherType type = this.featureMC->GetFeatureMatcherType();
                    switch (type)
                    {
                        case XFeatureMatcherType.BF: return FeatureMatcherType.BF;
                        case XFeatureMatcherType.FLANN: return FeatureMatcherType.FLANN;
                     
                    }
                }

                return FeatureMatcherType.BF;

            }
        }
    }
    
}
