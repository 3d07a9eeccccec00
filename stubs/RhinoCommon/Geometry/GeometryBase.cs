// Stand-in for RhinoCommon (Rhino.Geometry.GeometryBase and Point): transformable geometry with bounding boxes.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Runtime;

namespace Rhino.Geometry
{
    [Serializable]
    public abstract class GeometryBase : CommonObject
    {
        /// <summary>The points that span this geometry's representation (for bounding boxes).</summary>
        internal abstract IEnumerable<Point3d> SpanPoints { get; }

        public abstract bool Transform(Transform xform);
        public abstract GeometryBase Duplicate();

        public BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(SpanPoints);
        public BoundingBox GetBoundingBox(Transform xform) => new BoundingBox(SpanPoints.Select(p => xform * p));

        /// <summary>Bounding box in the plane's coordinates.</summary>
        public BoundingBox GetBoundingBox(Plane plane) => GetBoundingBox(Geometry.Transform.ChangeBasis(Plane.WorldXY, plane));

        public BoundingBox GetBoundingBox(Plane plane, out Box worldBox)
        {
            BoundingBox local = GetBoundingBox(plane);
            worldBox = new Box(plane, local);
            return local;
        }
    }

    [Serializable]
    public class Point : GeometryBase
    {
        public Point(Point3d location) { Location = location; }
        public Point3d Location { get; set; }
        public override bool IsValid => Location.IsValid;
        internal override IEnumerable<Point3d> SpanPoints => new[] { Location };
        public override bool Transform(Transform xform) { Location = xform * Location; return true; }
        public override GeometryBase Duplicate() => new Point(Location);
    }

    /// <summary>A deformation of space, point by point.</summary>
    public abstract class SpaceMorph
    {
    }
}
