// Stand-in for RhinoCommon (Rhino.Geometry.Plane): an origin and an orthonormal frame, with real maths.
using System;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Plane : IEquatable<Plane>
    {
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection) : this()
        {
            Origin = origin;
            Vector3d x = xDirection, z = Vector3d.CrossProduct(xDirection, yDirection);
            if (!x.Unitize() || !z.Unitize()) { this = Unset; return; }
            XAxis = x; ZAxis = z; YAxis = Vector3d.CrossProduct(z, x);
        }

        public Plane(Point3d origin, Vector3d normal) : this()
        {
            Origin = origin;
            Vector3d z = normal, x = new Vector3d();
            if (!z.Unitize() || !x.PerpendicularTo(z)) { this = Unset; return; }
            XAxis = x; ZAxis = z; YAxis = Vector3d.CrossProduct(z, x);
        }

        public Plane(Plane other) : this() { this = other; }

        public Point3d Origin { get; set; }
        public Vector3d XAxis { get; set; }
        public Vector3d YAxis { get; set; }
        public Vector3d ZAxis { get; set; }
        public Vector3d Normal => ZAxis;
        public double OriginX { get => Origin.X; set => Origin = new Point3d(value, Origin.Y, Origin.Z); }
        public double OriginY { get => Origin.Y; set => Origin = new Point3d(Origin.X, value, Origin.Z); }
        public double OriginZ { get => Origin.Z; set => Origin = new Point3d(Origin.X, Origin.Y, value); }

        public static Plane WorldXY => new Plane { Origin = Point3d.Origin, XAxis = Vector3d.XAxis, YAxis = Vector3d.YAxis, ZAxis = Vector3d.ZAxis };
        public static Plane Unset => new Plane { Origin = Point3d.Unset, XAxis = Vector3d.Unset, YAxis = Vector3d.Unset, ZAxis = Vector3d.Unset };

        public bool IsValid
        {
            get
            {
                if (!Origin.IsValid || !XAxis.IsValid || !YAxis.IsValid || !ZAxis.IsValid) return false;
                const double tol = RhinoMath.SqrtEpsilon * 10;
                return XAxis.IsUnitVector && YAxis.IsUnitVector && ZAxis.IsUnitVector
                    && Math.Abs(XAxis * YAxis) <= tol && Math.Abs(YAxis * ZAxis) <= tol && Math.Abs(ZAxis * XAxis) <= tol
                    && (Vector3d.CrossProduct(XAxis, YAxis) - ZAxis).Length <= tol;
            }
        }

        public Point3d PointAt(double u, double v) => Origin + XAxis * u + YAxis * v;
        public Point3d PointAt(double u, double v, double w) => Origin + XAxis * u + YAxis * v + ZAxis * w;
        public Point3d ClosestPoint(Point3d point) => point - ZAxis * ((point - Origin) * ZAxis);
        public double DistanceTo(Point3d point) => (point - Origin) * ZAxis;

        public bool ClosestParameter(Point3d point, out double s, out double t)
        {
            Vector3d d = point - Origin;
            s = d * XAxis; t = d * YAxis;
            return true;
        }

        /// <summary>Coordinates of a world point in this plane's frame.</summary>
        public bool RemapToPlaneSpace(Point3d worldPoint, out Point3d planePoint)
        {
            Vector3d d = worldPoint - Origin;
            planePoint = new Point3d(d * XAxis, d * YAxis, d * ZAxis);
            return true;
        }

        public bool Transform(Transform xform)
        {
            var moved = new Plane(xform * Origin, xform * XAxis, xform * YAxis);
            if (!moved.IsValid) return false;
            this = moved;
            return true;
        }

        public bool Translate(Vector3d delta) { Origin += delta; return true; }
        public bool Rotate(double angle, Vector3d axis) => Transform(Geometry.Transform.Rotation(angle, axis, Origin));
        public bool Rotate(double angle, Vector3d axis, Point3d centerOfRotation) => Transform(Geometry.Transform.Rotation(angle, axis, centerOfRotation));

        /// <summary>Swaps the X and Y axes and reverses the Z axis.</summary>
        public void Flip()
        {
            Vector3d x = XAxis;
            XAxis = YAxis; YAxis = x; ZAxis = -ZAxis;
        }

        public Plane Clone() => this;

        public static bool operator ==(Plane a, Plane b) => a.Origin == b.Origin && a.XAxis == b.XAxis && a.YAxis == b.YAxis && a.ZAxis == b.ZAxis;
        public static bool operator !=(Plane a, Plane b) => !(a == b);
        public bool Equals(Plane other) => this == other;
        public override bool Equals(object obj) => obj is Plane p && this == p;
        public override int GetHashCode() => Origin.GetHashCode() ^ (XAxis.GetHashCode() * 397) ^ (YAxis.GetHashCode() * 7919);
        public override string ToString() => $"Origin={Origin} XAxis={XAxis}, YAxis={YAxis}, ZAxis={ZAxis}";
    }
}
