using System;
using System.Collections.Generic;
using SYRONIX.GH.Properties;
using Grasshopper.Kernel;
using SYRONIX.GH.Goos;
using Grasshopper.Kernel.Types;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SYRONIX.GH.Params
{
    public class Param_ABB_WeaveData : GH_PersistentParam<GH_ABB_WeaveData> {
        /// <summary>
        /// Hidden; it only carries weave data.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public Param_ABB_WeaveData()
            :base("Weave Data", "ABB_weave", "Weave Data for ABBs", "SYRONIX", "IO")
        {
        }

        public override Guid ComponentGuid
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get => new Guid("{7e51f3b9-e390-48de-b529-7629adccb124}");
        }

        /// <summary>
        /// Cancel blocks manual entry of values.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_ABB_WeaveData> values) {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_ABB_WeaveData value) {
            return GH_GetterResult.cancel;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override ToolStripMenuItem Menu_CustomMultiValueItem()
        {
            // The invisible item hides the menu entry for setting many values.
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "weaveData";
            item.Visible = false;

            return item;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            // It also hides the single-value menu entry.
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "beforeSource";
            item.Visible = false;

            return item;
        }


    }
}
