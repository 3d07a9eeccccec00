// Stand-in for RhinoCommon (Rhino.Geometry.Line and Polyline): straight segments and point chains, with real maths.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Collections;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Line : IEquatable<Line>
    {
        public Line(Point3d from, Point3d to) { From = from; To = to; }
        public Line(Point3d start, Vector3d span) : this(start, start + span) { }
        public Line(Point3d start, Vector3d direction, double length) : this(start, start + UnitOf(direction) * length) { }

        public Point3d From { get; set; }
        public Point3d To { get; set; }
        public static Line Unset => new Line(Point3d.Unset, Point3d.Unset);

        public Vector3d Direction => To - From;
        public double Length => From.DistanceTo(To);
        public bool IsValid => From.IsValid && To.IsValid && From != To;

        static Vector3d UnitOf(Vector3d v) { v.Unitize(); return v; }

        public Point3d PointAt(double t) => From + Direction * t;

        public double ClosestParameter(Point3d testPoint)
        {
            Vector3d d = Direction;
            double l2 = d.SquareLength;
            return l2 > 0 ? ((testPoint - From) * d) / l2 : 0;
        }

        public Point3d ClosestPoint(Point3d testPoint, bool limitToFiniteSegment)
        {
            double t = ClosestParameter(testPoint);
            if (limitToFiniteSegment) t = Math.Max(0, Math.Min(1, t));
            return PointAt(t);
        }

        public double DistanceTo(Point3d testPoint, bool limitToFiniteSegment) => ClosestPoint(testPoint, limitToFiniteSegment).DistanceTo(testPoint);

        public bool Transform(Transform xform) { From = xform * From; To = xform * To; return true; }
        public NurbsCurve ToNurbsCurve() => new NurbsCurve(new[] { From, To });

        public static bool operator ==(Line a, Line b) => a.From == b.From && a.To == b.To;
        public static bool operator !=(Line a, Line b) => !(a == b);
        public bool Equals(Line other) => this == other;
        public override bool Equals(object obj) => obj is Line l && this == l;
        public override int GetHashCode() => From.GetHashCode() ^ (To.GetHashCode() * 397);
        public override string ToString() => From + "," + To;
    }

    public class Polyline : Point3dList
    {
        public Polyline() { }
        public Polyline(IEnumerable<Point3d> collection) : base(collection) { }

        /// <summary>At least one segment, and no segment of zero length.</summary>
        public bool IsValid => Count >= 2 && this.Zip(this.Skip(1), (a, b) => a != b).All(distinct => distinct);
        public bool IsClosed => Count > 2 && First.DistanceTo(Last) <= RhinoMath.ZeroTolerance;
        public int SegmentCount => Math.Max(0, Count - 1);

        public double Length
        {
            get { double l = 0; for (int i = 1; i < Count; i++) l += this[i - 1].DistanceTo(this[i]); return l; }
        }

        public Line SegmentAt(int index) => new Line(this[index], this[index + 1]);

        /// <summary>Point at a parameter where vertex i sits at parameter i.</summary>
        public Point3d PointAt(double t)
        {
            if (Count == 1) return this[0];
            int i = Math.Max(0, Math.Min(Count - 2, (int)Math.Floor(t)));
            return SegmentAt(i).PointAt(t - i);
        }

        public Line[] GetSegments()
        {
            var lines = new Line[SegmentCount];
            for (int i = 0; i < lines.Length; i++) lines[i] = SegmentAt(i);
            return lines;
        }

        /// <summary>Removes points that lie within the tolerance of the point before them; returns how many.</summary>
        public int RemoveNearlyEqualSubsequentPoints(double tolerance)
        {
            int before = Count;
            for (int i = Count - 1; i > 0; i--) if (this[i].DistanceTo(this[i - 1]) <= tolerance) RemoveAt(i);
            return before - Count;
        }

        public PolylineCurve ToPolylineCurve() => new PolylineCurve(this);
    }
}
