using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace BrataLix.MV
{
    /// <summary>
    /// Parameters for LineProfile operations
    /// </summary>
    public class LineProfileParameters : MVParameters
    {
        /// <summary>
        /// Constructor wrapping an existing MVParameters object
        /// </summary>
        /// <param name="mvParams">Pointer to MVParameters</param>
        public unsafe LineProfileParameters(MachineVisionLib.CMVParameters* mvParams)
            : base(mvParams) { }

        /// <summary>
        /// Constructs internal MVParameters object and assigns it to this object
        /// </summary>
        public unsafe LineProfileParameters()
            : base() { }

        /// <summary>
        /// Inclination of the profile line. Falls back to 1 with no block attached, while the
        /// viewport sizes fall back to 0.
        /// </summary>
        public unsafe double Inclination
        {
            get
            {
                if (_mvParams != null)
                {
                    return LineProfile.GetInclination((MachineVisionLib.CLineProfileParameters*)_mvParams);
                }
                return 1;
            }
            set
            {
                if (_mvParams != null)
                {
                    LineProfile.SetInclination((MachineVisionLib.CLineProfileParameters*)_mvParams, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the viewport thickness, the number of lines profiles to sweep between start- and endpoint.
        /// </summary>
        public unsafe double ViewportThickness
        {
            // Typed double although it counts profile lines; fractional values are passed on to
            // native code unrounded.
            get
            {
                if (_mvParams != null)
                {
                    return LineProfile.GetViewportThickness((MachineVisionLib.CLineProfileParameters*)_mvParams);
                }
                return 0;
            }
            set
            {
                if (_mvParams != null)
                {
                    LineProfile.SetViewportThickness((MachineVisionLib.CLineProfileParameters*)_mvParams, value);
                }
            }
        }


        /// <summary>
        /// Length of the viewport. Falls back to 0 with no block attached.
        /// </summary>
        public unsafe double ViewportLength
        {
            get
            {
                if (_mvParams != null)
                {
                    return LineProfile.GetViewportLength((MachineVisionLib.CLineProfileParameters*)_mvParams);
                }
                return 0;
            }
            set
            {
                if (_mvParams != null)
                {
                    LineProfile.SetViewportLength((MachineVisionLib.CLineProfileParameters*)_mvParams, value);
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
            // Releases nothing itself; only makes sure base.Dispose runs with the right flag.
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
