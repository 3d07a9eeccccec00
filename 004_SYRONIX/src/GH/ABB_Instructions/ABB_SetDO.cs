using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using SYRONIX.GH.Params;
using SYRONIX.ABB_Instructions;
using Grasshopper.Kernel.Types;
using static SYRONIX.GH.CustomUI.Containers.Builtin_Dropdown_UI;

// Reference namespace for instructions
using i_ABB_Instructions = global::SYRONIX.ABB_Instructions;

namespace SYRONIX.GH.ABB_Instructions
{
	/// <summary>
	/// Grasshopper component that outputs a single SetDO instruction built from a signal name and a
	/// boolean value.
	/// </summary>
	public class ABB_SetDO : GH_Component
	{
		/// <summary>
		/// Initializes a new instance of the ABB_SetDO class.
		/// </summary>
		public ABB_SetDO() 
			: base(
				Source_Info.ABB_Instructions.ABB_SetDO.name, 
				Source_Info.ABB_Instructions.ABB_SetDO.nickname, 
				Source_Info.ABB_Instructions.ABB_SetDO.description,
				Source_Info.ABB_Instructions.ABB_SetDO.category, 
				Source_Info.ABB_Instructions.ABB_SetDO.subCategory)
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
				return Properties.Resources.SetDO;
			}
		}

		/// <summary>
		/// Each implementation of GH_Component must provide a unique ID.
		/// Preferably by using https://www.guidgenerator.com/online-guid-generator.aspx
		/// </summary>
		public override Guid ComponentGuid
		{
			// This GUID identifies the component in saved definitions; changing it breaks files
			// that already use it.
			get { return new Guid("1d26d02f-f772-4fe9-8f24-1e82cd997ea4"); }
		}

		/// <summary>
		/// Registers all the input parameters for this component.
		/// </summary>
		protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
			pManager.AddTextParameter("Name", "Name", "Name of DO as defined in RAPID code.", GH_ParamAccess.item);
			pManager.AddBooleanParameter("Value", "Value", "Signal value.", GH_ParamAccess.item, false);
	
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
			GH_String Name = new GH_String();
			// Value starts as false, and the input registers a default of false, so an unconnected
			// Value input gives a false signal.
			GH_Boolean Value = new GH_Boolean(false);


			//string name, bool value
			DA.GetData(0, ref Name);
			// The GetData results are ignored, so a missing Name still builds a SetDO with
			// whatever Name.Value holds.
			DA.GetData(1, ref Value);


			// Create instance of the instruction with downstream data
			SetDO instance = new SetDO(Name.Value, Value.Value);

			// Set stuff
			DA.SetData(0, instance);
		}
	}
}
