// Stand-in for RhinoCommon (Rhino.Geometry.Intersect): plane sections of meshes and Breps (through their meshes),
// curve/curve intersections between the curves' polylines, and curve/face intersections on the face's triangles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry.Intersect
{
    /// <summary>One crossing or overlap between two curves.</summary>
    internal class IntersectionEvent
    {
        /// <summary>
        /// RhinoCommon's IntersectionEvent is public and also reports ParameterB and the overlap
        /// domains on both curves. This stub keeps only these internal fields, and Event never sets
        /// a B parameter.
        /// </summary>
        internal bool IsOverlap;
        internal Point3d PointA, PointB;
        internal double ParameterA;
    }

    /// <summary>
    /// Only Count is exposed here. RhinoCommon's CurveIntersections can also be indexed and
    /// enumerated to reach each IntersectionEvent.
    /// </summary>
    public class CurveIntersections
    {
        readonly List<IntersectionEvent> events;
        internal CurveIntersections(List<IntersectionEvent> events) { this.events = events; }
        public int Count => events.Count;
    }

    public static class Intersection
    {
        /// <summary>The mesh's section by the plane, as polylines (closed ones repeat their start); null when nothing is cut.</summary>
        public static Polyline[] MeshPlane(Mesh mesh, Plane plane)
        {
            List<List<Point3d>> sections = Section(mesh, plane);
            return sections.Count == 0 ? null : sections.Select(p => new Polyline(p)).ToArray();
        }

        public static bool BrepPlane(Brep brep, Plane plane, double tolerance, out Curve[] intersectionCurves, out Point3d[] intersectionPoints)
        {
            // The tolerance argument is ignored and intersectionPoints is always empty.
            // RhinoCommon sections the Brep to that tolerance and can report isolated points.
            intersectionCurves = Brep.CreateContourCurves(brep, plane);
            intersectionPoints = new Point3d[0];
            return true;
        }

        /// <summary>Section of the mesh's triangles (quads split along A-C); vertices on the plane count as above it (or,
        /// when that finds nothing, as below it), and crossing points are chained through the (welded) mesh edges they lie on.</summary>
        internal static List<List<Point3d>> Section(Mesh mesh, Plane plane)
        {
            List<List<Point3d>> sections = Section(mesh, plane, true);
            return sections.Count > 0 ? sections : Section(mesh, plane, false);
        }

        static List<List<Point3d>> Section(Mesh mesh, Plane plane, bool onPlaneIsAbove)
        {
            var points = mesh.Vertices.Points;
            var weld = new Dictionary<(long, long, long), int>();
            int[] id = points.Select(p => { var key = ((long)Math.Round(p.X * 1e8), (long)Math.Round(p.Y * 1e8), (long)Math.Round(p.Z * 1e8)); if (!weld.TryGetValue(key, out int k)) weld[key] = k = weld.Count; return k; }).ToArray();
            bool[] above = points.Select(p => onPlaneIsAbove ? plane.DistanceTo(p) >= 0 : plane.DistanceTo(p) > 0).ToArray();
            var segments = new List<((int, int) keyA, Point3d a, (int, int) keyB, Point3d b)>();
            foreach (MeshFace f in mesh.Faces)
                foreach (int[] tri in f.IsTriangle ? new[] { new[] { f.A, f.B, f.C } } : new[] { new[] { f.A, f.B, f.C }, new[] { f.A, f.C, f.D } })
                {
                    var cuts = new List<((int, int), Point3d)>();
                    for (int e = 0; e < 3; e++)
                    {
                        int p = tri[e], q = tri[(e + 1) % 3];
                        if (above[p] == above[q] || id[p] == id[q]) continue;
                        if (id[p] > id[q]) { int s = p; p = q; q = s; }
                        double dp = plane.DistanceTo(points[p]), dq = plane.DistanceTo(points[q]);
                        cuts.Add(((id[p], id[q]), points[p] + (points[q] - points[p]) * (dp / (dp - dq))));
                    }
                    if (cuts.Count == 2 && cuts[0].Item1 != cuts[1].Item1) segments.Add((cuts[0].Item1, cuts[0].Item2, cuts[1].Item1, cuts[1].Item2));
                }
            var byEdge = new Dictionary<(int, int), List<int>>();
            for (int s = 0; s < segments.Count; s++)
                foreach (var key in new[] { segments[s].keyA, segments[s].keyB })
                {
                    if (!byEdge.TryGetValue(key, out var list)) byEdge[key] = list = new List<int>();
                    list.Add(s);
                }
            var used = new bool[segments.Count];
            var result = new List<List<Point3d>>();
            for (int s = 0; s < segments.Count; s++)
            {
                if (used[s]) continue;
                used[s] = true;
                var keys = new List<(int, int)> { segments[s].keyA, segments[s].keyB };
                var chain = new List<Point3d> { segments[s].a, segments[s].b };
                bool closed = false;
                for (int pass = 0; pass < 2 && !closed; pass++)
                {
                    while (true)
                    {
                        var key = keys[keys.Count - 1];
                        int next = byEdge[key].FindIndex(k => !used[k]);
                        if (next < 0) break;
                        next = byEdge[key][next];
                        used[next] = true;
                        bool forward = segments[next].keyA == key;
                        keys.Add(forward ? segments[next].keyB : segments[next].keyA);
                        chain.Add(forward ? segments[next].b : segments[next].a);
                        if (keys[keys.Count - 1] == keys[0]) { closed = true; chain[chain.Count - 1] = chain[0]; break; }
                    }
                    if (!closed) { keys.Reverse(); chain.Reverse(); }
                }
                result.Add(chain);
            }
            return result;
        }

        /// <summary>Points where the curves' polylines come within the tolerance of each other (one event per crossing),
        /// and overlaps where parallel segments run together.</summary>
        public static CurveIntersections CurveCurve(Curve curveA, Curve curveB, double tolerance, double overlapTolerance)
        {
            var events = new List<IntersectionEvent>();
            for (int i = 0; i + 1 < curveA.Pts.Count; i++)
                for (int j = 0; j + 1 < curveB.Pts.Count; j++)
                {
                    var a = new Line(curveA.Pts[i], curveA.Pts[i + 1]);
                    var b = new Line(curveB.Pts[j], curveB.Pts[j + 1]);
                    if (a.Direction.IsParallelTo(b.Direction, 1e-9) != 0 && a.DistanceTo(b.From, false) <= overlapTolerance)
                    {
                        double s0 = Math.Max(0, Math.Min(a.ClosestParameter(b.From), a.ClosestParameter(b.To)));
                        double s1 = Math.Min(1, Math.Max(a.ClosestParameter(b.From), a.ClosestParameter(b.To)));
                        if (s1 - s0 > 1e-12 && a.PointAt(s0).DistanceTo(a.PointAt(s1)) > overlapTolerance)
                        {
                            events.Add(Event(curveA, i, s0, curveB, j, b.ClosestParameter(a.PointAt(s0)), true));
                            continue;
                        }
                    }
                    Segments.Closest(a, b, out double sa, out double sb);
                    if (a.PointAt(sa).DistanceTo(b.PointAt(sb)) <= tolerance) events.Add(Event(curveA, i, sa, curveB, j, sb, false));
                }
            events.Sort((x, y) => x.ParameterA.CompareTo(y.ParameterA));
            var distinct = new List<IntersectionEvent>();
            foreach (IntersectionEvent e in events)
                if (!distinct.Any(d => d.IsOverlap == e.IsOverlap && d.PointA.DistanceTo(e.PointA) <= tolerance && d.PointB.DistanceTo(e.PointB) <= tolerance))
                    distinct.Add(e);
            return new CurveIntersections(distinct);
        }

        static IntersectionEvent Event(Curve a, int i, double sa, Curve b, int j, double sb, bool overlap) => new IntersectionEvent
        {
            IsOverlap = overlap,
            ParameterA = a.Ts[i] + (a.Ts[i + 1] - a.Ts[i]) * sa,
            PointA = a.Pts[i] + (a.Pts[i + 1] - a.Pts[i]) * sa,
            PointB = b.Pts[j] + (b.Pts[j + 1] - b.Pts[j]) * Math.Max(0, Math.Min(1, sb)),
        };

        /// <summary>The stretches of the curve that lie on the face within the tolerance, and the points where
        /// the rest of the curve passes through the face.</summary>
        public static bool CurveBrepFace(Curve curve, BrepFace face, double tolerance, out Curve[] overlapCurves, out Point3d[] intersectionPoints)
        {
            bool On(double t) => face.ClosestPoint(curve.PointAt(t), out _, out _, out _) <= tolerance;
            var samples = new List<double>();
            for (int i = 0; i + 1 < curve.Ts.Count; i++)
                for (int k = 0; k < 8; k++) samples.Add(curve.Ts[i] + (curve.Ts[i + 1] - curve.Ts[i]) * k / 8);
            samples.Add(curve.Ts[curve.Ts.Count - 1]);
            var runs = new List<Interval>();
            double? runStart = null;
            for (int s = 0; s < samples.Count; s++)
            {
                bool on = On(samples[s]);
                if (on && runStart == null) runStart = s == 0 ? samples[0] : Boundary(On, samples[s - 1], samples[s]);
                if (runStart != null && (!on || s == samples.Count - 1))
                {
                    double end = on ? samples[s] : Boundary(On, samples[s], samples[s - 1]);
                    if (curve.GetLength(new Interval(runStart.Value, end)) > tolerance) runs.Add(new Interval(runStart.Value, end));
                    runStart = null;
                }
            }
            overlapCurves = runs.Select(r => curve.SubCurve(r.T0, r.T1)).ToArray();
            var points = new List<Point3d>();
            Point3d[,] g = face.Grid;
            for (int i = 0; i + 1 < curve.Pts.Count; i++)
                for (int u = 0; u + 1 < g.GetLength(0); u++)
                    for (int v = 0; v + 1 < g.GetLength(1); v++)
                        foreach (Point3d corner in new[] { g[u + 1, v], g[u, v + 1] })
                        {
                            if (!Segments.CrossTriangle(curve.Pts[i], curve.Pts[i + 1], g[u, v], corner, g[u + 1, v + 1], out double s)) continue;
                            Point3d p = curve.Pts[i] + (curve.Pts[i + 1] - curve.Pts[i]) * s;
                            if (!runs.Any(r => r.IncludesParameter(curve.Ts[i] + (curve.Ts[i + 1] - curve.Ts[i]) * s)) && !points.Any(q => q.DistanceTo(p) <= tolerance))
                                points.Add(p);
                        }
            intersectionPoints = points.ToArray();
            return true;
        }

        /// <summary>Bisects for the parameter between an off-face and an on-face parameter where the curve meets the face.</summary>
        static double Boundary(Func<double, bool> on, double off, double inside)
        {
            for (int k = 0; k < 30; k++)
            {
                double mid = 0.5 * (off + inside);
                if (on(mid)) inside = mid; else off = mid;
            }
            return inside;
        }
    }

    /// <summary>Closest points between two finite segments (parameters in [0, 1]).</summary>
    internal static class Segments
    {
        internal static void Closest(Line a, Line b, out double s, out double t)
        {
            Vector3d d1 = a.Direction, d2 = b.Direction, r = a.From - b.From;
            double aa = d1 * d1, ee = d2 * d2, f = d2 * r;
            if (aa <= 1e-300 && ee <= 1e-300) { s = t = 0; return; }
            if (aa <= 1e-300) { s = 0; t = Clamp(f / ee); return; }
            double c = d1 * r;
            if (ee <= 1e-300) { t = 0; s = Clamp(-c / aa); return; }
            double bb = d1 * d2, denom = aa * ee - bb * bb;
            s = denom != 0 ? Clamp((bb * f - c * ee) / denom) : 0;
            t = (bb * s + f) / ee;
            if (t < 0) { t = 0; s = Clamp(-c / aa); }
            else if (t > 1) { t = 1; s = Clamp((bb - c) / aa); }
        }

        static double Clamp(double x) => Math.Max(0, Math.Min(1, x));

        /// <summary>Where the segment p-q passes through the triangle a-b-c (not lying in its plane), as a parameter on p-q.</summary>
        internal static bool CrossTriangle(Point3d p, Point3d q, Point3d a, Point3d b, Point3d c, out double s)
        {
            s = 0;
            Vector3d dir = q - p, e1 = b - a, e2 = c - a, h = Vector3d.CrossProduct(dir, e2);
            double det = e1 * h;
            if (Math.Abs(det) <= 1e-14 * Math.Max(1, e1.SquareLength * dir.Length)) return false;
            Vector3d r = p - a;
            double w1 = (r * h) / det;
            Vector3d k = Vector3d.CrossProduct(r, e1);
            double w2 = (dir * k) / det;
            s = (e2 * k) / det;
            return w1 >= 0 && w2 >= 0 && w1 + w2 <= 1 && s >= 0 && s <= 1;
        }
    }
}
