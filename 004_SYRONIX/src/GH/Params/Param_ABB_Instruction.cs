using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SYRONIX.GH.Goos;
using SYRONIX.GH.Properties;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.Params
{
    /// <summary>
    /// Hidden parameter carrying program instructions; like the other two types it accepts no
    /// manual input and no menu-driven entry.
    /// </summary>
    public class Param_ABB_Instruction : GH_PersistentParam<GH_ABB_Instruction>
    {
        /// <summary>
        /// Name, nickname, description, category and subcategory come from the string lookup, so
        /// the displayed labels are not literal here.
        /// </summary>
        public Param_ABB_Instruction() : base(Module.eh<string>(-1163731275), Module.ek<string>(948369025), Module.eh<string>(861207089), Module.ek<string>(1933887738), Module.eh<string>(-727510844))
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Stable identity used when documents are saved and reopened; a new GUID would orphan
        /// existing instances.
        /// </summary>
        public override Guid ComponentGuid => new Guid(Module.ei<string>(-731833018));
        /// <summary>
        /// Mandatory method for any persistent parameter that enables the user to include an object in a data tree.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_ABB_Instruction> values)
        {
            // Cancel from the plural prompt means no instruction list can be set by hand.
            return GH_GetterResult.cancel;
        }
        /// <summary>
        /// Mandatory method for any persistent parameter that enables the user to include an object in a data tree.
        /// </summary>
        protected override GH_GetterResult Prompt_Singular(ref GH_ABB_Instruction value)
        {
            // The single prompt also always cancels, so instructions stay whatever was wired or
            // loaded.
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
            // Invisible item replaces the default entry so the context menu offers no set-multiple
            // choice.
            ToolStripMenuItem myMultiValueItem = new ToolStripMenuItem();
            myMultiValueItem.Name = Module.ei<string>(-2077831040);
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
            // Hidden to match the multi-value item; both manual-entry menu routes stay out of
            // sight.
            ToolStripMenuItem mySingleValueItem = new ToolStripMenuItem();
            mySingleValueItem.Name = Module.eh<string>(-1617434742);
            mySingleValueItem.Visible = false;
            return mySingleValueItem;
        }

    }
}
