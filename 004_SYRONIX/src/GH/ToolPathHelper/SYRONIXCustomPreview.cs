/*
 * Draws Grasshopper viewport previews of target planes and toolpaths, as static helpers that a
 * component calls from its preview drawing with the preview arguments Grasshopper hands it. Each
 * plane becomes three axis segments from its origin, collected per axis and drawn in red, green
 * and blue. Polylines are wrapped in PolylineCurve before drawing, while GH_Curve inputs are drawn
 * as they are. The only shared state is the read-only colors, so the methods can be called in any
 * order and any number of times per redraw.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;

namespace SYRONIX.GH.ToolPathHelper
{
    public static class SYRONIXCustomPreview
    {
        #region base planes
        /// <summary>
        /// Alpha 125 of 255 leaves the axes about half transparent. The strong variants below use
        /// alpha 255 and are drawn only when the caller passes selected as true.
        /// </summary>
        static readonly Color zAxisColor = Color.FromArgb(125, Color.Blue);
        static readonly Color yAxisColor = Color.FromArgb(125, Color.Green);
        static readonly Color xAxisColor = Color.FromArgb(125, Color.Red);
        static readonly Color strongZAxisColor = Color.FromArgb(255, Color.Blue);
        static readonly Color strongYAxisColor = Color.FromArgb(255, Color.Green);
        static readonly Color strongXAxisColor = Color.FromArgb(255, Color.Red);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static void SetTargetPlanePreview(Plane target_planes, GH_PreviewWireArgs args)
        {
            // Rhino's Line(from, direction, length) gives a segment of the stated length along the
            // axis. Z is 9 units and X and Y are 4.5, always unscaled in this overload, which also
            // has no selected state.
            var z_axis = new Line(target_planes.Origin, target_planes.ZAxis, 9);
            var y_axis = new Line(target_planes.Origin, target_planes.YAxis, 4.5);
            var x_axis = new Line(target_planes.Origin, target_planes.XAxis, 4.5);
            args.Pipeline.DrawLine(z_axis, zAxisColor);
            args.Pipeline.DrawLine(y_axis, yAxisColor);
            args.Pipeline.DrawLine(x_axis, xAxisColor);
        }
        /// <summary>
        /// Overload for wire-preview args, which draws through args.Pipeline. Size scales every
        /// axis, so Size 2 gives Z 18 and X and Y 9, while Size 0 gives zero-length segments.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static void SetTargetPlanesPreview(IEnumerable<Plane> target_planes, GH_PreviewWireArgs args, double Size = 1, bool selected = false)
        {
            // Lines are gathered per axis so that each axis needs one DrawLines call with one
            // color. An empty input leaves all three lists empty.
            var z_axis_list = new List<Line>();
            var y_axis_list = new List<Line>();
            var x_axis_list = new List<Line>();

            foreach (var plane in target_planes.ToList())
            {
                var origin = plane.Origin;
                z_axis_list.Add(new Line(origin, plane.ZAxis, 9 * Size));
                y_axis_list.Add(new Line(origin, plane.YAxis, 4.5 * Size));
                x_axis_list.Add(new Line(origin, plane.XAxis, 4.5 * Size));
            }
            // Selection only swaps the opaque colors for the translucent ones, and the geometry is
            // the same either way.
            if (selected)
            {
                args.Pipeline.DrawLines(z_axis_list, strongZAxisColor);
                args.Pipeline.DrawLines(y_axis_list, strongYAxisColor);
                args.Pipeline.DrawLines(x_axis_list, strongXAxisColor);
            }
            else
            {
                args.Pipeline.DrawLines(z_axis_list, zAxisColor);
                args.Pipeline.DrawLines(y_axis_list, yAxisColor);
                args.Pipeline.DrawLines(x_axis_list, xAxisColor);
            }
        }

        /// <summary>
        /// Same drawing for Grasshopper plane wrappers, reading each plane through Value and
        /// drawing through args.Display.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static void SetTargetPlanesPreview(IEnumerable<GH_Plane> target_planes, IGH_PreviewArgs args, double Size = 1, bool selected = false)
        {
            var z_axis_list = new List<Line>();
            var y_axis_list = new List<Line>();
            var x_axis_list = new List<Line>();

            foreach (var plane in target_planes.ToList())
            {
                var origin = plane.Value.Origin;
                z_axis_list.Add(new Line(origin, plane.Value.ZAxis, 9 * Size));
                y_axis_list.Add(new Line(origin, plane.Value.YAxis, 4.5 * Size));
                x_axis_list.Add(new Line(origin, plane.Value.XAxis, 4.5 * Size));
            }
            if (selected)
            {
                args.Display.DrawLines(z_axis_list, strongZAxisColor);
                args.Display.DrawLines(y_axis_list, strongYAxisColor);
                args.Display.DrawLines(x_axis_list, strongXAxisColor);
            }
            else
            {
                args.Display.DrawLines(z_axis_list, zAxisColor);
                args.Display.DrawLines(y_axis_list, yAxisColor);
                args.Display.DrawLines(x_axis_list, xAxisColor);
            }
        }

        /// <summary>
        /// Plain Plane overload for general preview args, matching the wire-args version apart from
        /// the display object used.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static void SetTargetPlanesPreview(IEnumerable<Plane> target_planes, IGH_PreviewArgs args, double Size = 1, bool selected = false)
        {
            var z_axis_list = new List<Line>();
            var y_axis_list = new List<Line>();
            var x_axis_list = new List<Line>();

            foreach (var plane in target_planes.ToList())
            {
                var origin = plane.Origin;
                z_axis_list.Add(new Line(origin, plane.ZAxis, 9 * Size));
                y_axis_list.Add(new Line(origin, plane.YAxis, 4.5 * Size));
                x_axis_list.Add(new Line(origin, plane.XAxis, 4.5 * Size));
            }
            if (selected)
            {
                args.Display.DrawLines(z_axis_list, strongZAxisColor);
                args.Display.DrawLines(y_axis_list, strongYAxisColor);
                args.Display.DrawLines(x_axis_list, strongXAxisColor);
            }
            else
            {
                args.Display.DrawLines(z_axis_list, zAxisColor);
                args.Display.DrawLines(y_axis_list, yAxisColor);
                args.Display.DrawLines(x_axis_list, xAxisColor);
            }
        }
        #endregion

        #region Toolpath
        /// <summary>
        /// Alpha 175 keeps toolpaths slightly see-through. The dark cyan outer-shell color sets
        /// shells apart from base paths.
        /// </summary>
        static readonly Color baseToolpathColor = Color.FromArgb(175, Color.DarkRed);
        static readonly Color outerShellToolpathColor = Color.FromArgb(175, Color.DarkCyan);
        public static void SetToolPathPolylinePreview(Polyline toolpath, GH_PreviewWireArgs args)
        {
            var curve = new PolylineCurve(toolpath);
            args.Pipeline.DrawCurve(curve, baseToolpathColor);
        }
        /// <summary>
        /// Unlike the wire-args overload just above, this one asks for thickness 2.
        /// </summary>
        public static void SetToolPathPolylinePreview(Polyline toolpath, IGH_PreviewArgs args)
        {
            var curve = new PolylineCurve(toolpath);
            args.Display.DrawCurve(curve, baseToolpathColor,2);
        }
        public static void SetPointsPreview(IEnumerable<Point3d> points, IGH_PreviewArgs args)
        {
            // Points use Grasshopper's selected wire colour from args rather than a toolpath
            // color, as 5-pixel round markers.
            args.Display.DrawPoints(points, PointStyle.RoundSimple, 5, args.WireColour_Selected);
        }
        public static void SetToolPathPolylinePreview(GH_Structure<GH_Plane> toolpaths, IGH_PreviewArgs args)
        {
            //toolpath is made of planes whose origin is the toolpath point
            var point_polyline = toolpaths.ToList().ConvertAll(p => p.Value.Origin);
            // Every plane origin, in enumeration order, becomes a vertex of a single polyline, so
            // consecutive planes are always joined by a segment.
            var curve = new PolylineCurve(point_polyline);
            args.Display.DrawCurve(curve, baseToolpathColor);
        }
        public static void SetToolPathPolylinePreview(DataTree<Polyline> toolpaths, IGH_PreviewArgs args)
        {
            // AllData visits every branch of the tree, and each polyline is drawn as its own
            // curve, so separate paths are never joined to one another.
            foreach (var toolpath in toolpaths.AllData())
            {
                var curve = new PolylineCurve(toolpath);
                args.Display.DrawCurve(curve, baseToolpathColor);
            }
        }
        /// <summary>
        /// The caller picks the color here, while thickness is left to DrawCurve's own default.
        /// </summary>
        public static void SetToolPathPolylinePreview(IEnumerable<Polyline> toolpaths, IGH_PreviewArgs args, Color color)
        {
            foreach (var toolpath in toolpaths)
            {
                var curve = new PolylineCurve(toolpath);
                args.Display.DrawCurve(curve, color);
            }
        }
        /// <summary>
        /// Color and thickness both come from the caller and apply to every polyline in the input.
        /// </summary>
        public static void SetToolPathPolylinePreview(IEnumerable<Polyline> toolpaths, IGH_PreviewArgs args, Color color, int thickness)
        {
            foreach (var toolpath in toolpaths)
            {
                var curve = new PolylineCurve(toolpath);
                args.Display.DrawCurve(curve, color, thickness);
            }
        }
        /// <summary>
        /// Curves are already Rhino curves, so no PolylineCurve conversion is needed. Each one is
        /// drawn as stored in the base toolpath color.
        /// </summary>
        public static void SetToolPathPolylinePreview(IEnumerable<GH_Curve> toolpaths, IGH_PreviewArgs args)
        {
            foreach (var toolpath in toolpaths.ToList())
            {
                args.Display.DrawCurve(toolpath.Value, baseToolpathColor);
            }
        }
        public static void SetToolPathPolylinePreview(IEnumerable<GH_Curve> toolpaths, IGH_PreviewArgs args, Color color)
        {
            foreach (var toolpath in toolpaths.ToList())
            {
                args.Display.DrawCurve(toolpath.Value, color);
            }
        }
        /// <summary>
        /// Color and thickness come from the caller, for curve inputs with the same behavior as the
        /// polyline overload.
        /// </summary>
        public static void SetToolPathPolylinePreview(IEnumerable<GH_Curve> toolpaths, IGH_PreviewArgs args, Color color, int thickness)
        {
            foreach (var toolpath in toolpaths.ToList())
            {
                args.Display.DrawCurve(toolpath.Value, color, thickness);
            }
        }

        /// <summary>
        /// Outer shells are drawn at thickness 1 in their own color so they read apart from the
        /// base toolpaths.
        /// </summary>
        public static void SetOuterShellPreview(IEnumerable<GH_Curve> toolpaths, IGH_PreviewArgs args)
        {
            foreach (var toolpath in toolpaths.ToList())
            {
                args.Display.DrawCurve(toolpath.Value, outerShellToolpathColor, 1);
            }
        }
        #endregion
    }
}
