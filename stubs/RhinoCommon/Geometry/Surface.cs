// Stand-in for RhinoCommon (Rhino.Geometry.Surface): a surface held as a grid of points over its (u, v) domain,
// each grid cell being the two triangles split along the cell's (i, j)-(i+1, j+1) diagonal, as its mesh is.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    [Serializable]
    public class Surface : GeometryBase
    {
        internal Point3d[,] Grid;
        internal Interval[] Domains = new Interval[2];

        internal Surface(Point3d[,] grid)
        {
            Grid = grid;
            Domains[0] = new Interval(0, grid.GetLength(0) - 1);
            Domains[1] = new Interval(0, grid.GetLength(1) - 1);
        }

        internal override IEnumerable<Point3d> SpanPoints => Grid.Cast<Point3d>();

        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < Grid.GetLength(0); i++) for (int j = 0; j < Grid.GetLength(1); j++) Grid[i, j] = xform * Grid[i, j];
            return true;
        }

        public override GeometryBase Duplicate() => new Surface((Point3d[,])Grid.Clone()) { Domains = (Interval[])Domains.Clone() };

        public Interval Domain(int direction) => Domains[direction];
        public bool SetDomain(int direction, Interval domain) { Domains[direction] = domain; return true; }

        /// <summary>Grid cell and the fraction inside it for a parameter in a direction.</summary>
        void Locate(int direction, double t, out int cell, out double f)
        {
            int cells = Grid.GetLength(direction) - 1;
            double g = Domains[direction].NormalizedParameterAt(t) * cells;
            cell = Math.Max(0, Math.Min(cells - 1, (int)Math.Floor(g)));
            f = g - cell;
        }

        double ParameterOf(int direction, double gridCoordinate) => Domains[direction].ParameterAt(gridCoordinate / (Grid.GetLength(direction) - 1));

        /// <summary>Derivatives along u and v (per grid cell) on the triangle that holds (u, v).</summary>
        void Derivatives(double u, double v, out int i, out int j, out double fu, out double fv, out Vector3d du, out Vector3d dv)
        {
            Locate(0, u, out i, out fu);
            Locate(1, v, out j, out fv);
            if (fu >= fv) { du = Grid[i + 1, j] - Grid[i, j]; dv = Grid[i + 1, j + 1] - Grid[i + 1, j]; }
            else { du = Grid[i + 1, j + 1] - Grid[i, j + 1]; dv = Grid[i, j + 1] - Grid[i, j]; }
        }

        public Point3d PointAt(double u, double v)
        {
            Derivatives(u, v, out int i, out int j, out double fu, out double fv, out Vector3d du, out Vector3d dv);
            return Grid[i, j] + du * fu + dv * fv;
        }

        public Vector3d NormalAt(double u, double v)
        {
            Derivatives(u, v, out _, out _, out _, out _, out Vector3d du, out Vector3d dv);
            Vector3d n = Vector3d.CrossProduct(du, dv);
            n.Unitize();
            return n;
        }

        /// <summary>Frame with X along the u direction and Z along the normal.</summary>
        public bool FrameAt(double u, double v, out Plane frame)
        {
            Derivatives(u, v, out _, out _, out _, out _, out Vector3d du, out Vector3d dv);
            frame = new Plane(PointAt(u, v), du, dv);
            return frame.IsValid;
        }

        /// <summary>The curve where one parameter is constant: direction 0 lets u vary, 1 lets v vary.
        /// Its parameters are the surface's; it runs through the grid lines and the cell diagonals.</summary>
        public Curve IsoCurve(int direction, double constantParameter)
        {
            int other = 1 - direction, cells = Grid.GetLength(direction) - 1;
            Locate(other, constantParameter, out _, out double f);
            var ts = new List<double>();
            for (int k = 0; k <= cells; k++)
            {
                ts.Add(ParameterOf(direction, k));
                if (k < cells && f > 0 && f < 1) ts.Add(ParameterOf(direction, k + f));
            }
            var pts = ts.Select(t => direction == 0 ? PointAt(t, constantParameter) : PointAt(constantParameter, t));
            return Curve.Make(pts, ts, null);
        }

        /// <summary>Closest point on the grid's triangles, as surface parameters.</summary>
        public bool ClosestPoint(Point3d testPoint, out double u, out double v)
        {
            ClosestPoint(testPoint, out u, out v, out Point3d _);
            return true;
        }

        internal double ClosestPoint(Point3d testPoint, out double u, out double v, out Point3d point)
        {
            double best = double.MaxValue;
            u = v = 0; point = Point3d.Unset;
            for (int i = 0; i + 1 < Grid.GetLength(0); i++)
                for (int j = 0; j + 1 < Grid.GetLength(1); j++)
                    for (int half = 0; half < 2; half++)
                    {
                        Point3d corner = half == 0 ? Grid[i + 1, j] : Grid[i, j + 1];
                        Point3d p = Triangle.ClosestPoint(testPoint, Grid[i, j], corner, Grid[i + 1, j + 1], out double[] w);
                        double d = p.DistanceTo(testPoint);
                        if (d >= best) continue;
                        best = d; point = p;
                        u = ParameterOf(0, i + (half == 0 ? w[1] : 0) + w[2]);
                        v = ParameterOf(1, j + (half == 0 ? 0 : w[1]) + w[2]);
                    }
            return best;
        }
    }
}
