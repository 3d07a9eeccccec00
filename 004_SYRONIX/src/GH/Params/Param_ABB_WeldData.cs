using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SYRONIX.GH.Goos;
using SYRONIX.GH.Properties;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.Params{
    public class Param_ABB_WeldData : GH_PersistentParam<GH_ABB_WeldData> {
        /// <summary>
        /// Hidden; it only carries weld data.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Param_ABB_WeldData() : base("Weld Data", "ABB_weld", "Welding Data for ABBs", "SYRONIX", "IO") {
        }

        public override System.Guid ComponentGuid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new System.Guid("{ec2eb6a1-5f7e-42a7-a3ea-e304ab174e35}");
        }

        /// <summary>
        /// Cancel blocks manual entry of values.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_ABB_WeldData> values)
        {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_ABB_WeldData value)
        {
            return GH_GetterResult.cancel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override ToolStripMenuItem Menu_CustomMultiValueItem()
        {
            // The invisible item hides the menu entry for setting many values.
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "weaveData";
            item.Visible = false;

            return item;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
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
