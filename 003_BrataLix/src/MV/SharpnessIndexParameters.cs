using System.Runtime.ExceptionServices;

namespace BrataLix.MV
{
    /// <summary>
    /// Parameters for SharpnessIndex operations
    /// </summary>
    public class SharpnessIndexParameters : MVParameters
    {
        /// <summary>
        /// Constructor wrapping an existing MVParameters object
        /// </summary>
        /// <param name="mvParams">Pointer to MVParameters</param>
        public unsafe SharpnessIndexParameters(MachineVisionLib.CMVParameters* mvParams)
            : base(mvParams) { }

        /// <summary>
        /// Constructs internal MVParameters object and assigns it to this object
        /// </summary>
        public unsafe SharpnessIndexParameters()
            : base() { }
    }
}
