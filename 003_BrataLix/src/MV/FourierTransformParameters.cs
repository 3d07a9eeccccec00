using System.Runtime.ExceptionServices;

namespace BrataLix.MV
{
    /// <summary>
    /// Parameters for FourierTransform operations
    /// </summary>
    public class FourierTransformParameters : MVParameters
    {
        /// <summary>
        /// Constructor wrapping an existing MVParameters object
        /// </summary>
        /// <param name="mvParams">Pointer to MVParameters</param>
        public unsafe FourierTransformParameters(MachineVisionLib.CMVParameters* mvParams)
            : base(mvParams) 
        {  
        } 

        /// <summary>
        /// Constructs internal MVParameters object and assigns it to this object
        /// </summary>
        public unsafe FourierTransformParameters()
            : base()
        {
        }
    }

}
