// Stand-in for RhinoCommon (Rhino.Collections.Point3dList): a list of points with closest-point search.
using System.Collections.Generic;
using Rhino.Geometry;

namespace Rhino.Collections
{
    public class Point3dList : List<Point3d>
    {
        public Point3dList() { }
        public Point3dList(int initialCapacity) : base(initialCapacity) { }
        public Point3dList(IEnumerable<Point3d> collection) : base(collection) { }
        public Point3dList(params Point3d[] initialPoints) : base(initialPoints) { }

        public Point3d First => this[0];
        public Point3d Last => this[Count - 1];
        public BoundingBox BoundingBox => new BoundingBox(this);

        public int ClosestIndex(Point3d testPoint) => ClosestIndexInList(this, testPoint);

        public static int ClosestIndexInList(IList<Point3d> list, Point3d testPoint)
        {
            int best = -1;
            double bestDistance = double.MaxValue;
            for (int i = 0; i < list.Count; i++)
            {
                double d = list[i].DistanceToSquared(testPoint);
                if (d < bestDistance) { bestDistance = d; best = i; }
            }
            return best;
        }

        public static Point3d ClosestPointInList(IList<Point3d> list, Point3d testPoint) => list[ClosestIndexInList(list, testPoint)];

        public void Transform(Transform xform)
        {
            for (int i = 0; i < Count; i++) this[i] = xform * this[i];
        }
    }
}
