// Stand-in for RhinoCommon (Rhino.Geometry.Mesh, MeshFace, MeshPoint and the mesh lists): polygon meshes with real maths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    [Serializable]
    public struct MeshFace
    {
        public MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }
        public int A { get; set; }
        public int B { get; set; }
        public int C { get; set; }
        public int D { get; set; }
        public bool IsTriangle => C == D;
        /// <summary>
        /// Any index but 0, 1 or 2 gives D in this stub, even a negative one; RhinoCommon throws
        /// for an index outside 0 to 3.
        /// </summary>
        public int this[int index] => index == 0 ? A : index == 1 ? B : index == 2 ? C : D;
    }

    /// <summary>A point on a mesh face: the face and the weights of its four corners.</summary>
    public class MeshPoint
    {
        public Mesh Mesh { get; internal set; }
        public int FaceIndex { get; internal set; }
        public Point3d Point { get; internal set; }
        public double[] T { get; internal set; }
    }

    [Serializable]
    public class Mesh : GeometryBase
    {
        public Mesh()
        {
            Vertices = new MeshVertexList();
            Faces = new MeshFaceList();
            Normals = new MeshVertexNormalList(this);
        }

        public MeshVertexList Vertices { get; }
        public MeshFaceList Faces { get; }
        public MeshVertexNormalList Normals { get; }

        public override bool IsValid => Vertices.Count > 0 && Faces.Count > 0
            && Faces.All(f => new[] { f.A, f.B, f.C, f.D }.All(i => i >= 0 && i < Vertices.Count));

        internal override IEnumerable<Point3d> SpanPoints => Vertices.Points;

        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < Vertices.Count; i++) Vertices.Points[i] = xform * Vertices.Points[i];
            if (Normals.Count > 0) Normals.ComputeNormals();
            return true;
        }

        public override GeometryBase Duplicate() => DuplicateMesh();

        public Mesh DuplicateMesh()
        {
            var m = new Mesh();
            m.Append(this);
            return m;
        }

        public void Append(Mesh other)
        {
            int offset = Vertices.Count;
            Vertices.Points.AddRange(other.Vertices.Points);
            foreach (MeshFace f in other.Faces) Faces.AddFace(f.A + offset, f.B + offset, f.C + offset, f.D + offset);
            if (Normals.Count == offset && other.Normals.Count == other.Vertices.Count) Normals.Items.AddRange(other.Normals.Items);
            else if (Normals.Count > 0) Normals.ComputeNormals();
        }

        /// <summary>Area-weighted normal of a face (not unitized).</summary>
        internal Vector3d FaceNormalVector(MeshFace f)
        {
            Point3d a = Vertices.Points[f.A], b = Vertices.Points[f.B], c = Vertices.Points[f.C], d = Vertices.Points[f.D];
            return f.IsTriangle ? Vector3d.CrossProduct(b - a, c - a) : Vector3d.CrossProduct(c - a, d - b);
        }

        /// <summary>Adds a quad grid of points (grid[i, j], i along u) whose faces turn u into v.</summary>
        internal void AppendGrid(Point3d[,] grid)
        {
            int nu = grid.GetLength(0), nv = grid.GetLength(1), start = Vertices.Count;
            for (int i = 0; i < nu; i++) for (int j = 0; j < nv; j++) Vertices.Add(grid[i, j]);
            for (int i = 0; i + 1 < nu; i++)
                for (int j = 0; j + 1 < nv; j++)
                    Faces.AddFace(start + i * nv + j, start + (i + 1) * nv + j, start + (i + 1) * nv + j + 1, start + i * nv + j + 1);
        }

        /// <summary>The box's six sides as (corner, u edge, v edge) with u x v pointing out.</summary>
        internal static (Point3d, Vector3d, Vector3d)[] BoxSides(Box box)
        {
            Point3d o = box.Plane.PointAt(box.X.T0, box.Y.T0, box.Z.T0);
            Vector3d x = box.Plane.XAxis * box.X.Length, y = box.Plane.YAxis * box.Y.Length, z = box.Plane.ZAxis * box.Z.Length;
            return new[] { (o, y, x), (o + z, x, y), (o, x, z), (o + y, z, x), (o, z, y), (o + x, y, z) };
        }

        internal static Point3d[,] SideGrid(Point3d corner, Vector3d u, Vector3d v, int nu, int nv)
        {
            var grid = new Point3d[nu + 1, nv + 1];
            for (int i = 0; i <= nu; i++) for (int j = 0; j <= nv; j++) grid[i, j] = corner + u * ((double)i / nu) + v * ((double)j / nv);
            return grid;
        }

        /// <summary>The box's six sides as quad grids with the given counts along the box's axes.</summary>
        public static Mesh CreateFromBox(Box box, int xCount, int yCount, int zCount)
        {
            int[] counts = { Math.Max(1, xCount), Math.Max(1, yCount), Math.Max(1, zCount) };
            int[][] sideCounts = { new[] { 1, 0 }, new[] { 0, 1 }, new[] { 0, 2 }, new[] { 2, 0 }, new[] { 2, 1 }, new[] { 1, 2 } };
            var mesh = new Mesh();
            var sides = BoxSides(box);
            for (int s = 0; s < 6; s++)
                mesh.AppendGrid(SideGrid(sides[s].Item1, sides[s].Item2, sides[s].Item3, counts[sideCounts[s][0]], counts[sideCounts[s][1]]));
            mesh.Normals.ComputeNormals();
            return mesh;
        }

        /// <summary>Closest point on the faces (quads as two triangles); null when farther than a positive maximum distance.</summary>
        public MeshPoint ClosestMeshPoint(Point3d testPoint, double maximumDistance)
        {
            MeshPoint best = null;
            double bestDistance = double.MaxValue;
            for (int i = 0; i < Faces.Count; i++)
            {
                MeshFace f = Faces[i];
                int[][] triangles = f.IsTriangle ? new[] { new[] { 0, 1, 2 } } : new[] { new[] { 0, 1, 2 }, new[] { 0, 2, 3 } };
                foreach (int[] tri in triangles)
                {
                    Point3d p = Triangle.ClosestPoint(testPoint, Vertices.Points[f[tri[0]]], Vertices.Points[f[tri[1]]], Vertices.Points[f[tri[2]]], out double[] w);
                    double d = p.DistanceTo(testPoint);
                    if (d >= bestDistance) continue;
                    bestDistance = d;
                    var t = new double[4];
                    for (int k = 0; k < 3; k++) t[tri[k]] += w[k];
                    best = new MeshPoint { Mesh = this, FaceIndex = i, Point = p, T = t };
                }
            }
            return maximumDistance > 0 && bestDistance > maximumDistance ? null : best;
        }

        /// <summary>Vertex normals blended with the mesh point's corner weights.</summary>
        public Vector3d NormalAt(MeshPoint meshPoint)
        {
            if (Normals.Count != Vertices.Count) Normals.ComputeNormals();
            MeshFace f = Faces[meshPoint.FaceIndex];
            Vector3d n = Vector3d.Zero;
            for (int k = 0; k < 4; k++) n += (Vector3d)Normals[f[k]] * meshPoint.T[k];
            n.Unitize();
            return n;
        }
    }

    /// <summary>Closest point on a triangle, with the barycentric weights of its corners.</summary>
    internal static class Triangle
    {
        internal static Point3d ClosestPoint(Point3d p, Point3d a, Point3d b, Point3d c, out double[] w)
        {
            Vector3d ab = b - a, ac = c - a, ap = p - a;
            double d1 = ab * ap, d2 = ac * ap;
            if (d1 <= 0 && d2 <= 0) { w = new double[] { 1, 0, 0 }; return a; }
            Vector3d bp = p - b;
            double d3 = ab * bp, d4 = ac * bp;
            if (d3 >= 0 && d4 <= d3) { w = new double[] { 0, 1, 0 }; return b; }
            double vc = d1 * d4 - d3 * d2;
            if (vc <= 0 && d1 >= 0 && d3 <= 0) { double v = d1 / (d1 - d3); w = new[] { 1 - v, v, 0 }; return a + ab * v; }
            Vector3d cp = p - c;
            double d5 = ab * cp, d6 = ac * cp;
            if (d6 >= 0 && d5 <= d6) { w = new double[] { 0, 0, 1 }; return c; }
            double vb = d5 * d2 - d1 * d6;
            if (vb <= 0 && d2 >= 0 && d6 <= 0) { double v = d2 / (d2 - d6); w = new[] { 1 - v, 0, v }; return a + ac * v; }
            double va = d3 * d6 - d5 * d4;
            if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0)
            {
                double v = (d4 - d3) / ((d4 - d3) + (d5 - d6));
                w = new[] { 0, 1 - v, v };
                return b + (c - b) * v;
            }
            double denom = va + vb + vc;
            if (denom == 0) { w = new double[] { 1, 0, 0 }; return a; }
            double sv = vb / denom, sw = vc / denom;
            w = new[] { 1 - sv - sw, sv, sw };
            return a + ab * sv + ac * sw;
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class MeshVertexList : IEnumerable<Point3f>
    {
        internal readonly List<Point3d> Points = new List<Point3d>();
        public int Count => Points.Count;
        public Point3f this[int index] { get => (Point3f)Points[index]; set => Points[index] = value; }
        public int Add(float x, float y, float z) => Add(new Point3d(x, y, z));
        public int Add(Point3d vertex) { Points.Add(vertex); return Points.Count - 1; }
        public IEnumerator<Point3f> GetEnumerator() => Points.Select(p => (Point3f)p).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MeshFaceList : IEnumerable<MeshFace>
    {
        readonly List<MeshFace> faces = new List<MeshFace>();
        public int Count => faces.Count;
        public MeshFace this[int index] { get => faces[index]; set => faces[index] = value; }
        public int AddFace(int vertex1, int vertex2, int vertex3, int vertex4) { faces.Add(new MeshFace(vertex1, vertex2, vertex3, vertex4)); return faces.Count - 1; }
        public IEnumerator<MeshFace> GetEnumerator() => faces.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MeshVertexNormalList : IEnumerable<Vector3f>
    {
        internal readonly List<Vector3f> Items = new List<Vector3f>();
        readonly Mesh owner;
        internal MeshVertexNormalList(Mesh mesh) { owner = mesh; }
        public int Count => Items.Count;
        public Vector3f this[int index] { get => Items[index]; set => Items[index] = value; }
        public int Add(Vector3f normal) { Items.Add(normal); return Items.Count - 1; }

        /// <summary>Each vertex gets the unitized sum of its faces' area-weighted normals.</summary>
        public bool ComputeNormals()
        {
            Mesh mesh = owner;
            var sums = new Vector3d[mesh.Vertices.Count];
            foreach (MeshFace f in mesh.Faces)
            {
                Vector3d n = mesh.FaceNormalVector(f);
                sums[f.A] += n; sums[f.B] += n; sums[f.C] += n;
                if (!f.IsTriangle) sums[f.D] += n;
            }
            Items.Clear();
            foreach (Vector3d s in sums) { Vector3d n = s; n.Unitize(); Items.Add((Vector3f)n); }
            return true;
        }

        public IEnumerator<Vector3f> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
