using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using SYRONIX.GH.Goos;


namespace SYRONIX.GH.Params
{
    /// <summary>
    /// This class represents a parameter.
    /// The components return this object and the link between 2 components is also represented by the parameter.
    /// </summary>
    public class Param_SYRONIX_Display : GH_PersistentParam<GH_SYRONIX_Display>
    {
        /// <summary>
        /// The name, nickname, description, category and subcategory passed here are what
        /// Grasshopper shows for this parameter under "SYRONIX" &gt; "Params".
        /// </summary>
        public Param_SYRONIX_Display() : base("SYRONIX Display", "disp", "SYRONIX Display", "SYRONIX", "Params")
        {
        }



        // VISIBILITY:
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        /// <summary>
        /// This Guid identifies the parameter in saved documents, so changing it stops existing
        /// files from finding it.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("{71a87427-2b13-400a-b20f-8d56e6cb33bf}"); } }


        // GETTER:
        protected override GH_GetterResult Prompt_Plural(ref List<GH_SYRONIX_Display> values)
        {
            // Returning cancel makes "Set one" and "Set multiple" do nothing, so display data only
            // arrives through wires.
            return GH_GetterResult.cancel;
        }
        protected override GH_GetterResult Prompt_Singular(ref GH_SYRONIX_Display value)
        {
            return GH_GetterResult.cancel;
        }
        protected override ToolStripMenuItem Menu_CustomMultiValueItem()
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            // Returning a hidden item keeps the custom entry off the context menu; the item name
            // does not matter while it stays hidden.
            item.Name = "Clear values";
            item.Visible = false;
            return item;
        }


        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "Clear value";
            item.Visible = false;
            return item;
        }
    }
}
