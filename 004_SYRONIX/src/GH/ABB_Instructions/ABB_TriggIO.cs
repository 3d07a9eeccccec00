using System;
using System.Linq;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using SYRONIX.ABB_DataTypes;
using SYRONIX.Enum;
using Grasshopper.Kernel.Types;
using System.Windows.Forms;
using SYRONIX.GH.Params;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.ABB_Instructions;
using static SYRONIX.GH.CustomUI.Containers.Builtin_Dropdown_UI;

// Reference namespace for instructions
using i_ABB_Instructions = global::SYRONIX.ABB_Instructions;

namespace SYRONIX.GH.ABB_Instructions
{
	public class ABB_TriggIO : GH_Component
	{

		/// <summary>
		/// Filled in CreateAttributes, not the constructor, so it stays null until the canvas
		/// attributes exist; SolveInstance indexes into it.
		/// </summary>
		private List<Builtin_UI_Group> ui_Groups;

		List<string> ui_GroupNames = new List<string>()
        {
			"TriggIO Settings"
        };

		/// <summary>
		/// Order matters: index 0 feeds SelectionsID[0] as TriggIO_TimingType and index 1 feeds
		/// SelectionsID[1] as TriggOutputType. The casts depend on the list order matching the enum
		/// value order that GetValues returns.
		/// </summary>
		List<List<string>> ui_Selections = new List<List<string>>()
        {
			System.Enum.GetValues(typeof(TriggIO_TimingType)).Cast<TriggIO_TimingType>().ToList().ConvertAll(x => x.ToString()),
			System.Enum.GetValues(typeof(TriggOutputType)).Cast<TriggOutputType>().ToList().ConvertAll(x => x.ToString())
		};

		/// <summary>
		/// Initializes a new instance of the ABB_TriggIO.cs class.
		/// </summary>
		public ABB_TriggIO() 
			: base(
				Source_Info.ABB_Instructions.ABB_TriggIO.name, 
				Source_Info.ABB_Instructions.ABB_TriggIO.name,
				Source_Info.ABB_Instructions.ABB_TriggIO.description,
				Source_Info.ABB_Instructions.ABB_TriggIO.category, 
				Source_Info.ABB_Instructions.ABB_TriggIO.subCategory)
		{
		}

		/// <summary>
		/// Determines the default exposure level for the component.
		/// </summary>

		public override GH_Exposure Exposure 
		{ 
			get 
			{ 
				return GH_Exposure.secondary; 
			} 
		}

		/// <summary>
		/// Provides an Icon for the component.
		/// </summary>
		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.TriggIO;
			}
		}

		/// <summary>
		/// Each implementation of GH_Component must provide a unique ID.
		/// Preferably by using https://www.guidgenerator.com/online-guid-generator.aspx
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("5fee4632-00bd-46be-8170-86e4df4190ea"); }
		}

        /// <summary>
        /// Builds one group that holds a dropdown at UIElements[0] and a slider at UIElements[1].
        /// SolveInstance reads both by these positions, so reordering the elements breaks the
        /// casts.
        /// </summary>
        public override void CreateAttributes()
        {
			// Initialize dropdown and slider
			ui_Groups = new List<Builtin_UI_Group>()
			{
				new Builtin_UI_Group(
					"Event Settings",
						new List<UI_Element>()
						{
						new Builtin_Dropdown_UI(
							this,
							ui_GroupNames,
							new List<int> { 0, 0 },
							ui_Selections,
							ui_GroupNames[0]),
						new Builtin_Slider_UI(
							"IO Delay Time",
							0.0,
							10.0,
							5.0,
							1)
				},
						true)
			};
			// Replacing m_attributes makes Grasshopper draw the custom dropdown and slider in
			// place of the default attributes.
			this.m_attributes = new Builtin_UI_Attributes(this, ui_Groups);
		}

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            //triggdata, io_name, delay time, trigg_type, timing_type, output_type
            pManager.AddParameter(new Param_ABB_TriggData(), "TriggData", "TriggData", "Trigger data. Please use proper components to create a predefined TriggData class.", GH_ParamAccess.item);
            pManager.AddTextParameter("IO_Name", "IO_Name", "Name of DO as defined in RAPID code.", GH_ParamAccess.item);
            // This value arrives as io_delay in SolveInstance and is passed as io_Value; the delay
            // time itself comes from the slider.
            pManager.AddNumberParameter("IO_Value", "IO_Value", "Digital signal value.", GH_ParamAccess.item);
        }


        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddParameter(new Param_ABB_Instruction(), "1", "1", "ABB_Instruction", GH_ParamAccess.item);
		}

		/// <summary>
		/// This is the method that actually does the work.
		/// </summary>
		protected override void SolveInstance (IGH_DataAccess DA)
		{
			// Create declaration input variables
			TriggData triggdata = null;
			GH_String io_name = new GH_String();
			double io_delay = double.NaN;

			//triggdata, io_name, delay time, trigg_type, timing_type, output_type

			if (!DA.GetData(0, ref triggdata )) return;
			// Any input without data ends the solve early, so no instruction is produced.
			if (!DA.GetData(1, ref io_name)) return;
			if (!DA.GetData(2, ref io_delay)) return;

			// Validate component settings
			if (userNotifyNoSelected())
            {
				// Do something about it //Converters aren't set to convert null, so can't show the user the data on their end. Also nulls don't show nicely in GH
				AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"You haven't selected some of the options. Please check the settings and make sure they are all set properly.");
				// A dropdown with nothing selected reports -1. Returning here keeps -1 from being
				// cast to an enum value.
				return;
			}


			// Get custom attributes
			Builtin_Dropdown_UI dropdowns = ui_Groups[0].UIElements[0] as Builtin_Dropdown_UI;
			// The slider is limited to 0.0 to 10.0 with one decimal place and defaults to 5.0, so
			// the delay stays in that range.
			Builtin_Slider_UI slider = ui_Groups[0].UIElements[1] as Builtin_Slider_UI;
			

			// Create instance and set data
			TriggIO instance_output = new TriggIO(triggdata,
				slider.CurrentValue,
				(TriggIO_TimingType)dropdowns.SelectionsID[0],
				(TriggOutputType)dropdowns.SelectionsID[1],
				io_name.Value,
				io_delay
				);

			// The component puts out one TriggIO per solve, in item access.
			DA.SetData(0, instance_output);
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
