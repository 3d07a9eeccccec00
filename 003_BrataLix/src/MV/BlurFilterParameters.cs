using System.Runtime.ExceptionServices;

namespace BrataLix.MV
{
    /// <summary>
    /// Parameters for BlurFilter operations
    /// </summary>
    public class BlurFilterParameters : MVParameters
    {
        /// <summary>
        /// Constructor wrapping an existing MVParameters object
        /// </summary>
        /// <param name="mvParams">Pointer to MVParameters</param>
        public unsafe BlurFilterParameters(MachineVisionLib.CMVParameters* mvParams)
            : base(mvParams) { }

        /// <summary>
        /// Constructs internal MVParameters object and assigns it to this object
        /// </summary>
        public unsafe BlurFilterParameters()
            : base() { }

        /// <summary>
        /// Gets/Sets size of the kernel matrix for either the median or blur filters.
        /// </summary>
        public unsafe int BlurKernelSize
        {
            // Falls back to 1 with no block attached. This one size is used by every filter type
            // chosen in BlurFilterType.
            get
            {
                if (_mvParams != null)
                {
                    return BlurFilter.GetBlurKernelSize((MachineVisionLib.CBlurFilterParameters*)_mvParams);
                }
                return 1;
            }
            set
            {
                if (_mvParams != null)
                {
                    BlurFilter.SetBlurKernelSize((MachineVisionLib.CBlurFilterParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Specify whether the blurFiltering type is normal blur, gaussian, or median.
        /// </summary>
        public virtual unsafe BlurFilterTypes BlurFilterType
        {
            // Unknown native filter types read back as Blur, and unknown managed values are
            // written as Blur.
            get
            {
                if (_mvParams != null)
                {
                    LorlaviaCommon.BlurFilterType filterType = BlurFilter.GetBlurFilterType((MachineVisionLib.CBlurFilterParameters*)_mvParams);
                    switch (filterType)
                    {
                        case LorlaviaCommon.BlurFilterType.X_BLUR:
                            return BlurFilterTypes.Blur;

                        case LorlaviaCommon.BlurFilterType.X_GAUSSIAN:
                            return BlurFilterTypes.Gaussian;

                        case LorlaviaCommon.BlurFilterType.X_MEDIAN:
                            return BlurFilterTypes.Median;

                        default:
                            return BlurFilterTypes.Blur;
                    }
                }
                return BlurFilterTypes.Blur;
            }
            set
            {
                if (_mvParams != null)
                {
                    LorlaviaCommon.BlurFilterType bft;

                    switch (value)
                    {
                        case BlurFilterTypes.Blur:
                            bft = LorlaviaCommon.BlurFilterType.X_BLUR;
                            break;
                        case BlurFilterTypes.Gaussian:
                            bft = LorlaviaCommon.BlurFilterType.X_GAUSSIAN;
                            break;
                        case BlurFilterTypes.Median:
                            bft = LorlaviaCommon.BlurFilterType.X_MEDIAN;
                            break;
                        default:
                            bft = LorlaviaCommon.BlurFilterType.X_BLUR;
                            break;
                    } //End of switch

                    BlurFilter.SetBlurFilterType((MachineVisionLib.CBlurFilterParameters*)_mvParams, bft);
                } //End of if

            }//End of public set
        } //End of public property BlurFilterType

    } //End of public class BlurFilterParameters
}
