/*
 * Carries SYRONIXShellData through Grasshopper as goo with minimal behavior. This class adds no
 * CastTo override, so outbound conversion is left to the GH_Goo base.
 */
using Grasshopper.Kernel.Types;
using SYRONIX.GH.Goos;
using Grasshopper.Kernel;

namespace SYRONIX.GH.Goos
{
    /// <summary>
    /// Light wrapper for SYRONIXShellData. Duplicate and the copy constructor share the same data
    /// object.
    /// </summary>
    public class GH_SYRONIX_ShellData : GH_Goo<SYRONIXShellData>
    {
        // Empty constructor
        public GH_SYRONIX_ShellData()
        {
            Value = null;
        }

        // Copy constructor
        public GH_SYRONIX_ShellData(GH_SYRONIX_ShellData a)
        {
            Value = a.Value;
        }


        public GH_SYRONIX_ShellData(SYRONIXShellData a)
        {
            Value = a;
        }

        public override IGH_Goo Duplicate() => new GH_SYRONIX_ShellData(this);
        /// <summary>
        /// Validity ignores Value, so a wrapper holding null still reports true.
        /// </summary>
        public override bool IsValid => true;
        public override string TypeName => "SYRONIX ShellData";
        public override string TypeDescription => "SYRONIX ShellData";
        /// <summary>
        /// When no data is held, the null-conditional returns null rather than throwing.
        /// </summary>
        public override string ToString() => Value?.ToString();
        /// <summary>
        /// Script components receive the bare SYRONIXShellData, not the wrapper.
        /// </summary>
        public override object ScriptVariable() => Value;

        public override bool CastFrom(object source)
        {

            // A null source fails this is test, so null returns false and Value stays as it was.
            if (source is SYRONIXShellData)
            {
                Value = source as SYRONIXShellData;
                return true;
            }

            return false;
        }
    }
}
