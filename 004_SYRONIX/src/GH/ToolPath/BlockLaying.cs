/*
 * Defines a Grasshopper component that turns paired lists of from-target and to-target planes into
 * a tree of fly-by planes, one branch per move. The constructor loads and checks license data
 * once, and SolveInstance stops with an error if that check marked the license expired.
 * SolveInstance then walks the pairs in order and calls flybyplanes_from_fT_and_tT for each
 * from-to move and each to-next-from move. That method lifts and tilts the end planes and pushes
 * them out to a pivot radius around the world Z axis. It then builds a middle plane and has
 * averagePl fill the arc through the three pivots with planes whose orientation is stepped using
 * EulerAngles and EqualSegmentation.
 */
using SYRONIX.Utils;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.Json;

namespace SYRONIX.GH.ToolPath
{
    public class BlockLaying : GH_Component
    {
        /// <summary>
        /// License state read by SolveInstance; its licAvailability is set once, in the
        /// constructor.
        /// </summary>
        private SYRONIXLicense syronixLicense = new SYRONIXLicense();
        private GH_String syroNixLicPath;
        private SYRONIXLicenseData_Json licenseData_Json;
        public BlockLaying() : base("BlockLaying", "BlockLaying", "BlockLaying", "SYRONIX.Toolpath", "Construction Oriented Toolpath")
        {
            // Reads the license file from the SYRONIX license directory, decrypts it, and keeps
            // the resulting JSON text.
            syroNixLicPath = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            licenseData_Json = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(syroNixLicPath.Value);
            // Runs once per component instance, so a license that expires later is only noticed
            // when the component is created again.
            syronixLicense.licenseAvailability(licenseData_Json);
        }
        public override GH_Exposure Exposure => GH_Exposure.quinary;

        protected override System.Drawing.Bitmap Icon => SYRONIX.GH.Properties.Resources.BlockLaying1;

        /// <summary>
        /// Grasshopper uses this GUID to identify the component in saved files, so it must not
        /// change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("2bf19dc1-00ee-4daf-8f00-27a642c4cc7f");

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("fromTarget", "fromT", "From target", GH_ParamAccess.list);
            pManager.AddPlaneParameter("toTarget", "toT", "To target", GH_ParamAccess.list);
            pManager.AddNumberParameter("fT_liftValue", "fT_liftValue", "fT_liftValue", GH_ParamAccess.item, 500);
            pManager.AddNumberParameter("tT_liftValue", "tT_liftValue", "tT_liftValue", GH_ParamAccess.item, 100);
            // Tilt is given in degrees; flybyplanes_from_fT_and_tT converts it to radians.
            pManager.AddNumberParameter("tT_tiltValue", "tT_tiltValue", "tT_tiltValue", GH_ParamAccess.item, 5);
            pManager.AddNumberParameter("Radius_for_MoveC", "Radius_for_MoveC", "Radius_for_MoveC", GH_ParamAccess.item, 500);
            // Number of steps per half arc. With the default of 10, each move gets 2*10-3 = 17
            // interpolated planes.
            pManager.AddIntegerParameter("interMedianCount", "interMedianCount", "interMedianCount", GH_ParamAccess.item, 10);

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Holds one branch per path. Branch {0} is the start, odd branches are from-to moves,
            // and even branches above 0 are to-next-from moves or the final retract.
            pManager.AddPlaneParameter("Plane", "Plane", "Plane", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (syronixLicense.licAvailability == SYRONIXLicense.LicenseAvailability.Expired)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "License is expired. You have to buy one if you want to support our project.");
                return;
            }
            // World XY reference. Its Z axis is the pivot axis for the arc construction, and its
            // axes are the fixed axes for the Euler rotations.
            GH_Plane refPl = new GH_Plane(Plane.WorldXY);
            List<GH_Plane> fromT = new List<GH_Plane>(), toT = new List<GH_Plane>();
            // The NaN placeholders are overwritten by GetData. The inputs have defaults, so they
            // normally hold numbers.
            GH_Number fT_liftV = new GH_Number(Double.NaN), tT_liftV = new GH_Number(Double.NaN), tT_tiltV = new GH_Number(Double.NaN), rad = new GH_Number(Double.NaN);
            GH_Integer interMedianCount = new GH_Integer(10);

