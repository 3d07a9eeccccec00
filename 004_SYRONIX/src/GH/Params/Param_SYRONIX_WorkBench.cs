/*
 * A hidden, persistent Grasshopper parameter for GH_SYRONIX_WorkBench goo, with no icon. Its
 * prompts do not ask the user for anything: they supply a default-constructed workbench, or an
 * empty list when several are asked for.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI;

using SYRONIX.GH.Goos;

namespace SYRONIX.GH.Params
{
    public class Param_SYRONIX_WorkBench : GH_PersistentParam<GH_SYRONIX_WorkBench>
    {
        public Param_SYRONIX_WorkBench() : base("WorkBench", "WorkBench", "WorkBench of a SYRONIX Robot", "SYRONIX", "Params")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => null;
        public override Guid ComponentGuid => new Guid("624C7263-C594-447D-8F35-DB4A049F7B62");

        /// <summary>
        /// Replaces whatever value was passed in with a new workbench from its parameterless
        /// constructor and reports success.
        /// </summary>
        protected override GH_GetterResult Prompt_Singular(ref GH_SYRONIX_WorkBench value)
        {
            value = new GH_SYRONIX_WorkBench();
            return GH_GetterResult.success;
        }

        protected override GH_GetterResult Prompt_Plural(ref List<GH_SYRONIX_WorkBench> values)
        {
            // Returning an empty list with success means the plural prompt supplies no items.
            values = new List<GH_SYRONIX_WorkBench>();
            return GH_GetterResult.success;
        }
    }
}
