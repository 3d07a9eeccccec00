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
    public class Param_DepositionToolPath : GH_PersistentParam<GH_DepositionToolPath>
    {
        /// <summary>
        /// The name, nickname, description, category and subcategory passed here are what
        /// Grasshopper shows for this parameter under "SYRONIX" &gt; "Params".
        /// </summary>
        public Param_DepositionToolPath() : base("3DP Tool Path", "3dp path", "SYRONIX 3D Printing Tool Path", "SYRONIX", "Params")
        {
        }



        // VISIBILITY:
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        /// <summary>
        /// This Guid identifies the parameter in saved documents, so changing it stops existing
        /// files from finding it.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("{57f56183-379c-4c68-beec-f9bb1e4d03f6}"); } }


        // GETTER:
        protected override GH_GetterResult Prompt_Plural(ref List<GH_DepositionToolPath> values)
        {
            // Returning cancel makes "Set one" and "Set multiple" do nothing, so tool paths only
            // arrive through wires.
            return GH_GetterResult.cancel;
        }
        protected override GH_GetterResult Prompt_Singular(ref GH_DepositionToolPath value)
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
