using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SYRONIX.GH.Goos;
using SYRONIX.GH.Properties;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace SYRONIX.GH.Params
{
    /// <summary>
    /// Hidden parameter carrying data declarations; users cannot type values into it, so it is
    /// filled only by upstream components.
    /// </summary>
    public class Param_ABB_DataType : GH_PersistentParam<GH_ABB_DataType>
    {
        public Param_ABB_DataType() : base("SYRONIX ® ABB Data Type Declarations", "DataType declarations", Module.ek<string>(-482440358), Module.ej<string>(-333397624), Module.eh<string>(-727510844))
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Saved documents locate this parameter by this GUID, so it must stay constant across
        /// builds.
        /// </summary>
        public override Guid ComponentGuid => new Guid(Module.ei<string>(1823910479));
        /// <summary>
        /// Mandatory method for any persistent parameter that enables the user to include an object in a data tree.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_ABB_DataType> values)
        {
            // Cancel makes the plural prompt a no-op, keeping declarations out of hand-entered
            // persistent data.
            return GH_GetterResult.cancel;
        }
        /// <summary>
        /// Mandatory method for any persistent parameter that enables the user to include an object in a data tree.
        /// </summary>
        protected override GH_GetterResult Prompt_Singular(ref GH_ABB_DataType value)
        {
            // Same rule for single values: the prompt always cancels and the current value is
            // kept.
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
            // A non-null but invisible item suppresses the default multi-value menu entry without
            // adding a visible one.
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
            // Hidden for the same reason as the multi-value item; making either visible would
            // expose a prompt that only cancels.
            ToolStripMenuItem mySingleValueItem = new ToolStripMenuItem();
            mySingleValueItem.Name = Module.el<string>(-327477234);
            mySingleValueItem.Visible = false;
            return mySingleValueItem;
        }
    }
}
