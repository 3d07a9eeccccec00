// Stand-in for RhinoCommon (Rhino.Geometry.Brep operations, ComponentIndex and Silhouette): contours, closest points,
// naked edges, splitting and boundary silhouettes, computed on the Brep's faces (point grids) and merged edges.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Intersect;

namespace Rhino.Geometry
{
    public enum ComponentIndexType { InvalidType = 0, BrepEdge = 2, BrepFace = 3 }

    [Serializable]
    public struct ComponentIndex
    {
        public ComponentIndex(ComponentIndexType type, int index) { ComponentIndexType = type; Index = index; }
        public ComponentIndexType ComponentIndexType { get; }
        public int Index { get; }
    }

    public enum SilhouetteType { Boundary = 32 }

    /// <summary>An outline of an object seen along a direction.</summary>
    public class Silhouette
    {
        public Curve Curve { get; private set; }

        /// <summary>Boundary silhouettes: a Brep's naked edges, joined (they do not depend on the view direction).</summary>
        public static Silhouette[] Compute(GeometryBase geometry, SilhouetteType silhouetteType, Vector3d parallelCameraDirection, double tolerance, double angleToleranceRadians)
        {
            if (!(geometry is Brep brep)) return new Silhouette[0];
            return Curve.JoinCurves(brep.DuplicateNakedEdgeCurves(true, false), tolerance)
                .Select(c => new Silhouette { Curve = c }).ToArray();
        }
    }

    public partial class Brep
    {
        /// <summary>The section of the Brep's faces by the plane.</summary>
        public static Curve[] CreateContourCurves(Brep brepToContour, Plane sectionPlane) =>
            Intersection.Section(brepToContour.ToMesh(), sectionPlane).Select(p => (Curve)new PolylineCurve(p)).ToArray();

        /// <summary>Sections by planes normal to start-end, from the start every interval up to the end.</summary>
        public static Curve[] CreateContourCurves(Brep brepToContour, Point3d contourStart, Point3d contourEnd, double interval)
        {
            Vector3d axis = contourEnd - contourStart;
            double length = axis.Length;
            if (!(interval > 0) || !axis.Unitize()) return new Curve[0];
            var curves = new List<Curve>();
            for (int k = 0; k * interval <= length + RhinoMath.SqrtEpsilon; k++)
                curves.AddRange(CreateContourCurves(brepToContour, new Plane(contourStart + axis * (k * interval), axis)));
            return curves.ToArray();
        }

        /// <summary>Edges used by one face only (the Brep's faces have no holes, so there are no inner ones).</summary>
        public Curve[] DuplicateNakedEdgeCurves(bool nakedOuter, bool nakedInner) =>
            nakedOuter ? EdgeItems.Where(e => e.FaceIndices.Count == 1).Select(e => (Curve)new PolylineCurve(e.Pts)).ToArray() : new Curve[0];

        /// <summary>Closest point on the faces; an edge when it lies on a face's border, with the face normal there.</summary>
        public bool ClosestPoint(Point3d testPoint, out Point3d closestPoint, out ComponentIndex ci, out double s, out double t, double maximumDistance, out Vector3d normal)
        {
            closestPoint = Point3d.Unset; ci = new ComponentIndex(ComponentIndexType.InvalidType, -1); s = t = 0; normal = Vector3d.Zero;
            double best = double.MaxValue;
            foreach (BrepFace face in FaceItems)
            {
                double d = face.ClosestPoint(testPoint, out double u, out double v, out Point3d p);
                if (d >= best) continue;
                best = d; closestPoint = p; s = u; t = v;
                ci = new ComponentIndex(ComponentIndexType.BrepFace, face.FaceIndex);
                normal = face.NormalAt(u, v);
            }
            if (maximumDistance > 0 && best > maximumDistance) return false;
            Point3d found = closestPoint;
            int faceIndex = ci.Index;
            BrepEdge edge = EdgeItems.FirstOrDefault(e => e.FaceIndices.Contains(faceIndex) && e.DistanceTo(found) <= RhinoMath.SqrtEpsilon * (1 + found.DistanceTo(Point3d.Origin)));
            if (edge != null) ci = new ComponentIndex(ComponentIndexType.BrepEdge, edge.EdgeIndex);
            return ci.Index >= 0;
        }

        /// <summary>Splits the Brep where cutters run along the edges between its faces: the faces fall into groups
        /// that stay joined across uncut edges. No split gives an empty array.</summary>
        public Brep[] Split(IEnumerable<Curve> splitters, double intersectionTolerance)
        {
            var cutters = splitters.Where(c => c != null && c.IsValid).ToList();
            int[] group = Enumerable.Range(0, FaceItems.Count).ToArray();
            int Root(int f) => group[f] == f ? f : group[f] = Root(group[f]);
            foreach (BrepEdge e in EdgeItems)
            {
                if (e.FaceIndices.Count < 2) continue;
                var probes = e.Pts.Concat(e.Pts.Zip(e.Pts.Skip(1), (a, b) => 0.5 * (a + b))).ToList();
                if (cutters.Any(c => probes.All(p => c.DistanceTo(p) <= intersectionTolerance))) continue;
                foreach (int f in e.FaceIndices) group[Root(f)] = Root(e.FaceIndices[0]);
            }
            var parts = Enumerable.Range(0, FaceItems.Count).GroupBy(Root).ToList();
            if (parts.Count < 2) return new Brep[0];
            return parts.Select(part => FromFaces(part.Select(f => FaceItems[f]))).ToArray();
        }
    }
}
