/*
 * Builds hot-wire cutting frames from two profile curves. Both curves are sampled at shared
 * fractions of their length, each pair of samples is joined by a straight wire line, and a target
 * plane is set on each line. SolveInstance reads the inputs and panel controls, then
 * CreateHotwireToolPathSwitch picks a plane builder based on the optional wrist geometry.
 * ApplyExtendedEnds may then add a lead-in and a lead-out plane. Lines and planes collect in
 * fields across the items of one solution for DrawViewportWires, and ClearData empties them before
 * the next solution.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.Json;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.ToolPathHelper;
using SYRONIX.Utils;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;

namespace SYRONIX.GH.ToolPath
{
    /// <summary>
    /// Each instance reads and checks the license data once, when it is constructed. SolveInstance
    /// stops with an error while that check reports Expired.
    /// </summary>
    public class HotWireToolPathFromCrvs : GH_Component
    {
        private SYRONIXLicense license;
        private GH_String licenseText;

        private SYRONIXLicenseData_Json licenseData;
        /// <summary>
        /// Planes of every item solved since the last ClearData, drawn by DrawViewportWires.
        /// </summary>
        private List<GH_Plane> previewPlanes;
        /// <summary>
        /// Wire lines of every item solved since the last ClearData. The plane builders append
        /// here, and SolveInstance outputs only the current item's slice.
        /// </summary>
        private List<GH_Curve> toolPathLines;
        private List<GH_Curve> outputCurves;
        /// <summary>
        /// Set by SolveInstance. The wrist overloads set wristPoint to the point itself or to the
        /// wrist curve's start, and the preview label is drawn there.
        /// </summary>
        private bool hasWristPoint;
        private Point3d wristPoint;
        /// <summary>
        /// Display size passed to the plane preview, refreshed from the display slider on every
        /// solve.
        /// </summary>
        public double normalSize = 0.0;
        private List<Builtin_UI_Group> uiGroups;

        public HotWireToolPathFromCrvs() : base("HotWireToolPathFromCrvs",
            "HotWireToolPathFromCrvs",
            "Hot Wire ToolPath From Rulings",
            "SYRONIX",
            "Tool Path")
        {
            // Reads the license file, decrypts it and deserializes it as JSON. licenseAvailability
            // then sets licAvailability, which SolveInstance checks before doing any work.
            license = new SYRONIXLicense();
            licenseText = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            licenseData = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(licenseText.Value);
            license.licenseAvailability(licenseData);

            previewPlanes = new List<GH_Plane>();
            toolPathLines = new List<GH_Curve>();
            outputCurves = new List<GH_Curve>();
            hasWristPoint = false;
            wristPoint = new Point3d();
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => cy.fmh;
        public override Guid ComponentGuid => new Guid("{C20CE217-0A44-4222-966D-40CD383867A3}");

        public override void CreateAttributes()
        {
            // SolveInstance reads these controls by position. Group 0 holds the cut-direction
            // switch, the tool-flip switch, the extension slider (0 to 100) and the shift slider
            // (0 to 1), and group 1 holds the normal-size slider. Reordering or inserting elements
            // breaks those casts.
            uiGroups = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group("ปุ่มตั้งค่า", new List<UI_Element>
                {
                    new Builtin_Switch_UI(
                        new List<string> { "สลับหน้าสลับหลัง?" }, new List<bool> { false }),
                    new Builtin_Switch_UI(
                        new List<string> { "ใช้โทรหัวท้าย?" }, new List<bool> { false }),
                    new Builtin_Slider_UI(
                        "การเกินสายลวด", 0d, 100d, 0d, 1),
                    new Builtin_Slider_UI(
                        "การปรับละเอียดตำหนิปลาย", 0d, 1d, 0d, 3, false)
                }),
                new Builtin_UI_Group("ปุ่มแสดงผล", new List<UI_Element>
                {
                    new Builtin_Slider_UI("ขนาด Normal ที่แสดงผล", 2, 10, 2, 0)
                })
            };

            m_attributes = new Builtin_UI_Attributes(this, uiGroups);
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("CrvA", "CrvA", "Profile Curve A", GH_ParamAccess.item);
            pManager.AddCurveParameter("CrvB", "CrvB", "Profile Curve B", GH_ParamAccess.item);
            // Number of evenly spaced samples, before kink positions are merged in.
            pManager.AddIntegerParameter("Division Value", "Value", "Division Value", GH_ParamAccess.item, 10);
            // This list reaches the plane builders as iParam: each value is a normalized position
            // along a wire line where that line's frame is taken. The default 0.5 means the wire's
            // midpoint.
            pManager.AddNumberParameter("Extension Length", "Value", "Extension Length", GH_ParamAccess.list, 0.5);
            // Accepts a point, curve or line; SolveInstance stops with a warning for any other
            // type.
            pManager.AddGeometryParameter("WristPt (Optional)", "WristPt",
                "Optional, You can define custom Wrist Point(capture frame)", GH_ParamAccess.item);
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPlaneParameter("Target Plane", "Target Plane", "Target Plane", GH_ParamAccess.list);
            pManager.AddCurveParameter("Polyline", "Polyline", "Polyline", GH_ParamAccess.list);
        }

        /// <summary>
        /// Empties the collected lines and planes and the wrist flag, so a new solution does not
        /// draw the previous one.
        /// </summary>
        public override void ClearData()
        {
            base.ClearData();
            previewPlanes.Clear();
            outputCurves.Clear();
            toolPathLines.Clear();

            hasWristPoint = false;
            wristPoint = new Point3d();
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (license.licAvailability == SYRONIXLicense.LicenseAvailability.Expired)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "license period expired.");
                return;
            }

            Curve crvA = null;
            Curve crvB = null;
            var value = new List<double>();
            IGH_Goo iGH_Goo = null;
            var divVal = 10;

            // Any missing required input ends the solve for this item with no output.
            if (!DA.GetData(0, ref crvA)) return;
            if (!DA.GetData(1, ref crvB)) return;
            if (!DA.GetData(2, ref divVal)) return;
            if (!DA.GetDataList(3, value)) return;
            // The extension length comes from the panel slider, not from input 3.
            var extensionLength = ((Builtin_Slider_UI)uiGroups[0].UIElements[2]).CurrentValue;
            var cutDirFlip = (Builtin_Switch_UI)uiGroups[0].UIElements[0];
            var toolFlip = (Builtin_Switch_UI)uiGroups[0].UIElements[1];
            var s_TPVal = (Builtin_Slider_UI)uiGroups[0].UIElements[3];
            var s_NormalSize = (Builtin_Slider_UI)uiGroups[1].UIElements[0];
            // Only the fractional part of the shift slider's magnitude is used, so a slider value
            // of 0.25 gives a shift of 0.25 and a value of 1 gives 0.
            var fraction = Math.Abs(s_TPVal.CurrentValue);
            var shiftVal = fraction - (int)fraction;
            var targetPls = new List<Plane>();

            // With no wrist input, iGH_Goo stays null, which later selects the builder that
            // orients planes from world Z.
            if (DA.GetData(4, ref iGH_Goo))
            {
                if (iGH_Goo is not (GH_Point or GH_Curve or GH_Line))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Wrist Point Option Type is Incorrect");
                    return;
                }

                hasWristPoint = true;
            }
            else
            {
                hasWristPoint = false;
            }

            // toolPathLines keeps every item of this solution for the preview; this item's lines
            // start at firstLine.
            int firstLine = toolPathLines.Count;
            CreateHotwireToolPathSwitch

            (crvA, crvB, iGH_Goo, cutDirFlip.Values[0], toolFlip.Values[0], divVal, shiftVal, extensionLength,
                ref targetPls, value);

            // When an extension is applied, the planes include one extra plane at each end but the
            // lines do not, so there are two more planes than lines.
            DA.SetDataList(0, targetPls);
            DA.SetDataList(1, toolPathLines.Skip(firstLine));

            // Planes collect across items for the preview until ClearData runs.
            previewPlanes.AddRange(targetPls.ConvertAll(a => new GH_Plane(a)));
            normalSize = s_NormalSize.CurrentValue;
        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            // Nothing is drawn for a hidden or locked component, or before any plane exists.
            if (Hidden) return;
            if (Locked) return;
            if (previewPlanes.Count == 0)
                return;
            SYRONIXCustomPreview.SetTargetPlanesPreview(previewPlanes, args, normalSize, Attributes.Selected);
            SYRONIXCustomPreview.SetToolPathPolylinePreview(toolPathLines, args);
            if (hasWristPoint) args.Display.Draw2dText("WristPt",
                Color.FromArgb(128, Color.IndianRed), wristPoint, false, 15);
        }

        /// <summary>
        /// Appends, for each C1 kink inside the domain, the fraction of total curve length that
        /// lies before it. Each kink parameter found becomes the next search start, and the loop
        /// ends when none remains. Example: a polyline with segments of length 3 and 7 yields 0.3.
        /// </summary>
        protected void GetDiscontinuityLength(Curve crv, ref List<double> t)
        {
            var start = crv.Domain.T0;
            var end = crv.Domain.T1;
            while (crv.GetNextDiscontinuity(Continuity.C1_continuous, start, end, out start))
            {
                var i = new Interval(crv.Domain.T0, start);
                var l = crv.GetLength(i) / crv.GetLength();
                t.Add(l);
            }
        }

        /// <summary>
        /// Merges both curves' kink fractions. Union drops only exactly equal values, so a kink at
        /// 0.3 on A and one at 0.3000001 on B are both kept.
        /// </summary>
        protected void UnionDiscontinuityLength(Curve iCrvA, Curve iCrvB,
            ref List<double> discontinuityParamsUnion_From_CrvAB)
        {
            var outDivision = new List<double>();
            GetDiscontinuityLength(iCrvA, ref outDivision);
            var outDivision2 = new List<double>();
            GetDiscontinuityLength(iCrvB, ref outDivision2);
            discontinuityParamsUnion_From_CrvAB = outDivision.Union(outDivision2).ToList();
        }

        /// <summary>
        /// Produces the shared sample fractions: iDivVal evenly spaced values from 0 to 1, merged
        /// with every kink fraction and sorted ascending. Example: iDivVal 5 with a kink at 0.3
        /// gives 0, 0.25, 0.3, 0.5, 0.75, 1. Because kinks are in the list, a wire passes through
        /// each corner.
        /// </summary>
        protected void GetCommonDivisionParams_FromCrvAB(Curve iCrvA, Curve iCrvB, int iDivVal,
            ref List<double> divisionParams)
        {
            var outDivision = new List<double>();
            UnionDiscontinuityLength(iCrvA, iCrvB, ref outDivision);
            var step = new List<double>();
            for (var i = 0; i < iDivVal; i++) step.Add(i / (double)(iDivVal - 1));

            divisionParams = step.Union(outDivision).ToList();
            divisionParams.Sort((a, b) => a.CompareTo(b));
        }

        /// <summary>
        /// Computes the sample fractions once and dispatches on the wrist geometry. A GH_Point goes
        /// to the point builder, any other non-null value is converted to a curve for the
        /// wrist-curve builder, and null reaches the world-Z builder.
        /// </summary>
        public void CreateHotwireToolPathSwitch(Curve iCrvA, Curve iCrvB, IGH_Goo iWristGeo, bool iCutDirFlip,
            bool toolFlip, int iDivVal, double shiftVal, double iExtensionLen, ref List<Plane> targetPls,
            List<double> iParam)
        {
            var divisionNormalLength = new List<double>();
            GetCommonDivisionParams_FromCrvAB(iCrvA, iCrvB, iDivVal, ref divisionNormalLength);

            Curve targetPt;
            switch (iWristGeo)
            {
                case GH_Point ptOption:
                    GetHotwireTargetPls_From_Crvs(iCrvA, iCrvB, ptOption.Value, divisionNormalLength, iCutDirFlip,
                        ref targetPls, toolFlip, shiftVal, iParam);
                    break;
                // Case order matters: this case matches every non-null value not caught by
                // GH_Point, so default is reached only for null.
                case IGH_Goo:
                    targetPt = null;
                    GH_Convert.ToCurve(iWristGeo, ref targetPt, GH_Conversion.Both);
                    GetHotwireTargetPls_From_Crvs(iCrvA, iCrvB, targetPt, divisionNormalLength, iCutDirFlip,
                        ref targetPls, toolFlip, shiftVal, iParam);
                    break;
                default:
                    GetHotwireTargetPls_From_Crvs(iCrvA, iCrvB, divisionNormalLength, iCutDirFlip, ref targetPls,
                        toolFlip, shiftVal, iParam);
                    break;
            }

            // The extension adds planes only to the plane list; the preview lines stay as sampled.
            if (iExtensionLen > 0) ApplyExtendedEnds(ref targetPls, iExtensionLen);
        }

        /// <summary>
        /// Default builder, used without wrist geometry. For each sample it joins the points at the
        /// same length fraction on both curves, takes a perpendicular frame on that wire, and sets
        /// the plane's X axis to the frame normal crossed with world Z.
        /// </summary>
        protected void GetHotwireTargetPls_From_Crvs(Curve iCrvA, Curve iCrvB, List<double> divisionNormalLength,
            bool iCutDirFlip, ref List<Plane> targetPls, bool toolFlip, double shiftVal, List<double> iParam)
        {
            var closedModifier = iCrvA.IsClosed && iCrvB.IsClosed;

            var divCount = divisionNormalLength.Count;
            for (var i = 0; i < divCount; i++)
            {
                var mixVal = divisionNormalLength[i];
                // With the cut direction flipped, samples are read from the end, so the path runs
                // the other way.
                if (iCutDirFlip) mixVal = divisionNormalLength[divisionNormalLength.Count - 1 - i];

                // The start is shifted only when both profiles are closed, and the result wraps
                // into 0 to 1. For example, 0.1 minus 0.25 gives -0.15, which becomes 0.85.
                if (shiftVal > 0 & closedModifier)
                {
                    mixVal -= shiftVal;
                    if (mixVal < 0)
                        mixVal += 1;
                }

                // Both curves are sampled at the same fraction of their own length, so profiles of
                // different lengths stay matched.
                iCrvA.NormalizedLengthParameter(mixVal, out var paraA);
                iCrvB.NormalizedLengthParameter(mixVal, out var paraB);

                var line = new LineCurve(iCrvA.PointAt(paraA), iCrvB.PointAt(paraB));

                toolPathLines.Add(new GH_Curve(line));

                Plane frame;
                // iParam gives the position along the wire for each sample. With no more values
                // than samples, the last value is reused for the remaining samples; for example,
                // the single default 0.5 puts every frame at the wire's midpoint.
                if (divCount >= iParam.Count)
                    line.PerpendicularFrameAt(line.Domain.ParameterAt(iParam[Math.Min(i, iParam.Count - 1)]),
                        out frame);
                else
                    line.PerpendicularFrameAt(line.Domain.ParameterAt(iParam[i]), out frame);

                var vAxis = Plane.WorldXY.ZAxis;

                // frame.Normal is the wire tangent and becomes the plane's Y axis. X is
                // perpendicular to both the wire and world Z, so the plane's Z lies in the
                // vertical plane that contains the wire.
                var tPlane = new Plane(frame.Origin, Vector3d.CrossProduct(frame.Normal, vAxis), frame.Normal);
                // A half turn about the plane's own Z reverses X and Y, turning the tool around
                // while keeping Z.
                if (toolFlip)
                    tPlane.Rotate(Math.PI, tPlane.ZAxis);
                targetPls.Add(tPlane);
            }
        }

        /// <summary>
        /// Samples the wires the same way as the default builder, but takes X from the wrist point.
        /// The point is projected onto the frame plane, which is perpendicular to the wire, and X
        /// is the wire tangent crossed with the direction from the frame origin to that projection.
        /// </summary>
        protected void GetHotwireTargetPls_From_Crvs(Curve iCrvA, Curve iCrvB, Point3d iWristPt,
            List<double> divisionNormalLength, bool iCutDirFlip, ref List<Plane> targetPls, bool toolFlip,
            double shiftVal, List<double> iParam)
        {
            wristPoint = iWristPt;

            var closedModifier = iCrvA.IsClosed && iCrvB.IsClosed;

            var divCount = divisionNormalLength.Count;
            for (var i = 0; i < divCount; i++)
            {
                var mixVal = divisionNormalLength[i];
                if (iCutDirFlip) mixVal = divisionNormalLength[divisionNormalLength.Count - 1 - i];

                if (shiftVal > 0 & closedModifier)
                {
                    mixVal -= shiftVal;
                    if (mixVal < 0)
                        mixVal += 1;
                }

                iCrvA.NormalizedLengthParameter(mixVal, out var paraA);
                iCrvB.NormalizedLengthParameter(mixVal, out var paraB);

                var line = new LineCurve(iCrvA.PointAt(paraA), iCrvB.PointAt(paraB));

                toolPathLines.Add(new GH_Curve(line));

                Plane frame;
                if (divCount >= iParam.Count)
                    line.PerpendicularFrameAt(line.Domain.ParameterAt(iParam[Math.Min(i, iParam.Count - 1)]),
                        out frame);
                else
                    line.PerpendicularFrameAt(line.Domain.ParameterAt(iParam[i]), out frame);

                var ptInfo = new Vector3d(frame.ClosestPoint(iWristPt) - frame.Origin);

                var tPlane = new Plane(frame.Origin, Vector3d.CrossProduct(frame.Normal, ptInfo), frame.Normal);
                if (toolFlip)
                    tPlane.Rotate(Math.PI, tPlane.ZAxis);
                targetPls.Add(tPlane);
            }
        }

        /// <summary>
        /// Wrist-curve builder: each sample gets its own wrist target, the point at the same index
        /// along the wrist curve, so the tool orientation can change along the path.
        /// </summary>
        protected void GetHotwireTargetPls_From_Crvs(Curve iCrvA, Curve iCrvB, Curve iWristCrv,
            List<double> divisionNormalLength, bool iCutDirFlip, ref List<Plane> targetPls, bool toolFlip,
            double shiftVal, List<double> iParam)
        {
            wristPoint = iWristCrv.PointAtStart;

            var closedModifier = iCrvA.IsClosed && iCrvB.IsClosed;


            var divCount = divisionNormalLength.Count;
            // Dividing an open curve into divCount - 1 segments, ends included, or a closed curve
            // into divCount segments, yields divCount parameters, one per wire sample, evenly
            // spaced by length along the wrist curve.
            var iParamA = iWristCrv.DivideByCount(iWristCrv.IsClosed ? divCount : divCount - 1, true);
            for (var i = 0; i < divCount; i++)
            {
                var mixVal = iCutDirFlip ? divisionNormalLength[divisionNormalLength.Count - 1 - i] : divisionNormalLength[i];
                if (iCutDirFlip) mixVal = divisionNormalLength[divisionNormalLength.Count - 1 - i];

                if (shiftVal > 0 & closedModifier)
                {
                    mixVal -= shiftVal;
                    if (mixVal < 0)
                        mixVal += 1;
                }

                iCrvA.NormalizedLengthParameter(mixVal, out var paraA);
                iCrvB.NormalizedLengthParameter(mixVal, out var paraB);

                var line = new LineCurve(iCrvA.PointAt(paraA), iCrvB.PointAt(paraB));

                toolPathLines.Add(new GH_Curve(line));

                Plane frame;
                if (divCount >= iParam.Count)
                {
                    line.PerpendicularFrameAt(line.Domain.ParameterAt(iParam[Math.Min(i, iParam.Count - 1)]),
                        out frame);
                }
                else
                {
                    line.PerpendicularFrameAt(line.Domain.ParameterAt(iParam[i]), out frame);
                }

                // iParamA[i] pairs sample i with the i-th wrist-curve point. iCutDirFlip reverses
                // only the wire samples, not this order.
                var ptInfo = new Vector3d(frame.ClosestPoint(iWristCrv.PointAt(iParamA[i])) - frame.Origin);

                var tPlane = new Plane(frame.Origin, Vector3d.CrossProduct(frame.Normal, ptInfo), frame.Normal);
                if (toolFlip)
                    tPlane.Rotate(Math.PI, tPlane.ZAxis);
                targetPls.Add(tPlane);
            }
        }

        /// <summary>
        /// Adds a lead-in plane before the first plane and a lead-out plane after the last, each
        /// moved iExtensionLen along the line from its neighbour's origin through its own, with the
        /// end plane's axes kept. Example: origins (0,0,0) and (0,10,0) with length 5 give a
        /// lead-in at (0,-5,0). Needs at least two planes.
        /// </summary>
        public void ApplyExtendedEnds(ref List<Plane> targetPls, double iExtensionLen)
        {
            var tan1 = new Vector3d(targetPls[0].Origin - targetPls[1].Origin);
            tan1.Unitize();
            var exPlane1 = new Plane(targetPls[0].Origin + tan1 * iExtensionLen, targetPls[0].XAxis,
                targetPls[0].YAxis);

            var tan2 = new Vector3d(targetPls[targetPls.Count - 1].Origin - targetPls[targetPls.Count - 2].Origin);
            tan2.Unitize();
            var exPlane2 = new Plane(targetPls[targetPls.Count - 1].Origin + tan2 * iExtensionLen,
                targetPls[targetPls.Count - 1].XAxis,
                targetPls[targetPls.Count - 1].YAxis);

            // Both end planes are built before the list changes, so the indices above refer to the
            // original ends.
            targetPls.Insert(0, exPlane1);
            targetPls.Add(exPlane2);
        }
    }
}
