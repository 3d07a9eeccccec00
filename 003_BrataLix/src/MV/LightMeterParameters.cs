/*
 * Wraps a native light-meter parameter block behind managed properties. Each property casts the
 * inherited _mvParams pointer to the light-meter native struct and forwards to the matching
 * LightMeter getter or setter. With no block attached, setters drop the value and getters return a
 * default: 1 for all six numeric settings and Conventional for the mode. A detached object
 * therefore reads the same as one whose values really are 1.
 */
using System.Runtime.ExceptionServices;

namespace BrataLix.MV
{
    /// <summary>
    /// Parameters for LightMeter operations
    /// </summary>
    public class LightMeterParameters : MVParameters
    {
        /// <summary>
        /// Constructor wrapping an existing MVParameters object
        /// </summary>
        /// <param name="mvParams">Pointer to MVParameters</param>
        public unsafe LightMeterParameters(MachineVisionLib.CMVParameters* mvParams)
            : base(mvParams) { }

        /// <summary>
        /// Constructs internal MVParameters object and assigns it to this object
        /// </summary>
        public unsafe LightMeterParameters()
            : base() { }

        /// <summary>
        /// Gets/Sets the left tail size.
        /// </summary>
        public unsafe double LeftTailSize
        {
            // Returns the native left tail size, or 1 when no block is attached.
            get
            {
                if (_mvParams != null)
                {
                    return LightMeter.GetLeftTailSize((MachineVisionLib.CLightMeterParameters*)_mvParams);
                }
                return 1;
            }
            // Forwarded unchanged. Nothing here checks the value against RightTailSize or against
            // a valid range.
            set
            {
                if (_mvParams != null)
                {
                    LightMeter.SetLeftTailSize((MachineVisionLib.CLightMeterParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the right tail size.
        /// </summary>
        public unsafe double RightTailSize
        {
            // Returns the native right tail size, with the same fallback of 1.
            get
            {
                if (_mvParams != null)
                {
                    return LightMeter.GetRightTailSize((MachineVisionLib.CLightMeterParameters*)_mvParams);
                }
                return 1;
            }
            // Stored on its own, independent of LeftTailSize.
            set
            {
                if (_mvParams != null)
                {
                    LightMeter.SetRightTailSize((MachineVisionLib.CLightMeterParameters*)_mvParams, value);
                }
            }
        }


        /// <summary>
        /// Gets/Sets the upperLimit setting.
        /// </summary>
        public unsafe double UpperLimit
        {
            // Returns the native upper limit, or 1 when no block is attached.
            get
            {
                if (_mvParams != null)
                {
                    return LightMeter.GetUpperLimit((MachineVisionLib.CLightMeterParameters*)_mvParams);
                }
                return 1;
            }
            // Stored without comparison to LowerLimit, so the two limits can be set in either
            // order.
            set
            {
                if (_mvParams != null)
                {
                    LightMeter.SetUpperLimit((MachineVisionLib.CLightMeterParameters*)_mvParams, value);
                }
            }
        }


        /// <summary>
        /// Gets/Sets the lower limit val.
        /// </summary>
        public unsafe double LowerLimit
        {
            // Because both limits fall back to 1, a detached object reports LowerLimit equal to
            // UpperLimit.
            get
            {
                if (_mvParams != null)
                {
                    return LightMeter.GetLowerLimit((MachineVisionLib.CLightMeterParameters*)_mvParams);
                }
                return 1;
            }
            // Forwards the lower limit unchanged; no check keeps it below UpperLimit.
            set
            {
                if (_mvParams != null )
                {
                    LightMeter.SetLowerLimit((MachineVisionLib.CLightMeterParameters*)_mvParams, value);
                }
            }
        }


        /// <summary>
        /// Gets/Sets the Blur filter size.
        /// </summary>
        public unsafe int BlurFilterSize
        {
            // Returns the native blur filter size as an int, or 1 when no block is attached.
            get
            {
                if (_mvParams != null)
                {
                    return LightMeter.GetBlurFilterSize((MachineVisionLib.CLightMeterParameters*)_mvParams);
                }
                return 1;
            }
            // Passed through as given; this class does not enforce odd or positive sizes.
            set
            {
                if (_mvParams != null)
                {
                    LightMeter.SetBlurFilterSize((MachineVisionLib.CLightMeterParameters*)_mvParams, value);
                }
            }
        }


        /// <summary>
        /// Gets/Sets the minBlob size.
        /// </summary>
        public unsafe int MinBlobSize
        {
            // Returns the native minimum blob size, or 1 when no block is attached.
            get
            {
                if (_mvParams != null)
                {
                    return LightMeter.GetMinBlobSize((MachineVisionLib.CLightMeterParameters*)_mvParams);
                }
                return 1;
            }
            // Stored unchanged, including 0 or negative values.
            set
            {
                if (_mvParams != null)
                {
                    LightMeter.SetMinBlobSize((MachineVisionLib.CLightMeterParameters*)_mvParams, value);
                }
            }
        }


        /// <summary>
        /// Gets/Sets whether the mode for lightmeter is conventional, hotspot or coldspot.
        /// </summary>
        public virtual unsafe LightMeterModes LightMeterMode
        {
            // Maps the native mode onto LightMeterModes.
            get
            {
                if (_mvParams != null)
                {
                    LorlaviaCommon.LightMeterMode lightMeterMode = LightMeter.GetLightMeterMode((MachineVisionLib.CLightMeterParameters*)_mvParams);
                    // Each of the three native modes maps one to one. Any other native value reads
                    // as Conventional, as does a missing block.
                    switch (lightMeterMode)
                    {
                        case LorlaviaCommon.LightMeterMode.XCONVENTIONAL:
                            return LightMeterModes.Conventional;

                        case LorlaviaCommon.LightMeterMode.XHOTSPOT:
                            return LightMeterModes.HotSpot;

                        case LorlaviaCommon.LightMeterMode.XCOLDSPOT:
                            return LightMeterModes.ColdSpot;

                        default:
                            return LightMeterModes.Conventional;
                    }
                }
                return LightMeterModes.Conventional;
            }
            // Reverse of the getter's mapping. An out-of-range LightMeterModes value is stored as
            // Conventional, so it reads back as Conventional.
            set
            {
                if (_mvParams != null)
                {
                    LorlaviaCommon.LightMeterMode lightMeterMode;

                    switch (value)
                    {
                        case LightMeterModes.Conventional:
                            lightMeterMode = LorlaviaCommon.LightMeterMode.XCONVENTIONAL;
                            break;
                        case LightMeterModes.HotSpot:
                            lightMeterMode = LorlaviaCommon.LightMeterMode.XHOTSPOT;
                            break;
                        case LightMeterModes.ColdSpot:
                            lightMeterMode = LorlaviaCommon.LightMeterMode.XCOLDSPOT;
                            break;
                        default:
                            lightMeterMode = LorlaviaCommon.LightMeterMode.XCONVENTIONAL;
                            break;
                    }

                    // The mode is written only after the switch has picked one of the three native
                    // values.
                    LightMeter.SetLightMeterMode((MachineVisionLib.CLightMeterParameters*)_mvParams, lightMeterMode);
                }
            }
        }

    } //End of public class LightMeterParameters

}
