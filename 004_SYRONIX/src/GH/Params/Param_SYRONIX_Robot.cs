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
    public class Param_SYRONIX_Robot : GH_PersistentParam<GH_SYRONIX_Robot>
    {
        /// <summary>
        /// The name, nickname, description, category and subcategory passed here are what
        /// Grasshopper shows for this parameter under "SYRONIX" &gt; "Params".
        /// </summary>
        public Param_SYRONIX_Robot() : base("SYRONIX Robot", "robot", "SYRONIX Robot Folder", "SYRONIX", "Params")
        {
        }



        // VISIBILITY:
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        /// <summary>
        /// This Guid identifies the parameter in saved documents, so changing it stops existing
        /// files from finding it.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("{ec663b5c-8aa0-4396-86bd-b9f2d0730877}"); } }


        // GETTER:
        protected override GH_GetterResult Prompt_Plural(ref List<GH_SYRONIX_Robot> values)
        {
            // Returning cancel makes "Set one" and "Set multiple" do nothing, so robots only
            // arrive through wires.
            return GH_GetterResult.cancel;
        }
        protected override GH_GetterResult Prompt_Singular(ref GH_SYRONIX_Robot value)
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
