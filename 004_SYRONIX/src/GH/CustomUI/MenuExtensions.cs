using System;
using System.Windows.Forms;
using Grasshopper.Kernel;

namespace SYRONIX.GH.CustomUI
{
    /// <summary>
    /// Lets the custom UI append menu items as calls on the menu itself; each hands on to
    /// Grasshopper's static GH_DocumentObject helper of the same name.
    /// </summary>
    internal static class MenuExtensions
    {
        internal static ToolStripMenuItem Menu_AppendItem(this ToolStripDropDown menu, string text, EventHandler click, bool enabled = true, bool @checked = false)
            => GH_DocumentObject.Menu_AppendItem(menu, text, click, enabled, @checked);

        internal static ToolStripItem Menu_AppendCustomItem(this ToolStripDropDown menu, Control control)
            => GH_DocumentObject.Menu_AppendCustomItem(menu, control);
    }
}
