/*
 * A Grasshopper component that reads outline geometry and a reference plane and builds deposition
 * toolpaths, their polylines and a bottom-most flag, taking every numeric setting from its own
 * slider and dropdown panel. The constructor works out, once, the license flags that Exposure and
 * SolveInstance read later. SolveInstance copies the panel values and inputs, then passes them to
 * Create_Shell_Toolpath, which hands the work to
 * ToolPathHelper.Offset.CreateShells_SurfaceSlicing. That call runs on a background task when
 * Grasshopper solves in parallel and inline when it does not. The last result also fills the
 * Planes, PlinesTree and Points fields, which DrawViewportWires draws and ClearData empties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using static Grasshopper.Kernel.GH_Component;
using SYRONIX.GH.ToolPathHelper;
using SYRONIX.Enum;
using Rhino.Display;
using SYRONIX.GH.Goos;
using Rhino.Geometry.Collections;
using SYRONIX.GH.Params;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.CustomUI;
using Grasshopper.GUI.Base;
using SYRONIX.Utils;
using System.Text.Json;

namespace SYRONIX.GH.ToolPath
{
    public class Slicer_Shell_Surface : GH_TaskCapableComponent<Slicer_Shell_Surface.SolveResults>, IGH_VariableParameterComponent
    {
        // License
        SYRONIXLicense CLic;
        /// <summary>
        /// License state set up in the constructor; Exposure and SolveInstance read it on every
        /// call and never refresh it.
        /// </summary>
        GH_String CLicStr;
        SYRONIXLicenseData_Json CLicData;
        GH_Boolean LicenseAvailablity;
        GH_Boolean LicExpAccess;

        // Fields
        List<string> radial_offset_fillet_options = new List<string>
        {
            "Filleted Edges with Offsets"
        };
        /// <summary>
        /// One inner list holding the name of every EndFilletType value, passed to the dropdown as
        /// its choice list.
        /// </summary>
        List<List<string>> radial_offset_hatch_options = new List<List<string>>
        {
            System.Enum.GetValues(typeof(EndFilletType)).Cast<EndFilletType>().ToList().ConvertAll(delegate (EndFilletType d) { return d.ToString(); })
        };
        /// <summary>
        /// Preview caches written by SolveInstance and drawn by DrawViewportWires; each solve
        /// replaces them, so only the last result is shown.
        /// </summary>
        List<Plane> Planes;
        DataTree<Polyline> PlinesTree;
        List<Point3d> Points;

        //UI
        List<Builtin_UI_Group> BuiltinUI;

        // Constructor
        public Slicer_Shell_Surface() : base("Slicer", "Slicer", "The Contours of a Shell are generated \nThis is an overload method for a horizontal surface provided as input to the method", "SYRONIX", "Toolpath")
        {
            CLic = new SYRONIXLicense();
            // The stored license text is passed through licenseRead and then SYRONIXDecrypt, and
            // the result must be JSON that deserializes into SYRONIXLicenseData_Json.
            CLicStr = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            CLicData = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(CLicStr.Value);
            CLic.licenseAvailability(CLicData);
            LicenseAvailablity = new GH_Boolean(false);
            LicExpAccess = new GH_Boolean(false);
            // LicenseAvailablity becomes true as soon as any Package entry is 1 or 2, and the loop
            // stops there; an empty Package array leaves it false.
            for (int i = 0; i < CLicData.Package.Length; i++)
            {
                if (CLicData.Package[i] == 2 || CLicData.Package[i] == 1)
                {
                    LicenseAvailablity = new GH_Boolean(true);
                    break;
                }
                else
                {
                    LicenseAvailablity = new GH_Boolean(false);
                }
            }

            // Authority 0 or 1 gives access whatever the package list holds; SolveInstance accepts
            // either this flag or LicenseAvailablity.
            if (CLicData.Authority == 0 || CLicData.Authority == 1)
                LicExpAccess = new GH_Boolean(true);
            else
                LicExpAccess = new GH_Boolean(false);

            Planes = new List<Plane>();
            PlinesTree = new DataTree<Polyline>();
            Points = new List<Point3d>();
        }

        //Component Visibility
        public override GH_Exposure Exposure
        {
            get
            {
                // Authority 0 or 1 always shows the component; otherwise it is hidden only when no
                // package matched, so an unlicensed user does not see it in the toolbar.
                if (CLicData.Authority == 0 || CLicData.Authority == 1)
                {
                    return GH_Exposure.quarternary;
                }
                else if (LicenseAvailablity.Value == false)
                {
                    return GH_Exposure.hidden;
                }
                else return GH_Exposure.quarternary;
            }
        }

        // Assignment of Component Icon
        protected override Bitmap Icon => SYRONIX.GH.Properties.Resources.slicer;



        #region Inputs and Outputs

        // Assignment of Component
        public override Guid ComponentGuid => new Guid("30f8e903-6969-498f-92c5-1795431067cb");

        public override void CreateAttributes()
        {

            // SolveInstance reads these elements by position (group 0 items 0 to 6, group 1 items
            // 0 to 1, group 2 items 0 to 2). Reordering them makes its "as" casts yield null and
            // throw.
            BuiltinUI = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group("Hatching Parameters", new List<UI_Element>
                {
                    new Builtin_Dropdown_UI(this,radial_offset_fillet_options,new List<int>{ 0},radial_offset_hatch_options, radial_offset_fillet_options[0]),
                    new Builtin_Slider_UI("Num of Filleting Offsets", 1,5,1,0),
                    new Builtin_Slider_UI("Start Fillet Value", 0,10,5,1),
                    new Builtin_Slider_UI("Fillet Increment", 0,5,0.5,1),
                    new Builtin_Slider_UI("Fillet Radius",0.4,10 ,10,1),
                    new Builtin_Slider_UI("Hatch Density",0.1,0.5,0.5,1),
                    new Builtin_Slider_UI("Hatch Direction Angle",0,1,0,1),
                },true),
                new Builtin_UI_Group("End Filleting Parameters", new List<UI_Element>
                {
                    new Builtin_Slider_UI("void Area",0,15,0,1),
                    new Builtin_Slider_UI("Overlap",0,1,0,2)
                },true),
                new Builtin_UI_Group("General Parameters",new List<UI_Element>
                {
                    new Builtin_Slider_UI("Deposition width",1,10,5,0),
                    new Builtin_Slider_UI("Deposition layer height",0,10,0,0),
                    new Builtin_Slider_UI("Num of start offsets",1,5,1,0)
                },true)

            };
            // The custom attributes draw this panel in place of the default component body.
            m_attributes = new Builtin_UI_Attributes(this, BuiltinUI);
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // List access, so all outline geometries in one branch go into a single toolpath call.
            pManager.AddGeometryParameter("Outline Curve", "Outline Curve", "The curve that represents the outine of the shell", GH_ParamAccess.list);
            pManager.AddPlaneParameter("Reference Plane", "Reference Plane", "The plane used as a reference to align to", GH_ParamAccess.item, Plane.WorldXY);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Output order matters: SolveInstance sets index 0 to the toolpath tree, 1 to the flag
            // and 2 to the polylines.
            pManager.AddParameter(new Param_DepositionToolPath(), "Deposition Toolpath", "Deposition Toolpath", "Deposition Toolpath with all the required attributes for running the SYRONIX simulation", GH_ParamAccess.tree);
            pManager.AddBooleanParameter("IsBottomeMost", "IsBottomeMost", "Boolean stating whether the Contour is the bottommost", GH_ParamAccess.item);
            pManager.AddCurveParameter("Toolpath Polyline", "Toolpath Polyline", "Polyline of the Toolpath equivalent to the DepositionToolpath. Displays only when the component is selected", GH_ParamAccess.tree);
        }



        /// <summary>
        /// Runs the slicing helper and wraps its two ref outputs in a SolveResults. It touches no
        /// component fields, so it can run on a background task.
        /// </summary>
        private SolveResults Create_Shell_Toolpath(List<GeometryBase> inputGeo, Plane Ref_Plane, int End_Fillet_Offset_Count, double StartFilletDepRadius, double FilletDepIncrement, double FilletDepRadius, double HatchDensity, double StartingAngle, double VoidArea, double overlap, int WidthOfDepCircles, int lyrheight, int num_start_offset, int num_Input)
        {
            SolveResults results = new SolveResults();


            DataTree<Polyline> spirals_debug = new DataTree<Polyline>();
            GH_Structure<GH_DepositionToolPath> DepPath = new GH_Structure<GH_DepositionToolPath>();
            // Only the parity of the dropdown index is kept: index 0 maps to EndType value 3 and
            // index 1 to value 4.
            num_Input = num_Input % 2;
            EndType type = (EndType)(num_Input + 3);
            ToolPathHelper.Offset.CreateShells_SurfaceSlicing(inputGeo, Ref_Plane, End_Fillet_Offset_Count, StartFilletDepRadius, FilletDepIncrement, FilletDepRadius, HatchDensity, StartingAngle, VoidArea, WidthOfDepCircles, lyrheight, num_start_offset, type, ref spirals_debug, ref DepPath, overlap);

            results.Plines = spirals_debug;
            results.DepositionToolPath = DepPath;
            // Integer remainder test, for example lyrheight 0 with width 5 gives 0 and true, while
            // lyrheight 7 with width 5 gives 2 and false. A width of 0 would throw, so the width
            // must stay above zero.
            results.IsBottMost = (lyrheight % WidthOfDepCircles == 0) ? true : false;
            return results;
        }

        public override void ClearData()
        {
            base.ClearData();
            // Empties the preview caches so a fresh solve does not draw geometry left over from
            // the previous one.
            Planes.Clear();
            PlinesTree.Clear();
            Points.Clear();
        }


        protected override void SolveInstance(IGH_DataAccess DA)
        {

            #region License

            // An unavailable license stops the solve with an error before any input is read.
            if (CLic.licAvailability == SYRONIXLicense.LicenseAvailability.Available)
            {

            }
            #endregion
            else
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid License detected. Node execution disabled.");
                return;
            }
            if (LicenseAvailablity.Value == true || LicExpAccess.Value == true)
            {

                // First pass of the task-capable pattern: inputs are read on the UI thread and
                // copied into locals, so the background task never reads the panel.
                if (InPreSolve)
                {
                    //Collect all the data and set it as input for the background method
                    List<GeometryBase> inputGeo = new List<GeometryBase>();
                    GH_Plane wp = new GH_Plane();
                    // The first selection index of the dropdown picks the end type through
                    // Create_Shell_Toolpath's parity mapping.
                    int num_Input = (BuiltinUI[0].UIElements[0] as Builtin_Dropdown_UI).SelectionsID[0];
                    // Slider values are truncated by the int casts, for example 5.9 becomes 5.
                    int End_Fillet_Offset_Count = (int)(BuiltinUI[0].UIElements[1] as Builtin_Slider_UI).CurrentValue;
                    double StartFilletDepRadius = (BuiltinUI[0].UIElements[2] as Builtin_Slider_UI).CurrentValue;
                    double FilletDepIncrement = (BuiltinUI[0].UIElements[3] as Builtin_Slider_UI).CurrentValue;
                    double FilletDepRadius = (BuiltinUI[0].UIElements[4] as Builtin_Slider_UI).CurrentValue;
                    double HatchDensity = (BuiltinUI[0].UIElements[5] as Builtin_Slider_UI).CurrentValue;
                    double StartingAngle = (BuiltinUI[0].UIElements[6] as Builtin_Slider_UI).CurrentValue;
                    double VoidArea = (BuiltinUI[1].UIElements[0] as Builtin_Slider_UI).CurrentValue;
                    double overlap = (BuiltinUI[1].UIElements[1] as Builtin_Slider_UI).CurrentValue;
                    // A negative overlap is used as its magnitude, so the helper always receives a
                    // value of zero or more.
                    overlap = Math.Abs(overlap);
                    int WidthOfDepCircles = (int)(BuiltinUI[2].UIElements[0] as Builtin_Slider_UI).CurrentValue;
                    int lyrheight = (int)(BuiltinUI[2].UIElements[1] as Builtin_Slider_UI).CurrentValue;
                    int num_start_offset = (int)(BuiltinUI[2].UIElements[2] as Builtin_Slider_UI).CurrentValue;

                    //Capturing the input data from all the Grasshopper components to set it as input in the main method and use it as a new thread
                    if (!DA.GetDataList(0, inputGeo))
                    {
                        // Returning without queuing a task means this iteration produces no
                        // output.
                        return;
                    }

                    if (!DA.GetData(1, ref wp))
                    {
                        return;
                    }
                    Task<SolveResults> task = null;
                    // CancelToken lets Grasshopper abandon the task when the solution is
                    // restarted.
                    task = Task.Run(() => Create_Shell_Toolpath(inputGeo, wp.Value, End_Fillet_Offset_Count, StartFilletDepRadius, FilletDepIncrement, FilletDepRadius, HatchDensity, StartingAngle, VoidArea, overlap, WidthOfDepCircles, lyrheight, num_start_offset, num_Input), CancelToken);
                    TaskList.Add(task);
                    return;
                }

                // Second pass: GetSolveResults returns the queued task's result. It returns false
                // when solving is not parallel, and the same inputs are then gathered and computed
                // inline.
                if (!GetSolveResults(DA, out SolveResults result))
                {

                    #region Update Inputs
                    List<GeometryBase> inputGeo = new List<GeometryBase>();
                    GH_Plane wp = new GH_Plane();
                    int num_Input = (BuiltinUI[0].UIElements[0] as Builtin_Dropdown_UI).SelectionsID[0];
                    int End_Fillet_Offset_Count = (int)(BuiltinUI[0].UIElements[1] as Builtin_Slider_UI).CurrentValue;
                    double StartFilletDepRadius = (BuiltinUI[0].UIElements[2] as Builtin_Slider_UI).CurrentValue;
                    double FilletDepIncrement = (BuiltinUI[0].UIElements[3] as Builtin_Slider_UI).CurrentValue;
                    double FilletDepRadius = (BuiltinUI[0].UIElements[4] as Builtin_Slider_UI).CurrentValue;
                    double HatchDensity = (BuiltinUI[0].UIElements[5] as Builtin_Slider_UI).CurrentValue;
                    double StartingAngle = (BuiltinUI[0].UIElements[6] as Builtin_Slider_UI).CurrentValue;
                    double VoidArea = (BuiltinUI[1].UIElements[0] as Builtin_Slider_UI).CurrentValue;
                    double overlap = (BuiltinUI[1].UIElements[1] as Builtin_Slider_UI).CurrentValue;
                    overlap = Math.Abs(overlap);
                    int WidthOfDepCircles = (int)(BuiltinUI[2].UIElements[0] as Builtin_Slider_UI).CurrentValue;
                    int lyrheight = (int)(BuiltinUI[2].UIElements[1] as Builtin_Slider_UI).CurrentValue;
                    int num_start_offset = (int)(BuiltinUI[2].UIElements[2] as Builtin_Slider_UI).CurrentValue;

                    //Capturing the input data from all the Grasshopper components to set it as input in the main method and use it as a new thread
                    if (!DA.GetDataList(0, inputGeo))
                    {
                        return;

                    }
                    if (!DA.GetData(1, ref wp))
                    {
                        return;
                    }
                    #endregion

                    result = Create_Shell_Toolpath(inputGeo, wp.Value, End_Fillet_Offset_Count, StartFilletDepRadius, FilletDepIncrement, FilletDepRadius, HatchDensity, StartingAngle, VoidArea, overlap, WidthOfDepCircles, lyrheight, num_start_offset, num_Input);


                }
                // Skips output when the task produced no result.
                if (result != null)
                {
                    DA.SetDataTree(0, result.DepositionToolPath);
                    DA.SetData(1, result.IsBottMost);
                    DA.SetDataTree(2, result.Plines);

                    //Assigning global preview variables
                    PlinesTree = result.Plines;
                    // Two points per polyline, its first and last vertex, so 3 polylines give 6
                    // points.
                    Points = result.Plines.AllData().Select(x => new Point3d[] { x.First, x.Last }).SelectMany(x => x).ToList();
                    // Collects the target planes of every toolpath in every branch into one flat
                    // list for the preview.
                    Planes = result.DepositionToolPath.SelectMany(x => x.Value.TargetPlanes).ToList();


                }
            }
            else if (LicenseAvailablity.Value == false && LicExpAccess.Value == false)
            {
                // Reached when neither the package check nor the authority check granted access.
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "License not available. Contact support.example.");
                return;
            }

        }

           

        #region Misc
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Saves and loads only the base component state; the panel's slider and dropdown
            // values are not written here.
            return base.Write(writer);
        }
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            return base.Read(reader);
        }
        #endregion
        #endregion

        #region Preview

        /// <summary>
        /// The parameter lists are fixed; each of these interface members refuses insertion or
        /// removal.
        /// </summary>
        bool IGH_VariableParameterComponent.CanInsertParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        bool IGH_VariableParameterComponent.CanRemoveParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        IGH_Param IGH_VariableParameterComponent.CreateParameter(GH_ParameterSide side, int index)
        {
            // Returns no parameter, which matches CanInsertParameter always returning false.
            return null;
        }

        bool IGH_VariableParameterComponent.DestroyParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        void IGH_VariableParameterComponent.VariableParameterMaintenance()
        {

        }
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (Hidden) return; // abort if this component has been manually hidden by the user
            if (Locked) return; // abort if this component has been disabled
            // With no target planes, nothing is drawn at all, including the polylines and end
            // points.
            if (Planes.Count == 0) return;


            // Target planes are drawn only while the component is selected; points and polylines
            // are drawn whenever planes exist.
            if (Attributes.Selected) SYRONIXCustomPreview.SetTargetPlanesPreview(Planes, args);
            SYRONIXCustomPreview.SetPointsPreview(Points, args);
            SYRONIXCustomPreview.SetToolPathPolylinePreview(PlinesTree.AllData(), args, Color.FromArgb(175, 7, 89, 139));
        }




        #endregion

        /// <summary>
        /// Carries one computation's outputs from the worker task back to SolveInstance.
        /// </summary>
        public class SolveResults
        {
            /// <summary>
            /// Hides the property from debugger variable windows, which keeps large trees from
            /// being expanded there.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public DataTree<Polyline> Plines { get; set; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public GH_Structure<GH_DepositionToolPath> DepositionToolPath { get; set; }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsBottMost { get; set; }
        }
    }
}
