using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace BrataLix.MV
{
    /// <summary>
    /// Parameters for Sobel operations
    /// </summary>
    public class SobelParameters : MVParameters
    {
        /// <summary>
        /// Constructor wrapping an existing MVParameters object
        /// </summary>
        /// <param name="mvParams">Pointer to MVParameters</param>
        public unsafe SobelParameters(MachineVisionLib.CMVParameters* mvParams)
            : base(mvParams) { } 

        /// <summary>
        /// Constructs internal MVParameters object and assigns it to this object
        /// </summary>
        public unsafe SobelParameters()
            : base() { }

        /// <summary>
        /// Gets/Sets kernel size used for dx and dy derivatives computation.
        /// </summary>
        public unsafe int KernelSize
        {
            // Unlike most other classes here, this falls back to 0 rather than 1 with no block
            // attached.
            get
            {
                if (_mvParams != null)
                {
                    return Sobel.GetKernelSize((MachineVisionLib.CSobelParameters*)_mvParams);
                }
                return 0;
            }
            set
            {
                if (_mvParams != null)
                {
                    // Passed to native code unchecked; this class does not enforce any rule on the
                    // size.
                    Sobel.SetKernelSize((MachineVisionLib.CSobelParameters*)_mvParams, value);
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
            // Releases nothing itself; the empty try and the finally only make sure base.Dispose
            // runs.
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
