/*
 * Defines the Grasshopper parameter that holds GH_ABB_WobjData values. It is kept off the toolbar
 * and offers no interactive way to set values. Its custom set-value menu entries are replaced with
 * hidden items, so values come in through connections rather than the menu.
 */
using System;
using System.Collections.Generic;

using SYRONIX.GH.Goos;
using SYRONIX.GH.Params;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;

namespace SYRONIX.GH.Params
{
	public class Param_ABB_WobjData : GH_PersistentParam<GH_ABB_WobjData>
	{
		/// <summary>
		/// The arguments are the name, nickname, description, category and subcategory shown in
		/// Grasshopper.
		/// </summary>
		public Param_ABB_WobjData() : base("WobjData", "Wobj", "Robot Work Object", "SYRONIX", "AbbParams")
		{
		}
		
		public override GH_Exposure Exposure => GH_Exposure.hidden;

		/// <summary>
		/// This Guid must stay fixed, because Grasshopper matches saved parameters to this class by
		/// it.
		/// </summary>
		public override Guid ComponentGuid => new Guid("0B04C2F1-372B-49D5-9363-BFE5F406B465");

		/// <summary>
		/// Cancelling makes the set-multiple prompt end without changing the persistent data.
		/// </summary>
		protected override GH_GetterResult Prompt_Plural(ref List<GH_ABB_WobjData> values)
		{
			return GH_GetterResult.cancel;
		}

		protected override GH_GetterResult Prompt_Singular(ref GH_ABB_WobjData value)
		{
			return GH_GetterResult.cancel;
		}

		protected override System.Windows.Forms.ToolStripMenuItem Menu_CustomMultiValueItem()
		{
			System.Windows.Forms.ToolStripMenuItem item = new System.Windows.Forms.ToolStripMenuItem();
			item.Name = ("Toggle Computation Time");
			item.Visible = (false);
			return item;
		}

		protected override System.Windows.Forms.ToolStripMenuItem Menu_CustomSingleValueItem()
		{
			System.Windows.Forms.ToolStripMenuItem item = new System.Windows.Forms.ToolStripMenuItem();
			item.Name = ("Toggle Computation Time");
			item.Visible = (false);
			return item;
		}
	}
}
