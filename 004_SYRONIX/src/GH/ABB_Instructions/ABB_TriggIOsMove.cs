using System;
using System.Linq;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using SYRONIX.ABB_DataTypes;
using SYRONIX.Enum;
using Grasshopper.Kernel.Types;
using SYRONIX.GH.Params;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.ABB_Instructions;
using System.Windows.Forms;
using static SYRONIX.GH.CustomUI.Containers.Builtin_Dropdown_UI;
using Grasshopper;
using SYRONIX.GH.Goos;

// Reference namespace for instructions
using i_ABB_Instructions = global::SYRONIX.ABB_Instructions;

namespace SYRONIX.GH.ABB_Instructions
{
	public class ABB_TriggIOsMove : GH_Component
	{

		/// <summary>
		/// Assigned in CreateAttributes. SolveInstance expects the dropdown at
		/// ui_Groups[0].UIElements[0].
		/// </summary>
		private List<Builtin_UI_Group> ui_Groups;

		List<string> ui_GroupNames = new List<string>()
        {
			"MoveJ Motion Settings",
			"Speed Settings",
			"Zone Settings",
        };

		/// <summary>
		/// Entry order sets how SelectionsID is read: [0] is the move type, [1] indexes
		/// PredefinedSpeedValues, and [2] indexes PredefinedZoneValues. The name lists must stay
		/// aligned with their value arrays.
		/// </summary>
		List<List<string>> ui_Selections = new List<List<string>>()
        {
			System.Enum.GetValues(typeof(TriggIOsMoveType)).Cast<TriggIOsMoveType>().ToList().ConvertAll(x => x.ToString()),
			SpeedData.PredefinedSpeedDataNames.ToList(),
			ZoneData.PredefinedZoneDataNames.ToList(),
		};

		/// <summary>
		/// Initializes a new instance of the ABB_TriggIOsMove.cs class.
		/// </summary>
		public ABB_TriggIOsMove() 
			: base(
				Source_Info.ABB_Instructions.ABB_TriggIOsMove.name, 
				Source_Info.ABB_Instructions.ABB_TriggIOsMove.name,
				Source_Info.ABB_Instructions.ABB_TriggIOsMove.description,
				Source_Info.ABB_Instructions.ABB_TriggIOsMove.category, 
				Source_Info.ABB_Instructions.ABB_TriggIOsMove.subCategory)
		{
		}

		/// <summary>
		/// Determines the default exposure level for the component.
		/// </summary>

		public override GH_Exposure Exposure 
		{ 
			get 
			{ 
				return GH_Exposure.primary; 
			} 
		}

		/// <summary>
		/// Provides an Icon for the component.
		/// </summary>
		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.TriggIOsMove;
			}
		}

		/// <summary>
		/// Each implementation of GH_Component must provide a unique ID.
		/// Preferably by using https://www.guidgenerator.com/online-guid-generator.aspx
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("387db80a-9716-4a81-a0b2-04cfa94229fd"); }
		}

        /// <summary>
        /// One dropdown control holds all three selections; the group names serve as both its
        /// labels and the option list passed in second position.
        /// </summary>
        public override void CreateAttributes()
        {
			// Initialize UI
			ui_Groups = new List<Builtin_UI_Group>()
			{
				new Builtin_UI_Group(
					"Motion Settings",
						new List<UI_Element>() {
						new Builtin_Dropdown_UI(
							this,
							ui_GroupNames,
							ui_GroupNames,
							ui_Selections,
							"",
							false)
						},
						true)
			};
			this.m_attributes = new Builtin_UI_Attributes(this, ui_Groups);
		}

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
            // Tree access keeps the input branch structure, so each output branch mirrors its
            // RobTarget path.
            pManager.AddParameter(new Param_ABB_RobTarget(), "RobTarget", "RobTarget", "Robot move target.", GH_ParamAccess.tree);
            // A single TriggIOs item is shared by every move built in this solve.
            pManager.AddParameter(new Param_ABB_TriggIOs(), "TriggIOs", "TriggIOs", "TriggIOs event data.", GH_ParamAccess.item);
		}


		/// <summary>
		/// Registers all the output parameters for this component.
		/// </summary>
		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddParameter(new Param_ABB_Instruction(), "Instruction", "Instruction", "ABB_Instruction", GH_ParamAccess.tree);
		}

		/// <summary>
		/// This is the method that actually does the work.
		/// </summary>
		protected override void SolveInstance (IGH_DataAccess DA)
		{
			// Create declaration input variables
			Grasshopper.Kernel.Data.GH_Structure<GH_ABB_RobTarget> robtarget_tree;
			TriggIOs triggios = null;


			if (!DA.GetDataTree(0, out robtarget_tree)) return;
			if (!DA.GetData(1, ref triggios)) return;

			// Validate component input
			if (userNotifyNoSelected())
			{
				// Do something about it //Converters aren't set to convert null, so can't show the user the data on their end. Also nulls don't show nicely in GH
				this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"You haven't selected some of the options. Please check the settings and make sure they are all set properly.");
				return;
			}

			// Get custom attributes
			Builtin_Dropdown_UI dropdowns = ui_Groups[0].UIElements[0] as Builtin_Dropdown_UI;

			// Create instance
			SpeedData speedData = new SpeedData(SpeedData.PredefinedSpeedValues[dropdowns.SelectionsID[1]]);
			// Speed and zone are built once and shared by every TriggIOsMove that comes out of
			// this solve.
			ZoneData zoneData = new ZoneData(ZoneData.PredefinedZoneValues[dropdowns.SelectionsID[2]]);


			Grasshopper.DataTree<TriggIOsMove> instance_output = new Grasshopper.DataTree<TriggIOsMove>();
            // Each branch maps one to one: every RobTarget yields one TriggIOsMove under the same
            // path. An empty branch adds an empty range at that path.
            for (int i = 0; i < robtarget_tree.PathCount; i++)
            {
				// Select is lazy. AddRange enumerates it right away, so the current dropdown state
				// is read during this solve.
				var branch_output = robtarget_tree.get_DataList(i).Select(x => new TriggIOsMove(x.Value,
					(TriggIOsMoveType)dropdowns.SelectionsID[0],
					speedData,
					triggios,
					zoneData));

				instance_output.AddRange(branch_output, robtarget_tree.Paths[i]);
			}

			// Set stuff
			DA.SetDataTree(0, instance_output);
		}


		/// <summary>
		/// Function to notify users that they haven't selected some options.
		/// </summary>
		/// <returns></returns>
		private bool userNotifyNoSelected()
		{
			bool result = false;

			foreach (Builtin_UI_Group group in ui_Groups)
			{
				foreach (UI_Element element in group.UIElements)
				{
					if (element is Builtin_Dropdown_UI)
					{
						if ((element as Builtin_Dropdown_UI).SelectionsID.Contains(-1))
						{
							result = true;
							return result;
						}
					}
				}
			}

			return result;
		}

	}
}
