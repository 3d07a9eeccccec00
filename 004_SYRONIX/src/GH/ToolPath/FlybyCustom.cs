/*
 * Generates flyby toolpath frames in Grasshopper. Each input branch contributes its first and last
 * plane, each pushed along an offset vector. The end of one branch is joined to the start of the
 * next by a blend curve, which is sampled into interpolated planes. The constructor loads license
 * data that SolveInstance checks before any work. Settings come from slider and dropdown elements
 * built in CreateAttributes and read back by group and element index in SolveInstance, so their
 * order must stay in step. The result tree goes to the output and is cached in outputTP, which
 * DrawViewportWires draws and ClearData empties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Text.Json;

using SYRONIX.Enum;
using SYRONIX.Utils;
using SYRONIX.GH.ToolPathHelper;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;

using Grasshopper.Kernel.Data;

using Rhino.Collections;
using Rhino.Geometry;

using ABB.Robotics.Controllers;

using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;

namespace SYRONIX.GH.ToolPath
{
    public class FlybyCustom : GH_Component
    {
        private SYRONIXLicense licenseModule;
        private GH_String jsonstring;
        private SYRONIXLicenseData_Json GERTYmyLicense;
        /// <summary>
        /// Last solved frame tree, kept so the viewport preview can draw it between solves.
        /// </summary>
        GH_Structure<GH_Plane> outputTP;

        /// <summary>
        /// Built in CreateAttributes and read by fixed group and element positions in
        /// SolveInstance, so it stays null until the attributes are created.
        /// </summary>
        private List<Builtin_UI_Group> groups;

        /// <summary>
        /// A single option list holding the FlyByOffsetDir names in the enum's declaration order.
        /// </summary>
        private readonly List<List<string>> offsetDirList = new List<List<string>> { System.Enum.GetValues(typeof(FlyByOffsetDir)).Cast<FlyByOffsetDir>().ToList().ConvertAll(d => d.ToString()) };

        /// <summary>
        /// The dropdown's selected position is later cast straight to BlendContinuity, so the order
        /// of these entries decides which blend continuity is used.
        /// </summary>
        private readonly List<List<string>> minCurveType = new List<List<string>>
        {
                new List<string> {CurveType.G1, CurveType.G2, "G3-Curvature Only"}
        };

        public FlybyCustom()
          : base(
            "Flyby (Custom)",
            "Flyby (Custom)",
            "Generate Flyby Frames between selected targets.\r\nOffset values can be decided.",
            "SYRONIX", "ToolPath")
        {
            // The license text is read from the SYRONIX license directory, decrypted and parsed as
            // JSON, and licenseAvailability then sets licAvailability, which SolveInstance checks
            // on every solve; malformed JSON makes Deserialize throw here in the constructor.
            licenseModule = new SYRONIXLicense();
            jsonstring = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            GERTYmyLicense = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(jsonstring.Value);
            licenseModule.licenseAvailability(GERTYmyLicense);

            outputTP = new GH_Structure<GH_Plane>();
        }

        /// <summary>
        /// Gets the exposure level/visibility (where this component will appear on the toolbar).
        /// In this case, secondary toolbar section.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.FyB;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{366a0eb2-90ae-4855-ab21-d0c596e150aa}"); }
        }
        public override void CreateAttributes()
        {
            // SolveInstance reads these as groups[0] elements 0–2 (start offset, end offset,
            // resolution) and groups[1] elements 0–2 (continuity, start bulge, end bulge), so
            // reordering or inserting elements changes which value feeds which step.
            groups = new List<Builtin_UI_Group>
            {
               new Builtin_UI_Group
               ("Coord/Quaternion Value Control",
                new List<UI_Element>
                {
                    new Builtin_Slider_UI("Start Offset Distance", 0d, 100d, 50d, 1, true),
                    new Builtin_Slider_UI("End Offset Distance", 0d, 100d, 50d, 1, true),
                    new Builtin_Slider_UI("Rendering Resolution", 2, 50, 10, 0, false)
                },
                true),
               new Builtin_UI_Group
               ("Motion Control",
                new List<UI_Element>
                {
                    new Builtin_Dropdown_UI(this, new List<string> { CurveType.G2 },  new List<int>{0},minCurveType, "Path Continuity (Internal Curve)",true),
                    new Builtin_Slider_UI("Start Continuity(If Path Continuity not G1)", 0, 1, 1, 1, false),
                    new Builtin_Slider_UI("End Continuity(If Path Continuity not G1)", 0, 1, 1, 1, false)
                },
                false
               ),  
            };


            m_attributes = new Builtin_UI_Attributes(this, groups);
        }

        //Inputs method of component. Add inputs of this component here.
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // All inputs use tree access, and both vector inputs default to world Z when nothing
            // is connected.
            pManager.AddPlaneParameter("Plane", "·", "The original targets which flyby frames are targeted.", GH_ParamAccess.tree);
            pManager.AddVectorParameter("Start Offset Direction","·","Offset Direction for Start of flyby frame.",GH_ParamAccess.tree,Vector3d.ZAxis);
            // Read at index 2 as the offset direction for the last plane of each branch.
            pManager.AddVectorParameter("Start Offset Direction", "Start Offset Direction", "Offset Direction for Start of flyby frame.", GH_ParamAccess.tree, Vector3d.ZAxis);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPlaneParameter("Octant", "·","", GH_ParamAccess.tree);
        }

        public override void ClearData()
        {
            base.ClearData();
            outputTP.Clear();
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (licenseModule.licAvailability == SYRONIXLicense.LicenseAvailability.Expired)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "License key is not detected. Ignoring below inputs will make invalid results. Please insert your license key.");
                return;
            }


            GH_Structure<GH_Plane> targetPlanes_source;
            GH_Structure<GH_Vector> offsetDir_source;
            GH_Structure<GH_Vector> offsetDir_target;

            
            if (!DA.GetDataTree(0, out targetPlanes_source)) return;
            if (!DA.GetDataTree(1, out offsetDir_source)) return;
            if (!DA.GetDataTree(2, out offsetDir_target)) return;


            //Inputs
            Builtin_Slider_UI start_flyBy_offset_slider = groups[0].UIElements[0] as Builtin_Slider_UI;
            Builtin_Slider_UI end_flyBy_offset_slider = groups[0].UIElements[1] as Builtin_Slider_UI;
            Builtin_Slider_UI rendering_slider = groups[0].UIElements[2] as Builtin_Slider_UI;

            GH_Number start_amp = new GH_Number(start_flyBy_offset_slider.CurrentValue);
            GH_Number end_amp = new GH_Number(end_flyBy_offset_slider.CurrentValue);
            // Clamped to at least 2 so NormalizedFRange never divides by zero (count − 1 = 0) and
            // still yields both endpoints.
            GH_Integer rendering_count = new GH_Integer(Math.Max(2, (int)rendering_slider.CurrentValue));

            Builtin_Dropdown_UI minCurvatureContinuety = groups[1].UIElements[0] as Builtin_Dropdown_UI;
            Builtin_Slider_UI startContrast = groups[1].UIElements[1] as Builtin_Slider_UI;
            Builtin_Slider_UI endContrast = groups[1].UIElements[2] as Builtin_Slider_UI;

            // Only the first selection is used, and its position is cast directly to
            // BlendContinuity when the blend curve is built.
            GH_Integer minCurvatureContinuetyIndex = new GH_Integer(minCurvatureContinuety.SelectionsID[0]);
            GH_Number startContrast_value = new GH_Number(startContrast.CurrentValue);
            GH_Number endContrast_value = new GH_Number(endContrast.CurrentValue);

            //Validated Sources
            GH_Structure<GH_Plane> FlyBy_frames =  new GH_Structure<GH_Plane>();
            GH_Structure<GH_Vector> FlybyOri_frames = new GH_Structure<GH_Vector>();

            // Each plane branch yields a start and an end frame, and these are placed so that the
            // end of branch i and the start of branch i+1 share one output path.
            for (int i=0; i<targetPlanes_source.Paths.Count; i++)
            {
                // The first and last planes of the branch are taken, so a branch holding a single
                // plane uses it for both, and an empty branch makes the [0] index throw.
                var source = new GH_Plane(targetPlanes_source.get_DataList(i)[0].Value);
                var target = new GH_Plane(targetPlanes_source.get_DataList(i)[(targetPlanes_source.get_DataList(i).Count - 1)].Value);

                // Direction branches are reused cyclically: with one direction branch every plane
                // branch uses it, and with two, plane branch 3 uses direction branch 1; only the
                // first vector of that branch is used.
                var source_offset = new GH_Vector(offsetDir_source.get_DataList(i % offsetDir_source.PathCount)[0].Value);
                var target_offset = new GH_Vector(offsetDir_target.get_DataList(i % offsetDir_target.PathCount)[0].Value);

                var sourcePlane = source.Value;
                // The offset vector is not normalised, so the move is the amplitude times the
                // vector length; the default world Z with amplitude 50 lifts the plane 50 units.
                sourcePlane.Translate(source_offset.Value * start_amp.Value);
                source.Value = sourcePlane;
                var targetPlane = target.Value;
                targetPlane.Translate(target_offset.Value * end_amp.Value);
                target.Value = targetPlane;

                // Example with two branches: i=0 writes its start to {0} and its end to {2}, then
                // i=1 writes its start to {2} and its end to {4}, so {2} holds [end0, start1] in
                // that order.
                FlyBy_frames.Append(new GH_Plane(source), new GH_Path(2 * i));
                FlyBy_frames.Append(new GH_Plane(target), new GH_Path(2 * i + 2));

                FlybyOri_frames.Append(new GH_Vector(source_offset), new GH_Path(2 * i));
                FlybyOri_frames.Append(new GH_Vector(target_offset), new GH_Path(2 * i + 2));

            }

            // Only paths holding exactly two frames get a flyby; the first path and the last path
            // each hold a single frame and pass through unchanged.
            for (int i =0;i<FlyBy_frames.Branches.Count; i++)
            {
                if (FlyBy_frames.get_DataList(i).Count == 2)
                {
                    var fromPlane = new GH_Plane(FlyBy_frames.get_DataList(i)[0].Value);
                    var toPlane = new GH_Plane(FlyBy_frames.get_DataList(i)[1].Value);

                    var fromVec = new GH_Vector(FlybyOri_frames.get_DataList(i)[0].Value);
                    var toVec = new GH_Vector(FlybyOri_frames.get_DataList(i)[1].Value);

                    // The first line ends at the departing frame and runs along its offset vector.
                    // The second starts at the arriving frame and runs against its vector. The
                    // blend between the end of the first and the start of the second therefore
                    // leaves along fromVec and arrives travelling along −toVec.
                    var fromLnCrv = new LineCurve(fromPlane.Value.Origin - fromVec.Value, fromPlane.Value.Origin);
                    var toLnCrv = new LineCurve(toPlane.Value.Origin, toPlane.Value.Origin - toVec.Value);

                    // 1. BlendCrv
                    var blendcrv = new GH_Curve(Curve.CreateBlendCurve(fromLnCrv, toLnCrv, ((BlendContinuity)minCurvatureContinuetyIndex.Value), startContrast_value.Value, endContrast_value.Value));


                    // 2. Find Params for curve
                    var parameterList = new List<GH_Plane>();

                    // With a resolution of 5 this gives 0, 0.25, 0.5, 0.75, 1. Each value is
                    // mapped onto the curve's own parameter domain, not its arc length.
                    double[] parameters_list = NormalizedFRange(rendering_count.Value);


                    // Endpoints are skipped because the two end frames already sit in the branch,
                    // so resolution 2 adds nothing and resolution 10 adds eight planes.
                    for (int k = 1; k < parameters_list.Length - 1; k++)
                    {
                        //get_Point
                        var pt = new GH_Point(blendcrv.Value.PointAt(blendcrv.Value.Domain.ParameterAt(parameters_list[k])));

                        //optPlane
                        var optPlane = new GH_Plane(GetFlybyPlane_at_Parameter(fromPlane.Value, toPlane.Value, parameters_list[k], pt.Value));
                        // Collected in parameter order and then inserted at index 1 of the branch,
                        // giving [from, interior planes…, to] in place inside FlyBy_frames.
                        parameterList.Add(optPlane);
                    }

                    
                    // 3. Append inside tp.
                    FlyBy_frames.get_DataList(i).InsertRange(1, parameterList);
                }

               
            }

            

            DA.SetDataTree(0, FlyBy_frames);
            // Cached for DrawViewportWires; ClearData empties it before the next solve.
            this.outputTP = FlyBy_frames;

        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if(Hidden) return;
            if(Locked) return;
            // Nothing is drawn while the component is hidden, locked or has no frames yet.
            if (outputTP.DataCount == 0) return;
            
            SYRONIXCustomPreview.SetTargetPlanesPreview(outputTP, args, 1, Attributes.Selected);
        }

        /// <summary>
        /// Returns count evenly spaced values from 0 to 1 inclusive; count must be at least 2,
        /// because count 1 gives 0/0.
        /// </summary>
        public double[] NormalizedFRange(int count)
        {
            double[] result = new double[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = i / (count - 1.0);
            }

            return result;
        }

        /// <summary>
        /// Orientation is blended in fromPln's local frame, where fromPln is the identity. The
        /// result is taken back to world coordinates and moved onto the curve point, so parameter 0
        /// reproduces fromPln's axes and parameter 1 reproduces toPln's axes.
        /// </summary>
        public Plane GetFlybyPlane_at_Parameter(Plane fromPln, Plane toPln, double parameter, Point3d origin)
        {
            // Re-expresses toPln relative to fromPln; the swapped ChangeBasis further down
            // reverses this mapping.
            toPln.Transform(Transform.ChangeBasis(Plane.WorldXY, fromPln));

            // Identity quaternion, matching fromPln once it is the local reference frame.
            var fromQuat = new Quaternion(1, 0, 0, 0);
            var toQuat = QuaternionABB(toPln);

            // A straight component-wise blend. For a 90° turn about Z, toQuat ≈ (0.707, 0, 0,
            // 0.707), and parameter 0.5 gives (0.854, 0, 0, 0.354), whose direction is a 45° turn
            // about Z.
            double nA = fromQuat.A + (toQuat.A - fromQuat.A) * parameter;
            double nB = fromQuat.B + (toQuat.B - fromQuat.B) * parameter;
            double nC = fromQuat.C + (toQuat.C - fromQuat.C) * parameter;
            double nD = fromQuat.D + (toQuat.D - fromQuat.D) * parameter;
            var nQ = new Quaternion(nA, nB, nC, nD);

            Plane pln;
            nQ.GetRotation(out pln);

            pln.Transform(Transform.ChangeBasis(fromPln, Plane.WorldXY));
            // Only the origin is replaced: the rotation-derived axes are kept, and the plane is
            // moved so its origin lands on the sampled curve point.
            pln.Translate(new Vector3d(origin - pln.Origin));

            return pln;
        }

        public Quaternion QuaternionRhino(Plane targetPlane)
        {
            //relative transform from XY Plane to Target Plane Relations
            Quaternion rotation = Quaternion.Rotation(Plane.WorldXY, targetPlane);
            return rotation;
        }

        /// <summary>
        /// Builds a quaternion from the plane's axes treated as rotation-matrix columns. Magnitudes
        /// come from the diagonal terms and signs from the off-diagonal differences. The scalar
        /// part is never negative.
        /// </summary>
        public Quaternion QuaternionABB(Plane targetPL)
        {
            double[] q = new double[4];
            // Abs keeps rounding noise from producing a negative square-root argument. World XY
            // gives (1, 0, 0, 0), and a 90° turn about Z, with X=(0,1,0) and Y=(−1,0,0), gives
            // (0.707, 0, 0, 0.707).
            q[0] = System.Math.Sqrt(System.Math.Abs(targetPL.XAxis.X + targetPL.YAxis.Y + targetPL.ZAxis.Z + 1d)) * 0.5d;
            q[1] = System.Math.Sqrt(System.Math.Abs(targetPL.XAxis.X - targetPL.YAxis.Y - targetPL.ZAxis.Z + 1d)) * 0.5d;
            q[2] = System.Math.Sqrt(System.Math.Abs(targetPL.YAxis.Y - targetPL.XAxis.X - targetPL.ZAxis.Z + 1d)) * 0.5d;
            q[3] = System.Math.Sqrt(System.Math.Abs(targetPL.ZAxis.Z - targetPL.XAxis.X - targetPL.YAxis.Y + 1d)) * 0.5d;

            // Each vector component takes the sign of its matching axis difference. A zero
            // difference gives Sign 0, so that component stays positive.
            if (System.Math.Sign(targetPL.YAxis.Z - targetPL.ZAxis.Y) < 0)
            {
                q[1] = -1d * q[1];
            }
            if (System.Math.Sign(targetPL.ZAxis.X - targetPL.XAxis.Z) < 0)
            {
                q[2] = -1d * q[2];
            }
            if (System.Math.Sign(targetPL.XAxis.Y - targetPL.YAxis.X) < 0)
            {
                q[3] = -1d * q[3];
            }

            Quaternion rotation = new Quaternion(q[0], q[1], q[2], q[3]);
            return rotation;
        }
    }




}
