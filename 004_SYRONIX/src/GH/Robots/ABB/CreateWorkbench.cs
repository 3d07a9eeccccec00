/*
 * Builds a workbench from slab meshes, a work frame, a payload frame and optional meshes to show
 * on it, with colours taken from two swatches drawn on the component. SolveInstance replaces the
 * Workbench field with a new instance on each run, and ClearData resets it to an empty one. The
 * clipping box and preview overrides read that field, so they show the latest solve's bench only
 * while the component is selected.
 */
using System;
using System.Collections.Generic;

using Rhino;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Display;

using SYRONIX.GH.Goos;
using SYRONIX.GH.ToolPathHelper;
using SYRONIX.GH.Params;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.Component.Industrial;
using static SYRONIX.GH.Component.Industrial.SYRONIX_Robot_Base;

namespace SYRONIX.GH.Robots.ABB
{
    public class CreateWorkbench : GH_Component
    {
        //Member Vars
        private WorkBench Workbench;
        private List<GH_Mesh> workObj;

        public CreateWorkbench()
            : base("Create Workbench", "Create Workbench",
                "Definition for ABB IRBP Workbench.",
                "Work_" + ModuleTitle, "Coordinate System")
        {
            Workbench = new WorkBench();
            workObj = new List<GH_Mesh>();
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        public override Guid ComponentGuid => new Guid("{aa9f5e05-11e3-483b-ab26-3252bb894493}");
        protected override System.Drawing.Bitmap Icon => Properties.Resources.ABB_IRBP_Workbench;

        #region UI Related Components
        private List<Builtin_UI_Group> UI_Controls;

        public override void CreateAttributes()
        {
            // SolveInstance reads the slab colour from element 0 and the object colour from
            // element 1, so this order must be kept.
            UI_Controls = new List<Builtin_UI_Group>()
            {
                new Builtin_UI_Group("Settings",new List<UI_Element>()
                {
                  new Builtin_ColourSwatch_UI(this,new List<string>(){ "Slab Colour" }, new List<System.Drawing.Color>(){ System.Drawing.Color.FromArgb(175, 255, 255, 255) }, "ColorPicker"),
                  new Builtin_ColourSwatch_UI(this,new List<string>(){ "Object to Bench Colour" }, new List<System.Drawing.Color>(){ System.Drawing.Color.FromArgb(175, 255, 255, 255) }, "ColorPicker"),
                },true),
            };

            m_attributes = new Builtin_UI_Attributes(this, UI_Controls);
        }
        #endregion

        #region Register Inputs and Outputs
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // This list input is required; if it is empty, SolveInstance returns before building
            // anything.
            pManager.AddMeshParameter("Workbench Slab", "Work Slab", "Mesh input to define as Workbench. Use MeshBox for preferred result.", GH_ParamAccess.list);
            pManager.AddPlaneParameter("Workbench Frame Coordinate", "Work Frame", "Work Frame of this Workbench." + Environment.NewLine + "If empty, it will assume top surface of Z axis at all of the Workbench's centre of gravity", GH_ParamAccess.item,Plane.WorldXY);
            pManager.AddPlaneParameter("Payload Frame Coordinate", "Payload Frame", "Tool Frame of this workbench's payload(A.K.A tooling station)." + Environment.NewLine + "If empty, the payload frame is the work frame."+ Environment.NewLine + "Note: All targets for the toolpath MUST be defined within this frame.", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddMeshParameter("Objects to Position", "Obj to Position", "(Optional) Mesh input to visualise on the workbench." + Environment.NewLine + "Colour of the mesh given will be the defautl colour if the colour is none provided.", GH_ParamAccess.list);
            // Only the objects input may stay unconnected; the two plane inputs fall back to the
            // world XY plane.
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_SYRONIX_WorkBench(), "Workbench", "Workbench", "Workbench Instance.", GH_ParamAccess.item);
        }
        #endregion

        #region Clear Data Before Solving
        public override void ClearData()
        {
            base.ClearData();

            // Replacing the bench with an empty instance stops the preview and clipping box from
            // showing the previous solve's geometry after data is cleared.
            Workbench = new WorkBench();
        }
        #endregion

        #region SolveInstance
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<GH_Mesh> workbench_frame = new List<GH_Mesh>(); //Position A
            List<GH_Mesh> sample_obj = new List<GH_Mesh>(); //Position D

            GH_Plane work_frame = new GH_Plane();
            GH_Plane payload_frame = new GH_Plane();

            // Any failed required read returns before an output is set, which leaves the empty
            // bench from ClearData in place.
            if (!DA.GetDataList(0, workbench_frame)) return;
            if (!DA.GetData(1, ref payload_frame)) return;
            if (!DA.GetData(2, ref work_frame)) return;
            // The return value is ignored because this input is optional; when it is unconnected,
            // the list stays empty and is still passed to SetObjs_on_Workbench.
            DA.GetDataList(3, sample_obj);

            //Process Dynamic UI Data
            Builtin_ColourSwatch_UI Wbench_colorswatch = UI_Controls[0].UIElements[0] as Builtin_ColourSwatch_UI;
            GH_Colour wbench_Color = new GH_Colour(Wbench_colorswatch.Colours[0]);
            // Alpha becomes transparency, where 0 is opaque: the default alpha of 175 gives 80 /
            // 255 ≈ 0.31. The object colour below is handled the same way.
            GH_Number wbench_Transparency = new GH_Number((255 - wbench_Color.Value.A) / 255.0);

            Builtin_ColourSwatch_UI _2ndSample_colorswatch = UI_Controls[0].UIElements[1] as Builtin_ColourSwatch_UI;
            GH_Colour _2ndSample_Color = new GH_Colour(_2ndSample_colorswatch.Colours[0]);
            GH_Number _2ndSample_Transparency = new GH_Number((255 - _2ndSample_Color.Value.A) / 255.0);

            Workbench = new WorkBench(workbench_frame, payload_frame, work_frame, wbench_Color, wbench_Transparency);

            // The objects get their own colour and transparency, separate from the slab's.
            Workbench.SetObjs_on_Workbench(sample_obj, _2ndSample_Color, _2ndSample_Transparency);

            // The bench is wrapped in the custom goo type that the positioner's workbench input
            // takes.
            DA.SetData(0, new GH_SYRONIX_WorkBench(Workbench));
        }
        #endregion

        #region Component Preview Methods
        public override BoundingBox ClippingBox
        {
            get
            {
                return Workbench.ClippingBox;
            }
        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            // Unlike the positioner component, this one keeps the base wire preview and adds the
            // work frame plane drawn over it.
            base.DrawViewportWires(args);

            if (Hidden == true) return;

            if (Locked == true) return;

            if (this.Attributes.Selected == true)
            {
                SYRONIXCustomPreview.SetTargetPlanesPreview(new List<GH_Plane>() { Workbench.WorkbenchFCPl }, args, 5,false);
            }
        }

        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            // The base mesh preview is not called; the bench meshes are drawn by the WorkBench
            // object itself and only while the component is selected.
            if (Hidden == true) return;

            if (Locked == true) return;

            if (this.Attributes.Selected == true)
            {
                Workbench.DrawWorkBenchMesh(args);
            }
        }
        #endregion
    }
}