            if (!DA.GetDataList(0, fromT)) return;
            if (!DA.GetDataList(1, toT)) return;

            if (!DA.GetData(2, ref fT_liftV)) return;
            if (!DA.GetData(3, ref tT_liftV)) return;
            if (!DA.GetData(4, ref tT_tiltV)) return;//tilt value
            if (!DA.GetData(5, ref rad)) return;//rad
            if (!DA.GetData(6, ref interMedianCount)) return;

            GH_Structure<GH_Plane> flyPlanes = new GH_Structure<GH_Plane>();


            // toT must hold at least as many planes as fromT, because toT[i] is read for each i.
            // For example, 3 pairs fill paths {0} to {6}, and {6} is the final retract.
            for (int i = 0; i < fromT.Count; i++)
            {
                // Only the first move gets a start branch: a copy of fromT[0] lifted along its own
                // Z by fT_liftV, followed by fromT[0] itself.
                if (i == 0)
                {
                    GH_Plane initialHome = new GH_Plane(fromT[i]);
                    initialHome.Transform(Transform.Translation(initialHome.Value.ZAxis * fT_liftV.Value));
                    flyPlanes.Append(new GH_Plane(initialHome), new GH_Path(i));
                    flyPlanes.Append(new GH_Plane(fromT[i]), new GH_Path(i));
                }
                GH_Path path0 = new GH_Path(2 * i + 1);
                flybyplanes_from_fT_and_tT(fromT[i],toT[i], fT_liftV, tT_liftV,tT_tiltV, rad, refPl, interMedianCount, path0, ref flyPlanes, new GH_Boolean(false));

                // Connect toT plane to next fromT plane
                if (i < fromT.Count - 1)
                {
                    GH_Path path = new GH_Path(2 * i + 2);
                    // Lift values are swapped here, so the to-side plane (now the start) gets the
                    // relative tT lift plus the tilt, and the next from-plane gets the fT lift
                    // height.
                    flybyplanes_from_fT_and_tT(toT[i], fromT[i+1], tT_liftV, fT_liftV,tT_tiltV, rad, refPl, interMedianCount, path, ref flyPlanes, new GH_Boolean(true));
                }
                else
                {
                    GH_Path path = new GH_Path(2 * i + 2);
                    // A lifted copy of the last place plane serves as the final retract.
                    GH_Plane toTLift = new GH_Plane(toT[i]);
                    toTLift.Transform(Transform.Translation(toTLift.Value.ZAxis * tT_liftV.Value));
                    flyPlanes.Append(toTLift, path);
                }
            }

            

