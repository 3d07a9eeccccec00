using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SYRONIX.GH.Goos;
using SYRONIX.GH.Properties;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.Params{
    public class Param_ABB_TriggData : GH_PersistentParam<GH_ABB_TriggData> {
        /// <summary>
        /// Hidden; it only carries trigger event data.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Param_ABB_TriggData() : base("Trigg Event Data", "ABB_trigg", "Trigg Event Data for ABBs", "SYRONIX", "IO") {
        }

        public override System.Guid ComponentGuid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new System.Guid("{92ad9851-d93c-4a23-87f6-ecab43a5ceca}");
        }

        /// <summary>
        /// Cancel blocks manual entry of values.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_ABB_TriggData> values)
        {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_ABB_TriggData value)
        {
            return GH_GetterResult.cancel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override System.Windows.Forms.ToolStripMenuItem Menu_CustomMultiValueItem()
        {
            // The invisible item hides the menu entry for setting many values.
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "beforeSource";
            item.Visible = false;

            return item;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            // Hidden as well, so no single-value entry appears in the menu.
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "target_data";
            item.Visible = false;

            return item;
        }

    }
}
