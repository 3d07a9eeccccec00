// Stand-in for RhinoCommon (Rhino.Geometry.Brep, BrepFace, BrepEdge): a Brep is held as its faces, each a point grid
// (a box gives six planar faces), with the edges where face boundaries meet; it meshes as those grids.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    [Serializable]
    public partial class Brep : GeometryBase
    {
        internal readonly List<BrepFace> FaceItems = new List<BrepFace>();
        internal readonly List<BrepEdge> EdgeItems = new List<BrepEdge>();

        public BrepFaceList Faces => new BrepFaceList(this);
        public BrepEdgeList Edges => new BrepEdgeList(this);
        /// <summary>
        /// Any Brep with at least one face counts as valid in this stub, whereas RhinoCommon's
        /// IsValid runs full topology and geometry checks.
        /// </summary>
        public override bool IsValid => FaceItems.Count > 0;
        internal override IEnumerable<Point3d> SpanPoints => FaceItems.SelectMany(f => f.Grid.Cast<Point3d>());

        /// <summary>A new Brep of copies of the faces, with its edges.</summary>
        internal static Brep FromFaces(IEnumerable<BrepFace> faces)
        {
            var b = new Brep();
            foreach (BrepFace f in faces) b.FaceItems.Add(new BrepFace(b.FaceItems.Count, (Point3d[,])f.Grid.Clone()) { Domains = (Interval[])f.Domains.Clone() });
            b.BuildEdges();
            return b;
        }

        /// <summary>Edges: each face's four grid borders, merged where two faces share one.</summary>
        internal void BuildEdges()
        {
            EdgeItems.Clear();
            foreach (BrepFace face in FaceItems)
            {
                Point3d[,] g = face.Grid;
                int nu = g.GetLength(0), nv = g.GetLength(1);
                var borders = new[]
                {
                    Enumerable.Range(0, nu).Select(i => g[i, 0]), Enumerable.Range(0, nv).Select(j => g[nu - 1, j]),
                    Enumerable.Range(0, nu).Select(i => g[nu - 1 - i, nv - 1]), Enumerable.Range(0, nv).Select(j => g[0, nv - 1 - j]),
                };
                foreach (var border in borders)
                {
                    var pts = border.ToList();
                    if (pts.Zip(pts.Skip(1), (a, b) => a.DistanceTo(b)).Sum() <= RhinoMath.ZeroTolerance) continue;
                    BrepEdge shared = EdgeItems.FirstOrDefault(e => e.SameShape(pts));
                    if (shared != null) shared.FaceIndices.Add(face.FaceIndex);
                    else EdgeItems.Add(new BrepEdge(EdgeItems.Count, pts, face.FaceIndex));
                }
            }
        }

        public override bool Transform(Transform xform)
        {
            foreach (BrepFace f in FaceItems) f.Transform(xform);
            BuildEdges();
            // This always reports success, while RhinoCommon's Transform returns false when the
            // transformation fails.
            return true;
        }

        public override GeometryBase Duplicate() => DuplicateBrep();

        public Brep DuplicateBrep() => FromFaces(FaceItems);

        /// <summary>The box's six sides as planar faces whose normals point out.</summary>
        public static Brep CreateFromBox(Box box)
        {
            if (!box.IsValid) return null;
            var brep = new Brep();
            foreach (var (corner, u, v) in Mesh.BoxSides(box)) brep.FaceItems.Add(new BrepFace(brep.FaceItems.Count, Mesh.SideGrid(corner, u, v, 1, 1)));
            brep.BuildEdges();
            return brep;
        }

        /// <summary>One face through four corners taken in order around it: a grid of one cell.</summary>
        public static Brep CreateFromCornerPoints(Point3d corner1, Point3d corner2, Point3d corner3, Point3d corner4, double tolerance)
        {
            var brep = new Brep();
            // The tolerance argument is ignored here, while RhinoCommon uses it when building the
            // surface from the corners.
            brep.FaceItems.Add(new BrepFace(0, new[,] { { corner1, corner4 }, { corner2, corner3 } }));
            brep.BuildEdges();
            return brep;
        }

        /// <summary>The faces' grids as one quad mesh.</summary>
        internal Mesh ToMesh()
        {
            var mesh = new Mesh();
            foreach (BrepFace f in FaceItems) mesh.AppendGrid(f.Grid);
            mesh.Normals.ComputeNormals();
            return mesh;
        }
    }

    [Serializable]
    public class BrepFace : Surface
    {
        internal BrepFace(int index, Point3d[,] grid) : base(grid) { FaceIndex = index; }
        public int FaceIndex { get; }
    }

    [Serializable]
    public class BrepEdge : Curve
    {
        internal readonly List<int> FaceIndices = new List<int>();

        internal BrepEdge(int index, IEnumerable<Point3d> points, int faceIndex)
        {
            EdgeIndex = index;
            SetPoints(points);
            FaceIndices.Add(faceIndex);
        }

        public int EdgeIndex { get; }
        public int[] AdjacentFaces() => FaceIndices.ToArray();

        internal bool SameShape(List<Point3d> points)
        {
            const double tol = 1e-9;
            if (points.Count != Pts.Count) return false;
            bool forward = true, backward = true;
            for (int i = 0; i < points.Count; i++)
            {
                forward &= points[i].DistanceTo(Pts[i]) <= tol;
                backward &= points[i].DistanceTo(Pts[Pts.Count - 1 - i]) <= tol;
            }
            return forward || backward;
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class BrepFaceList : IEnumerable<BrepFace>
    {
        readonly Brep brep;
        internal BrepFaceList(Brep brep) { this.brep = brep; }
        public int Count => brep.FaceItems.Count;
        public BrepFace this[int index] => brep.FaceItems[index];
        public IEnumerator<BrepFace> GetEnumerator() => brep.FaceItems.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BrepEdgeList : IEnumerable<BrepEdge>
    {
        readonly Brep brep;
        internal BrepEdgeList(Brep brep) { this.brep = brep; }
        public int Count => brep.EdgeItems.Count;
        public BrepEdge this[int index] => brep.EdgeItems[index];
        public IEnumerator<BrepEdge> GetEnumerator() => brep.EdgeItems.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
