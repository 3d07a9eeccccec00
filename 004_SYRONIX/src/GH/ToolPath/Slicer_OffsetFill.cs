/*
 * Turns a shell's contour tree and layer width into deposition toolpaths and preview polylines,
 * with the component's visibility and solving gated by license data that the constructor reads and
 * parses. SolveInstance reads the shell data and end-plane flag. It then either queues
 * SolveOffsetInfill as a task during the pre-solve pass or runs it on the current thread when no
 * task result is available, and SolveOffsetInfill delegates the geometry to
 * Offset.CreateOffsetInfill. Results go to both outputs and are cached in SolvePline and mainpln,
 * which DrawViewportWires reads and ClearData empties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

using SYRONIX.GH.Goos;
using SYRONIX.GH.Params;
using SYRONIX.GH.ToolPathHelper;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

using Rhino.Geometry;

using SYRONIX.Utils;

namespace SYRONIX.GH.ToolPath
{
    /// <summary>
    /// The generic argument is the type every queued task returns and that GetSolveResults hands
    /// back in the second solve pass.
    /// </summary>
    public class Slicer_OffsetFill : GH_TaskCapableComponent<Slicer_OffsetFill.SolveResults>
    {
        SYRONIXLicense gertylicense;
        GH_String gertylicstring;
        SYRONIXLicenseData_Json jsonlicdata;
        GH_Boolean gertyavai;
        GH_Boolean localavai;
        /// <summary>
        /// Target planes of every toolpath from the last successful solve, flattened into one list;
        /// an empty list stops all viewport drawing.
        /// </summary>
        List<Plane> mainpln = new List<Plane>();
        /// <summary>
        /// Polylines from the last solve, kept so the preview can be redrawn without solving again.
        /// </summary>
        DataTree<Polyline> SolvePline = new DataTree<Polyline>();

        public override GH_Exposure Exposure
        {
            get
            {
                // Authority 0 or 1 always shows the component; any other authority shows it only
                // when a package entry granted gertyavai.
                if (jsonlicdata.Authority == 0 || jsonlicdata.Authority == 1)
                {
                    return GH_Exposure.quarternary;
                }
                else
                {
                    if (!gertyavai.Value)
                    {
                        return GH_Exposure.hidden;
                    }
                    return GH_Exposure.quarternary;
                }
            }
        }

        public Slicer_OffsetFill() : base("2Z Rings Infill", "Z_Inf", "ZigZag to Do Infill Toolpath on Top.", "SYRONIX", "ToolPath")
        {
            gertylicense = new SYRONIXLicense();
            gertylicstring = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            jsonlicdata = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(gertylicstring.Value);
            gertylicense.licenseAvailability(jsonlicdata);

            gertyavai = new GH_Boolean(false);
            localavai = new GH_Boolean(false);
            // Stops at the first package entry equal to 1 or 2, so Package {3, 2} gives false at
            // index 0 and then true at index 1; an empty array leaves the flag false.
            for (int i = 0; i < jsonlicdata.Package.Length; i++)
            {
                if (jsonlicdata.Package[i] == 2 || jsonlicdata.Package[i] == 1)
                {
                    gertyavai = new GH_Boolean(true);
                    break;
                }
                gertyavai = new GH_Boolean(false);
            }

            // Same authority rule as Exposure, stored so SolveInstance can allow solving without a
            // matching package.
            if (jsonlicdata.Authority == 0 || jsonlicdata.Authority == 1)
                localavai = new GH_Boolean(true);
            else
                localavai = new GH_Boolean(false);
        }

        protected override Bitmap Icon => Properties.Resources.Slicer_3_InfillOffset36x24;

        public override Guid ComponentGuid => new Guid("{d48dde0c-98bc-4c1b-a2fa-3d9dd62a472a}");

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new SYRONIX.GH.Params.Param_SYRONIX_ShellData(), "SYRONIX Shell Data", "GShData", "Input SYRONIXShellData as type \"SYRONIX Shell Data\"", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Add end Plane?", "End Plane", "Add Target Plane to End of Toolpath", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new SYRONIX.GH.Params.Param_DepositionToolPath(), "SYRONIX Layer Toolpath", "GLayerPath", "Output SYRONIXLayerPath as type \"SYRONIX Layer Toolpath\" which stands for each layer Toolpaths", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Toolpath Preview as Polyline", "Crv", "Output Polyline visual as viewport preview", GH_ParamAccess.tree);
        }

        /// <summary>
        /// Works only on its arguments and fresh local trees, so it can run on a worker thread;
        /// CreateOffsetInfill fills both trees through ref before they are packed into the result.
        /// </summary>
        private SolveResults SolveOffsetInfill(GH_Structure<GH_SYRONIX_Contour> contours, Double layerWidth, Boolean addEndPlane)
        {
            DataTree<Polyline> PlineTree = new DataTree<Polyline>();
            GH_Structure<GH_DepositionToolPath> miDataTree = new GH_Structure<GH_DepositionToolPath>();

            SolveResults results = new SolveResults();
            SYRONIX.GH.ToolPathHelper.Offset.CreateOffsetInfill(contours, layerWidth, addEndPlane, ref PlineTree, ref miDataTree);
            results.Plines = PlineTree;
            results.DepositionToolPath = miDataTree;

            return results;
        }

        /// <summary>
        /// The caches are cleared along with the base data so the viewport stops drawing geometry
        /// from an expired solution.
        /// </summary>
        public override void ClearData()
        {
            base.ClearData();
            mainpln.Clear();
            SolvePline.Clear();
        }

        protected override void
        SolveInstance(IGH_DataAccess DA)
        {
            if (gertylicense.licAvailability == SYRONIXLicense.LicenseAvailability.Available)
            {
                if (gertyavai.Value == true || localavai.Value == true)
                {
                    SolveResults resultsRings;

                    // In the pre-solve pass the inputs are only collected and a task is scheduled,
                    // with no outputs set; the later pass picks up the finished result through
                    // GetSolveResults.
                    if (base.InPreSolve)
                    {

                        GH_SYRONIX_ShellData shellDatum = new GH_SYRONIX_ShellData();
                        GH_Boolean EndPln = new GH_Boolean();
                        // True is only the fallback; GetData replaces it with the wired value, and
                        // a failed read returns before solving.
                        EndPln = new GH_Boolean(true);

                        if (!DA.GetData(0, ref shellDatum)) return;
                        if (!DA.GetData(1, ref EndPln)) return;

                        GH_Structure<GH_SYRONIX_Contour> miDataTree = shellDatum.Value.SYRONIXContourData;
                        GH_Number liwidi = new GH_Number(shellDatum.Value.LayerWidth);

                        Task<SolveResults> task = null;
                        // CancelToken lets Grasshopper cancel the task if the solution is
                        // abandoned before it finishes.
                        task = Task.Run(() => SolveOffsetInfill(miDataTree, liwidi.Value, EndPln.Value), CancelToken);
                        TaskList.Add(task);
                        return;
                    }
                    // When no queued result exists for this iteration, the inputs are read again
                    // and solved synchronously, giving the same result as the task path.
                    if (!GetSolveResults(DA, out resultsRings))
                    {
                        GH_SYRONIX_ShellData shellDatum = new GH_SYRONIX_ShellData();
                        GH_Boolean EndPln = new GH_Boolean();
                        EndPln = new GH_Boolean(true);

                        if (!DA.GetData(0, ref shellDatum)) return;
                        if (!DA.GetData(1, ref EndPln)) return;

                        GH_Structure<GH_SYRONIX_Contour> miDataTree = shellDatum.Value.SYRONIXContourData;
                        GH_Number liwidi = new GH_Number(shellDatum.Value.LayerWidth);

                        resultsRings = SolveOffsetInfill(miDataTree, liwidi.Value, EndPln.Value);
                    }
                    if (resultsRings != null)
                    {
                        DA.SetDataTree(0, resultsRings.DepositionToolPath);
                        DA.SetDataTree(1, resultsRings.Plines);
                        // Cached for DrawViewportWires, which runs outside SolveInstance and
                        // cannot read the outputs.
                        SolvePline = resultsRings.Plines;
                        // Flattens the target planes of all toolpaths into one list for the
                        // selected-state preview.
                        mainpln = resultsRings.DepositionToolPath.SelectMany(q => q.Value.TargetPlanes).ToList();
                    }

                }
                else if (gertyavai.Value == false || localavai.Value == false)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "SYRONIX 13.0 is now on Lite Mode for this component.");
                }
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "1. SYRONIX 13.0 is not properly install or \n2. SYRONIX 13.0 already used on another PC.");
            }
        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (Hidden) return;
            if (Locked) return;

            // Nothing is drawn before the first solve or after ClearData, when the cache is empty.
            if (mainpln.Count == 0) return;

            // Target planes are drawn only while the component is selected; the polylines below
            // are always drawn in dark red at alpha 100 of 255.
            if (Attributes.Selected) SYRONIX.GH.ToolPathHelper.SYRONIXCustomPreview.SetTargetPlanesPreview(mainpln, args, 1, false);

            SYRONIX.GH.ToolPathHelper.SYRONIXCustomPreview.SetToolPathPolylinePreview(SolvePline.AllData(), args, Color.FromArgb(100, Color.DarkRed), 1);
        }

        /// <summary>
        /// Holds one solve's outputs so a task can return both trees as one value.
        /// </summary>
        public class SolveResults
        {
            public DataTree<Polyline> Plines { get; set; }
            public GH_Structure<GH_DepositionToolPath> DepositionToolPath { get; set; }
        }
    }
}
