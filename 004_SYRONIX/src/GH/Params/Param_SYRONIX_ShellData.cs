using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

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
    public class Param_SYRONIX_ShellData : GH_PersistentParam<GH_SYRONIX_ShellData>
    {
        /// <summary>
        /// The name, nickname, description, category and subcategory passed here are what
        /// Grasshopper shows for this parameter under "SYRONIX" &gt; "Params".
        /// </summary>
        public Param_SYRONIX_ShellData() : base("SYRONIX ShellData", "shell", "SYRONIX ShellData Folder", "SYRONIX", "Params")
        {
        }



        // VISIBILITY:
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        /// <summary>
        /// A null icon leaves Grasshopper to draw its default icon.
        /// </summary>
        protected override Bitmap Icon => null;
        /// <summary>
        /// This Guid identifies the parameter in saved documents, so changing it stops existing
        /// files from finding it.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("{9ab1f01e-1a7b-43db-bf96-46c1b12fabb5}"); } }


        // GETTER:
        protected override GH_GetterResult Prompt_Singular(ref GH_SYRONIX_ShellData value)
        {
            // Unlike most of these parameters, "Set one" succeeds, storing a newly constructed
            // shell data object.
            value = new GH_SYRONIX_ShellData();
            return GH_GetterResult.success;
        }


        protected override GH_GetterResult Prompt_Plural(ref List<GH_SYRONIX_ShellData> values)
        {
            // "Set multiple" succeeds with an empty list, so no values are stored.
            values = new List<GH_SYRONIX_ShellData>();
            return GH_GetterResult.success;
        }
    }
}
