/*
 * Wraps a native convolution parameter block, reached through the inherited _mvParams pointer, so
 * callers can build, read and edit a convolution kernel from managed code. CreateKernel turns the
 * managed kernel kind into the native enum and has ConvolutionKernels fill the kernel for a given
 * radius. The element accessors, the radius and the scale factor then read or write that same
 * block. Every member checks _mvParams first: with no block attached, writes are dropped and reads
 * return 0.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace BrataLix.MV {
    /// <summary>
    /// Parameters for Convolution operations
    /// </summary>
    public class ConvolutionParameters : MVParameters
    {
        private KernelType _kernelType;

        /// <summary>
        /// Constructor wrapping an existing MVParameters object
        /// </summary>
        /// <param name="mvParams">Pointer to MVParameters</param>
        public unsafe ConvolutionParameters(MachineVisionLib.CMVParameters* mvParams)
            : base(mvParams) { }

        /// <summary>
        /// Constructs internal MVParameters object and assigns it to this object
        /// </summary>
        public unsafe ConvolutionParameters()
            : base() { }

        /// <summary>
        /// Maps the managed KernelType one to one onto the native enum and passes it with radius to
        /// ConvolutionKernels.CreateKernel. With no block attached, nothing is built and no error
        /// is raised.
        /// </summary>
        unsafe public void CreateKernel(KernelType kernelType, int radius)
        {
            if (_mvParams != null)
            {
                LorlaviaCommon.XKernelType xKernelType;

                switch (kernelType)
                {
                    case KernelType.Identity:
                        xKernelType = LorlaviaCommon.XKernelType.X_KERNEL_IDENTITY;
                        break;
                    case KernelType.Blur:
                        xKernelType = LorlaviaCommon.XKernelType.X_KERNEL_BLUR;
                        break;
                    case KernelType.Gaussian:
                        xKernelType = LorlaviaCommon.XKernelType.X_KERNEL_GAUSSIAN;
                        break;
                    case KernelType.Laplacian:
                        xKernelType = LorlaviaCommon.XKernelType.X_KERNEL_LAPLACIAN;
                        break;
                    case KernelType.LaplOfGauss:
                        xKernelType = LorlaviaCommon.XKernelType.X_KERNEL_LAPL_OF_GAUSS;
                        break;
                    case KernelType.Unsharp:
                        xKernelType = LorlaviaCommon.XKernelType.X_KERNEL_UNSHARP;
                        break;
                    case KernelType.Sobel_Horizontal:
                        xKernelType = LorlaviaCommon.XKernelType.X_KERNEL_SOBEL_HORIZONTAL;
                        break;
                    case KernelType.Sobel_Vertical:
                        xKernelType = LorlaviaCommon.XKernelType.X_KERNEL_SOBEL_VERTICAL;
                        break;
                    // Any value outside the eight listed cases, such as an integer cast to
                    // KernelType, builds an identity kernel instead of failing.
                    default:
                        xKernelType = LorlaviaCommon.XKernelType.X_KERNEL_IDENTITY;
                        break;
                }

                // The base pointer is reinterpreted as the convolution-specific native struct;
                // every accessor in this class uses the same cast.
                ConvolutionKernels.CreateKernel((MachineVisionLib.CConvolutionParameters*)_mvParams, xKernelType, radius);
            }
        }

        /// <summary>
        /// Writes one kernel coefficient at row y, column x. The int indices are cast to ulong
        /// without a check, so they must be non-negative: -1 would arrive as 18446744073709551615.
        /// No bounds check against the radius is made here.
        /// </summary>
        unsafe public void SetConvKernelElement(int y, int x, double val)
        {
            if (_mvParams != null)
            {
                ConvolutionKernels.SetConvKernelElement((MachineVisionLib.CConvolutionParameters*)_mvParams, (ulong)y, (ulong)x, val);
            }
        }

        /// <summary>
        /// Reads the coefficient at (y, x) with the same unsigned index conversion as the setter.
        /// Returns 0 when no block is attached, which looks the same as a stored zero coefficient.
        /// </summary>
        unsafe public double GetConvKernelElement(int y, int x)
        {
            if (_mvParams != null)
            {
                return ConvolutionKernels.GetConvKernelElement((MachineVisionLib.CConvolutionParameters*)_mvParams, (ulong)y, (ulong)x);
            }
            else
                return 0;
        }

        /// <summary>
        /// Get/Set the ConvKernelRadius of the kernel Matrix
        /// </summary>
        unsafe public int ConvKernelRadius
        {
            // Reads the radius held in the native block; 0 here can mean either a zero radius or
            // no block at all.
            get
            {
                if (_mvParams != null)
                {
                    return ConvolutionKernels.GetConvKernelRadius((MachineVisionLib.CConvolutionParameters*)_mvParams);
                }
                else
                    return 0;
            }
            // Forwards the new radius as given; no range check is made here.
            set
            {
                if (_mvParams != null)
                {
                    ConvolutionKernels.SetConvKernelRadius((MachineVisionLib.CConvolutionParameters*)_mvParams, value);
                }
            }
        }

        unsafe public double ConvKernelScaleFactor
        {
            // Returns the native scale factor, or 0 when no block is attached.
            get
            {
                if (_mvParams != null)
                {
                    return ConvolutionKernels.GetConvKernelScaleFactor((MachineVisionLib.CConvolutionParameters*)_mvParams);
                }
                else
                    return 0;
            }
            // The value is passed straight through, including 0 or negative numbers.
            set
            {
                if (_mvParams != null)
                {
                    ConvolutionKernels.SetConvKernelScaleFactor((MachineVisionLib.CConvolutionParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Dispose MVParameters object
        /// </summary>
        /// <param name="disposing">True to free managed resources</param>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only the disposing path goes through try/finally, so base.Dispose(true) still runs
            // even if code placed in the try block throws. The finalizer path passes false
            // straight to the base.
            if (disposing)
            {
                try
                {

                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }
    }
}
