// Stand-in for RhinoCommon (Rhino.Geometry.Circle and Arc): exact circles and arcs in a plane.
using System;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Circle
    {
        public Circle(Plane plane, double radius) { Plane = plane; Radius = radius; }

        /// <summary>Circle through three points; the points run counter-clockwise around the plane's normal.</summary>
        public Circle(Point3d point1, Point3d point2, Point3d point3) : this()
        {
            Vector3d u = point2 - point1, v = point3 - point1, w = Vector3d.CrossProduct(u, v);
            double w2 = w.SquareLength;
            if (w2 <= RhinoMath.ZeroTolerance) { Plane = Plane.Unset; Radius = 0; return; }
            Point3d center = point1 + (Vector3d.CrossProduct(v, w) * u.SquareLength + Vector3d.CrossProduct(w, u) * v.SquareLength) / (2 * w2);
            Vector3d x = point1 - center, z = w;
            x.Unitize(); z.Unitize();
            Plane = new Plane(center, x, Vector3d.CrossProduct(z, x));
            Radius = center.DistanceTo(point1);
        }

        public Plane Plane { get; set; }
        public double Radius { get; set; }

        public Point3d PointAt(double t) => Plane.PointAt(Radius * Math.Cos(t), Radius * Math.Sin(t));
        public Vector3d TangentAt(double t) => Plane.XAxis * -Math.Sin(t) + Plane.YAxis * Math.Cos(t);

        /// <summary>Angle in [0, 2pi) of the point's projection onto the circle's plane.</summary>
        public bool ClosestParameter(Point3d testPoint, out double t)
        {
            Plane.ClosestParameter(testPoint, out double s, out double r);
            t = s == 0 && r == 0 ? 0 : Math.Atan2(r, s);
            if (t < 0) t += 2 * Math.PI;
            return true;
        }

        public bool Transform(Transform xform)
        {
            Point3d rim = xform * PointAt(0);
            var p = Plane;
            if (!p.Transform(xform)) return false;
            Plane = p; Radius = p.Origin.DistanceTo(rim);
            return true;
        }
    }

    [Serializable]
    public struct Arc
    {
        /// <summary>Arc from the start point through the interior point to the end point.</summary>
        public Arc(Point3d startPoint, Point3d pointOnInterior, Point3d endPoint) : this()
        {
            var c = new Circle(startPoint, pointOnInterior, endPoint);
            Plane = c.Plane; Radius = c.Radius;
            c.ClosestParameter(endPoint, out double end);
            AngleDomain = new Interval(0, end);
        }

        public Plane Plane { get; set; }
        public double Radius { get; set; }
        public Interval AngleDomain { get; set; }
        public double Angle => AngleDomain.Length;
        public double Length => Math.Abs(Angle * Radius);
        Circle Circle => new Circle(Plane, Radius);

        public Point3d PointAt(double t) => Circle.PointAt(t);
        public Vector3d TangentAt(double t) => Circle.TangentAt(t);

        /// <summary>Runs the other way: the plane's Y axis is reversed and the angles negated.</summary>
        public void Reverse()
        {
            Plane = new Plane(Plane.Origin, Plane.XAxis, -Plane.YAxis);
            AngleDomain = new Interval(-AngleDomain.T1, -AngleDomain.T0);
        }

        public bool Transform(Transform xform)
        {
            var c = Circle;
            if (!c.Transform(xform)) return false;
            Plane = c.Plane; Radius = c.Radius;
            return true;
        }
    }
}
