using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using SYRONIX.GH.Goos;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;

namespace SYRONIX.GH.Params
{
    /// <summary>
    /// Hidden parameter that carries arc-welding data sets between components; values reach it only
    /// through wires, never by user entry.
    /// </summary>
    public class Param_ABB_ArcData : GH_PersistentParam<GH_ABB_ArcData>
    {
        public Param_ABB_ArcData() : base("SYRONIX ® ABB Arc Welding Data", "ArcData", Module.ej<string>(333988272), Module.el<string>(-2135494561), Module.ei<string>(2049371874))
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// This GUID identifies the parameter in saved definitions; changing it breaks loading of
        /// existing files.
        /// </summary>
        public override Guid ComponentGuid => new Guid(Module.eh<string>(1379124376));
        /// <summary>
        /// Mandatory method for any persistent parameter that enables the user to include an object in a data tree.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_ABB_ArcData> values)
        {
            // Returning cancel means the "Set Multiple" action stores nothing, so persistent data
            // can only come from saved files or upstream wiring.
            return GH_GetterResult.cancel;
        }
        /// <summary>
        /// Mandatory method for any persistent parameter that enables the user to include an object in a data tree.
        /// </summary>
        protected override GH_GetterResult Prompt_Singular(ref GH_ABB_ArcData value)
        {
            // Cancel here leaves the parameter's existing value untouched when the user picks "Set
            // One".
            return GH_GetterResult.cancel;
        }

        /// <summary>
        /// Optionally menu items can be added when this object is right-clicked.
        /// This method will be called as the menu is dropping down.
        /// Only one submenu will be invoked when dropping down the menu.
        /// Therefore, you can only ever add a single new menu item using this method.
        /// </summary>
        protected override ToolStripMenuItem Menu_CustomMultiValueItem()
        {
            // Returning a hidden item rather than null replaces the base class's default entry, so
            // no set-multiple entry shows in the menu.
            ToolStripMenuItem myMultiValueItem = new ToolStripMenuItem();
            myMultiValueItem.Name = Module.ek<string>(-1396658039);
            myMultiValueItem.Visible = false;
            return myMultiValueItem;
        }
        /// <summary>
        /// Optionally menu items can be added when this object is right-clicked.
        /// This method will be called as the menu is dropping down.
        /// Only one submenu will be invoked when dropping down the menu.
        /// Therefore, you can only ever add a single new menu item using this method.
        /// </summary>
        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            // Kept invisible like the multi-value item so neither manual-entry route appears in
            // the context menu.
            ToolStripMenuItem mySingleValueItem = new ToolStripMenuItem();
            mySingleValueItem.Name = Module.ei<string>(-2077831040);
            mySingleValueItem.Visible = false;
            return mySingleValueItem;
        }

    }
}
