using System;
using System.Collections.Generic;
using System.Text.Json;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;

using Rhino.Geometry;

using SYRONIX.Utils;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;

namespace SYRONIX.GH.ToolPath
{
	public class BlockSupply : GH_Component
	{
		#region license setup #
		// license class
		private SYRONIXLicense syronixLicense;

		// available syronix license data
		private GH_String syronixLicData;
		private SYRONIXLicenseData_Json licData;
		#endregion
		#region custom UI setup #
		// Custom UI
		private List<Builtin_UI_Group> ui_groups;
		#endregion
		#region component override methods #

		/// <summary>
		/// Each implementation of GH_Component must provide a public 
		/// constructor without any arguments.
		/// Category represents the Tab in which the component will appear, 
		/// Subcategory the panel. If you use non-existing tab or panel names, 
		/// new tabs/panels will automatically be created.
		/// </summary>
		public BlockSupply() : base(

			// name
			"BlockSupply", 
			
			// nickname
			"BS",
			
			// description
			"Generate points and vectors for cork supply.",
			
			// menu cat
			"SYRONIX", 
			
			// menu subcat
			"ToolPath")
		{
			// license class
			syronixLicense = new SYRONIXLicense();

			// available syronix license data
			syronixLicData = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
			// The license file is read and checked once, when the component is created, and not on
			// each solve.
			licData = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(syronixLicData.Value);
			syronixLicense.licenseAvailability(licData);
		}

		/// <summary>
		/// Exposure property defines where the component will appear in the Grasshopper 
		/// toolbar.
		/// </summary>
		public override GH_Exposure Exposure => GH_Exposure.quinary;

