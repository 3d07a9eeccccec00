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
    public class Param_ABB_Procedure : GH_PersistentParam<GH_ABB_Procedure>
    {
        /// <summary>
        /// The name, nickname, description, category and subcategory passed here are what
        /// Grasshopper shows for this parameter under "SYRONIX" &gt; "Params".
        /// </summary>
        public Param_ABB_Procedure() : base("ABB Procedure", "procedure", "ABB Procedure Method", "SYRONIX", "Params")
        {
        }



        // VISIBILITY:
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        /// <summary>
        /// This Guid identifies the parameter in saved documents, so changing it stops existing
        /// files from finding it.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("{ED8DE876-0305-4F87-8764-186B5690984C}"); } }


        // GETTER:
        protected override GH_GetterResult Prompt_Plural(ref List<GH_ABB_Procedure> values)
        {
            // Returning cancel makes "Set one" and "Set multiple" do nothing, so procedures only
            // arrive through wires.
            return GH_GetterResult.cancel;
        }
        protected override GH_GetterResult Prompt_Singular(ref GH_ABB_Procedure value)
        {
            return GH_GetterResult.cancel;
        }
        protected override ToolStripMenuItem Menu_CustomMultiValueItem()
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            // Returning a hidden item keeps the custom entry off the context menu.
            item.Name = "Import values";
            item.Visible = false;
            return item;
        }


        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "Import value";
            item.Visible = false;
            return item;
        }
    }
}
