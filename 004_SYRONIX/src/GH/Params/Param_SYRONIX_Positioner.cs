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
    public class Param_SYRONIX_Positioner : GH_PersistentParam<GH_SYRONIX_Positioner>
    {
        /// <summary>
        /// The name, nickname, description, category and subcategory passed here are what
        /// Grasshopper shows for this parameter under "SYRONIX" &gt; "Params". The one type covers
        /// positioners, tracks, external linear units and MA stations.
        /// </summary>
        public Param_SYRONIX_Positioner() : base("Positioner", "positioner", "SYRONIX Positioner/Track/External Linear Unit/MA Station", "SYRONIX", "Params")
        {
        }



        // VISIBILITY:
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        /// <summary>
        /// This Guid identifies the parameter in saved documents, so changing it stops existing
        /// files from finding it.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("{ed20fb6e-e5e8-4106-9c68-bfede3af15a2}"); } }



        // GETTER:
        protected override GH_GetterResult Prompt_Plural(ref List<GH_SYRONIX_Positioner> values)
        {
            // Returning cancel makes "Set one" and "Set multiple" do nothing, so positioners only
            // arrive through wires.
            return GH_GetterResult.cancel;
        }
        protected override GH_GetterResult Prompt_Singular(ref GH_SYRONIX_Positioner value)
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
