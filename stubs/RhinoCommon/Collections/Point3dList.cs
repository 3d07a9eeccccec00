// Stand-in for RhinoCommon (Rhino.Collections.Point3dList): a list of points with closest-point search.
using System.Collections.Generic;
using Rhino.Geometry;

namespace Rhino.Collections
{
    /// <summary>
    /// This list derives from List&lt;Point3d&gt;, while RhinoCommon's Point3dList derives from
    /// RhinoList&lt;Point3d&gt;.
    /// </summary>
    public class Point3dList : List<Point3d>
    {
        public Point3dList() { }
        public Point3dList(IEnumerable<Point3d> collection) : base(collection) { }

        public Point3d First => this[0];
        public Point3d Last => this[Count - 1];

        public int ClosestIndex(Point3d testPoint)
        {
            int best = -1;
            double bestDistance = double.MaxValue;
            for (int i = 0; i < Count; i++)
            {
                double d = this[i].DistanceToSquared(testPoint);
                if (d < bestDistance) { bestDistance = d; best = i; }
            }
            return best;
        }

        public void Transform(Transform xform)
        {
            for (int i = 0; i < Count; i++) this[i] = xform * this[i];
        }
    }
}
