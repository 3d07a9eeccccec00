// Stand-in for RhinoCommon (Rhino.Geometry.BoundingBox and Box): axis-aligned and plane-aligned boxes, with real maths.
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    [Serializable]
    public struct BoundingBox
    {
        public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }
        public BoundingBox(double minX, double minY, double minZ, double maxX, double maxY, double maxZ)
            : this(new Point3d(minX, minY, minZ), new Point3d(maxX, maxY, maxZ)) { }

        public BoundingBox(IEnumerable<Point3d> points) : this()
        {
            this = Empty;
            foreach (Point3d p in points) Union(p);
        }

        public Point3d Min { get; set; }
        public Point3d Max { get; set; }
        public static BoundingBox Empty => new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0));

        public bool IsValid => Min.IsValid && Max.IsValid && Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;
        public Point3d Center => 0.5 * (Min + Max);

        /// <summary>Corners: the four at Min.Z counter-clockwise from Min, then the four at Max.Z.</summary>
        public Point3d[] GetCorners()
        {
            if (!IsValid) return null;
            return new[]
            {
                new Point3d(Min.X, Min.Y, Min.Z), new Point3d(Max.X, Min.Y, Min.Z), new Point3d(Max.X, Max.Y, Min.Z), new Point3d(Min.X, Max.Y, Min.Z),
                new Point3d(Min.X, Min.Y, Max.Z), new Point3d(Max.X, Min.Y, Max.Z), new Point3d(Max.X, Max.Y, Max.Z), new Point3d(Min.X, Max.Y, Max.Z),
            };
        }

        public void Union(Point3d point)
        {
            if (!point.IsValid) return;
            if (!IsValid) { Min = Max = point; return; }
            Min = new Point3d(Math.Min(Min.X, point.X), Math.Min(Min.Y, point.Y), Math.Min(Min.Z, point.Z));
            Max = new Point3d(Math.Max(Max.X, point.X), Math.Max(Max.Y, point.Y), Math.Max(Max.Z, point.Z));
        }

        public void Union(BoundingBox other)
        {
            if (!other.IsValid) return;
            if (!IsValid) { this = other; return; }
            Union(other.Min); Union(other.Max);
        }

        public static BoundingBox Union(BoundingBox a, BoundingBox b) { a.Union(b); return a; }

        /// <summary>Becomes the box around the eight transformed corners.</summary>
        public bool Transform(Transform xform)
        {
            if (!IsValid) return false;
            var corners = GetCorners();
            for (int i = 0; i < corners.Length; i++) corners[i] = xform * corners[i];
            this = new BoundingBox(corners);
            return IsValid;
        }

        public override string ToString() => Min + " - " + Max;
    }

    [Serializable]
    public struct Box
    {
        public Box(Plane basePlane, Interval xSize, Interval ySize, Interval zSize) { Plane = basePlane; X = xSize; Y = ySize; Z = zSize; }
        public Box(BoundingBox bbox) : this(Plane.WorldXY, bbox) { }
        public Box(Plane basePlane, BoundingBox boundingBox)
            : this(basePlane, new Interval(boundingBox.Min.X, boundingBox.Max.X), new Interval(boundingBox.Min.Y, boundingBox.Max.Y), new Interval(boundingBox.Min.Z, boundingBox.Max.Z)) { }

        /// <summary>Smallest box aligned to the plane that holds the points.</summary>
        public Box(Plane basePlane, IEnumerable<Point3d> points) : this()
        {
            var local = BoundingBox.Empty;
            foreach (Point3d p in points) { basePlane.RemapToPlaneSpace(p, out Point3d q); local.Union(q); }
            this = new Box(basePlane, local);
        }

        public Plane Plane { get; set; }
        public Interval X { get; set; }
        public Interval Y { get; set; }
        public Interval Z { get; set; }
        public static Box Unset => new Box(Plane.Unset, Interval.Unset, Interval.Unset, Interval.Unset);

        public bool IsValid => Plane.IsValid && X.IsValid && Y.IsValid && Z.IsValid && X.Length >= 0 && Y.Length >= 0 && Z.Length >= 0;
        public Point3d Center => Plane.PointAt(X.Mid, Y.Mid, Z.Mid);
        public BoundingBox BoundingBox => new BoundingBox(GetCorners());

        /// <summary>Corners in the order of BoundingBox.GetCorners, in the box's plane.</summary>
        public Point3d[] GetCorners()
        {
            var corners = new Point3d[8];
            for (int i = 0; i < 8; i++)
            {
                int k = i % 4;
                corners[i] = Plane.PointAt(k == 0 || k == 3 ? X.T0 : X.T1, k < 2 ? Y.T0 : Y.T1, i < 4 ? Z.T0 : Z.T1);
            }
            return corners;
        }

        /// <summary>Moves the frame; a scaling of the axes scales the intervals.</summary>
        public bool Transform(Transform xform)
        {
            var p = Plane;
            double sx = (xform * p.XAxis).Length, sy = (xform * p.YAxis).Length, sz = (xform * p.ZAxis).Length;
            if (!p.Transform(xform)) return false;
            Plane = p;
            X = new Interval(X.T0 * sx, X.T1 * sx); Y = new Interval(Y.T0 * sy, Y.T1 * sy); Z = new Interval(Z.T0 * sz, Z.T1 * sz);
            return true;
        }
    }
}