            // Branches are emitted in path order: start, then alternating transfer and return
            // moves, then the retract.
            DA.SetDataTree(0, flyPlanes);//flyPlanes
        }
        /// <summary>
        /// Fills one branch with the lifted start plane, its pivot plane, the arc planes, the end
        /// pivot plane, the lifted end plane and the target. When fromPl_toPl_shift is false, the
        /// start plane is brought to height fT_liftValue and the end plane is lifted and tilted.
        /// When it is true, these roles swap between the two planes.
        /// </summary>
        public void flybyplanes_from_fT_and_tT(GH_Plane fromTarget, GH_Plane toTarget, GH_Number fT_liftValue, GH_Number tT_liftValue,GH_Number tT_tiltValue, GH_Number Radius_for_MoveC, GH_Plane refpl, GH_Integer iN, GH_Path path, ref GH_Structure<GH_Plane> flybypls, GH_Boolean fromPl_toPl_shift)
        {
            // Calculate liftedPlanes for fromTarget and toTarget
            GH_Plane liftedPlane_fromT = new GH_Plane(fromTarget);
            GH_Plane liftedPlane_toT = new GH_Plane(toTarget);
            if (fromPl_toPl_shift.Value == true)
            {
                liftedPlane_fromT.Transform(Transform.Translation(liftedPlane_fromT.Value.ZAxis * fT_liftValue.Value));
                // Translates by (lift - current Z) along the plane's own Z. The origin only lands
                // at world height tT_liftValue when that Z axis points straight up.
                liftedPlane_toT.Transform(Transform.Translation(liftedPlane_toT.Value.ZAxis * (tT_liftValue.Value - liftedPlane_toT.Value.OriginZ)));
                // Tilts about the negated Y axis through the origin, by the tilt angle converted
                // from degrees.
                liftedPlane_fromT.Transform(Transform.Rotation(Rhino.RhinoMath.ToRadians(tT_tiltValue.Value), -1 * (liftedPlane_fromT.Value.YAxis), liftedPlane_fromT.Value.Origin));
            }
            else
            {
                liftedPlane_fromT.Transform(Transform.Translation(liftedPlane_fromT.Value.ZAxis * (fT_liftValue.Value - liftedPlane_fromT.Value.OriginZ)));
                liftedPlane_toT.Transform(Transform.Translation(liftedPlane_toT.Value.ZAxis * tT_liftValue.Value));
                liftedPlane_toT.Transform(Transform.Rotation(Rhino.RhinoMath.ToRadians(tT_tiltValue.Value), -1 * (liftedPlane_toT.Value.YAxis), liftedPlane_toT.Value.Origin));
            }


            //fromT로부터 거리 d떨어진 zAxis direction을 가진 평면을 만들어준다.(fromT지점으로 부터 멀어진 곳에 plane을 만들어준다..)
            Double d = Math.Sqrt(liftedPlane_fromT.Value.OriginX * liftedPlane_fromT.Value.OriginX + liftedPlane_fromT.Value.OriginY * liftedPlane_fromT.Value.OriginY);
            Vector3d vector_fromT = new Vector3d(liftedPlane_fromT.Value.OriginX, liftedPlane_fromT.Value.OriginY, 0);
            vector_fromT.Unitize();
            // Moves the origin radially in XY so its distance from the world Z axis becomes the
            // MoveC radius. Example: origin (600,800), d=1000, radius 500 gives a shift of -500
            // along (0.6,0.8), landing at (300,400).
            Point3d pt_toFlybyZ = liftedPlane_fromT.Value.Origin + vector_fromT * (Radius_for_MoveC.Value - d);
            GH_Plane zAx_plane = new GH_Plane(new Plane(pt_toFlybyZ, liftedPlane_fromT.Value.XAxis, liftedPlane_fromT.Value.YAxis));
            // Branch order so far is lifted start, then start pivot. The arc planes are later
            // inserted after these two entries.
            flybypls.Append(new GH_Plane(liftedPlane_fromT), path);
            flybypls.Append(new GH_Plane(zAx_plane), path);

            //toT로부터 거리 d떨어진 zAxis direction을 가진 평면을 만들어준다.(꼭 swing 하는데 중요한 과정이라기보다는, moveC문이 원활하게 실행되기 위한 피봇포인트를 만들어준다고 생각하면 된다)
            Double d_t = Math.Sqrt(liftedPlane_toT.Value.OriginX * liftedPlane_toT.Value.OriginX + liftedPlane_toT.Value.OriginY * liftedPlane_toT.Value.OriginY);
            Vector3d vector_toT = new Vector3d(liftedPlane_toT.Value.OriginX, liftedPlane_toT.Value.OriginY, 0);
            vector_toT.Unitize();
            Point3d pt_toFlybyZ_t = liftedPlane_toT.Value.Origin + vector_toT * (Radius_for_MoveC.Value - d_t);
            GH_Plane zAx_plane_t = new GH_Plane(new Plane(pt_toFlybyZ_t, liftedPlane_toT.Value.XAxis, liftedPlane_toT.Value.YAxis));
            flybypls.Append(zAx_plane_t, path);
            flybypls.Append(liftedPlane_toT, path);
            flybypls.Append(toTarget, path);

            // Half the height difference between the two pivots. Example: pivots at Z 500 and 100
            // give -200, which puts the middle plane at Z 300.
            GH_Number plane_ref_distance = new GH_Number((zAx_plane_t.Value.OriginZ - zAx_plane.Value.OriginZ) * 0.5);
            GH_Plane plane_ref = new GH_Plane(refpl);

            if (fromPl_toPl_shift.Value == true)
            {
                // Swapping X and Y flips the reference normal to -Z. This reverses the sense in
                // which VectorAngle measures and the bisector rotation turns, which picks the
                // other way round the Z axis.
                if (zAx_plane_t.Value.OriginY < 0)
                {
                    plane_ref.Value = new Plane(refpl.Value.Origin, refpl.Value.YAxis, refpl.Value.XAxis);
                }
            }
            else
            {
                if (zAx_plane.Value.OriginY > 0)
                {
                    plane_ref.Value = new Plane(refpl.Value.Origin, refpl.Value.YAxis, refpl.Value.XAxis);
                }
            }




            List<GH_Plane> plList = new List<GH_Plane>();
            GH_Number angle_bisector = new GH_Number(Vector3d.VectorAngle(vector_fromT, vector_toT, plane_ref.Value) * 0.5);//두 벡터 사이 각도의 절반만큼으로 회전(이등분하는 곳을 찾는다는 의미)
            GH_Plane plane_ref0 = new GH_Plane(zAx_plane);
            // Rotating about the reference Z axis through the world origin keeps the pivot's
            // radius. It swings the start pivot halfway toward the end pivot's direction.
            plane_ref0.Transform(Transform.Rotation(angle_bisector.Value, plane_ref.Value.ZAxis, plane_ref.Value.Origin));

            // Shifts along refpl's Z (always +Z) rather than plane_ref's, so the lift is the same
            // whether or not the reference was flipped.
            plane_ref0.Transform(Transform.Translation(plane_ref_distance.Value * refpl.Value.ZAxis));//ref_zAx_distance만큼 ref plane의 z축 direction으로 이동해준다.


            // temp is the end pivot's orientation turned back by the same half angle and placed at
            // the middle origin. The Euler difference to it gives the extra twist the middle plane
            // needs.
            Plane temp = new Plane(zAx_plane_t.Value);
            double angle = -1 * angle_bisector.Value;
            temp.Rotate(angle, plane_ref.Value.ZAxis, plane_ref.Value.Origin);
            temp.Origin = plane_ref0.Value.Origin;

            GH_Number[] refEuler = new GH_Number[3];
            EulerAngles(plane_ref0, new GH_Plane(temp), ref refEuler);
            // Applies half of each Z, Y and X angle about the fixed world axes in that order, so
            // the middle plane's orientation lies roughly between the two pivots.
            plane_ref0.Transform(Transform.Rotation(0.5 * refEuler[0].Value, refpl.Value.ZAxis, plane_ref0.Value.Origin));
            plane_ref0.Transform(Transform.Rotation(0.5 * refEuler[1].Value, refpl.Value.YAxis, plane_ref0.Value.Origin));
            plane_ref0.Transform(Transform.Rotation(0.5 * refEuler[2].Value, refpl.Value.XAxis, plane_ref0.Value.Origin));


            averagePl(zAx_plane, zAx_plane_t, plane_ref0, iN, ref plList);

            // Inserts at index 2 of this path's list, which places the arc planes between
            // zAx_plane and zAx_plane_t. With iN=10 a branch ends up with 22 planes.
            flybypls.get_DataList(path).InsertRange(2, plList);
        }
        // Calculate euler angle from two planes.
        public void EulerAngles(GH_Plane standardPl, GH_Plane targetPl, ref GH_Number[] angles)
        {
            // Builds the rotation that maps the standard frame onto the target frame and splits it
            // into Z-Y-X angles in radians. Results are written into angles as [Z, Y, X], so the
            // caller must supply an array of length three. The Y angle stays within ±π/2 because
            // its second atan2 argument is never negative.
            GH_Number DA_Z;
            GH_Number DA_Y;
            GH_Number DA_X;
            Transform rotation = Transform.Rotation(standardPl.Value.XAxis, standardPl.Value.YAxis, standardPl.Value.ZAxis, targetPl.Value.XAxis, targetPl.Value.YAxis, targetPl.Value.ZAxis);

            DA_X = new GH_Number(Math.Atan2(rotation.M21, rotation.M22));
            DA_Y = new GH_Number(Math.Atan2(-rotation.M20, Math.Sqrt(rotation.M21 * rotation.M21 + rotation.M22 * rotation.M22)));
            DA_Z = new GH_Number(Math.Atan2(rotation.M10, rotation.M00));

            angles[0] = DA_Z;
            angles[1] = DA_Y;
            angles[2] = DA_X;
        }
        public List<GH_Plane> averagePl(GH_Plane fromPl, GH_Plane toPl, GH_Plane midPl, GH_Integer iN, ref List<GH_Plane> midPls)
        {
            // Arc through the start pivot, middle and end pivot origins. Positions are sampled by
            // normalized length, so 0.5 is the arc's midpoint.
            Arc MyArc = new Arc(fromPl.Value.Origin, midPl.Value.Origin, toPl.Value.Origin);
            ArcCurve arcCurve = new ArcCurve(MyArc);

            GH_Number[] frettom = new GH_Number[3];
            EulerAngles(fromPl, midPl, ref frettom);
            // For N = iN-1, EqualSegmentation gives iN evenly spaced values. The loop skips the
            // first and last values, because those positions are fromPl and midPl themselves. This
            // leaves iN-2 planes per half, and iN=2 adds only midPl.
            var pointParams = EqualSegmentation(0, 0.5, iN.Value - 1);
            var angleParamsz = EqualSegmentation(0, frettom[0].Value, iN.Value - 1);
            var angleParamsy = EqualSegmentation(0, frettom[1].Value, iN.Value - 1);
            var angleParamsx = EqualSegmentation(0, frettom[2].Value, iN.Value - 1);

            for (int i = 1; i < pointParams.Length - 1; i++)
            {
                Point3d Pa = arcCurve.PointAtNormalizedLength(pointParams[i]);
                Plane newPlane = new Plane(fromPl.Value);
                newPlane.Origin = Pa;
                // Each plane starts from fromPl's orientation and is turned by the same fraction
                // of the Euler angles as its position along the half arc. The turns are about
                // world Z, then Y, then X.
                newPlane.Rotate(angleParamsz[i], Plane.WorldXY.ZAxis, newPlane.Origin);
                newPlane.Rotate(angleParamsy[i], Plane.WorldXY.YAxis, newPlane.Origin);
                newPlane.Rotate(angleParamsx[i], Plane.WorldXY.XAxis, newPlane.Origin);
                midPls.Add(new GH_Plane(newPlane));
            }
            midPls.Add(new GH_Plane(midPl));

            GH_Number[] toTfrom = new GH_Number[3];
            EulerAngles(midPl, toPl, ref toTfrom);
            // The second half repeats the stepping from midPl toward toPl over normalized lengths
            // 0.5 to 1.
            var pointParams1 = EqualSegmentation(0.5, 1, iN.Value - 1);
            var angleParamsz1 = EqualSegmentation(0, toTfrom[0].Value, iN.Value - 1);
            var angleParamsy1 = EqualSegmentation(0, toTfrom[1].Value, iN.Value - 1);
            var angleParamsx1 = EqualSegmentation(0, toTfrom[2].Value, iN.Value - 1);

            for (int i = 1; i < pointParams1.Length - 1; i++)
            {
                Point3d Pa = arcCurve.PointAtNormalizedLength(pointParams1[i]);
                Plane newPlane = new Plane(midPl.Value);
                newPlane.Origin = Pa;
                newPlane.Rotate(angleParamsz1[i], Plane.WorldXY.ZAxis, newPlane.Origin);
                newPlane.Rotate(angleParamsy1[i], Plane.WorldXY.YAxis, newPlane.Origin);
                newPlane.Rotate(angleParamsx1[i], Plane.WorldXY.XAxis, newPlane.Origin);
                midPls.Add(new GH_Plane(newPlane));
            }
            // Returns the same list it appended to, so callers can use either the return value or
            // the ref argument.
            return midPls;
        }
        private double[] EqualSegmentation(double a, double b, int N)
        {
            // Returns N+1 values from a to b inclusive. Example: a=0, b=0.5, N=9 gives 0, 0.0556,
            // … 0.5.
            double term = (b - a) / N;
            List<double> result = new List<double>();
            for (int i = 0; i < N + 1; i++)
            {
                double newa = a + term * i;
                result.Add(newa);
            }
            return result.ToArray();
        }
    }
}
