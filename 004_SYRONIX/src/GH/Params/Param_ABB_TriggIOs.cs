using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using SYRONIX.GH.Goos;
using SYRONIX.GH.Properties;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper;

namespace SYRONIX.GH.Params
{
    public class Param_ABB_TriggIOs : GH_PersistentParam<GH_ABB_TriggIOs> {
        /// <summary>
        /// Hidden; it only carries trigger I/O data.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public Param_ABB_TriggIOs()
            :base("Trigg Event IOs", "AB_trigg_ios", "Trigg Event IOs for ABBs", "SYRONIX", "IO")
        {
        }

        public override Guid ComponentGuid
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get => new Guid("{f5dc99d6-a4e2-49fd-aa94-6c8bfbe008d4}");
        }

        /// <summary>
        /// Cancel blocks manual entry of values.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_ABB_TriggIOs> values) {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_ABB_TriggIOs value) {
            return GH_GetterResult.cancel;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override ToolStripMenuItem Menu_CustomMultiValueItem()
        {
            // The invisible item suppresses the menu entry for setting many values.
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "stored_data";
            item.Visible = false;

            return item;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            // It also suppresses the single-value menu entry.
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "beforeSource";
            item.Visible = false;

            return item;
        }

    }
}
