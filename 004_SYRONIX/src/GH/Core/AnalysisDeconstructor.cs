/*
 * Grasshopper component that splits an Analysis object into two text lists: per-axis angles in
 * degrees, and the robtarget names paired with each axis's maximum and minimum angle. It only
 * passes on lists already held by the Analysis and does no computation of its own. When the input
 * is missing, it stops with no output.
 */
using System;
using System.Drawing;
using System.Text.Json;
using Grasshopper.Kernel;
using Rhino.Geometry;
using SYRONIX.Utils;
using SYRONIX.GH.CustomUI.Containers;
using GH_IO.Serialization;
using SYRONIX.GH.Params;
using SYRONIX.ABB_Instructions;

namespace SYRONIX.GH.Core
{
    public class AnalysisDeconstructor : GH_Component
    {
        public AnalysisDeconstructor() : base($"Analysis Deconstructor", $"SYRONIXAnaDeconstructor", $"SYRONIXAnaDeconstructor", $"Builtin", $"ABB Robotics") 
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        public override Guid ComponentGuid => new Guid($"{{0451c4db-5ac4-425e-8c79-0ac04986b09c}}");
        protected override System.Drawing.Bitmap Icon => Properties.Resources.TK_AnaDeconstructor_v2;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Item access, so each solve iteration deconstructs one Analysis.
            pManager.AddParameter(new Param_SYRONIX_Analysis(), "Analysis", "Analysis", "Analysis", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Angle [deg]", "Angles", "Angle [deg]", GH_ParamAccess.list);
            pManager.AddTextParameter("MaxAngle/MinAngle pairs", "MaxAngleMinAnglePairs", "Robtarget names corresponding to [MaxAngle,MinAngle] of each Axis within selected zone", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // declaration
            Analysis analysis = new Analysis();

            // input
            if (!DA.GetData<Analysis>("Analysis", ref analysis)) return;

            //procedures
            DA.SetDataList("Angle [deg]", analysis.AngleReportList);
            // Outputs are set by name, so these strings must match the names registered in
            // RegisterOutputParams exactly, or the data is not assigned.
            DA.SetDataList("MaxAngle/MinAngle pairs", analysis.SortedReport);
        }
    }
}
