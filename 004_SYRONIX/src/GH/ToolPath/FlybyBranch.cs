/*
 * Builds linking moves between consecutive toolpaths for a Grasshopper component. Each input
 * branch is treated as one toolpath: its first and last planes are pushed away along a direction
 * chosen in the UI, and these offset planes are regrouped so that every interior output branch
 * holds the offset end of one toolpath and the offset start of the next. For each such pair, a
 * Rhino blend curve is built and intermediate planes are placed along it, with orientations
 * interpolated between the two end planes through quaternions. The finished tree is sent out and
 * also kept so the viewport preview can draw it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.Json;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;

using Rhino.Geometry;

using SYRONIX.Utils;
using SYRONIX.Enum;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.ToolPathHelper;
using GH_IO.Serialization;

namespace SYRONIX.GH.ToolPath
{
    public class FlybyBranch : GH_Component
    {
        SYRONIXLicense licInstance;
        GH_String gh_rawLicense;
        SYRONIXLicenseData_Json licConverted;

        /// <summary>
        /// Last solved tree; replaced at the end of SolveInstance, emptied in ClearData and read by
        /// DrawViewportWires for the preview.
        /// </summary>
        GH_Structure<GH_Plane> outTree;

        /// <summary>
        /// Built in CreateAttributes; SolveInstance reads its groups and elements by position, so
        /// reordering entries here changes which control feeds which value.
        /// </summary>
        List<Builtin_UI_Group> UIContainer;

        /// <summary>
        /// Enum names in declaration order; SolveInstance casts the selected index straight back to
        /// FlyByOffsetDir, so list position must equal the enum's numeric value.
        /// </summary>
        private List<List<string>> a1_FirstDropdown = new List<List<string>>
        {
            System.Enum.GetValues(typeof(FlyByOffsetDir)).Cast<FlyByOffsetDir>().ToList().ConvertAll(d => d.ToString())
        };
        private List<List<string>> a2_SecondDropdown = new List<List<string>>
        {
            new List<string> { "Motion", "Negative Z", "X-Axis" }
        };
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.FlybyBranch;
            }
        }
        public override Guid ComponentGuid => new Guid("1819bca9-8613-4d55-9558-3fb43d18538a");
        /// <summary>
        /// Reads and decrypts the stored license, deserializes it from JSON and records its
        /// availability, which SolveInstance checks before doing any work.
        /// </summary>
        public FlybyBranch() : base("FlybyBranch", "Flyby", "Creates FlyBy motion based on planes", "SYRONIX 2nd", "Path Planning")
        {
            licInstance = new SYRONIXLicense();
            gh_rawLicense = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            licConverted = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(gh_rawLicense.Value);
            licInstance.licenseAvailability(licConverted);

            outTree = new GH_Structure<GH_Plane>();
        }
        public override void CreateAttributes()
        {
            // First group sets how far and which way the toolpath ends are pushed out and how many
            // frames each link gets; second group sets the blend continuity and the two bulge
            // factors.
            UIContainer = new List<Builtin_UI_Group>()
            {
                new Builtin_UI_Group
                ("Prepare Contact",
                    new List<UI_Element> {
                    new Builtin_Dropdown_UI(this, new List<string> {"Offset Start Direction"}, new List<int> {1}, a1_FirstDropdown),
                    new Builtin_Dropdown_UI(this, new List<string> {"Offset End Direction"}, new List<int> {1}, a1_FirstDropdown),
                    new Builtin_Slider_UI("Offset Start Distance",0,100,50,1),
                    new Builtin_Slider_UI("Offset End Distance",0,100,50,1),
                    new Builtin_Slider_UI("Blending Shape", 2, 50, 10.0, 0, false)
                    },
                    true),
                new Builtin_UI_Group("FlyBy Motion",
                    new List<UI_Element> {
                    new Builtin_Dropdown_UI(this, new List<string> {"Orientation Type"}, new List<int> {0}, a2_SecondDropdown),
                    new Builtin_Slider_UI("Start Part Portion", 0, 1, 1.0, 1, false),
                    new Builtin_Slider_UI("End Part Portion", 0, 1,1.0,1,false),
                    },
                    false),
            };

            m_attributes = new Builtin_UI_Attributes(this, UIContainer);
        }
        #region Input and output ports
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter(" Toolpath ", " TP ", "Toolpath planes that will be used to \ncreate moving contacts.\nList of list of point3D\r\n", GH_ParamAccess.tree);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPlaneParameter(" FlyBy Toolpath ", " FTP ", "Flyby toolpath", GH_ParamAccess.tree);
        }
        #endregion
        public override void ClearData()
        {
            base.ClearData();
            outTree.Clear();
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // An expired license stops the solve with an error, so no output is set and outTree
            // keeps its previous content.
            if (licInstance.licAvailability == SYRONIXLicense.LicenseAvailability.Expired)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Vendor – LICENSE IS EXPIRED.\nPlease contact sales@vendor.example to receive a new license.\nAlternatively, AIT Platform can be purchased on https://www.vendor.example/product/ait-platform/");
                return;
            }

            GH_Structure<GH_Plane> tpInput;

            if (!DA.GetDataTree(0, out tpInput)) { return; }

            var ui_lvl1_element1 = UIContainer[0].UIElements[0] as Builtin_Dropdown_UI;
            var ui_lvl1_element2 = UIContainer[0].UIElements[1] as Builtin_Dropdown_UI;
            var ui_lvl1_element3 = UIContainer[0].UIElements[2] as Builtin_Slider_UI;
            var ui_lvl1_element4 = UIContainer[0].UIElements[3] as Builtin_Slider_UI;
            var ui_lvl1_element5 = UIContainer[0].UIElements[4] as Builtin_Slider_UI;
            
            FlyByOffsetDir dd1 = (FlyByOffsetDir)ui_lvl1_element1.SelectionsID[0];
            FlyByOffsetDir dd2 = (FlyByOffsetDir)ui_lvl1_element2.SelectionsID[0];
            GH_Number offset1 = new GH_Number(ui_lvl1_element3.CurrentValue);
            GH_Number offset2 = new GH_Number(ui_lvl1_element4.CurrentValue);
            // The frame count is held at 2 or more because NormalizedFRange divides by count - 1.
            GH_Integer frameCount = new GH_Integer(Math.Max(2,(int)ui_lvl1_element5.CurrentValue));

            var ui_lvl2_element1 = UIContainer[1].UIElements[0] as Builtin_Dropdown_UI;
            var ui_lvl2_element2 = UIContainer[1].UIElements[1] as Builtin_Slider_UI;
            var ui_lvl2_element3 = UIContainer[1].UIElements[2] as Builtin_Slider_UI;
            // The selected dropdown index is later cast directly to BlendContinuity, so entry
            // order maps to that enum's values by number.
            GH_Integer ddType = new GH_Integer(ui_lvl2_element1.SelectionsID[0]);
            GH_Number length1 = new GH_Number(ui_lvl2_element2.CurrentValue);
            GH_Number length2 = new GH_Number(ui_lvl2_element3.CurrentValue);

            GH_Structure<GH_Plane> outputTree = new GH_Structure<GH_Plane>();
            GH_Structure<GH_Vector> forwardDirTree = new GH_Structure<GH_Vector>();

            for (int i = 0; i < tpInput.Paths.Count; i++)
            {
                GH_Plane fpl = new GH_Plane(tpInput.get_DataList(i)[0].Value);
                GH_Plane tpl = new GH_Plane(tpInput.get_DataList(i)[tpInput.get_DataList(i).Count - 1].Value);

                GH_Vector fOfftVec1;
                GH_Vector tOfftVec1;

                switch (dd1)
                {
                    case FlyByOffsetDir.Motion_Dir:
                        // For the start, Motion direction points from the second plane back to the
                        // first, which is against the direction of travel, and is unitized so the
                        // offset slider reads as a distance. A one-plane branch falls back to the
                        // plane's Z axis.
                        fOfftVec1 = new GH_Vector(tpInput.Branches[i].Count > 1 ? new Vector3d((fpl.Value.Origin - tpInput.get_DataList(i)[1].Value.Origin)) : fpl.Value.ZAxis);
                        Vector3d fromDir = fOfftVec1.Value;
                        fromDir.Unitize();
                        fOfftVec1.Value = fromDir;
                        break;
                    case FlyByOffsetDir.X_Axis:
                        fOfftVec1 = new GH_Vector(fpl.Value.XAxis);
                        break;
                    case FlyByOffsetDir.Y_Axis:
                        fOfftVec1 = new GH_Vector(fpl.Value.YAxis);
                        break;
                    case FlyByOffsetDir.Negative_X_Axis:
                        fOfftVec1 = new GH_Vector(-1 * fpl.Value.XAxis);
                        break;
                    case FlyByOffsetDir.Negative_Y_Axis:
                        fOfftVec1 = new GH_Vector(-1 * fpl.Value.YAxis);
                        break;
                    case FlyByOffsetDir.Negative_Z_Axis:
                        fOfftVec1 = new GH_Vector(-1 * fpl.Value.ZAxis);
                        break;
                    default:
                        fOfftVec1 = new GH_Vector(fpl.Value.ZAxis);
                        break;
                }
                switch (dd2)
                {
                    case FlyByOffsetDir.Motion_Dir:
                        // For the end, Motion direction runs from the second-to-last plane to the
                        // last one, continuing past the end of the path. The same one-plane
                        // fallback to Z applies.
                        tOfftVec1 = new GH_Vector(tpInput.Branches[i].Count > 1 ? new Vector3d((tpl.Value.Origin - tpInput.get_DataList(i)[tpInput.get_DataList(i).Count - 2].Value.Origin)) : tpl.Value.ZAxis);
                        Vector3d toDir = tOfftVec1.Value;
                        toDir.Unitize();
                        tOfftVec1.Value = toDir;
                        break;
                    case FlyByOffsetDir.X_Axis:
                        tOfftVec1 = new GH_Vector(tpl.Value.XAxis);
                        break;
                    case FlyByOffsetDir.Y_Axis:
                        tOfftVec1 = new GH_Vector(tpl.Value.YAxis);
                        break;
                    case FlyByOffsetDir.Negative_X_Axis:
                        tOfftVec1 = new GH_Vector(-1 * tpl.Value.XAxis);
                        break;
                    case FlyByOffsetDir.Negative_Y_Axis:
                        tOfftVec1 = new GH_Vector(-1 * tpl.Value.YAxis);
                        break;
                    case FlyByOffsetDir.Negative_Z_Axis:
                        tOfftVec1 = new GH_Vector(-1 * tpl.Value.ZAxis);
                        break;
                    default:
                        tOfftVec1 = new GH_Vector(tpl.Value.ZAxis);
                        break;
                }

                Plane fromPlane = fpl.Value;
                // The plane axes are unit vectors, so each offset moves the plane by exactly the
                // slider value, in the range 0 to 100.
                fromPlane.Translate(fOfftVec1.Value * offset1.Value);
                fpl.Value = fromPlane;
                Plane toPlane = tpl.Value;
                toPlane.Translate(tOfftVec1.Value * offset2.Value);
                tpl.Value = toPlane;

                // Branch 2i gets the start of toolpath i and branch 2i+2 gets its end, which the
                // next iteration joins with the next start. With three toolpaths, branches
                // {0},{2},{4},{6} hold [s0], [e0, s1], [e1, s2] and [e2].
                outputTree.Append(new GH_Plane(fpl), new GH_Path(2 * i));
                outputTree.Append(new GH_Plane(tpl), new GH_Path(2 * i + 2));
                // Direction vectors go into paths matching the planes, so forwardDirTree branch j
                // lines up index by index with outputTree branch j.
                forwardDirTree.Append(new GH_Vector(fOfftVec1), new GH_Path(2 * i));
                forwardDirTree.Append(new GH_Vector(tOfftVec1), new GH_Path(2 * i + 2));
            }

            for (int j = 0; j < outputTree.Branches.Count; j++)
            {
                // Only the interior branches with two planes become links. The first and last
                // branches hold one plane each and pass through unchanged.
                if (outputTree.get_DataList(j).Count == 2) //only handling those that doesn't have intermediate planes
                {
                    Plane startPl = outputTree.get_DataList(j)[0].Value;
                    Plane endPl = outputTree.get_DataList(j)[1].Value;
                    Vector3d forVec = forwardDirTree.get_DataList(j)[0].Value;
                    Vector3d forVec1 = forwardDirTree.get_DataList(j)[1].Value;

                    // crv1 ends at the start plane heading along forVec and crv2 starts at the end
                    // plane heading along -forVec1. The blend therefore leaves the previous
                    // toolpath along its offset direction and arrives at the next one moving
                    // opposite to that toolpath's offset.
                    var crv1 = new LineCurve(startPl.Origin - forVec, startPl.Origin);
                    var crv2 = new LineCurve(endPl.Origin, endPl.Origin - forVec1);
                    var delta = Curve.CreateBlendCurve(crv1, crv2, (BlendContinuity)ddType.Value, length1.Value, length2.Value);

                    List<GH_Plane> plnLst = new List<GH_Plane>();
                    // The first and last fractions, 0 and 1, are skipped because those planes
                    // already exist. For example, frameCount 10 gives 8 new planes, while
                    // frameCount 2 gives none.
                    var fRange = NormalizedFRange(frameCount.Value);
                    for (int i = 1; i < fRange.Length - 1; i++)
                    {
                        // The fraction is mapped linearly over the curve's parameter domain, not
                        // over its arc length, so point spacing follows the blend's
                        // parameterization.
                        Point3d p = delta.PointAt(delta.Domain.ParameterAt(fRange[i]));
                        var k = GetFlybyPlane_at_Parameter(startPl, endPl, fRange[i], p);
                        plnLst.Add(new GH_Plane(k));
                    }
                    // Inserting at index 1 places the new planes between the start and end planes,
                    // in order along the curve.
                    outputTree.get_DataList(j).InsertRange(1, plnLst);
                }
            }

            DA.SetDataTree(0, outputTree);
            outTree = outputTree;
        }
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (this.Hidden) { return; }
            if (Locked) { return; }
            // Nothing is drawn while the component is hidden or locked, or before a solve has
            // produced planes.
            if (outTree.DataCount == 0) { return; }
            SYRONIXCustomPreview.SetTargetPlanesPreview(this.outTree, args, 1.0, this.Attributes.Selected);
        }
        /// <summary>
        /// Returns count evenly spaced values from 0 to 1 inclusive, for example count 3 gives [0,
        /// 0.5, 1]. A count of 1 would divide by zero, which SolveInstance avoids by clamping the
        /// frame count.
        /// </summary>
        public double[] NormalizedFRange(int count)
        {
            double[] fr = new double[count];
            for (int i = 0; i < count; i++)
            {
                fr[i] = (double)i / (double)(count - 1);
            }
            return fr;
        }

        /// <summary>
        /// Re-expresses toPln relative to fromPln so that the start orientation becomes the
        /// identity quaternion (1,0,0,0). It then blends each quaternion component linearly by
        /// parameter, converts the result back to a plane, maps it back out of fromPln's frame and
        /// finally moves its origin onto the given curve point. Parameter 0 reproduces fromPln's
        /// orientation.
        /// </summary>
        public Plane GetFlybyPlane_at_Parameter(Plane fromPln, Plane toPln, double parameter, Point3d origin)
        {
            toPln.Transform(Transform.ChangeBasis(Plane.WorldXY, fromPln));
            Quaternion fromQ = new Quaternion(1, 0, 0, 0);
            Quaternion toQ = QuaternionABB(toPln);

            double tQa = fromQ.A + (toQ.A - fromQ.A) * parameter;
            double tQb = fromQ.B + (toQ.B - fromQ.B) * parameter;
            double tQc = fromQ.C + (toQ.C - fromQ.C) * parameter;
            double tQd = fromQ.D + (toQ.D - fromQ.D) * parameter;

            Quaternion fQ = new Quaternion(tQa, tQb, tQc, tQd);
            fQ.GetRotation(out Plane outPln);
            outPln.Transform(Transform.ChangeBasis(fromPln, Plane.WorldXY));
            outPln.Translate(new Vector3d(origin - outPln.Origin));
            return outPln;
        }
        /// <summary>
        /// Gets the rotation from world XY to the plane with Rhino's own quaternion routine, as an
        /// alternative to QuaternionABB.
        /// </summary>
        public Quaternion QuaternionRhino(Plane targetPlane)
        {
            Quaternion outData = Quaternion.Rotation(Plane.WorldXY, targetPlane);
            return outData;
        }
        /// <summary>
        /// Converts the plane's axes, read as the columns of a rotation matrix, into a quaternion.
        /// Each component's size comes from a diagonal combination under a square root, and the
        /// signs of the vector parts come from the off-diagonal differences. For world XY this
        /// gives sqrt(4)*0.5 = 1 and three zeros, so (1,0,0,0).
        /// </summary>
        public Quaternion QuaternionABB(Plane targetPL)
        {
            double[] qTemp = new double[4];

            // Math.Abs keeps rounding noise just below zero from producing NaN; the scalar part is
            // never negative.
            qTemp[0] = Math.Sqrt(Math.Abs(targetPL.XAxis.X + targetPL.YAxis.Y + targetPL.ZAxis.Z + 1)) * 0.5;
            qTemp[1] = Math.Sqrt(Math.Abs(targetPL.XAxis.X - targetPL.YAxis.Y - targetPL.ZAxis.Z + 1)) * 0.5;
            qTemp[2] = Math.Sqrt(Math.Abs(targetPL.YAxis.Y - targetPL.XAxis.X - targetPL.ZAxis.Z + 1)) * 0.5;
            qTemp[3] = Math.Sqrt(Math.Abs(targetPL.ZAxis.Z - targetPL.XAxis.X - targetPL.YAxis.Y + 1)) * 0.5;

            // Math.Sign returns 0 for a zero difference, so a component only flips sign when the
            // difference is strictly negative.
            if (Math.Sign(targetPL.YAxis.Z - targetPL.ZAxis.Y) < 0)
            {
                qTemp[1] = -1 * qTemp[1];
            }
            if (Math.Sign(targetPL.ZAxis.X - targetPL.XAxis.Z) < 0)
            {
                qTemp[2] = -1 * qTemp[2];
            }
            if (Math.Sign(targetPL.XAxis.Y - targetPL.YAxis.X) < 0)
            {
                qTemp[3] = -1 * qTemp[3];
            }

            Quaternion tempQ = new Quaternion(qTemp[0], qTemp[1], qTemp[2], qTemp[3]);

            return tempQ;
        }
    }
}
