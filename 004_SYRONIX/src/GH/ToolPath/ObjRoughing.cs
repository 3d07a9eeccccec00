/*
 * Wraps a shell-roughing toolpath routine as a Grasshopper component that can run its solve on a
 * background task. The constructor reads and checks a license once, and SolveInstance stops with
 * an error when that check marked it expired. Settings come by position from the custom panel
 * built in CreateAttributes, geometry and planes come from the inputs, and all pass through
 * ComputeShells to Offset.CreateShells_Roughing. The resulting polylines and target planes go to
 * the outputs. They and the boundary curves are also kept in fields for the viewport preview.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.Json;
using System.Threading.Tasks;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.ToolPathHelper;
using SYRONIX.Utils;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

namespace SYRONIX.GH.ToolPath;

public class ObjRoughing : GH_TaskCapableComponent<ObjRoughing.SolveResults>
{
    /// <summary>
    /// Bundles the three collections one ComputeShells call produces so they travel as a single
    /// task result; Boundary is only drawn in the preview and is never sent to an output.
    /// </summary>
    public class SolveResults
    {
        public DataTree<Polyline> Plines { get; set; }
        public GH_Structure<GH_Plane> Targets { get; set; }
        public GH_Structure<GH_Curve> Boundary { get; set; }
    }
    
    public ObjRoughing() : base("PExp-Shell", 
        "PExp-Shell",
        "Shell the Object based on Offset Dist.\n⌨ Recommended Keyboard Shortcut: 8\n", 
        "SYRONIX", "08.ToolPath")
    {
        // License Utils
        licUtils = new SYRONIXLicense();
        // Reads the license file from the license directory, decrypts it and deserializes the
        // JSON; licenseAvailability then sets licAvailability, which every solve checks but
        // nothing here evaluates again.
        licMessageJson = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
        licData = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(licMessageJson.Value);
        licUtils.licenseAvailability(licData);
        
        // out
        targets = new GH_Structure<GH_Plane>();
        // Starting the preview caches empty lets DrawViewportWires and ClearData use them before
        // any solve has run.
        plines = new DataTree<Polyline>();
        boundary = new GH_Structure<GH_Curve>();
    }

    private SYRONIXLicense licUtils;
    private GH_String licMessageJson;
    private SYRONIXLicenseData_Json licData;
    private GH_Structure<GH_Plane> targets;
    private DataTree<Polyline> plines;
    private GH_Structure<GH_Curve> boundary;
    
    /// <summary>
    /// SolveInstance reads UIElements of group 0 by index, so this stays null until
    /// CreateAttributes runs, and the element order must match those indices.
    /// </summary>
    private List<Builtin_UI_Group> uiContainer;
    
    public override GH_Exposure Exposure => GH_Exposure.tertiary;
    protected override Bitmap Icon { get { return Properties.Resources.Roughing_Obj_Icon; } }
    public override Guid ComponentGuid => new Guid("5E46436B-3629-41E5-B81A-6B1C8E9A3D8E");

    public override void CreateAttributes()
    {
        // Element order is the contract with SolveInstance: index 0 is the mode switch and 1 to 5
        // are the sliders, with the Surface Density slider feeding layerHeight and Boundary
        // Precision feeding firstLayerShift.
        uiContainer = new List<Builtin_UI_Group>()
        {
            new("SYRONIX_Component_SYRONIX_Component_Offset", new List<UI_Element>()
            {
                new Builtin_Switch_UI(new List<string>(){"Switch Mode"}, new List<bool>(){true}),
                new Builtin_Slider_UI("Generations", 0.00, 20, 0, 1),    // 1
                new Builtin_Slider_UI("Target Edge Division", 1, 10, 10, 1), // 2
                new Builtin_Slider_UI("Surface Density", 1, 50, 50, 1), // 3
                new Builtin_Slider_UI("Boundary Precision", 0, 5, 0, 1), // 4
                new Builtin_Slider_UI("Offset Factor", 0.01, 0.5, 0.5, 2, false), // 5
            },true),
        };
        
        m_attributes = new Builtin_UI_Attributes(this, uiContainer);
    }
    
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddGeometryParameter("Input A", "Input A", "Input Geometry", GH_ParamAccess.list);
        // Defaults to the world XY plane, so GetDataList on this input succeeds even without a
        // wire.
        pManager.AddPlaneParameter("Section Planes", "Section Planes", "Section Planes", GH_ParamAccess.list, Plane.WorldXY);
    }
    
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddCurveParameter("Toolpath", "Toolpath", "CureveTree", GH_ParamAccess.tree);
        // Receives the target planes, while output 0 receives the polylines; the boundary curves
        // have no output.
        pManager.AddPlaneParameter("Output E", "Output E", "Tree", GH_ParamAccess.tree);
    }

    /// <summary>
    /// Runs on whatever thread calls it; new collections are made per call so parallel tasks never
    /// share them, and CreateShells_Roughing fills them through its ref parameters.
    /// </summary>
    private SolveResults ComputeShells(
        List<GeometryBase> geomList, 
        List<Plane> planeList, 
        double generations, double boundaryEdgeDiv, double firstLayerShift,
        double layerHeight, 
        double offsetFactor, bool switchMode)
    {
        // out
        GH_Structure<GH_Curve> boundary = new GH_Structure<GH_Curve>();
        DataTree<Polyline> plines = new DataTree<Polyline>();
        GH_Structure<GH_Plane> targets = new GH_Structure<GH_Plane>();
        SolveResults result = new SolveResults();
        
        Offset.CreateShells_Roughing(
            geomList, 
            planeList, 
            generations, boundaryEdgeDiv, firstLayerShift,
            layerHeight,
            offsetFactor, 
            switchMode, 
            ref plines, ref targets, ref boundary);

        result.Plines = plines;
        result.Targets = targets;
        result.Boundary = boundary;
        
        return result;
    }

    public override void ClearData()
    {
        // Empties the preview caches so a cleared component draws nothing until the next result
        // arrives.
        base.ClearData();
        targets.Clear();
        plines.Clear();
        boundary.Clear();
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (licUtils.licAvailability == SYRONIXLicense.LicenseAvailability.Expired)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "SYRONIX License Expired");
            return;
        }
        
        // In the pre-solve pass each iteration only gathers inputs and queues a task; the base
        // class later calls SolveInstance again, when GetSolveResults hands back each task's
        // result.
        if (InPreSolve)
        {
            List<GeometryBase> geomList = new List<GeometryBase>();
            List<Plane> planeList = new List<Plane>();
            
            Builtin_Slider_UI generations = uiContainer[0].UIElements[1] as Builtin_Slider_UI;
            Builtin_Slider_UI boundaryEdgeDiv = uiContainer[0].UIElements[2] as Builtin_Slider_UI;
            Builtin_Slider_UI layerHeight = uiContainer[0].UIElements[3] as Builtin_Slider_UI;
            Builtin_Slider_UI firstLayerShift = uiContainer[0].UIElements[4] as Builtin_Slider_UI;
            Builtin_Slider_UI offsetFactor = uiContainer[0].UIElements[5] as Builtin_Slider_UI;
            Builtin_Switch_UI switchControl = uiContainer[0].UIElements[0] as Builtin_Switch_UI;
            
            // Missing geometry ends this iteration without queuing a task, so it produces no
            // result.
            if (!DA.GetDataList(0, geomList)) return;
            if (!DA.GetDataList(1, planeList)) return;
            
           
            Task<SolveResults> task = null;
            // Slider and switch values are read before the task starts, so it uses the settings
            // current when it was queued; CancelToken lets Grasshopper abandon it.
            task = Task.Run(() => ComputeShells(
                geomList,
                planeList, 
                generations.CurrentValue, boundaryEdgeDiv.CurrentValue, firstLayerShift.CurrentValue,
                layerHeight.CurrentValue, offsetFactor.CurrentValue, 
                switchControl.Values[0]
            ), CancelToken);
            TaskList.Add(task);
            return;
        }

        // end solve instance trigger
        if (!GetSolveResults(DA, out SolveResults result))
        {
            // Reached when no task result is available, for example when the component does not
            // run in parallel; the same inputs are then gathered and solved inline.
            List<GeometryBase> geomList = new List<GeometryBase>();
            List<Plane> planeList = new List<Plane>();
            
            Builtin_Slider_UI generations = uiContainer[0].UIElements[1] as Builtin_Slider_UI;
            Builtin_Slider_UI boundaryEdgeDiv = uiContainer[0].UIElements[2] as Builtin_Slider_UI;
            Builtin_Slider_UI layerHeight = uiContainer[0].UIElements[3] as Builtin_Slider_UI;
            Builtin_Slider_UI firstLayerShift = uiContainer[0].UIElements[4] as Builtin_Slider_UI;
            Builtin_Slider_UI offsetFactor = uiContainer[0].UIElements[5] as Builtin_Slider_UI;
            Builtin_Switch_UI switchControl = uiContainer[0].UIElements[0] as Builtin_Switch_UI;
            
            if (!DA.GetDataList(0, geomList)) return;
            if (!DA.GetDataList(1, planeList)) return;
            
            result = ComputeShells(
                geomList, 
                planeList, 
                generations.CurrentValue, boundaryEdgeDiv.CurrentValue, firstLayerShift.CurrentValue,
                layerHeight.CurrentValue,  offsetFactor.CurrentValue, 
                switchControl.Values[0]);
        }

        // When a result is null, outputs stay unset and the previous preview caches remain.
        if (result != null)
        {
            DA.SetDataTree(0, result.Plines);
            DA.SetDataTree(1, result.Targets);
            
            // The caches point at the latest result, so with several iterations the preview shows
            // only the last one.
            targets = result.Targets;
            plines = result.Plines;
            boundary = result.Boundary;
        }
    }
    
    public override void DrawViewportWires(IGH_PreviewArgs args)
    {
       // Nothing is drawn for hidden or locked components, nor before the first result, judged by
       // the target plane count.
       if (Hidden) return;
       if (Locked) return;
       
       if (targets.DataCount == 0) return;
       // The selection state is passed so the plane preview can reflect whether the component is
       // selected.
       SYRONIXCustomPreview.SetTargetPlanesPreview(targets, args, 1, Attributes.Selected);
       SYRONIXCustomPreview.SetToolPathPolylinePreview(plines, args);
       SYRONIXCustomPreview.SetOuterShellPreview(boundary, args);
    }
}
