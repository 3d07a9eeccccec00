/*
 * Turns a list of Breps and a base plane into UV contour polylines and tool planes, which it
 * outputs as data trees. The constructor reads and checks the license once. CreateAttributes
 * builds one panel with a switch and three sliders, and SolveInstance reads them by position.
 * Under task-capable solving, SolveInstance runs twice: the pre-solve pass queues a background
 * task that calls UVFinishingMain, and the main pass collects that result or computes it on the
 * spot. The main pass then sets the outputs and stores the trees in fields that DrawViewportWires
 * previews and ClearData empties.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Grasshopper.Kernel.Data;
using SYRONIX.GH.ToolPathHelper;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.Utils;
using System.Text.Json;

namespace SYRONIX.GH.ToolPath
{
    public class UVFinishing : GH_TaskCapableComponent<UVFinishing.SolveResults>
    {
        private SYRONIXLicense license;
        private GH_String readlicense;
        private SYRONIXLicenseData_Json licensejsonst;
        /// <summary>
        /// Last solved tool planes, kept for the viewport preview; it starts empty so the DataCount
        /// check in DrawViewportWires passes harmlessly before the first solve.
        /// </summary>
        private GH_Structure<GH_Plane> tar;
        /// <summary>
        /// Last solved polyline curves, drawn together with the planes in the preview.
        /// </summary>
        private GH_Structure<GH_Curve> total;
        private List<Builtin_UI_Group> UIGroup;
        public UVFinishing() : base("UV Finishing", "UVF",
            "UV Finishing", "Blue", "Tool Path")
        {
            license = new SYRONIXLicense();
            // Reads the license from the license directory, decrypts it and wraps the text so it
            // can be parsed as JSON on the next line.
            readlicense = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            licensejsonst = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(readlicense.Value);
            // Availability is computed only here, so SolveInstance checks the state from when the
            // component was created.
            license.licenseAvailability(licensejsonst);
            tar = new GH_Structure<GH_Plane>();
            total = new GH_Structure<GH_Curve>();
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                //You can add image files to your project resources and access them like this:
                return SYRONIX.GH.Properties.Resources.UVFinishing;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("fa499a15-1dfa-4385-a875-e53e942ec55b");

        public override void CreateAttributes()
        {
            // SolveInstance reads these elements by index (0 switch, 1 and 3 passed as zvalue and
            // Uspace, 2 as the filter size), so reordering this list changes which value feeds
            // which parameter.
            UIGroup = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group("Static UI",new List<UI_Element>()
                {
                    new Builtin_Switch_UI(new List<string>(){"Use Sorting?"},new List<bool>(){false}),
                    new Builtin_Slider_UI("Number of External Contours",1,10,10,1),
                    new Builtin_Slider_UI("Curve Filter Size",0,1,0,2),
                    new Builtin_Slider_UI("Distance Between External Contours",0.01,0.5,0.5,2),
                },true)
            };
            // Replaces the default attributes so the panel is drawn on the component.
            m_attributes = new Builtin_UI_Attributes(this, UIGroup);
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "", GH_ParamAccess.list);
            // Defaults to WorldXY, so the plane input can be left unconnected.
            pManager.AddPlaneParameter("Base Plane", "BP", "", GH_ParamAccess.item, Plane.WorldXY);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Polyline Curve", "C", "", GH_ParamAccess.tree);
            pManager.AddPlaneParameter("Tool Planes", "P", "", GH_ParamAccess.tree);
        }
        /// <summary>
        /// Carries both output trees from a worker task, or the synchronous call, to the pass that
        /// writes outputs.
        /// </summary>
        public class SolveResults
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private GH_Structure<GH_Curve> _Total_plinecurve_result;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private GH_Structure<GH_Plane> _Targets;
            public GH_Structure<GH_Curve> Total_plinecurve_result
            {
                get
                {
                    return _Total_plinecurve_result;
                }
                set
                {
                    _Total_plinecurve_result = value;
                }
            }

            public GH_Structure<GH_Plane> Targets
            {
                get
                {
                    return _Targets;
                }
                set
                {
                    _Targets = value;
                }
            }
        }

        /// <summary>
        /// Starts with empty trees and lets Contour.CreateUVContourPolylines fill them through ref;
        /// the local tar shadows the field, so background tasks never write the preview state.
        /// </summary>
        private SolveResults UVFinishingMain(List<Brep> breplist, Plane basePlane, double zvalue, double Uspace, double curvefiltersize, bool sorting)
        {
            var results = new SolveResults();
            GH_Structure<GH_Curve> re = new GH_Structure<GH_Curve>();
            GH_Structure<GH_Plane> tar = new GH_Structure<GH_Plane>();
            Contour.CreateUVContourPolylines(breplist, basePlane, zvalue, Uspace, curvefiltersize, sorting, ref re, ref tar);
            results.Total_plinecurve_result = re;
            results.Targets = tar;
            return results;
        }

        public override void ClearData()
        {
            base.ClearData();
            // Clears the preview trees too, so geometry from an earlier solve is not drawn after a
            // reset.
            tar.Clear();
            total.Clear();
        }

        /// <summary>This is the method that actually does the work.</summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Stops before any input is read, so the outputs stay empty while the license is
            // expired.
            if (license.licAvailability == SYRONIXLicense.LicenseAvailability.Expired)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Your License is expired, please get a new License");
                return;
            }

            // First pass of task-capable solving: gather the inputs and queue the work instead of
            // running it.
            if (InPreSolve)
            {
                List<Brep> BrepList = new List<Brep>();
                Builtin_Switch_UI sortingSwitch = UIGroup[0].UIElements[0] as Builtin_Switch_UI;
                Builtin_Slider_UI zDistSlider = UIGroup[0].UIElements[1] as Builtin_Slider_UI;
                Builtin_Slider_UI Uspace = UIGroup[0].UIElements[3] as Builtin_Slider_UI;
                Builtin_Slider_UI curvefilter = UIGroup[0].UIElements[2] as Builtin_Slider_UI;
                Plane basePlane = new Plane();
                // Missing inputs end this iteration without queuing a task.
                if (!DA.GetDataList(0, BrepList)) return;
                if (!DA.GetData(1, ref basePlane)) return;
                var curvefiltersize = curvefilter.CurrentValue;
                // Clamps the filter size to [0,1]; for example 1.4 becomes 1 and -0.2 becomes 0.
                if (curvefiltersize < 0) curvefiltersize = 0;
                if (curvefiltersize > 1) curvefiltersize = 1;
                Task<SolveResults> task = null;                
                // CancelToken lets Grasshopper abandon queued tasks when the solution is
                // cancelled.
                task = Task.Run(() => UVFinishingMain(BrepList, basePlane, zDistSlider.CurrentValue, Uspace.CurrentValue, curvefiltersize, sortingSwitch.Values[0]), CancelToken);
                // The base class waits for the tasks in TaskList and hands each result back in the
                // main pass.
                TaskList.Add(task);
            }
            else
            {
                // When no task result exists for this iteration, the same inputs are gathered and
                // solved synchronously.
                if (!GetSolveResults(DA, out SolveResults results))
                {
                    List<Brep> BrepList = new List<Brep>();
                    Builtin_Switch_UI sortingSwitch = UIGroup[0].UIElements[0] as Builtin_Switch_UI;
                    Builtin_Slider_UI zDistSlider = UIGroup[0].UIElements[1] as Builtin_Slider_UI;
                    Builtin_Slider_UI Uspace = UIGroup[0].UIElements[3] as Builtin_Slider_UI;
                    Builtin_Slider_UI curvefilter = UIGroup[0].UIElements[2] as Builtin_Slider_UI;
                    // Read as GH_Plane here, and its Value is passed on below.
                    GH_Plane basePlane = new GH_Plane();
                    if (!DA.GetDataList(0, BrepList)) return;
                    if (!DA.GetData(1, ref basePlane)) return;
                    // Same [0,1] clamp as the pre-solve branch, applied through GH_Number.
                    var curvefiltersize = new GH_Number(curvefilter.CurrentValue);
                    if (curvefiltersize.Value < 0) curvefiltersize = new GH_Number(0);
                    if (curvefiltersize.Value > 1) curvefiltersize = new GH_Number(1);
                    results = UVFinishingMain(BrepList, basePlane.Value, zDistSlider.CurrentValue, Uspace.CurrentValue, curvefiltersize.Value, sortingSwitch.Values[0]);
                }
                if (results != null)
                {
                    DA.SetDataTree(0, results.Total_plinecurve_result);
                    DA.SetDataTree(1, results.Targets);
                    // Each iteration overwrites these fields, so with several iterations the
                    // preview shows the last one.
                    tar = results.Targets;
                    total = results.Total_plinecurve_result;
                }
            }            
        }
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            // Nothing is drawn while the component is hidden, locked or not yet solved.
            if (Hidden) return;
            if (Locked) return;
            if (tar.DataCount == 0) return;
            // Passing the selection state lets the plane preview change appearance when the
            // component is selected.
            SYRONIXCustomPreview.SetTargetPlanesPreview(tar, args, 1, Attributes.Selected);
            SYRONIXCustomPreview.SetToolPathPolylinePreview(total, args);
        }        
    }
}