		/// <summary>
		/// Provides an Icon for every component that will be visible in the User Interface.
		/// Icons need to be 24x24 pixels.
		/// </summary>
		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.BlockSupply;
			}
		}

		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid => new Guid("{c579e3ce-efb8-4314-ba30-4dfa17a62d4b}");

		/// <summary>
		/// This is a method to host custom User Interface on components
		/// Refer to this class in SYRONIX.GH.CustomUI namespace
		/// </summary>
		public override void CreateAttributes() // custom usr interface
		{
			// define ui groups
			ui_groups = new List<Builtin_UI_Group>()
			{
				// group 0
				new Builtin_UI_Group("sliders", new List<UI_Element>(){

					// group 0 - [0]
					new Builtin_Slider_UI	(	
												"brickPerRow"		// name(label) on it
												,1					// lowest value
												,10					// highest value
												,1					// default value,
												,0					// decimal point
												,false				// if true, snap to integer
											),

					// group 0 - [1]
					new Builtin_Slider_UI	(	
												"numOfRow"	// name(label) on it
												,1					// lowest value
												,10					// highest value
												,1					// default value,
												,0					// decimal point
												,false				// if true, snap to integer
											),

					// group 0 - [2]
					new Builtin_Slider_UI	(	
												"numOfLayer"	// name(label) on it
												,1					// lowest value
												,10					// highest value
												,1					// default value,
												,0					// decimal point
												,false				// if true, snap to integer
											)
				}/*UI elements inserted in this group*/, true/*visibility of group from start*/ )
			};

			// The attributes keep a reference to ui_groups, which SolveInstance reads its slider
			// values from.
			m_attributes = new Builtin_UI_Attributes(this, ui_groups);
		}
		/// <summary>
		/// Registers all the input parameters for this component.
		/// </summary>
		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			// WorldXY is the default, so the grid is placed at the world origin when no plane is
			// connected.
			pManager.AddPlaneParameter("basePlane", "basePlane", "Plane placing mesh", GH_ParamAccess.item, Plane.WorldXY);
			
			pManager.AddBoxParameter("MeshBox", "MeshBox", "MeshBox", GH_ParamAccess.item);
			
			pManager.AddBoxParameter("SpacingBox", "SpacingBox", "Box will be used for spacing in each row or layer", GH_ParamAccess.item);
			
			pManager.AddIntegerParameter("Employee", "Employee", "Number of employee", GH_ParamAccess.item, 1);
		}

		/// <summary>
		/// Registers all the output parameters for this component.
		/// </summary>
		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddMeshParameter("pallets", "pallets", "output", GH_ParamAccess.tree);
			
			pManager.AddPlaneParameter("pallet_pls", "pallet_pls", "output", GH_ParamAccess.list);
		}

		/// <summary>
		/// This is the method that actually does the work.
		/// </summary>
		/// <param name="DA">The DA object can be used to retrieve data from input parameters and 
		/// to store data in output parameters.</param>
		protected override void SolveInstance(IGH_DataAccess DA)
		{
			// This check uses the availability set once in the constructor, so a license that
			// expires during the session is not seen until the component is created again.
			if(syronixLicense.licAvailability == SYRONIXLicense.LicenseAvailability.Expired) { this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "License expired; please contact Alex Morgan (support@license.example)"); return; }

			GH_Plane ghplBase = new GH_Plane();
			GH_Box ghbMesh = new GH_Box();
			GH_Box ghbSpacing = new GH_Box();

			// These indices must match the order of the sliders in CreateAttributes: per row,
			// rows, then layers.
			Builtin_Slider_UI bSld1 = ui_groups[0].UIElements[0] as Builtin_Slider_UI; // first slider
			Builtin_Slider_UI bSld2 = ui_groups[0].UIElements[1] as Builtin_Slider_UI; // seconds slider
			Builtin_Slider_UI bSld3 = ui_groups[0].UIElements[2] as Builtin_Slider_UI; // third slider

			// The slider values are cast to int, so any fractional part is dropped. The sliders
			// run from 1 to 10, so each count is at least 1.
			GH_Integer ghiBrickPerRow = new GH_Integer((int)bSld1.CurrentValue);
			GH_Integer ghiNumOfRow = new GH_Integer((int)bSld2.CurrentValue);
			GH_Integer ghiNumOfLayer = new GH_Integer((int)bSld3.CurrentValue);
			// This default is replaced by GetData; the input's own default is 1.
			GH_Integer ghiEmployee = new GH_Integer(1);

			// Any missing input stops the solve before anything is output.
			if (!DA.GetData(0, ref ghplBase)) { return; }
			if (!DA.GetData(1, ref ghbMesh)) { return; }
			if (!DA.GetData(2, ref ghbSpacing)) { return; }
			if (!DA.GetData(3, ref ghiEmployee)) { return; }

			GH_Mesh ghmCenter = new GH_Mesh(Mesh.CreateFromBox(ghbMesh.Value, 1, 1, 1));
			GH_Number ghnX = new GH_Number(ghbSpacing.Value.X.Length), ghnY = new GH_Number(ghbSpacing.Value.Y.Length), ghnZ = new GH_Number(ghbSpacing.Value.Z.Length);
			// Centres the grid on the base plane origin in X and Y, and lifts it by half the block
			// height so the bottoms sit on the plane. For example, 3 per row with spacing X = 2
			// gives -(3-1)*2*0.5 = -2, so the block centres fall at -2, 0 and 2.
			GH_Point gphCenter = new GH_Point(new Point3d(-(ghiBrickPerRow.Value - 1) * ghnX.Value * 0.5, -(ghiNumOfRow.Value -1) * ghnY.Value * 0.5, ghbMesh.Value.Z.Length * 0.5));

			GH_Structure<GH_Mesh> mshs = new GH_Structure<GH_Mesh>();
			GH_Structure<GH_Plane> pls = new GH_Structure<GH_Plane>();

			for (int b = 0; b < ghiBrickPerRow.Value; b++)
			{ 
				GH_Number ghnValB = new GH_Number(b * ghnX.Value);

				for (int n = 0; n < ghiNumOfRow.Value; n++)
				{ 
					GH_Number ghnValN = new GH_Number(n * ghnY.Value);

					GH_Path iPath = new GH_Path(b, n); 

					// Layers run from top to bottom, so in each (b, n) branch the top block comes
					// first. repeatPls and repeatMeshes take items from the front of a branch, so
					// they depend on this order.
					for (int l = ghiNumOfLayer.Value - 1; l > -1; l--)
					{
						GH_Number ghnValL = new GH_Number(l * ghnZ.Value);

						// The offset is built in world XY and then mapped into the base plane
						// frame. This lets the grid follow the plane's rotation as well as its
						// origin.
						GH_Vector ghvMove = new GH_Vector(new Vector3d(new Point3d(ghnValB.Value, ghnValN.Value, ghnValL.Value) + gphCenter.Value));
						Vector3d vecMove = ghvMove.Value;
						vecMove.Transform(Transform.PlaneToPlane(Plane.WorldXY, ghplBase.Value));
						ghvMove.Value = vecMove;

						GH_Plane ghplMove = new GH_Plane(ghplBase.Value.Clone());

						Plane plMove = ghplMove.Value;
						plMove.Translate(ghvMove.Value);
						ghplMove.Value = plMove;

						GH_Mesh ghmMove = new GH_Mesh(ghmCenter.DuplicateMesh());
						// The mesh is mapped from the input box's own plane to the moved plane, so
						// the box's placement in the document does not shift the result.
						ghmMove.Value.Transform(Transform.PlaneToPlane(ghbMesh.Value.Plane, ghplMove.Value));

						mshs.Append(new GH_Mesh(ghmMove), iPath);

						// The pick plane is raised by half the block height so it sits on the top
						// face. The mesh was already appended, so only the plane gets this shift.
						plMove.Translate(plMove.ZAxis * (ghbMesh.Value.Z.Length * 0.5));
						ghplMove.Value = plMove;

						pls.Append(new GH_Plane(ghplMove), iPath);
					}
				}
			}

			GH_Structure<GH_Plane> repeatedPls = new GH_Structure<GH_Plane>();
			GH_Structure<GH_Mesh> repeatedMshs = new GH_Structure<GH_Mesh>();

			repeatPls(pls, ghiNumOfLayer.Value, ghiEmployee.Value, ref repeatedPls);
			repeatMeshes(mshs, ghiNumOfLayer.Value, ghiEmployee.Value, ref repeatedMshs);

			// Collapsing overlaps strips the leading path indices that all branches share, so
			// downstream paths may be shorter than the ones built above.
			repeatedPls.Simplify(GH_SimplificationMode.CollapseAllOverlaps);
			repeatedMshs.Simplify(GH_SimplificationMode.CollapseAllOverlaps);

			DA.SetDataTree(0, repeatedMshs);
			DA.SetDataTree(1, repeatedPls);
		}
		#endregion

		#region custom methods #

		/// <summary>
		/// repeat as many as n
		/// </summary>
		public void repeatPls(GH_Structure<GH_Plane> pls, int brDataCount, int n, ref GH_Structure<GH_Plane> targetPls)
		{

			// Every layer-sized share of n gets one pass, and the remainder is handled separately.
			// For example, n = 5 with 2 layers gives repeat = 2 and restCount = 1.
			int repeat = (int)Math.Truncate((double)n / (double)brDataCount);
			int restCount = n % brDataCount;

			int branchInd = -1;

			if (repeat != 0)
			{
				for (int t = 0; t < repeat; t++)
				{
					// Passes cycle through the source stacks. The output branch index only goes up
					// each time the cycle returns to stack 0. With 3 stacks, passes 0 to 2 all go
					// to branch 0 and pass 3 goes to branch 1.
					int divinded = t % pls.Branches.Count;

					if (divinded == 0) { branchInd++; }

					GH_Path iPath = new GH_Path(branchInd);

					targetPls.AppendRange(pls.Branches[divinded], iPath);

					if(t == repeat - 1 && restCount != 0)
					{
						// The remainder comes from the front of the stack after the last full
						// pass, which means its top restCount items.
						int restBranchInd = (t + 1) % pls.Branches.Count;

						if (restBranchInd == 0) { branchInd++; }

						GH_Path restIPath = new GH_Path(branchInd);

						targetPls.AppendRange(pls.Branches[restBranchInd].GetRange(0, restCount), restIPath);
					}
				}
			}
			else
			{
				// When n is smaller than the layer count, only the top restCount items of the
				// first stack are output, with no explicit path. When n is 0, restCount is 0 and
				// nothing is appended.
				targetPls.AppendRange(pls.Branches[0].GetRange(0, restCount));
			}
		}

		/// <summary>
		/// repeat as many as n
		/// </summary>
		public void repeatMeshes(GH_Structure<GH_Mesh> meshes, int brDataCount, int n, ref GH_Structure<GH_Mesh> targetMeshes)
		{

			// This uses the same split as repeatPls. Keeping both the same makes each mesh line up
			// with its pick plane branch by branch.
			int repeat = (int)Math.Truncate((double)n / (double)brDataCount);
			int restCount = n % brDataCount;

			int branchInd = -1;

			if (repeat != 0)
			{
				for (int t = 0; t < repeat; t++)
				{
					int divinded = t % meshes.Branches.Count;

					if (divinded == 0) { branchInd++; }

					GH_Path iPath = new GH_Path(branchInd);

					targetMeshes.AppendRange(meshes.Branches[divinded], iPath);

					if (t == repeat - 1 && restCount != 0)
					{
						int restBranchInd = (t + 1) % meshes.Branches.Count;

						if (restBranchInd == 0) { branchInd++; }

						GH_Path restIPath = new GH_Path(branchInd);

						targetMeshes.AppendRange(meshes.Branches[restBranchInd].GetRange(0, restCount), restIPath);
					}
				}
			}
			else
			{
				targetMeshes.AppendRange(meshes.Branches[0].GetRange(0, restCount));
			}
		}

		#endregion

	}

}
