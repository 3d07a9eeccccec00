/*
 * Grasshopper component that splits each incoming deposition toolpath into four tree outputs, one
 * branch per toolpath: its first target plane, the planes between its deposition interval ends,
 * the plane at the interval end, and that end index. When a contour curve is connected and
 * enabled, it becomes an extra toolpath placed ahead of the others. License data is read once in
 * the constructor, and SolveInstance produces output only when that data is available and grants a
 * matching package or authority. Every target plane and polyline handled during a solution is
 * cached for DrawViewportWires, and ClearData empties these caches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry.Collections;
using Rhino.Geometry;
using Rhino;
using SYRONIX.Utils;
using System.Text.Json;
using SYRONIX.GH.ToolPathHelper;
using SYRONIX.GH.Params;
using SYRONIX.GH.Goos;
namespace SYRONIX.GH.ToolPath
{
    /// <summary>
    /// License state is read only in the constructor, so SolveInstance and Exposure both work from
    /// that snapshot.
    /// </summary>
    public class BuildUpDepositionToolpath : GH_Component
    {
        SYRONIXLicense SYRONIXCheckSystem = new SYRONIXLicense();
        GH_String licenseInput;

        SYRONIXLicenseData_Json licenseData = new SYRONIXLicenseData_Json();

        /// <summary>
        /// IsGH becomes true when any package entry equals 1 or 2, and IsPrivileged when Authority
        /// is 0 or 1. Either one is enough for SolveInstance to produce output.
        /// </summary>
        GH_Boolean IsGH = new GH_Boolean(false);
        GH_Boolean IsPrivileged = new GH_Boolean(false);

        /// <summary>
        /// Preview caches that SolveInstance fills and DrawViewportWires draws. They hold every
        /// toolpath of the solution, including an added contour.
        /// </summary>
        private List<Polyline> toolPathPolylines = new List<Polyline>();
        private List<GH_Plane> targetPlanes = new List<GH_Plane>();

        /// <summary>
        /// Initializes a new instance of the BuildUpDepositionToolpath class.
        /// </summary>
        public BuildUpDepositionToolpath()
          : base(cy.bv(51015), cy.bv(51027), cy.bv(51018), cy.bv(51040), cy.bv(51009))
        {
            // Reads the license file from the SYRONIXDirectory location, decrypts it and parses it
            // as JSON. licenseAvailability then records the result that SolveInstance checks
            // through licAvailability.
            licenseInput = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            licenseData = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(licenseInput.Value);
            SYRONIXCheckSystem.licenseAvailability(licenseData);
            IsGH = new GH_Boolean(false);
            IsPrivileged = new GH_Boolean(false);

            // Stops at the first package entry equal to 1 or 2. An empty Package array leaves IsGH
            // false.
            for (int i = 0; i < licenseData.Package.Length; i++)
            {
                if (licenseData.Package.ElementAt(i) == 2 || licenseData.Package.ElementAt(i) == 1)
                {
                    IsGH = new GH_Boolean(true);
                    break;
                }
                else
                {
                    IsGH = new GH_Boolean(false);

                }
            }

            if (licenseData.Authority == 0 || licenseData.Authority == 1)
            {
                IsPrivileged = new GH_Boolean(true);
            }
            else
                IsPrivileged = new GH_Boolean(false);

            toolPathPolylines = new List<Polyline>();
            targetPlanes = new List<GH_Plane>();

        }
        /// <summary>
        /// Authority 0 or 1 always shows the component in the quarternary section. Otherwise the
        /// component is hidden unless a package entry set IsGH.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                // Sets IsPrivileged again, to the same value the constructor derived from this
                // Authority test.
                if (licenseData.Authority == 0 || licenseData.Authority == 1)
                {
                    IsPrivileged = new GH_Boolean(true);
                    return GH_Exposure.quarternary;
                }

                if (!IsGH.Value)
                {
                    return GH_Exposure.hidden;
                }

                return GH_Exposure.quarternary;
            }
        }
        protected override Bitmap Icon
        {
            get
            {

                return cy.fnn;
            }
        }
        public override Guid ComponentGuid => new Guid(cy.bv(51053));
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

            // The base plane defaults to Plane.WorldXY, so an unconnected base plane still lets a
            // contour toolpath be built.
            _ = pManager.AddPlaneParameter(cy.bv(51125), cy.bv(51125), cy.bv(51039), GH_ParamAccess.item, Plane.WorldXY);
            _ = pManager.AddParameter(new Param_DepositionToolPath(), cy.bv(51127), cy.bv(51022), cy.bv(51146), GH_ParamAccess.list);
            _ = pManager.AddCurveParameter(cy.bv(51147), cy.bv(51011), cy.bv(51103), GH_ParamAccess.item);
            _ = pManager.AddBooleanParameter(cy.bv(51098), cy.bv(51014), cy.bv(51081), GH_ParamAccess.item);
            // Flattening collects all toolpaths into one list, so the output branch {i} is the
            // position in that flat list, not the incoming tree path.
            pManager[1].DataMapping = GH_DataMapping.Flatten;
            // Only the contour curve is optional. A missing boolean at input 3 makes SolveInstance
            // return without output.
            pManager[2].Optional = true;
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {

            // All four outputs are trees that share branch {i} for toolpath i, so their branches
            // line up.
            _ = pManager.AddPlaneParameter(cy.bv(51043), cy.bv(51148), cy.bv(51035), GH_ParamAccess.tree);
            _ = pManager.AddPlaneParameter(cy.bv(51149), cy.bv(51143), cy.bv(51007), GH_ParamAccess.tree);
            _ = pManager.AddPlaneParameter(cy.bv(51103), cy.bv(51106), cy.bv(51010), GH_ParamAccess.tree);
            _ = pManager.AddIntegerParameter(cy.bv(51142), cy.bv(51085), cy.bv(51006), GH_ParamAccess.tree);
        }




        /// <summary>
        /// Grasshopper clears component data before a new solution. Emptying the preview lists here
        /// keeps them from piling up planes and polylines from earlier solutions.
        /// </summary>
        public override void ClearData()
        {

            base.ClearData();
            this.toolPathPolylines.Clear();
            this.targetPlanes.Clear();
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            if (SYRONIXCheckSystem.licAvailability == SYRONIXLicense.LicenseAvailability.Available)
            {


                // A license that is available but grants neither a package entry of 1 or 2 nor
                // Authority 0 or 1 gets an error message instead of output.
                if (IsGH.Value || IsPrivileged.Value)
                {

                    GH_Plane basePlane = new GH_Plane();
                    List<DepositionToolPath> depositionToolpath = new List<DepositionToolPath>();
                    GH_Curve contourCurve = new GH_Curve();
                    GH_Boolean addContour = new GH_Boolean(false);

                    if (!DA.GetData(0, ref basePlane)) return;
                    if (!DA.GetDataList(1, depositionToolpath)) return;
                    if (!DA.GetData(3, ref addContour)) return;

                    GH_Structure<GH_Plane> solidInfillTargetPlanes = new GH_Structure<GH_Plane>();
                    GH_Structure<GH_Plane> solidInfillStartTargetPlanes = new GH_Structure<GH_Plane>();
                    GH_Structure<GH_Plane> solidInfillLastTargetPlanes = new GH_Structure<GH_Plane>();
                    GH_Structure<GH_Integer> solidInfilllengths = new GH_Structure<GH_Integer>();

                    // The contour is added only when a curve is connected and the boolean is true.
                    // A curve with the boolean false, or the boolean true with no curve, is
                    // ignored.
                    if (DA.GetData(2, ref contourCurve) && addContour.Value)
                    {
                        Polyline contourPolyline;
                        // The curve is approximated as a polyline at the active document's
                        // absolute tolerance and is paired with the base plane to build its
                        // toolpath.
                        Contour.ConvertCurveToPolyline(contourCurve.Value, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, out contourPolyline);
                        DepositionToolPath contourToolPath = new DepositionToolPath(contourPolyline, basePlane.Value);
                        // Inserting at index 0 makes the contour branch {0} and shifts each
                        // connected toolpath up one branch; for example, three inputs become
                        // branches {1}, {2} and {3}.
                        depositionToolpath.Insert(0, contourToolPath);
                    }

                    for (int i = 0; i < depositionToolpath.Count; i++)
                    {


                        DepositionToolPath current_ToolPath = depositionToolpath[i];
                        var target_plane = (current_ToolPath.TargetPlanes.Select(x => new GH_Plane(x)));
                        this.targetPlanes.AddRange(target_plane);
                        this.toolPathPolylines.Add(current_ToolPath.ToolpathPolyline);

                        // DeposionInterval supplies the start and end plane indices that the
                        // outputs below are split by.
                        GH_Integer startIndex = new GH_Integer(current_ToolPath.DeposionInterval[0]);
                        GH_Integer endIndex = new GH_Integer(current_ToolPath.DeposionInterval[1]);

                        // Keeps every plane whose index is neither the interval start nor the
                        // interval end. Example: 6 planes with interval [0,5] leave planes 1 to 4;
                        // with interval [1,4], planes 0, 2, 3 and 5 remain.
                        var solidInfillTargetPlanesList = current_ToolPath.TargetPlanes.Where((x, index) => index != startIndex.Value && index != endIndex.Value).Select(x => new GH_Plane(x));

                        // The start output takes the plane at index 0, not the interval start. The
                        // last output takes the plane at the interval end index, which must be a
                        // valid index into TargetPlanes.
                        GH_Plane firstTargetPlane = new GH_Plane(current_ToolPath.TargetPlanes[0]);
                        GH_Plane lastTargetPlane = new GH_Plane(current_ToolPath.TargetPlanes[endIndex.Value]);
                        GH_Path dataPath = new GH_Path(i);

                        solidInfillStartTargetPlanes.Append(firstTargetPlane, dataPath);
                        solidInfillTargetPlanes.AppendRange(solidInfillTargetPlanesList, dataPath);
                        solidInfillLastTargetPlanes.Append(lastTargetPlane, dataPath);
                        // The length output is the interval end index itself, for example 5 for
                        // the interval [0,5].
                        solidInfilllengths.Append(new GH_Integer(endIndex), dataPath);

                    }


                    _ = DA.SetDataTree(0, solidInfillStartTargetPlanes);
                    _ = DA.SetDataTree(1, solidInfillTargetPlanes);
                    _ = DA.SetDataTree(2, solidInfillLastTargetPlanes);
                    _ = DA.SetDataTree(3, solidInfilllengths);

                }
                else
                {

                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, cy.bv(51145));
                }

            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, cy.bv(51034));
            }

        }


        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (Hidden) return;
            if (Locked) return;


            // Nothing is drawn until a solution has stored target planes.
            if (targetPlanes.Count == 0) return;

            // Planes are highlighted according to the selection state, and polylines are drawn in
            // semi-transparent dark red (alpha 100).
            SYRONIXCustomPreview.SetTargetPlanesPreview(targetPlanes, args, 1.0, Attributes.Selected);
            SYRONIXCustomPreview.SetToolPathPolylinePreview(toolPathPolylines, args, Color.FromArgb(100, Color.DarkRed), 1);

        }
    }

}
