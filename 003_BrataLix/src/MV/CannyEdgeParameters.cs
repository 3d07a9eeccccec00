namespace BrataLix.MV
{
    /// <summary>
    /// Parameters for CannyEdge operations
    /// </summary>
    public class CannyEdgeParameters : MVParameters, ICannyParameters
    {
        /// <summary>
        /// Constructor wrapping an existing MVParameters object
        /// </summary>
        /// <param name="mvParams">Pointer to MVParameters</param>
        public unsafe CannyEdgeParameters(MachineVisionLib.CMVParameters* mvParams)
            : base(mvParams) { }

        /// <summary>
        /// Constructs internal MVParameters object and assigns it to this object
        /// </summary>
        public unsafe CannyEdgeParameters()
            : base() { }
    }
}
