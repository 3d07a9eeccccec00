// Stand-in for RhinoCommon (Rhino.Geometry.Surface): a surface held as a grid of points over its (u, v) domain,
// evaluated bilinearly between grid points.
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

        public Point3d PointAt(double u, double v)
        {
            Locate(0, u, out int i, out double fu);
            Locate(1, v, out int j, out double fv);
            return Grid[i, j] * ((1 - fu) * (1 - fv)) + Grid[i + 1, j] * (fu * (1 - fv)) + Grid[i + 1, j + 1] * (fu * fv) + Grid[i, j + 1] * ((1 - fu) * fv);
        }

        /// <summary>Partial derivatives of the bilinear patch at (u, v), in grid-cell units.</summary>
        void Derivatives(double u, double v, out Vector3d du, out Vector3d dv)
        {
            Locate(0, u, out int i, out double fu);
            Locate(1, v, out int j, out double fv);
            du = (Grid[i + 1, j] - Grid[i, j]) * (1 - fv) + (Grid[i + 1, j + 1] - Grid[i, j + 1]) * fv;
            dv = (Grid[i, j + 1] - Grid[i, j]) * (1 - fu) + (Grid[i + 1, j + 1] - Grid[i + 1, j]) * fu;
        }

        public Vector3d NormalAt(double u, double v)
        {
            Derivatives(u, v, out Vector3d du, out Vector3d dv);
            Vector3d n = Vector3d.CrossProduct(du, dv);
            n.Unitize();
            return n;
        }

        /// <summary>Frame with X along the u direction and Z along the normal.</summary>
        public bool FrameAt(double u, double v, out Plane frame)
        {
            Derivatives(u, v, out Vector3d du, out Vector3d dv);
            frame = new Plane(PointAt(u, v), du, dv);
            return frame.IsValid;
        }
    }
}
