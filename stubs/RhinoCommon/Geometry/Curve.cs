// Stand-in for RhinoCommon (Rhino.Geometry.Curve and its kinds): every curve is held as a polyline,
// its vertices with the curve parameter at each; arcs keep their exact form for evaluation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    [Serializable]
    public abstract class Curve : GeometryBase
    {
        internal List<Point3d> Pts = new List<Point3d>();
        internal List<double> Ts = new List<double>();

        /// <summary>Sets the polyline with vertex i at parameter i.</summary>
        internal void SetPoints(IEnumerable<Point3d> points)
        {
            Pts = points.ToList();
            Ts = Enumerable.Range(0, Pts.Count).Select(i => (double)i).ToList();
        }

        internal override IEnumerable<Point3d> SpanPoints => Pts;
        public override bool IsValid => Pts.Count >= 2 && Pts.Any(p => p != Pts[0]);
        public override GeometryBase Duplicate() => DuplicateCurve();

        public virtual Curve DuplicateCurve()
        {
            var c = (Curve)MemberwiseClone();
            c.Pts = new List<Point3d>(Pts);
            c.Ts = new List<double>(Ts);
            return c;
        }

        public override bool Transform(Transform xform)
        {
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
        public Point3d PointAtStart => Pts[0];
        public Point3d PointAtEnd => Pts[Pts.Count - 1];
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

        public virtual Vector3d TangentAt(double t)
        {
            if (Pts.Count < 2) return Vector3d.Zero;
            int i = SegmentIndex(t);
            Vector3d v = Pts[i + 1] - Pts[i];
            v.Unitize();
            return v;
        }

        public virtual double GetLength()
        {
            double l = 0;
            for (int i = 1; i < Pts.Count; i++) l += Pts[i - 1].DistanceTo(Pts[i]);
            return l;
        }

        public bool Reverse()
        {
            Pts.Reverse();
            Ts = Ts.Select(t => -t).Reverse().ToList();
            OnReversed();
            return true;
        }

        internal virtual void OnReversed() { }

        public virtual NurbsCurve ToNurbsCurve() => new NurbsCurve(Pts) { Ts = new List<double>(Ts) };
    }

    [Serializable]
    public class PolylineCurve : Curve
    {
        public PolylineCurve() { }
        public PolylineCurve(IEnumerable<Point3d> points) { SetPoints(points); }
        public int PointCount => Pts.Count;
        public Point3d Point(int index) => Pts[index];
        public Polyline ToPolyline() => new Polyline(Pts);
    }

    [Serializable]
    public class LineCurve : Curve
    {
        public LineCurve(Line line) : this(line.From, line.To) { }
        public LineCurve(Point3d from, Point3d to)
        {
            Pts = new List<Point3d> { from, to };
            Ts = new List<double> { 0, from.DistanceTo(to) };
        }

        public Line Line => new Line(Pts[0], Pts[1]);
    }

    [Serializable]
    public class NurbsCurve : Curve
    {
        public NurbsCurve(IEnumerable<Point3d> points) { SetPoints(points); }
    }

    /// <summary>An arc or circle: evaluated exactly, held as a polyline of at most 2 degrees per segment.</summary>
    [Serializable]
    public class ArcCurve : Curve
    {
        public ArcCurve(Arc arc)
        {
            Arc = arc;
            int n = Math.Max(2, (int)Math.Ceiling(Math.Abs(arc.Angle) / RhinoMath.ToRadians(2)));
            for (int i = 0; i <= n; i++)
            {
                double t = arc.AngleDomain.ParameterAt((double)i / n);
                Pts.Add(arc.PointAt(t));
                Ts.Add(t);
            }
        }

        public ArcCurve(Circle circle) : this(new Arc(circle, 2 * Math.PI)) { }

        public Arc Arc { get; private set; }
        public double Radius => Arc.Radius;
        public bool IsCompleteCircle => Arc.IsCircle;
        internal IEnumerable<Point3d> Points => Pts;

        double AngleAt(double t) => Arc.AngleDomain.ParameterAt(Domain.NormalizedParameterAt(t));
        public override Point3d PointAt(double t) => Arc.PointAt(AngleAt(t));
        public override Vector3d TangentAt(double t) => Arc.TangentAt(AngleAt(t));
        public override double GetLength() => Arc.Length;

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
