// Stand-in for RhinoCommon (Rhino.Geometry.Circle and Arc): exact circles and arcs in a plane.
using System;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Circle
    {
        public Circle(Plane plane, double radius) { Plane = plane; Radius = radius; }
        public Circle(Point3d center, double radius) : this(new Plane(center, Vector3d.XAxis, Vector3d.YAxis), radius) { }
        public Circle(double radius) : this(Plane.WorldXY, radius) { }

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
        public Point3d Center { get => Plane.Origin; set { var p = Plane; p.Origin = value; Plane = p; } }
        public Vector3d Normal => Plane.ZAxis;
        public double Diameter => 2 * Radius;
        public double Circumference => 2 * Math.PI * Math.Abs(Radius);
        public bool IsValid => Plane.IsValid && Radius > 0;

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

        public Point3d ClosestPoint(Point3d testPoint) { ClosestParameter(testPoint, out double t); return PointAt(t); }

        public bool Transform(Transform xform)
        {
            Point3d rim = xform * PointAt(0);
            var p = Plane;
            if (!p.Transform(xform)) return false;
            Plane = p; Radius = p.Origin.DistanceTo(rim);
            return true;
        }

        public NurbsCurve ToNurbsCurve() => new Arc(this, 2 * Math.PI).ToNurbsCurve();
    }

    [Serializable]
    public struct Arc
    {
        public Arc(Circle circle, double angleRadians) : this(circle, new Interval(0, angleRadians)) { }
        public Arc(Circle circle, Interval angleIntervalRadians) { Plane = circle.Plane; Radius = circle.Radius; AngleDomain = angleIntervalRadians; }
        public Arc(Plane plane, double radius, double angleRadians) : this(new Circle(plane, radius), angleRadians) { }
        public Arc(Point3d center, double radius, double angleRadians) : this(new Circle(center, radius), angleRadians) { }

        /// <summary>Arc from the start point through the interior point to the end point.</summary>
        public Arc(Point3d startPoint, Point3d pointOnInterior, Point3d endPoint) : this()
        {
            var c = new Circle(startPoint, pointOnInterior, endPoint);
            Plane = c.Plane; Radius = c.Radius;
            c.ClosestParameter(endPoint, out double end);
            AngleDomain = new Interval(0, end);
        }

        /// <summary>Arc leaving the start point along the tangent and ending at the end point.</summary>
        public Arc(Point3d pointA, Vector3d tangentA, Point3d pointB) : this()
        {
            Vector3d d = pointB - pointA, normal = Vector3d.CrossProduct(tangentA, d), toCenter = Vector3d.CrossProduct(normal, tangentA);
            if (!toCenter.Unitize() || !normal.Unitize()) { Plane = Plane.Unset; return; }
            double radius = d.SquareLength / (2 * (d * toCenter));
            Point3d center = pointA + toCenter * radius;
            Vector3d x = pointA - center;
            x.Unitize();
            var c = new Circle(new Plane(center, x, Vector3d.CrossProduct(normal, x)), radius);
            Plane = c.Plane; Radius = radius;
            c.ClosestParameter(pointB, out double end);
            AngleDomain = new Interval(0, end);
        }

        public Plane Plane { get; set; }
        public double Radius { get; set; }
        public Interval AngleDomain { get; set; }
        public double StartAngle => AngleDomain.T0;
        public double EndAngle => AngleDomain.T1;
        public double Angle => AngleDomain.Length;
        public Point3d Center => Plane.Origin;
        public Point3d StartPoint => PointAt(StartAngle);
        public Point3d MidPoint => PointAt(AngleDomain.Mid);
        public Point3d EndPoint => PointAt(EndAngle);
        public double Length => Math.Abs(Angle * Radius);
        public bool IsCircle => Math.Abs(Math.Abs(Angle) - 2 * Math.PI) <= RhinoMath.ZeroTolerance;
        public bool IsValid => Plane.IsValid && Radius > 0 && Angle != 0;
        Circle Circle => new Circle(Plane, Radius);

        public Point3d PointAt(double t) => Circle.PointAt(t);
        public Vector3d TangentAt(double t) => Circle.TangentAt(t);

        public double ClosestParameter(Point3d testPoint)
        {
            Circle.ClosestParameter(testPoint, out double t);
            t = StartAngle + (((t - StartAngle) % (2 * Math.PI)) + 2 * Math.PI) % (2 * Math.PI);
            if (t <= EndAngle) return t;
            return PointAt(StartAngle).DistanceTo(testPoint) <= PointAt(EndAngle).DistanceTo(testPoint) ? StartAngle : EndAngle;
        }

        public Point3d ClosestPoint(Point3d testPoint) => PointAt(ClosestParameter(testPoint));

        public void Reverse()
        {
            Plane = new Plane(Plane.Origin, Plane.XAxis, -Plane.YAxis);
            AngleDomain = new Interval(-EndAngle, -StartAngle);
        }

        public bool Transform(Transform xform)
        {
            var c = Circle;
            if (!c.Transform(xform)) return false;
            Plane = c.Plane; Radius = c.Radius;
            return true;
        }

        public NurbsCurve ToNurbsCurve() => new ArcCurve(this).ToNurbsCurve();
    }
}
