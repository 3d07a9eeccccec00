using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace SYRONIX
{
    /// <summary>
    /// A polyline toolpath with one target plane per vertex. Each plane starts with the base
    /// plane's axes at its vertex; the tilt methods then lean its Z axis toward the normal of the
    /// nearest point of a surface.
    /// </summary>
    public class SYRONIXToolPath
    {
        public Polyline ToolpathPolyline { get; protected set; }
        public Plane BasePlane { get; }
        public Plane[] TargetPlanes { get; protected set; }

        public SYRONIXToolPath(Polyline polyline, Plane basePlane)
        {
            ToolpathPolyline = new Polyline(polyline ?? new Polyline());
            BasePlane = basePlane;
            TargetPlanes = ToolpathPolyline.Select(PlaneAt).ToArray();
        }

        public SYRONIXToolPath(SYRONIXToolPath other)
        {
            ToolpathPolyline = new Polyline(other.ToolpathPolyline);
            BasePlane = other.BasePlane;
            TargetPlanes = (Plane[])other.TargetPlanes.Clone();
        }

        protected Plane PlaneAt(Point3d vertex) => new Plane(vertex, BasePlane.XAxis, BasePlane.YAxis);

        public bool IsValid => ToolpathPolyline.Count > 1 && TargetPlanes.Length == ToolpathPolyline.Count;

        /// <summary>Runs the path the other way: vertices and their planes in reverse order.</summary>
        public virtual void Reverse()
        {
            ToolpathPolyline.Reverse();
            Array.Reverse(TargetPlanes);
        }

        /// <summary>
        /// Tilts every target within reach of the Brep toward the normal at its closest point by
        /// weight (0 keeps the plane, 1 turns Z onto the normal). With acrossPath the normal's part
        /// along the travel direction is dropped first, so the tool leans across the path only.
        /// </summary>
        public void TiltToolPathsAlongBrep(Brep brep, double weight, double reach, bool acrossPath)
        {
            for (int i = 0; i < TargetPlanes.Length; i++)
            {
                if (brep.ClosestPoint(TargetPlanes[i].Origin, out _, out _, out _, out _, reach, out Vector3d normal))
                    Tilt(i, normal, weight, acrossPath);
            }
        }

        public void TiltToolPathsAlongMesh(Mesh mesh, double weight, double reach, bool acrossPath)
        {
            for (int i = 0; i < TargetPlanes.Length; i++)
            {
                MeshPoint meshPoint = mesh.ClosestMeshPoint(TargetPlanes[i].Origin, reach);
                if (meshPoint != null) Tilt(i, mesh.NormalAt(meshPoint), weight, acrossPath);
            }
        }

        public void TiltToolPathsAlongBrepFaceNormal(BrepFace face, double weight)
        {
            for (int i = 0; i < TargetPlanes.Length; i++)
            {
                if (face.ClosestPoint(TargetPlanes[i].Origin, out double u, out double v))
                    Tilt(i, face.NormalAt(u, v), weight, false);
            }
        }

        void Tilt(int i, Vector3d normal, double weight, bool acrossPath)
        {
            if (acrossPath)
            {
                Vector3d travel = ToolpathPolyline[Math.Min(i + 1, ToolpathPolyline.Count - 1)] - ToolpathPolyline[Math.Max(i - 1, 0)];
                if (travel.Unitize()) normal -= (normal * travel) * travel;
            }
            Plane plane = TargetPlanes[i];
            Vector3d axis = Vector3d.CrossProduct(plane.ZAxis, normal);
            if (weight == 0 || !normal.Unitize() || !axis.Unitize()) return;
            plane.Rotate(Vector3d.VectorAngle(plane.ZAxis, normal) * weight, axis);
            TargetPlanes[i] = plane;
        }

        public override string ToString() =>
            $"{GetType().Name} ({TargetPlanes.Length} targets, length {ToolpathPolyline.Length:0.###})";
    }

    /// <summary>
    /// A toolpath that deposits material (WAAM) between two of its target indices; the targets
    /// after the interval's end are a wipe move with the material off.
    /// </summary>
    public class DepositionToolPath : SYRONIXToolPath
    {
        /// <summary>[0] the first and [1] the last target index of the deposited span.</summary>
        public int[] DeposionInterval { get; private set; }

        public DepositionToolPath(Polyline polyline, Plane basePlane) : base(polyline, basePlane)
        {
            DeposionInterval = new[] { 0, TargetPlanes.Length - 1 };
        }

        public DepositionToolPath(DepositionToolPath other) : base(other)
        {
            DeposionInterval = (int[])other.DeposionInterval.Clone();
        }

        /// <summary>
        /// Continues the path past its end for wipeDistance: a closed ring runs on over its own
        /// start, an open path runs back over its last segments. The deposited span keeps its end.
        /// Each wipe target takes the axes of the target it runs toward (tilted or not).
        /// </summary>
        public void AddWapingToolpath(double wipeDistance)
        {
            Polyline pline = ToolpathPolyline;
            int n = pline.Count;
            if (n < 2 || wipeDistance <= 0) return;
            var wipe = new Polyline();
            var planes = new List<Plane>();
            Point3d last = pline[n - 1];
            double left = wipeDistance;
            for (int k = 1; k < n && left > 0; k++)
            {
                int at = pline.IsClosed ? k : n - 1 - k;
                Point3d next = pline[at];
                double step = last.DistanceTo(next);
                wipe.Add(step > left ? last + (next - last) * (left / step) : next);
                planes.Add(new Plane(wipe.Last, TargetPlanes[at].XAxis, TargetPlanes[at].YAxis));
                left -= step;
                last = next;
            }
            pline.AddRange(wipe);
            TargetPlanes = TargetPlanes.Concat(planes).ToArray();
        }

        /// <summary>
        /// Runs the deposited span the other way from the same start, so target 0 still starts it
        /// (GH_BuildUp_ToolPath reads plane 0 as the start), and runs the wipe again after it.
        /// </summary>
        public override void Reverse()
        {
            int end = DeposionInterval[1];
            double wipeDistance = new Polyline(ToolpathPolyline.Skip(end)).Length;
            ToolpathPolyline.RemoveRange(end + 1, ToolpathPolyline.Count - end - 1);
            TargetPlanes = TargetPlanes.Take(end + 1).ToArray();
            base.Reverse();
            AddWapingToolpath(wipeDistance);
        }
    }
}
