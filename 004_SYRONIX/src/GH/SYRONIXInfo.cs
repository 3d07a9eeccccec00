using System;
using Grasshopper.Kernel;

namespace SYRONIX.GH
{
    /// <summary>
    /// Identifies the plug-in to Grasshopper's component server; SYRONIXDirectory finds the
    /// assembly's location through this Id.
    /// </summary>
    public class SYRONIXInfo : GH_AssemblyInfo
    {
        public override Guid Id => new Guid("fba45905-4167-48b8-9b17-041e2519ba15");
    }
}
