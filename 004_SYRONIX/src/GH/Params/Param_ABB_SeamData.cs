using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SYRONIX.GH.Goos;
using SYRONIX.GH.Properties;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.Params{
    public class Param_ABB_SeamData : GH_PersistentParam<GH_ABB_SeamData> {
        /// <summary>
        /// Hidden; it only carries seam data between components.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Param_ABB_SeamData()
            : base("Seam Data", "ABB_seam", "Seam Data for ABBs", "SYRONIX", "IO")
        {
        }

        public override System.Guid ComponentGuid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new System.Guid("{3039b1c8-bb70-45bc-85bc-152f5f61b380}");
        }

        /// <summary>
        /// Cancel blocks manual entry; values only come through wires.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_ABB_SeamData> values)
        {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_ABB_SeamData value)
        {
            return GH_GetterResult.cancel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override System.Windows.Forms.ToolStripMenuItem Menu_CustomMultiValueItem()
        {
            // The hidden item takes the place of the menu entry for setting many values, so it
            // never shows.
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "weldTypeOut";
            item.Visible = false;

            return item;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            // The same applies to the menu entry for one value.
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "beforeSource";
            item.Visible = false;

            return item;
        }

    }
}
