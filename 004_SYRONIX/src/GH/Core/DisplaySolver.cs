using System;
using System.Collections.Generic;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.Goos;
using SYRONIX.GH.Params;
using SYRONIX.GH.ToolPathHelper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
// ReSharper disable LoopCanBeConvertedToQuery
// ReSharper disable RedundantIfElseBlock
// ReSharper disable LoopCanBePartlyConvertedToQuery
// ReSharper disable RedundantCast


namespace SYRONIX.GH.Core
{
    /// <summary>
    /// Grasshopper component that runs a SYRONIXSim on a solved robot path and previews the robot
    /// meshes, the tool path polyline and optional target frames.
    /// </summary>
    public class DisplaySolver : GH_Component
    {
        public SYRONIXSim gSim;
        public int CurrentSimIdx;
        public int TrackingStartIdx;
        public int totalTargetCount;
        /// <summary>
        /// Filled by TrackingPath_and_TargetPl during SolveInstance and read only by
        /// DrawViewportWires, so the preview shows the last solve's path until the next solve
        /// replaces it.
        /// </summary>
        Polyline tempToolpathPolyline;
        List<GH_Plane> tempTargetPlanes;
        bool displayTraingleOnOff;
        List<Builtin_UI_Group> uiGroups;
        public DisplaySolver() : base(Module.el<string>(-735945134), Module.ej<string>(280936873), Module.ej<string>(-1710460558), Module.ej<string>(-1570077293), Module.eh<string>(2045975533))
        {
            // Created here so ClippingBox and DrawViewportMeshes have a simulation to query before
            // the first solve.
            gSim = new SYRONIXSim();
        }

        public override void CreateAttributes()
        {
            // The switch value is read back by index ([0][0]) in SolveInstance, so the order of
            // groups and elements here must not change.
            uiGroups = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group(Module.ej<string>(-623299658), new List<UI_Element> { new Builtin_Switch_UI(new List<string> { Module.eh<string>(-1729562879) }, new List<bool> {false}, "" , null), }, true)
            };
            m_attributes = new Builtin_UI_Attributes(this, uiGroups);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.SYRONIXIgtoInverseSolversDisplay;
            }
        }

        public void OnOff(object sender, System.EventArgs e)
        {
            
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid(Module.eh<string>(703859765)); }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_SYRONIX_Robot(), Module.ej<string>(570713926), Module.eh<string>(-1064551383), Module.el<string>(-2052541293), GH_ParamAccess.item);
            pManager.AddParameter(new Param_SYRONIX_Solver(), Module.ek<string>(372098457), Module.ej<string>(1658749693), Module.eh<string>(740337434), GH_ParamAccess.item);
            pManager.AddIntegerParameter(Module.ej<string>(1992442641), Module.el<string>(-26960854), Module.ei<string>(-512693864), GH_ParamAccess.item);
            pManager.AddIntegerParameter(Module.ej<string>(-1000033634), Module.ek<string>(-341303872), Module.ej<string>(-903191321), GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_SYRONIX_Display(), Module.ek<string>(-1155113877), Module.el<string>(-109499104), Module.ei<string>(-1664742326), GH_ParamAccess.item);
            pManager.AddPlaneParameter(Module.el<string>(887746524), Module.ek<string>(1039975), "", GH_ParamAccess.item);
            pManager.AddPlaneParameter(Module.ei<string>(674749399), Module.eh<string>(-22670421), "", GH_ParamAccess.list);
            pManager.AddPointParameter(Module.ej<string>(-913951578), Module.ei<string>(-1029079599), "", GH_ParamAccess.list);

        }
        public override void ClearData()
        {
            base.ClearData();
            // Swapped for an empty simulation so the viewport does not keep drawing meshes from
            // stale data.
            gSim = new SYRONIXSim();

        }
        #region Run the component

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var gRobot = new GH_SYRONIX_Robot();
            var gSolver = new GH_SYRONIX_Solver();
            var iCurrentIdx = new GH_Integer();
            var iRange = new GH_Integer();
            if (!DA.GetData(0, ref gRobot))
                return;
            if (!DA.GetData(1, ref gSolver))
                return;
            // Inputs 2 and 3 are fetched by the index they were registered at.
            if (!DA.GetData(2, ref iCurrentIdx))
                return;
            if (!DA.GetData(3, ref iRange))
                return;
            
            
            Builtin_Switch_UI triangleDisplaySwitch = uiGroups[0].UIElements[0] as Builtin_Switch_UI;
            // Cached in a field because DrawViewportWires runs outside SolveInstance and has no
            // access to the UI group.
            displayTraingleOnOff = triangleDisplaySwitch.Values[0];
            // Calculations
            
            GH_Integer pathCount = new GH_Integer(Math.Max(0, gSolver.Value.RobJPlnsGroup_Oriented_at_Targets.BranchCount - 1));
            // Cuts the upper bound by iRange percent of pathCount, floored. Example: pathCount 10
            // and iRange 25 give 10 - floor(2.5) = 8. A range of 100 or more drops it to 0.
            int rangeValue = Math.Max(0, pathCount.Value - (((int)Math.Floor((double)(pathCount.Value*iRange.Value*0.01)))));
            GH_Integer sliderUpperBound = new GH_Integer(rangeValue);
            // Rebuilt on every solve so the simulation always matches the current robot, solver
            // and index.
            gSim = new SYRONIXSim(gRobot.Value,gSolver.Value, iCurrentIdx.Value);
            gSim.Simulate_new();

            gSim.TrackingPath_and_TargetPl(pathCount.Value, sliderUpperBound.Value, ref tempToolpathPolyline, ref tempTargetPlanes);
            DA.SetData(0, gSim);
            // Always outputs the TCP of the last target (pathCount), not the current index. With
            // an empty tree pathCount is 0 and the index may be out of range.
            DA.SetData(1, gSolver.Value.FlippedTCPs_Oriented_at_Targets[pathCount.Value].Value); 
        }
        public override bool IsPreviewCapable => true;

        /// <summary>
        /// The simulation's box has to cover the robot meshes, otherwise Rhino clips them in the
        /// viewport.
        /// </summary>
        public override BoundingBox ClippingBox => gSim.ClippingBox;
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (tempToolpathPolyline is not null)
            {
                SYRONIXCustomPreview.SetToolPathPolylinePreview(tempToolpathPolyline,args);
            }

            if (tempTargetPlanes != null && displayTraingleOnOff)
            {
                // The selection state is passed so the frames can be drawn differently while the
                // component is selected.
                SYRONIXCustomPreview.SetTargetPlanesPreview(tempTargetPlanes,args, 2, Attributes.Selected);
            }
        }
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            gSim.DrawSimulationMeshes(args);
        }
        #endregion
    }
}
