/*
 * A hidden, persistent Grasshopper parameter carrying GH_SYRONIX_ToolPath goo. Its set-value
 * prompts accept without changing the data. Its custom value menu entries are returned as
 * invisible items.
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
    public class Param_SYRONIX_ToolPath : GH_PersistentParam<GH_SYRONIX_ToolPath>
    {
        public Param_SYRONIX_ToolPath() : base("ToolPath", "ToolPath", "ToolPath of a SYRONIX Robot", "SYRONIX", "Params")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        /// <summary>
        /// This GUID is how Grasshopper finds the parameter in saved definitions; changing it stops
        /// existing files from resolving it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{078CA276-B844-4391-8F69-20E741C0B601}");
        /// <summary>
        /// Returns accept without touching the values, so the prompt leaves the current data as it
        /// is.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_SYRONIX_ToolPath> values)
        {
            return GH_GetterResult.accept;
        }
        protected override GH_GetterResult Prompt_Singular(ref GH_SYRONIX_ToolPath value)
        {
            return GH_GetterResult.accept;
        }

        /// <summary>
        /// Returns an item that is never shown, so no custom entry for setting values appears.
        /// </summary>
        protected override ToolStripMenuItem Menu_CustomMultiValueItem()
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "GE_ABB_AppMainFolder";
            item.Visible = false;
            return item;
        }

        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "GE_ABB_AppMainFolder";
            item.Visible = false;
            return item;
        }
    }
}
