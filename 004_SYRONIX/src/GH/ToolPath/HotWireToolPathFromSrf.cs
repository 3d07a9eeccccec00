/*
 * Builds hot-wire toolpath planes from one surface as a Grasshopper component. SolveInstance reads
 * the inputs and the built-in switches and sliders, then CreateHotwireToolpaths_from_Surf uses
 * GetUVDirForCutting to pick which isocurve direction the wire follows. It then calls one of three
 * Get_HotwireTargetPls_from_Surf overloads, chosen by the wrist target (none, point or curve), and
 * optionally adds extension planes at both ends. Planes, isocurves and cut-direction edges build
 * up in fields over a whole solution for the viewport preview, and ClearData empties them.
 * GetUVDirForCutting must run before the overloads, which read the two edge curves it appends
 * last.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using System.Drawing;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.ToolPathHelper;
using SYRONIX.Utils;
using System.Linq;
using Grasshopper;
using System.Text.Json;

namespace SYRONIX.GH.ToolPath
{
    public class HotWireToolPathFromSrf : GH_Component
    {

        /// <summary>
        /// License state, loaded once in the constructor; SolveInstance stops with an error when it
        /// reports an expired license.
        /// </summary>
        SYRONIXLicense licenseCheck;
        GH_String myLicense;
        SYRONIXLicenseData_Json myLdata;

        /// <summary>
        /// Planes from every item solved since the last ClearData, drawn by DrawViewportWires.
        /// </summary>
        private List<GH_Plane> ghComWrTargetPls;
        /// <summary>
        /// One isocurve per sample, kept for every item; the output for an item is only the slice
        /// it appended.
        /// </summary>
        private List<GH_Curve> ghToolpathCrvs;
        /// <summary>
        /// Edge pairs appended by GetUVDirForCutting; they are drawn, and the plane overloads test
        /// them for closedness.
        /// </summary>
        private List<GH_Curve> ghCutDirPreviewCrvs;
        /// <summary>
        /// Set when a wrist target is connected; it makes DrawViewportWires draw a text label.
        /// </summary>
        private bool hasClippedToSurfaceInput;
        /// <summary>
        /// Value of the "Extension Delimiter Index" slider, passed on to SetTargetPlanesPreview.
        /// </summary>
        private double myWRHD;
        /// <summary>
        /// Anchor for the preview label, set by the point and curve overloads.
        /// </summary>
        private Point3d myWristPt;
        /// <summary>
        /// Built in CreateAttributes; SolveInstance reads elements by group and element index, so
        /// the order of groups and elements there must stay in step with those indices.
        /// </summary>
        private List<Builtin_UI_Group> builtin_UI_Container;
        public HotWireToolPathFromSrf() : base("TrueHotwireToolPathFromSrf", "TrueHWPath", "This component can be used to calculate toolpath planes given a Surface (analytical or non-analytical)", "SYRONIX", "ToolPath")
        {
            licenseCheck = new SYRONIXLicense();
            myLicense = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            myLdata = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(myLicense.Value);
            licenseCheck.licenseAvailability(myLdata);
            ghComWrTargetPls = new List<GH_Plane>();
            ghToolpathCrvs = new List<GH_Curve>();
            ghCutDirPreviewCrvs = new List<GH_Curve>();
            hasClippedToSurfaceInput = false;
            myWristPt = new Point3d();
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override Bitmap Icon => Properties.Resources.HotWireToolPathFromSrf;

        /// <summary>
        /// Grasshopper identifies saved instances of the component by this GUID, so changing it
        /// breaks existing definitions.
        /// </summary>
        public override Guid ComponentGuid => new Guid("1d67eb9d-e365-4b38-8243-9f8fe4baf181"); //hotWireToolPathFromSrf

        public override void CreateAttributes()
        {
            // Options group: switches at indices 0 to 2, then "Tolerance" at 3 and "Cutting Shift"
            // at 4. The Extension group holds its single slider at index 0.
            builtin_UI_Container = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group("Options", new List<UI_Element>()
                {
                    { new Builtin_Switch_UI(new List<string>{ "Use UV Travel Case for Planar Surfaces" },new List<bool>{ false })},
                    { new Builtin_Switch_UI(new List<string>{ "Reverse Cutting Direction" } , new List<bool>{ false })},
                    { new Builtin_Switch_UI(new List<string>{ "Rotate Tool by 180" }    , new List<bool>{ false })},
                    { new Builtin_Slider_UI("Tolerance"       , 0   , 100 , 0   , 1)},
                    { new Builtin_Slider_UI("Cutting Shift"   , 0   , 1   , 0   , 3)}
                }, true),
                new Builtin_UI_Group("Extension", new List<UI_Element>()
                {
                    { new Builtin_Slider_UI("Extension Delimiter Index" , 2 , 10 , 2 , 1) }
                }, true)
            };

            m_attributes = new Builtin_UI_Attributes(this, builtin_UI_Container);
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddSurfaceParameter("Surface", "Surface", "Surface. Can be positioned directly onto the Workpiece Datum plane;", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Division Value", "ees", "Division value for how many Toolpath Planes is needed, can be used to solve resolution problems", GH_ParamAccess.item, 10);
            // Each value is a normalized parameter (0 to 1) on an isocurve, where that sample's
            // perpendicular frame is taken.
            pManager.AddNumberParameter("Toolpath Orientation Target", "itn", "The surface normal evaluated at the U Domain of a poly-curve is used to orient the Toolpath planes. alternatively if passing a surface through sfc1 input then the target value specified will be ignored.", GH_ParamAccess.list, 0.5);
            pManager.AddGeometryParameter("Wrist Target Point", "wp", "Wrist Datum Plane target. Can be driven parametrically by a wrist/toolpoint or a surface. Alternatively, manually orient the wrist value in the viewport and drive a length parameter as Wrist Target", GH_ParamAccess.item);
            // Wrist target is optional; when absent, GetData leaves the goo null and planes are
            // oriented against world Z.
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPlaneParameter("Toolpath Planes", "toolplns", "Toolpath Planes", GH_ParamAccess.list);
            pManager.AddCurveParameter("Target Curves", "tgCrvs", "Target Curves", GH_ParamAccess.list);
        }

        public override void ClearData()
        {
            // Resets the accumulated preview state for a new solution; without it the lists would
            // keep growing across recomputes.
            base.ClearData();
            ghComWrTargetPls.Clear();
            ghToolpathCrvs.Clear();
            ghCutDirPreviewCrvs.Clear();
            hasClippedToSurfaceInput = false;
            myWristPt = new Point3d();
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

            if (licenseCheck.licAvailability == SYRONIXLicense.LicenseAvailability.Expired)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, GERTYLICENSE_STRING.licExpErrMsg);
                return;
            }

            // declare input var
            Surface inputSrf = null;
            List<double> inputTInputList = new List<double>();
            IGH_Goo wrist_PlGeo = null;
            int iDivVal = 10;

            // recieve input
            if (!DA.GetData(0, ref inputSrf)) return;
            // A missing surface, division value or parameter list ends the item with no output.
            if (!DA.GetData(1, ref iDivVal)) return;
            if (!DA.GetDataList(2, inputTInputList)) return;

            // obtain UI setting
            Builtin_Switch_UI uvSelSwitch_UI = builtin_UI_Container[0].UIElements[0] as Builtin_Switch_UI;
            bool uvSelFlag = uvSelSwitch_UI.Values[0];
            Builtin_Switch_UI cutDir = builtin_UI_Container[0].UIElements[1] as Builtin_Switch_UI;
            bool cutDirFlip = cutDir.Values[0];
            Builtin_Switch_UI toolDir = builtin_UI_Container[0].UIElements[2] as Builtin_Switch_UI;
            bool toolDirFlip = toolDir.Values[0];
            Builtin_Slider_UI RngVal_UI = builtin_UI_Container[0].UIElements[3] as Builtin_Slider_UI;
            Builtin_Slider_UI STLScale_UI = builtin_UI_Container[0].UIElements[4] as Builtin_Slider_UI;
            Builtin_Slider_UI toolpathExtLen_UI = builtin_UI_Container[1].UIElements[0] as Builtin_Slider_UI;


            // Takes the shift from the "Cutting Shift" slider and keeps only its fractional part.
            // For example, 0.375 gives a shift of 0.375, while 1 gives 0, so no shift is applied.
            double RngVal = Math.Abs(STLScale_UI.CurrentValue);
            double shiftVal = RngVal - (int)RngVal;

            // declaire local variable
            List<Plane> plns = new List<Plane>();

            if (DA.GetData(3, ref wrist_PlGeo))
            {
                // Only points, curves and lines are accepted; any other goo warns and leaves this
                // item without outputs.
                if (!(wrist_PlGeo is GH_Point || wrist_PlGeo is GH_Curve || wrist_PlGeo is GH_Line))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Provided Wrist Target is not a supported input object. Supported ones are 'Point, Curve and Line'.");
                    return;
                }

                hasClippedToSurfaceInput = true;
            }
            else hasClippedToSurfaceInput = false;


            // The curve lists keep every item of this solution for the preview; this item's curves
            // start at firstCrv.
            int firstCrv = ghToolpathCrvs.Count;
            // The "Tolerance" slider value goes in as the extension length; plns stays empty if no
            // cutting direction could be found.
            CreateHotwireToolpaths_from_Surf(inputSrf, wrist_PlGeo, uvSelFlag, cutDirFlip, toolDirFlip, iDivVal,
                                    inputTInputList, shiftVal, RngVal_UI.CurrentValue, ref plns);

            DA.SetDataList(0, plns);
            DA.SetDataList(1, ghToolpathCrvs.Skip(firstCrv));

            // Planes accumulate with those of earlier items so the preview shows the whole
            // solution.
            ghComWrTargetPls.AddRange(plns.ConvertAll(i => new GH_Plane(i)));
            myWRHD = toolpathExtLen_UI.CurrentValue;
        }



        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            // Draws only while the component is visible, unlocked and has planes from this
            // solution.
            if (Hidden) return;
            if (Locked) return;
            if (ghComWrTargetPls.Count == 0) return;

            SYRONIXCustomPreview.SetTargetPlanesPreview(ghComWrTargetPls, args, myWRHD, Attributes.Selected);
            SYRONIXCustomPreview.SetToolPathPolylinePreview(ghToolpathCrvs, args);
            SYRONIXCustomPreview.SetToolPathPolylinePreview(ghCutDirPreviewCrvs, args, Color.FromArgb(200, Color.DarkCyan), 2);
            if (hasClippedToSurfaceInput) args.Display.Draw2dText("Additional Point Output are extracted from wrist target", Color.FromArgb(128, Color.IndianRed), myWristPt, false, 15);
        }


        /// <summary>
        /// Samples three isocurves per direction, at the start, middle and end of the other
        /// direction's domain. It appends one flag per direction to UVIsLinear, U first then V,
        /// that is true only when all three are straight. It returns the start and end isocurves, U
        /// pair first.
        /// </summary>
        public List<GH_Curve[]> GetEdgesOfUntrimmedSrf(Surface surf, ref List<bool> UVIsLinear)
        {
            int retU = 0;
            int retV = 1;

            Curve u_Low = surf.IsoCurve(retU, surf.Domain(retV).ParameterAt(0));
            Curve u_Mid = surf.IsoCurve(retU, surf.Domain(retV).ParameterAt(0.5));
            Curve u_Height = surf.IsoCurve(retU, surf.Domain(retV).ParameterAt(1));

            UVIsLinear.Add(u_Low.IsLinear() && u_Mid.IsLinear() && u_Height.IsLinear());

            GH_Curve[] groupedUCrvs = { new GH_Curve(u_Low), new GH_Curve(u_Height) };

            Curve v_Low = surf.IsoCurve(retV, surf.Domain(retU).ParameterAt(0));
            Curve v_Mid = surf.IsoCurve(retV, surf.Domain(retU).ParameterAt(0.5));
            Curve v_Height = surf.IsoCurve(retV, surf.Domain(retU).ParameterAt(1));

            UVIsLinear.Add(v_Low.IsLinear() && v_Mid.IsLinear() && v_Height.IsLinear());

            GH_Curve[] groupedVCrvs = { new GH_Curve(v_Low), new GH_Curve(v_Height) };

            return new List<GH_Curve[]>() { groupedUCrvs, groupedVCrvs };
        }

        /// <summary>
        /// Chooses the wire direction from straightness. With only one straight direction, the wire
        /// follows that one: uvFlag false means wires run along U and step across V; true means
        /// wires run along V and step across U. With both straight, the switch decides. The edge
        /// pair added to the preview runs along the stepping direction. With neither direction
        /// straight, it throws.
        /// </summary>
        public void GetUVDirForCutting(Surface surf, bool uvselection_for_planarsrf, ref bool uvFlag)
        {

            List<bool> bool_is_linear = new List<bool>();

            List<GH_Curve[]> untrimmedSrf = GetEdgesOfUntrimmedSrf(surf, ref bool_is_linear);

            if (bool_is_linear[0] && bool_is_linear[1])
            {
                if (uvselection_for_planarsrf)
                {
                    uvFlag = true;
                    ghCutDirPreviewCrvs.AddRange(untrimmedSrf[0]);
                }
                else
                {
                    uvFlag = false;
                    ghCutDirPreviewCrvs.AddRange(untrimmedSrf[1]);
                }
            }
            else if(bool_is_linear[0] && !bool_is_linear[1])
            {
                uvFlag = false;
                ghCutDirPreviewCrvs.AddRange(untrimmedSrf[1]);
            }
            else if (!bool_is_linear[0] && bool_is_linear[1])
            {
                uvFlag = true;
                ghCutDirPreviewCrvs.AddRange(untrimmedSrf[0]);
            }
            else
            {
                throw (new Exception("something unforseenable is going on! the Surface is probably an absulute trash! Send it to junktard City, Nigeria (JCN).now!"));
            }
        }
        /// <summary>
        /// Runs direction choice, plane generation and optional extension in that order, appending
        /// into targetPls.
        /// </summary>
        public void CreateHotwireToolpaths_from_Surf(Surface surf, IGH_Goo iWristGeo, bool uvFlip, bool iCutDirFlip, bool toolFlip, int iDivVal,
          List<double> it, double shiftVal, double iExtensionLen, ref List<Plane> targetPls)
        {
            #region subroutine call

            bool uvFlag = false;

            try
            {
                GetUVDirForCutting(surf, uvFlip, ref uvFlag);
            }
            catch (Exception ex)
            {
                // A surface with no straight direction becomes a warning, and targetPls is left
                // without new planes.
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, ex.Message);
                return;
            }

            #endregion

            switch (iWristGeo)
            {
                // No wrist target connected.
                case null:
                    Get_HotwireTargetPls_from_Surf(surf, uvFlag, iCutDirFlip, toolFlip, shiftVal, iDivVal, it, ref targetPls);

                    break;
                case GH_Point ptP:
                    Get_HotwireTargetPls_from_Surf(surf, ptP.Value, uvFlag, iCutDirFlip, toolFlip, shiftVal, iDivVal, it,
                        ref targetPls);

                    break;
                // GH_Curve and GH_Line both reach here and are converted to a Curve.
                default:
                    Curve crvLine = null;
                    GH_Convert.ToCurve(iWristGeo, ref crvLine, GH_Conversion.Both);

                    Get_HotwireTargetPls_from_Surf(surf, crvLine, uvFlag, iCutDirFlip, toolFlip, shiftVal, iDivVal, it, ref targetPls);

                    break;
            }

            // ApplyExtendedEnds reads the first two and the last two planes of the list.
            if (iExtensionLen > 0)
            {
                ApplyExtendedEnds(ref targetPls, iExtensionLen);
            }
        }

        /// <summary>
        /// Overload without a wrist target: each plane's X axis is horizontal, perpendicular to
        /// both the wire tangent and world Z.
        /// </summary>
        public void Get_HotwireTargetPls_from_Surf(Surface surf, bool uvFlag, bool iCutDirFlip, bool toolFlip, double shiftVal, int iDivVal,
           List<double> it, ref List<Plane> targetPls)
        {
            #region internal subroutine
            // Reads the two edge curves that GetUVDirForCutting appended last, so it must run
            // after that call and before anything else is added to the preview list.
            bool srfIsClosed = ghCutDirPreviewCrvs.Skip(ghCutDirPreviewCrvs.Count - 2).All(c => c.Value.IsClosed);
            #endregion

            for (int k = 0; k < iDivVal; k++)
            {
                // Spreads iDivVal samples evenly over 0..1 with both ends included; for example,
                // iDivVal 5 gives 0, 0.25, 0.5, 0.75, 1, or 1, 0.75, 0.5, 0.25, 0 when the cut
                // direction is reversed; iDivVal 1 gives only the first of these.
                double t = iCutDirFlip ? 1 - k / (double)Math.Max(iDivVal - 1, 1) : k / (double)Math.Max(iDivVal - 1, 1);

                // Rotates the start of the samples around a closed stepping direction. For
                // example, with iDivVal 5 and shift 0.3, the samples 0, 0.25 and 0.5 become 0.7,
                // 0.95 and 0.2.
                if (shiftVal > 0 & srfIsClosed)
                {
                    t -= shiftVal;
                    if (t < 0) t += 1;
                }

                // The first argument picks the isocurve direction, and the second places it in the
                // other direction's domain at t.
                Curve crvIso = surf.IsoCurve(Convert.ToInt32(uvFlag), surf.Domain(Convert.ToInt32(!uvFlag)).ParameterAt(t));
                ghToolpathCrvs.Add(new GH_Curve(crvIso));

                Plane pln;
                // While the list has no more values than iDivVal, sample k uses it[k] or the last
                // value. For example, {0.2, 0.8} with iDivVal 4 gives 0.2, 0.8, 0.8, 0.8. A longer
                // list uses it[k], and the extra values are ignored.
                if (!(iDivVal < it.Count))
                {
                    // ParameterAt maps the normalized value into the curve's domain; the
                    // perpendicular frame's Z axis is the isocurve tangent, so pln.Normal is the
                    // wire direction.
                    crvIso.PerpendicularFrameAt(crvIso.Domain.ParameterAt(it[Math.Min(k, it.Count - 1)]), out pln);
                }
                else
                {
                    crvIso.PerpendicularFrameAt(crvIso.Domain.ParameterAt(it[k]), out pln);
                }

                Vector3d plnNormal = Plane.WorldXY.ZAxis;
                // Y follows the wire, X is tangent × world Z, and the Plane constructor derives Z
                // from these two.
                Plane rotPln = new Plane(pln.Origin, Vector3d.CrossProduct(pln.Normal, plnNormal), pln.Normal);
                // Rotating half a turn about its own Z negates X and Y, leaving origin and Z
                // unchanged.
                if (toolFlip) rotPln.Rotate(Math.PI, rotPln.ZAxis);

                targetPls.Add(rotPln);
            }
        }

        /// <summary>
        /// Overload for a point target: X is turned so that the frame plane points toward the wrist
        /// point's projection onto the plane perpendicular to the wire.
        /// </summary>
        public void Get_HotwireTargetPls_from_Surf(Surface surf, Point3d iWristPt, bool uvFlag, bool iCutDirFlip, bool toolFlip, double shiftVal, int iDivVal,
        List<double> it, ref List<Plane> targetPls)
        {
            #region internal subroutine

            // Stored so the preview label is drawn at the wrist point.
            myWristPt = iWristPt;

            bool srfIsClosed = ghCutDirPreviewCrvs.Skip(ghCutDirPreviewCrvs.Count - 2).All(c => c.Value.IsClosed);

            #endregion
            for (int k = 0; k < iDivVal; k++)
            {
                double t = iCutDirFlip ? 1 - k / (double)Math.Max(iDivVal - 1, 1) : k / (double)Math.Max(iDivVal - 1, 1);

                if (shiftVal > 0 & srfIsClosed)
                {
                    t -= shiftVal;
                    if (t < 0) t += 1;
                }

                Curve crvIso = surf.IsoCurve(Convert.ToInt32(uvFlag), surf.Domain(Convert.ToInt32(!uvFlag)).ParameterAt(t));
                ghToolpathCrvs.Add(new GH_Curve(crvIso));

                Plane pln;
                if (!(iDivVal < it.Count))
                {
                    crvIso.PerpendicularFrameAt(crvIso.Domain.ParameterAt(it[Math.Min(k, it.Count - 1)]), out pln);
                }
                
                else
                {
                    crvIso.PerpendicularFrameAt(crvIso.Domain.ParameterAt(it[k]), out pln);
                }

                // Vector from the frame origin to the wrist point projected into the plane
                // perpendicular to the wire.
                Vector3d plnNormal = new Vector3d(pln.ClosestPoint(iWristPt) - pln.Origin);
                Plane rotPln = new Plane(pln.Origin, Vector3d.CrossProduct(pln.Normal, plnNormal), pln.Normal);
                if (toolFlip) rotPln.Rotate(Math.PI, rotPln.ZAxis);

                targetPls.Add(rotPln);
            }
        }

        /// <summary>
        /// Overload for a curve target: each sample takes its own wrist point from the curve
        /// instead of one shared point.
        /// </summary>
        public void Get_HotwireTargetPls_from_Surf(Surface surf, Curve iWristCrv, bool uvFlag, bool iCutDirFlip, bool toolFlip, double shiftVal, int iDivVal,
          List<double> it, ref List<Plane> targetPls)
        {

            // The preview label sits at the curve start.
            myWristPt = iWristCrv.PointAtStart;

            bool srfIsClosed = ghCutDirPreviewCrvs.Skip(ghCutDirPreviewCrvs.Count - 2).All(c => c.Value.IsClosed);

            // Divides the wrist curve into iDivVal points, ends included (a closed curve, whose
            // end is its start, into iDivVal segments; one point takes the start), so sample k on
            // the wrist curve pairs with isocurve k.
            double[] divPoints = iWristCrv.DivideByCount(iWristCrv.IsClosed ? iDivVal : Math.Max(iDivVal - 1, 1), true);

            for (int k = 0; k < iDivVal; k++)
            {
                // With Reverse Cutting Direction the isocurves run from the far end, while
                // divPoints[k] still walks the wrist curve from its start.
                double t = iCutDirFlip ? 1 - k / (double)Math.Max(iDivVal - 1, 1) : k / (double)Math.Max(iDivVal - 1, 1);

                if (shiftVal > 0 & srfIsClosed)
                {
                    t -= shiftVal;
                    if (t < 0) t += 1;
                }

                Curve crvIso = surf.IsoCurve(Convert.ToInt32(uvFlag), surf.Domain(Convert.ToInt32(!uvFlag)).ParameterAt(t));
                ghToolpathCrvs.Add(new GH_Curve(crvIso));

                Plane pln;
                if (!(iDivVal < it.Count))
                {
                    crvIso.PerpendicularFrameAt(crvIso.Domain.ParameterAt(it[Math.Min(k, it.Count - 1)]), out pln);
                }
                else
                {
                    crvIso.PerpendicularFrameAt(crvIso.Domain.ParameterAt(it[k]), out pln);
                }

                // Same orientation rule as the point overload, but aimed at wrist sample k.
                Vector3d plnNormal = new Vector3d(pln.ClosestPoint(iWristCrv.PointAt(divPoints[k])) - pln.Origin);
                Plane rotPln = new Plane(pln.Origin, Vector3d.CrossProduct(pln.Normal, plnNormal), pln.Normal);
                if (toolFlip) rotPln.Rotate(Math.PI, rotPln.ZAxis);

                targetPls.Add(rotPln);
            }
        }

        /// <summary>
        /// Adds one plane before the first and one after the last. Each is pushed iExtensionLen
        /// further along the line from its neighbour and keeps the end plane's axes. For example,
        /// origins (0,0,0) and (10,0,0) with length 5 put the new first plane at (-5,0,0).
        /// </summary>
        public void ApplyExtendedEnds(ref List<Plane> targetPls, double iExtensionLen)
        {
            Vector3d ExtVctr_po = new Vector3d(targetPls[0].Origin - targetPls[1].Origin); ExtVctr_po.Unitize();
            Plane ExtVctrPln_po = new Plane(targetPls[0].Origin + ExtVctr_po * iExtensionLen, targetPls[0].XAxis, targetPls[0].YAxis);

            Vector3d ExtVctr_EoT = new Vector3d(targetPls[targetPls.Count - 1].Origin - targetPls[targetPls.Count - 2].Origin); ExtVctr_EoT.Unitize();
            Plane ExtVctrPln_EoT = new Plane(targetPls[targetPls.Count - 1].Origin + ExtVctr_EoT * iExtensionLen, targetPls[targetPls.Count - 1].XAxis, targetPls[targetPls.Count - 1].YAxis);

            // Both extension planes are computed from the list before either insertion changes its
            // indices.
            targetPls.Insert(0, ExtVctrPln_po);
            targetPls.Add(ExtVctrPln_EoT);
        }
    }
}
