using System;
using System.Collections.Generic;
using SYRONIX.GH.Properties;
using Grasshopper.Kernel;
using SYRONIX.GH.Goos;
using Grasshopper.Kernel.Types;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Windows.Forms;

namespace SYRONIX.GH.Params
{
    public class Param_ABB_ToolData : GH_PersistentParam<GH_ABB_ToolData> {
        /// <summary>
        /// Hidden; it only carries tool data between components.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public Param_ABB_ToolData()
            :base("Tool Data", "ABB_tool", "Tool Data for ABBs", "SYRONIX", "IO")
        {
        }

        public override Guid ComponentGuid
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get => new Guid("{9ce9ece8-1ec7-46ec-a18a-acf13ec1bd76}");
        }
        /// <summary>
        /// A null icon makes the host fall back to its default image.
        /// </summary>
        protected override Bitmap Icon => null;

        /// <summary>
        /// Cancel turns off manual picking of values.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_ABB_ToolData> values) {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_ABB_ToolData value) {
            return GH_GetterResult.cancel;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override ToolStripMenuItem Menu_CustomMultiValueItem()
        {
            // The invisible item removes the menu entry for setting many values.
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "beforeSource";
            item.Visible = false;

            return item;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            // The same item name is used for the single-value entry, which is also hidden.
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "beforeSource";
            item.Visible = false;

            return item;
        }
    }
}
