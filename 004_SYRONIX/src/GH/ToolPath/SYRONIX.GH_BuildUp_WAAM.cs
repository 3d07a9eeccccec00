/*
 * Grasshopper component that sorts a tree of deposition toolpaths into four plane trees by reading
 * the second and third index of each branch path, and keeps each branch's path in the output. With
 * the contour switch on, the second index picks one of two groups and the third index splits each
 * group into two outputs. With the switch off, only the third index is used, and the first two
 * outputs stay empty. License data is read once in the constructor to gate SolveInstance, and
 * target planes and polylines are cached for DrawViewportWires until ClearData empties them.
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
using SYRONIX.GH.Goos;
using SYRONIX.GH.ToolPathHelper;
using SYRONIX.GH.Params;
namespace SYRONIX.GH.ToolPath
{
    /// <summary>
    /// License state is read only in the constructor, so SolveInstance and Exposure both rely on
    /// that snapshot.
    /// </summary>
    public class BuildUpWAAM : GH_Component
    {
        SYRONIXLicense SYRONIXCheckSystem = new SYRONIXLicense();
        GH_String licenseInput;

        SYRONIXLicenseData_Json licenseData = new SYRONIXLicenseData_Json();

        /// <summary>
        /// IsGH is true when any package entry equals 1 or 2, and IsPrivileged when Authority is 0
        /// or 1. Either one allows SolveInstance to run.
        /// </summary>
        GH_Boolean IsGH = new GH_Boolean(false);
        GH_Boolean IsPrivileged = new GH_Boolean(false);

        /// <summary>
        /// Preview caches filled by SolveInstance from every branch's planes and polyline, and
        /// drawn by DrawViewportWires.
        /// </summary>
        private List<Polyline> toolPathPolylines = new List<Polyline>();
        private List<GH_Plane> targetPlanes = new List<GH_Plane>();

        /// <summary>
        /// Initializes a new instance of the BuildUpWAAM class.
        /// </summary>
        public BuildUpWAAM()
          : base(cy.bv(51052), cy.bv(51064), cy.bv(51026), cy.bv(51048), cy.bv(51030))
        {
            // Reads the license file from the SYRONIXDirectory location, decrypts it and parses it
            // as JSON. licenseAvailability then records the state that SolveInstance checks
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
                IsPrivileged = new GH_Boolean(true);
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
                if (licenseData.Authority == 0 || licenseData.Authority == 1)
                {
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

                return cy.fnw;
            }
        }

        public override Guid ComponentGuid => new Guid(cy.bv(51032));

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

            // Tree access keeps the incoming branch paths, which SolveInstance reads to choose an
            // output. Each path needs at least three indices, because Indices[1] and Indices[2]
            // are read.
            _ = pManager.AddParameter(new Param_DepositionToolPath(), cy.bv(51120), cy.bv(51056), cy.bv(51109), GH_ParamAccess.tree);
            // This boolean has no default. If it is missing, SolveInstance returns without output.
            _ = pManager.AddBooleanParameter(cy.bv(51128), cy.bv(51014), cy.bv(51066), GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {


            // Outputs 0 and 1 receive planes only when the contour switch is true.
            _ = pManager.AddPlaneParameter(cy.bv(51119), cy.bv(51011), cy.bv(51137), GH_ParamAccess.tree);
            _ = pManager.AddPlaneParameter(cy.bv(51094), cy.bv(51117), cy.bv(51140), GH_ParamAccess.tree);
            _ = pManager.AddPlaneParameter(cy.bv(51142), cy.bv(51083), cy.bv(51089), GH_ParamAccess.tree);
            _ = pManager.AddPlaneParameter(cy.bv(51072), cy.bv(51072), cy.bv(51126), GH_ParamAccess.tree);
        }




        /// <summary>
        /// Grasshopper clears component data before a new solution. Emptying the preview lists here
        /// stops planes and polylines from earlier solutions from being drawn again.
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

                    GH_Structure<GH_DepositionToolPath> depositionToolpath = new GH_Structure<GH_DepositionToolPath>();
                    GH_Boolean addContour = new GH_Boolean(false);

                    if (!DA.GetDataTree(0, out depositionToolpath)) return;
                    if (!DA.GetData(1, ref addContour)) return;

                    GH_Structure<GH_Plane> solidInfillTargetPlanes = new GH_Structure<GH_Plane>();
                    GH_Structure<GH_Plane> solidInfillStartTargetPlanes = new GH_Structure<GH_Plane>();
                    GH_Structure<GH_Plane> solidInfillLastTargetPlanes = new GH_Structure<GH_Plane>();

                    GH_Structure<GH_Plane> perimiterTargetPlanes = new GH_Structure<GH_Plane>();


                    // For a path {a;b;c} with the switch on: when b is 0, c < 2 goes to output 0
                    // and any other c to output 1. When b is not 0, c < 2 goes to output 2 and any
                    // other c to output 3. Example: {0;0;1} goes to output 0, {0;0;3} to output 1,
                    // {0;2;1} to output 2, and {0;2;5} to output 3.
                    if (addContour.Value)
                    {
                        for (int i = 0; i < depositionToolpath.PathCount; i++)
                        {
                            // Only the first item of each branch is read, and further items in
                            // that branch are ignored. The toolpath is rebuilt from the goo's
                            // Value through the DepositionToolPath constructor.
                            DepositionToolPath current_ToolPath = new DepositionToolPath(depositionToolpath.get_DataList(i)[0].Value);
                            // target_plane is a deferred query, so AddRange and AppendRange each
                            // enumerate it and create their own GH_Plane wrappers.
                            var target_plane = (current_ToolPath.TargetPlanes.Select(x => new GH_Plane(x)));
                            this.targetPlanes.AddRange(target_plane);
                            this.toolPathPolylines.Add(current_ToolPath.ToolpathPolyline);
                            

                            if (depositionToolpath.Paths[i].Indices[1] == 0)
                            {
                                if (depositionToolpath.Paths[i].Indices[2] < 2)
                                {

                                    // Appending under the input path keeps the branch at the same
                                    // address in whichever output receives it.
                                    solidInfillTargetPlanes.AppendRange(target_plane, depositionToolpath.Paths[i]);

                                }
                                else
                                {
                                    perimiterTargetPlanes.AppendRange(target_plane, depositionToolpath.Paths[i]);

                                }


                            }
                            else
                            {
                                if (depositionToolpath.Paths[i].Indices[2] < 2)
                                {
                                    solidInfillStartTargetPlanes.AppendRange(target_plane, depositionToolpath.Paths[i]);


                                }
                                else
                                {
                                    solidInfillLastTargetPlanes.AppendRange(target_plane, depositionToolpath.Paths[i]);

                                }
                            }

                        }
                    }
                    else
                    {
                        // With the switch off, only the third path index decides: c < 2 goes to
                        // output 2 and anything else to output 3. For example, {0;0;1} goes to
                        // output 2 and {0;2;5} to output 3, while outputs 0 and 1 are set as empty
                        // trees.
                        for (int i = 0; i < depositionToolpath.PathCount; i++)
                        {

                            // As above, only the first item of each branch is used, and it is
                            // copied into a new DepositionToolPath.
                            DepositionToolPath current_ToolPath = new DepositionToolPath(depositionToolpath.get_DataList(i)[0].Value);
                            var target_plane = (current_ToolPath.TargetPlanes.Select(x => new GH_Plane(x)));
                            this.targetPlanes.AddRange(target_plane);
                            this.toolPathPolylines.Add(current_ToolPath.ToolpathPolyline);
                            if (depositionToolpath.Paths[i].Indices[2] < 2)
                            {

                                solidInfillStartTargetPlanes.AppendRange(target_plane, depositionToolpath.Paths[i]);

                            }
                            else
                            {
                                solidInfillLastTargetPlanes.AppendRange(target_plane, depositionToolpath.Paths[i]);

                            }
                        }
                    }

                    // Outputs are set in the order: b = 0 with low c, b = 0 with high c (the
                    // perimeter tree), then the two c-based groups.
                    _ = DA.SetDataTree(0, solidInfillTargetPlanes);
                    _ = DA.SetDataTree(1, perimiterTargetPlanes);
                    _ = DA.SetDataTree(2, solidInfillStartTargetPlanes);
                    _ = DA.SetDataTree(3, solidInfillLastTargetPlanes);


                }
                else
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, cy.bv(51055));
                }

            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, cy.bv(51013));
            }

        }


        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (Hidden) return;
            if (Locked) return;


            // Draws whenever the component is visible and unlocked, passing the cached lists even
            // when they are empty. Polylines are drawn in semi-transparent dark red (alpha 100).
            SYRONIXCustomPreview.SetTargetPlanesPreview(targetPlanes, args, 1.0, Attributes.Selected);
            SYRONIXCustomPreview.SetToolPathPolylinePreview(toolPathPolylines, args, Color.FromArgb(100, Color.DarkRed), 1);

        }
    }

}
