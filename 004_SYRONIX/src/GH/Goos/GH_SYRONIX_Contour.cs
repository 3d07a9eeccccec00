/*
 * Carries a SYRONIXContour through Grasshopper as goo with minimal behavior. This class has no
 * CastTo override, so outbound casts use whatever the GH_Goo base provides.
 */
using Grasshopper.Kernel.Types;
using SYRONIX.GH.Goos;
using Grasshopper.Kernel;

namespace SYRONIX.GH.Goos
{
    /// <summary>
    /// Light wrapper for a SYRONIXContour. Duplicate shares the contour rather than cloning it.
    /// </summary>
    public class GH_SYRONIX_Contour : GH_Goo<SYRONIXContour>
    {
        // Empty constructor
        public GH_SYRONIX_Contour()
        {
            Value = null;
        }

        // Copy constructor
        public GH_SYRONIX_Contour(GH_SYRONIX_Contour a)
        {
            Value = a.Value;
        }


        public GH_SYRONIX_Contour(SYRONIXContour a)
        {
            Value = a;
        }

        public override IGH_Goo Duplicate() => new GH_SYRONIX_Contour(this);
        /// <summary>
        /// IsValid does not inspect Value, so a wrapper that holds null still reports valid.
        /// </summary>
        public override bool IsValid => true;
        public override string TypeName => "SYRONIX Contour";
        public override string TypeDescription => "SYRONIX Contour";
        /// <summary>
        /// The null-conditional makes ToString return null rather than throw when no contour is
        /// held.
        /// </summary>
        public override string ToString() => Value?.ToString();
        /// <summary>
        /// Script components receive the bare contour instead of the wrapper.
        /// </summary>
        public override object ScriptVariable() => Value;

        public override bool CastFrom(object source)
        {

            // The is test is false for null, so a null source returns false and leaves Value
            // unchanged.
            if (source is SYRONIXContour)
            {
                Value = source as SYRONIXContour;
                return true;
            }

            return false;
        }
    }
}
