// Stand-in for RhinoCommon (Rhino.Geometry.Curve and its kinds): every curve is held as a polyline, its vertices with
// the curve parameter at each and whether the curve is smooth through each (sampled arcs and blends are; polyline
// corners are not). Arcs keep their exact form for evaluation. Lengths, divisions, frames, discontinuities, joining,
// blending, projection and planar boolean union are computed on that representation.
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace Rhino.Geometry
{
    public enum Continuity { C1_continuous = 2 }
    public enum BlendContinuity { Position = 0, Tangency = 1, Curvature = 2 }
    public enum PointContainment { Unset = 0, Inside = 1, Outside = 2, Coincident = 3 }

    [Serializable]
    public abstract class Curve : GeometryBase
    {
        internal List<Point3d> Pts = new List<Point3d>();
        internal List<double> Ts = new List<double>();
        internal List<bool> Smooth = new List<bool>();

        /// <summary>Sets the representation; no parameters means vertex i at parameter i, no flags means corners everywhere.</summary>
        internal void Set(IEnumerable<Point3d> points, IEnumerable<double> parameters, IEnumerable<bool> smooth)
        {
            Pts = points.ToList();
            Ts = parameters?.ToList() ?? Enumerable.Range(0, Pts.Count).Select(i => (double)i).ToList();
            Smooth = smooth?.ToList() ?? Enumerable.Repeat(false, Pts.Count).ToList();
        }

        internal void SetPoints(IEnumerable<Point3d> points) => Set(points, null, null);

        /// <summary>A polyline curve when no vertex is smooth, else a sampled free-form curve.</summary>
        internal static Curve Make(IEnumerable<Point3d> points, IEnumerable<double> parameters, IEnumerable<bool> smooth)
        {
            Curve c = smooth != null && smooth.Any(s => s) ? new NurbsCurve() : (Curve)new PolylineCurve();
            c.Set(points, parameters, smooth);
            return c;
        }

        internal override IEnumerable<Point3d> SpanPoints => Pts;
        public override bool IsValid => Pts.Count >= 2 && Pts.Any(p => p != Pts[0]);
        public override GeometryBase Duplicate() => DuplicateCurve();

        public Curve DuplicateCurve()
        {
            var c = (Curve)MemberwiseClone();
            c.Pts = new List<Point3d>(Pts);
            c.Ts = new List<double>(Ts);
            c.Smooth = new List<bool>(Smooth);
            return c;
        }

        public override bool Transform(Transform xform)
        {
            // This always reports success, while RhinoCommon's Transform returns false when the
            // transformation fails.
            for (int i = 0; i < Pts.Count; i++) Pts[i] = xform * Pts[i];
            return true;
        }

        public Interval Domain
        {
            get => new Interval(Ts[0], Ts[Ts.Count - 1]);
            set
            {
                Interval old = Domain;
                for (int i = 0; i < Ts.Count; i++) Ts[i] = value.ParameterAt(old.NormalizedParameterAt(Ts[i]));
            }
        }

        public bool IsClosed => Pts.Count > 2 && Pts[0].DistanceTo(Pts[Pts.Count - 1]) <= RhinoMath.ZeroTolerance;
        public Point3d PointAtStart => PointAt(Ts[0]);
        public Point3d PointAtEnd => PointAt(Ts[Ts.Count - 1]);
        public Vector3d TangentAtStart => TangentAt(Ts[0]);
        public Vector3d TangentAtEnd => TangentAt(Ts[Ts.Count - 1]);

        /// <summary>Index of the segment that holds the parameter (the one after a vertex).</summary>
        internal int SegmentIndex(double t)
        {
            int i = Ts.BinarySearch(t);
            if (i < 0) i = ~i - 1;
            return Math.Max(0, Math.Min(Ts.Count - 2, i));
        }

        public virtual Point3d PointAt(double t)
        {
            if (Pts.Count == 1) return Pts[0];
            int i = SegmentIndex(t);
            double span = Ts[i + 1] - Ts[i];
            return span == 0 ? Pts[i] : Pts[i] + (Pts[i + 1] - Pts[i]) * ((t - Ts[i]) / span);
        }

        /// <summary>The segment's direction; on smooth stretches blended between the vertex tangents, estimated to second order.</summary>
        public virtual Vector3d TangentAt(double t)
        {
            if (Pts.Count < 2) return Vector3d.Zero;
            int i = SegmentIndex(t);
            Vector3d v = Pts[i + 1] - Pts[i];
            if (Smooth[i] || Smooth[i + 1])
            {
                double f = Ts[i + 1] == Ts[i] ? 0 : Math.Max(0, Math.Min(1, (t - Ts[i]) / (Ts[i + 1] - Ts[i])));
                v = VertexTangent(i, 1) * (1 - f) + VertexTangent(i + 1, -1) * f;
            }
            v.Unitize();
            return v;
        }

        /// <summary>Tangent at a vertex: central difference where smooth, else one-sided (side 1 after it, -1 before it).</summary>
        Vector3d VertexTangent(int k, int side)
        {
            Vector3d v;
            if (Smooth[k] && k > 0 && k + 1 < Pts.Count) v = Pts[k + 1] - Pts[k - 1];
            else if (k + 2 * side >= 0 && k + 2 * side < Pts.Count && Smooth[k + side]) v = (Pts[k + side] - Pts[k]) * (4.0 * side) - (Pts[k + 2 * side] - Pts[k]) * side;
            else v = (Pts[k + side] - Pts[k]) * side;
            v.Unitize();
            return v;
        }

        double[] CumulativeLengths()
        {
            var c = new double[Pts.Count];
            for (int i = 1; i < Pts.Count; i++) c[i] = c[i - 1] + Pts[i - 1].DistanceTo(Pts[i]);
            return c;
        }

        /// <summary>Arc length from the start of the curve to a parameter.</summary>
        internal virtual double LengthAt(double t)
        {
            int i = SegmentIndex(t);
            return CumulativeLengths()[i] + Pts[i].DistanceTo(PointAt(t));
        }

        /// <summary>Parameter at an arc length from the start of the curve.</summary>
        internal virtual double ParameterAtLength(double length)
        {
            double[] c = CumulativeLengths();
            for (int i = 0; i + 1 < Pts.Count; i++)
            {
                double segment = c[i + 1] - c[i];
                if (length <= c[i + 1] || i + 2 == Pts.Count)
                    return segment == 0 ? Ts[i] : Ts[i] + (Ts[i + 1] - Ts[i]) * Math.Max(0, Math.Min(1, (length - c[i]) / segment));
            }
            return Ts[0];
        }

        /// <summary>
        /// For curves other than arcs, the length is that of the stored polyline. A sampled
        /// free-form curve, such as a blend, therefore comes out a little shorter than the exact
        /// arc length that RhinoCommon computes.
        /// </summary>
        public double GetLength() => LengthAt(Ts[Ts.Count - 1]);
        public double GetLength(Interval subdomain) => Math.Abs(LengthAt(subdomain.Max) - LengthAt(subdomain.Min));

        public bool NormalizedLengthParameter(double s, out double t)
        {
            t = ParameterAtLength(s * GetLength());
            return s >= -RhinoMath.SqrtEpsilon && s <= 1 + RhinoMath.SqrtEpsilon;
        }

        public Point3d PointAtNormalizedLength(double length)
        {
            NormalizedLengthParameter(length, out double t);
            return PointAt(t);
        }

        /// <summary>Parameters of points at equal arc lengths; a closed curve does not repeat its start at its end.</summary>
        public double[] DivideByCount(int segmentCount, bool includeEnds)
        {
            if (segmentCount < 1 || !IsValid) return null;
            double length = GetLength();
            int first = includeEnds ? 0 : 1, last = includeEnds && !IsClosed ? segmentCount : segmentCount - 1;
            var result = new List<double>();
            for (int k = first; k <= last; k++) result.Add(k == segmentCount ? Ts[Ts.Count - 1] : ParameterAtLength(length * k / segmentCount));
            return result.ToArray();
        }

        /// <summary>Parameters of points every segment length along the curve.</summary>
        public double[] DivideByLength(double segmentLength, bool includeEnds)
        {
            double length = GetLength();
            if (!(segmentLength > 0) || segmentLength > length) return null;
            var result = new List<double>();
            for (int k = includeEnds ? 0 : 1; k * segmentLength <= length + RhinoMath.SqrtEpsilon; k++)
            {
                if (!includeEnds && Math.Abs(k * segmentLength - length) <= RhinoMath.SqrtEpsilon) break;
                result.Add(ParameterAtLength(k * segmentLength));
            }
            return result.ToArray();
        }

        public bool IsLinear() => IsLinear(RhinoMath.ZeroTolerance);
        public bool IsLinear(double tolerance)
        {
            if (!IsValid || IsClosed || Smooth.Any(s => s)) return false;
            var chord = new Line(Pts[0], Pts[Pts.Count - 1]);
            return Pts.All(p => chord.DistanceTo(p, true) <= tolerance);
        }

        public bool TryGetPolyline(out Polyline polyline)
        {
            polyline = Smooth.Any(s => s) ? null : new Polyline(Pts);
            return polyline != null;
        }

        /// <summary>The plane of the vertices (Newell's normal), or a plane through a straight curve.</summary>
        public bool TryGetPlane(out Plane plane, double tolerance)
        {
            plane = Plane.Unset;
            if (!IsValid) return false;
            Vector3d normal = Vector3d.Zero, x = Pts[Pts.Count - 1] - Pts[0];
            for (int i = 0; i < Pts.Count; i++)
            {
                Point3d a = Pts[i], b = Pts[(i + 1) % Pts.Count];
                normal += new Vector3d((a.Y - b.Y) * (a.Z + b.Z), (a.Z - b.Z) * (a.X + b.X), (a.X - b.X) * (a.Y + b.Y));
            }
            if (x.IsTiny(RhinoMath.ZeroTolerance)) x = Pts.Select(p => p - Pts[0]).OrderByDescending(v => v.SquareLength).First();
            if (normal.IsTiny(RhinoMath.ZeroTolerance)) { var n = new Vector3d(); n.PerpendicularTo(x); normal = n; }
            plane = new Plane(Pts[0], normal);
            plane = new Plane(Pts[0], x - plane.ZAxis * (x * plane.ZAxis), Vector3d.CrossProduct(plane.ZAxis, x));
            Plane p0 = plane;
            return plane.IsValid && Pts.All(p => Math.Abs(p0.DistanceTo(p)) <= tolerance);
        }

        /// <summary>Where a point lies against a closed planar curve, tested in the plane (even-odd crossings).</summary>
        public PointContainment Contains(Point3d testPoint, Plane plane, double tolerance)
        {
            if (!IsClosed) return PointContainment.Unset;
            if (DistanceTo(plane.ClosestPoint(testPoint)) <= tolerance) return PointContainment.Coincident;
            plane.ClosestParameter(testPoint, out double x, out double y);
            bool inside = false;
            var uv = Pts.Select(p => { plane.ClosestParameter(p, out double u, out double v); return new Point2d(u, v); }).ToList();
            for (int i = 0, j = uv.Count - 1; i < uv.Count; j = i++)
                if ((uv[i].Y > y) != (uv[j].Y > y) && x < uv[j].X + (uv[i].X - uv[j].X) * (y - uv[j].Y) / (uv[i].Y - uv[j].Y))
                    inside = !inside;
            return inside ? PointContainment.Inside : PointContainment.Outside;
        }

        /// <summary>Rotation-minimizing frame with Z along the tangent, carried from the start of the curve.</summary>
        public bool PerpendicularFrameAt(double t, out Plane plane)
        {
            plane = Plane.Unset;
            if (!IsValid) return false;
            Vector3d tangent = TangentAt(Ts[0]), x = new Vector3d();
            if (!IsLinear() && TryGetPlane(out Plane curvePlane, RhinoMath.SqrtEpsilon)) x = Vector3d.CrossProduct(curvePlane.ZAxis, tangent);
            else x.PerpendicularTo(tangent);
            int last = SegmentIndex(t);
            var directions = Enumerable.Range(0, last + 1).Select(i => Pts[i + 1] - Pts[i]).Where(v => !v.IsTiny(RhinoMath.ZeroTolerance)).ToList();
            directions.Add(TangentAt(t));
            foreach (Vector3d next in directions)
            {
                x = Geometry.Transform.Rotation(tangent, next, Point3d.Origin) * x;
                tangent = next;
                tangent.Unitize();
            }
            x -= tangent * (x * tangent);
            plane = new Plane(PointAt(t), x, Vector3d.CrossProduct(tangent, x));
            return plane.IsValid;
        }

        /// <summary>Next corner strictly between t0 and t1 (a vertex where the direction turns and the curve is not smooth).</summary>
        public bool GetNextDiscontinuity(Continuity continuityType, double t0, double t1, out double t)
        {
            // The continuity type is ignored, so every turning vertex that is not smooth counts.
            // RhinoCommon instead tests for the requested kind of discontinuity.
            t = RhinoMath.UnsetValue;
            for (int i = 1; i + 1 < Pts.Count; i++)
            {
                if (Ts[i] <= Math.Min(t0, t1) || Ts[i] >= Math.Max(t0, t1) || Smooth[i]) continue;
                Vector3d a = Pts[i] - Pts[i - 1], b = Pts[i + 1] - Pts[i];
                if (a.IsTiny(RhinoMath.ZeroTolerance) || b.IsTiny(RhinoMath.ZeroTolerance) || Vector3d.VectorAngle(a, b) <= RhinoMath.SqrtEpsilon) continue;
                t = Ts[i];
                return true;
            }
            return false;
        }

        /// <summary>Vertices of the curve (arcs sampled within the tolerance), segments split to at most maxEdgeLength,
        /// vertices closer than minEdgeLength to the previous one dropped.</summary>
        public PolylineCurve ToPolyline(int mainSegmentCount, int subSegmentCount, double maxAngleRadians, double maxChordLengthRatio,
            double maxAspectRatio, double tolerance, double minEdgeLength, double maxEdgeLength, bool keepStartPoint)
        {
            // Only tolerance, minEdgeLength and maxEdgeLength are read here. mainSegmentCount,
            // subSegmentCount, maxAngleRadians, maxChordLengthRatio, maxAspectRatio and
            // keepStartPoint have no effect, while RhinoCommon applies them when it builds the
            // polyline.
            var points = new List<Point3d>();
            foreach (Point3d p in SampledPoints(tolerance))
            {
                if (points.Count > 0 && maxEdgeLength > 0)
                {
                    Point3d a = points[points.Count - 1];
                    int pieces = (int)Math.Ceiling(a.DistanceTo(p) / maxEdgeLength);
                    for (int k = 1; k < pieces; k++) points.Add(a + (p - a) * ((double)k / pieces));
                }
                points.Add(p);
            }
            if (minEdgeLength > 0)
            {
                var kept = new List<Point3d> { points[0] };
                for (int i = 1; i < points.Count; i++)
                {
                    bool end = i == points.Count - 1;
                    if (kept[kept.Count - 1].DistanceTo(points[i]) >= minEdgeLength || (end && kept.Count == 1)) kept.Add(points[i]);
                    else if (end) kept[kept.Count - 1] = points[i];
                }
                points = kept;
            }
            return new PolylineCurve(points);
        }

        internal virtual IEnumerable<Point3d> SampledPoints(double tolerance) => Pts;

        /// <summary>The piece of the curve between two parameters, keeping the curve's parameters.</summary>
        internal Curve SubCurve(double t0, double t1)
        {
            var indices = Enumerable.Range(0, Pts.Count).Where(i => Ts[i] > t0 && Ts[i] < t1).ToList();
            return Make(new[] { PointAt(t0) }.Concat(indices.Select(i => Pts[i])).Concat(new[] { PointAt(t1) }),
                new[] { t0 }.Concat(indices.Select(i => Ts[i])).Concat(new[] { t1 }),
                new[] { false }.Concat(indices.Select(i => Smooth[i])).Concat(new[] { false }));
        }

        /// <summary>Distance from a point to the curve's polyline.</summary>
        internal double DistanceTo(Point3d point)
        {
            double best = Pts.Count == 1 ? Pts[0].DistanceTo(point) : double.MaxValue;
            for (int i = 0; i + 1 < Pts.Count; i++) best = Math.Min(best, new Line(Pts[i], Pts[i + 1]).DistanceTo(point, true));
            return best;
        }

        public bool Reverse()
        {
            Pts.Reverse();
            Smooth.Reverse();
            Ts = Ts.Select(t => -t).Reverse().ToList();
            OnReversed();
            return true;
        }

        internal virtual void OnReversed() { }

        public NurbsCurve ToNurbsCurve()
        {
            // The stored vertices, parameters and smooth flags are only copied over. An arc
            // therefore becomes its polyline of at most 2 degrees per segment, not the exact
            // rational NURBS circle that RhinoCommon returns.
            var c = new NurbsCurve();
            c.Set(Pts, Ts, Smooth);
            return c;
        }

        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves) => JoinCurves(inputCurves, 2.1 * RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, false);
        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves, double joinTolerance) => JoinCurves(inputCurves, joinTolerance, false);

        /// <summary>Chains curves whose ends meet within the tolerance; pieces are turned round unless directions are kept.</summary>
        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves, double joinTolerance, bool preserveDirection)
        {
            var pool = inputCurves.Where(c => c != null && c.IsValid).Select(c => c.DuplicateCurve()).ToList();
            var joined = new List<Curve>();
            while (pool.Count > 0)
            {
                Curve chain = pool[0];
                pool.RemoveAt(0);
                var pts = new List<Point3d>(chain.Pts);
                var smooth = new List<bool>(chain.Smooth);
                Vector3d startTangent = chain.TangentAtStart, endTangent = chain.TangentAtEnd;
                for (bool grown = true; grown && pts[0].DistanceTo(pts[pts.Count - 1]) > joinTolerance;)
                {
                    grown = false;
                    foreach (Curve c in pool)
                    {
                        bool atEnd = pts[pts.Count - 1].DistanceTo(c.Pts[0]) <= joinTolerance || (!preserveDirection && pts[pts.Count - 1].DistanceTo(c.Pts[c.Pts.Count - 1]) <= joinTolerance);
                        bool atStart = !atEnd && (pts[0].DistanceTo(c.Pts[c.Pts.Count - 1]) <= joinTolerance || (!preserveDirection && pts[0].DistanceTo(c.Pts[0]) <= joinTolerance));
                        if (!atEnd && !atStart) continue;
                        if ((atEnd && pts[pts.Count - 1].DistanceTo(c.Pts[0]) > joinTolerance) || (atStart && pts[0].DistanceTo(c.Pts[c.Pts.Count - 1]) > joinTolerance)) c.Reverse();
                        if (atEnd)
                        {
                            smooth[smooth.Count - 1] = endTangent.IsParallelTo(c.TangentAtStart, RhinoMath.SqrtEpsilon) == 1;
                            pts.AddRange(c.Pts.Skip(1)); smooth.AddRange(c.Smooth.Skip(1));
                            endTangent = c.TangentAtEnd;
                        }
                        else
                        {
                            smooth[0] = startTangent.IsParallelTo(c.TangentAtEnd, RhinoMath.SqrtEpsilon) == 1;
                            pts.InsertRange(0, c.Pts.Take(c.Pts.Count - 1)); smooth.InsertRange(0, c.Smooth.Take(c.Smooth.Count - 1));
                            startTangent = c.TangentAtStart;
                        }
                        pool.Remove(c);
                        grown = true;
                        break;
                    }
                }
                if (pts.Count > 2 && pts[0].DistanceTo(pts[pts.Count - 1]) <= joinTolerance) pts[pts.Count - 1] = pts[0];
                joined.Add(chain.Pts.Count == pts.Count ? chain : Make(pts, null, smooth));
            }
            return joined.ToArray();
        }

        /// <summary>Bezier blend from the end of curveA to the start of curveB: a line, a cubic matching both tangents,
        /// or a quintic that also matches the (straight) curvature; the bulges scale the tangent handles.</summary>
        public static Curve CreateBlendCurve(Curve curveA, Curve curveB, BlendContinuity continuity, double bulgeA, double bulgeB)
        {
            Point3d p0 = curveA.PointAtEnd, p1 = curveB.PointAtStart;
            Vector3d t0 = curveA.TangentAtEnd, t1 = curveB.TangentAtStart;
            double d = p0.DistanceTo(p1);
            Point3d[] control;
            if (continuity == BlendContinuity.Position) control = new[] { p0, p1 };
            else if (continuity == BlendContinuity.Tangency) control = new[] { p0, p0 + t0 * (bulgeA * d / 3), p1 - t1 * (bulgeB * d / 3), p1 };
            else control = new[] { p0, p0 + t0 * (bulgeA * d / 5), p0 + t0 * (2 * bulgeA * d / 5), p1 - t1 * (2 * bulgeB * d / 5), p1 - t1 * (bulgeB * d / 5), p1 };
            // The blend is returned as 32 sampled segments, or one for a position blend, rather
            // than as the exact Bezier NURBS curve that RhinoCommon builds. For curvature
            // continuity, the inputs' curvature is not read: the handles only lie along the end
            // tangents, so curved ends are not matched as they are in RhinoCommon.
            int n = control.Length == 2 ? 1 : 32;
            var points = Enumerable.Range(0, n + 1).Select(i => Bezier(control, (double)i / n)).ToList();
            return Make(points, Enumerable.Range(0, n + 1).Select(i => (double)i / n), Enumerable.Range(0, n + 1).Select(i => i > 0 && i < n));
        }

        static Point3d Bezier(Point3d[] control, double t)
        {
            var p = (Point3d[])control.Clone();
            for (int level = p.Length - 1; level > 0; level--)
                for (int i = 0; i < level; i++) p[i] = p[i] + (p[i + 1] - p[i]) * t;
            return p[0];
        }

        /// <summary>Union of closed curves lying in the plane of the first one, computed by Clipper2 in that plane.</summary>
        public static Curve[] CreateBooleanUnion(IEnumerable<Curve> curves, double tolerance)
        {
            var closed = curves.Where(c => c != null && c.IsClosed).ToList();
            if (closed.Count == 0 || !closed[0].TryGetPlane(out Plane plane, Math.Max(tolerance, RhinoMath.ZeroTolerance))) return new Curve[0];
            var paths = new PathsD();
            foreach (Curve c in closed)
            {
                var path = new PathD(c.SampledPoints(tolerance).Select(p => { plane.ClosestParameter(p, out double u, out double v); return new PointD(u, v); }));
                if (Clipper.Area(path) < 0) path.Reverse();
                paths.Add(path);
            }
            int digits = Math.Max(0, Math.Min(8, 2 + (int)Math.Ceiling(-Math.Log10(Math.Max(tolerance, 1e-8)))));
            return Clipper.Union(paths, new PathsD(), FillRule.NonZero, digits)
                .Where(p => p.Count > 2)
                .Select(p => (Curve)new PolylineCurve(p.Concat(new[] { p[0] }).Select(q => plane.PointAt(q.x, q.y))))
                .ToArray();
        }

        public static Curve ProjectToPlane(Curve curve, Plane plane)
        {
            Curve projected = curve is ArcCurve ? curve.ToNurbsCurve() : curve.DuplicateCurve();
            projected.Transform(Geometry.Transform.PlanarProjection(plane));
            return projected;
        }
    }

    [Serializable]
    public class PolylineCurve : Curve
    {
        public PolylineCurve() { }
        public PolylineCurve(IEnumerable<Point3d> points) { SetPoints(points); }
    }

    [Serializable]
    public class LineCurve : Curve
    {
        public LineCurve(Line line) : this(line.From, line.To) { }
        public LineCurve(Point3d from, Point3d to) { Set(new[] { from, to }, new[] { 0, from.DistanceTo(to) }, null); }
    }

    /// <summary>A free-form curve, held as its sampled points.</summary>
    [Serializable]
    public class NurbsCurve : Curve
    {
        internal NurbsCurve() { }
        internal NurbsCurve(IEnumerable<Point3d> points) { SetPoints(points); }
    }

    /// <summary>An arc or circle: evaluated exactly, held as a polyline of at most 2 degrees per segment.</summary>
    [Serializable]
    public class ArcCurve : Curve
    {
        public ArcCurve(Arc arc)
        {
            Arc = arc;
            int n = Math.Max(2, (int)Math.Ceiling(Math.Abs(arc.Angle) / RhinoMath.ToRadians(2)));
            Set(Enumerable.Range(0, n + 1).Select(i => arc.PointAt(arc.AngleDomain.ParameterAt((double)i / n))),
                Enumerable.Range(0, n + 1).Select(i => arc.AngleDomain.ParameterAt((double)i / n)),
                Enumerable.Range(0, n + 1).Select(i => i > 0 && i < n));
        }

        public Arc Arc { get; private set; }

        double AngleAt(double t) => Arc.AngleDomain.ParameterAt(Domain.NormalizedParameterAt(t));
        public override Point3d PointAt(double t) => Arc.PointAt(AngleAt(t));
        public override Vector3d TangentAt(double t) => Arc.TangentAt(AngleAt(t));
        internal override double LengthAt(double t) => Math.Abs(Domain.NormalizedParameterAt(t)) * Arc.Length;
        internal override double ParameterAtLength(double length) => Domain.ParameterAt(Math.Max(0, Math.Min(1, length / Arc.Length)));

        /// <summary>The arc sampled so that no chord strays further than the tolerance from it.</summary>
        internal override IEnumerable<Point3d> SampledPoints(double tolerance)
        {
            if (!(tolerance > 0) || tolerance >= Arc.Radius) return Pts;
            int n = Math.Max(1, (int)Math.Ceiling(Math.Abs(Arc.Angle) / (2 * Math.Acos(1 - tolerance / Arc.Radius))));
            return Enumerable.Range(0, n + 1).Select(i => PointAt(Domain.ParameterAt((double)i / n)));
        }

        public override bool Transform(Transform xform)
        {
            var a = Arc;
            a.Transform(xform);
            Arc = a;
            return base.Transform(xform);
        }

        internal override void OnReversed()
        {
            var a = Arc;
            a.Reverse();
            Arc = a;
        }
    }
}
