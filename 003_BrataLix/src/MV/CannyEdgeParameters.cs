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

        /// <summary>
        /// Gradient strength (8-bit units) below which no pixel is an edge. Falls back to 1 with no
        /// block attached.
        /// </summary>
        public unsafe int LowEdgeThreshold
        {
            get { return _mvParams != null ? ((MachineVisionLib.CCannyEdgeParameters*)_mvParams)->LowEdgeThreshold : 1; }
            set { if (_mvParams != null) ((MachineVisionLib.CCannyEdgeParameters*)_mvParams)->LowEdgeThreshold = value; }
        }

        /// <summary>
        /// Gradient strength (8-bit units) from which a pixel starts an edge.
        /// </summary>
        public unsafe int HighEdgeThreshold
        {
            get { return _mvParams != null ? ((MachineVisionLib.CCannyEdgeParameters*)_mvParams)->HighEdgeThreshold : 1; }
            set { if (_mvParams != null) ((MachineVisionLib.CCannyEdgeParameters*)_mvParams)->HighEdgeThreshold = value; }
        }

        /// <summary>
        /// Size of the Gaussian blur before the gradient.
        /// </summary>
        public unsafe int BlurKernelSize
        {
            get { return _mvParams != null ? ((MachineVisionLib.CCannyEdgeParameters*)_mvParams)->BlurKernelSize : 1; }
            set { if (_mvParams != null) ((MachineVisionLib.CCannyEdgeParameters*)_mvParams)->BlurKernelSize = value; }
        }
    }
}
