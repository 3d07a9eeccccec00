/*
 * Bridges Rhino curves and the Clipper polygon library for toolpath generation. Curves become
 * polylines projected onto a plane, and their coordinates are divided by ClipperTolerance into
 * integer paths. The caller then runs an offset (CurveToOffsetPaths, then newoffset or Shelling)
 * or a boolean clip (ClippingPaths*). Iterator walks the resulting PolyTree, and PolyTreeToPts
 * scales each contour back by the same tolerance onto a plane as a Point3dList. The tolerance used
 * to scale down and the one used to scale back must match, or the geometry comes back resized.
 * Reculsive groups curves by containment, and CollisionCheck adds lift points between consecutive
 * paths.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino.Collections;
using Rhino.DocObjects;
using Rhino;
using System.Windows.Forms;

namespace SYRONIX.GH.ToolPathHelper
{
    public static class ClipperHelper
    {
        /// <summary>
        /// Scale between model units and Clipper's integer units: a coordinate of 2.5 becomes
        /// 2,500,000 after dividing by this value.
        /// </summary>
        const double _ClipperTolerance = 0.000001;
        public static double ClipperTolerance { get { return _ClipperTolerance; } }
        /// <summary>
        /// Depth-first pre-order walk in which each node comes before its children, so iterating a
        /// PolyTree also visits the root itself; the converters below skip any node whose contour
        /// is empty.
        /// </summary>
        static public IEnumerable<PolyNode> Iterator(this PolyNode node) { yield return node; foreach (PolyNode child in node.Childs) foreach (PolyNode n in Iterator(child)) yield return n; }
        /// <summary>
        /// Concatenates the point lists in their list order into one list, without closing or
        /// separating them.
        /// </summary>
        public static Point3dList ExplodeToList(this List<Point3dList> list)
        {
            Point3dList mlist = new Point3dList();
            foreach(Point3dList l in list)
            {
                mlist.AddRange(l.ToArray());
            }
            return mlist;

        }
        /// <summary>
        /// Groups curves by containment into numbered branches: the longest remaining curve and
        /// every curve whose start point lies inside it on plane pl go into branch delta, then the
        /// call recurses with delta + 1 on what is left. The list passed in is consumed and ends
        /// empty, and it must not be empty on entry, since testCv[0] is read unconditionally.
        /// </summary>
        public static void Reculsive(List<Curve> testCv, Plane pl, int delta, ref DataTree<Curve> sortedCvs)
        {
            testCv.Sort((a, b) => a.GetLength().CompareTo(b.GetLength()));
            // Longest first, so index 0 is the container candidate for this pass.
            testCv.Reverse();
            var InsideCrv = new List<Curve>();
            var removeList = new List<int>();
            InsideCrv.Add(testCv[0]);
            for (int i = 1; i < testCv.Count; i++)
            {
                //point to curve start
                if (testCv[0].Contains(testCv[i].PointAtStart, pl, 0.01) == PointContainment.Inside)
                {
                    InsideCrv.Add(testCv[i]);
                    removeList.Add(i);
                }
            }
            // Indices in removeList are ascending, and each earlier removal shifts later items
            // down by one, hence the "- i": indices 2 and 5 remove item 2, then item 4.
            if (removeList.Count > 0)
            {
                for (int i = 0; i < removeList.Count; i++)
                {
                    testCv.RemoveAt(removeList[i] - i);
                };
            }
            // The container itself is removed last, which is safe because every collected index is
            // at least 1.
            testCv.RemoveAt(0);
            var branch = new Grasshopper.Kernel.Data.GH_Path(delta);
            sortedCvs.AddRange(InsideCrv, branch);

            if (testCv.Count > 0)
            {
                delta = delta + 1;
                Reculsive(testCv, pl, delta, ref sortedCvs);

            }

        }
        /// <summary>
        /// Shrinks the curves inward with miter joins in repeated steps of dist, appending every
        /// ring, until an offset leaves nothing. Because i starts at -5 and is decreased before
        /// use, the offsets run -5-dist, -5-2*dist, … (with dist 2: -7, -9, -11). Points are mapped
        /// with cutPln and start at the vertex nearest liftPln's origin.
        /// </summary>
        public static void newoffset(IEnumerable<Curve> iCrvs, double itolerance, double dist, Plane cutPln, Plane liftPln, ref List<Point3dList> TargetPts)
        {
            double i = -5;
            // Miter limit 1 and an arc tolerance of 25000 integer units, which is 0.025 model
            // units at the 1e-6 scale.
            ClipperOffset co = new ClipperOffset(1, 25000);
            co.CurveToOffsetPaths(JoinType.jtMiter, iCrvs, cutPln, itolerance,
                ClipperHelper.ClipperTolerance);
            PolyTree solution = new PolyTree();
            do
            {
                solution.Clear();
                i -= dist;
                // The offset distance is converted into integer units with the same scale as the
                // paths.
                co.Execute(ref solution, i / ClipperHelper.ClipperTolerance);
                solution.PolyTreeToPts(cutPln, liftPln, ClipperHelper.ClipperTolerance, ref TargetPts, false);


            } while (solution.ChildCount > 0);
        }
        /// <summary>
        /// Runs a boolean of the given type with even-odd filling on subjects and clips, then
        /// appends the result as points on conpl. Closed results are filtered by area and open
        /// results are not, so isClosed doubles as the AreaCheck flag. The tree is returned as well
        /// for further use.
        /// </summary>
        public static PolyTree ClippingPaths_CreatePline(List<List<IntPoint>> subjs, bool isClosed, List<List<IntPoint>> clips, Plane conpl, double cliptol, ClipType ctype, ref List<Point3dList> TopSilhouettePts)
        {
            var clip = new Clipper();
            var solution = new PolyTree();
            clip.AddPaths(subjs, PolyType.ptSubject, isClosed);
            clip.AddPaths(clips, PolyType.ptClip, true);
            clip.Execute(ctype, solution, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd);
            if (isClosed)
                solution.PolyTreeToPts(conpl, cliptol, ref TopSilhouettePts, true);
            else
                solution.PolyTreeToPts(conpl, cliptol, ref TopSilhouettePts, false);
            return solution;
        }
        /// <summary>
        /// Same boolean as ClippingPaths_CreatePline, but only the integer PolyTree is returned and
        /// nothing is converted to points.
        /// </summary>
        public static PolyTree ClippingPaths(List<List<IntPoint>> subjs, bool isClosed, List<List<IntPoint>> clips, ClipType ctype)
        {
            var clip = new Clipper();
            var solution = new PolyTree();
            clip.AddPaths(subjs, PolyType.ptSubject, isClosed);
            clip.AddPaths(clips, PolyType.ptClip, true);
            clip.Execute(ctype, solution, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd);
            return solution;
        }
        /// <summary>
        /// Single-subject variant of ClippingPaths_CreatePline, with the same fill rule and area
        /// filtering.
        /// </summary>
        public static PolyTree ClippingPath(List<IntPoint> subj, bool isClosed, List<List<IntPoint>> clips, Plane conpl, double cliptol, ClipType ctype, ref List<Point3dList> TopSilhouettePts)
        {
            var clip = new Clipper();
            var solution = new PolyTree();
            clip.AddPath(subj, PolyType.ptSubject, isClosed);
            clip.AddPaths(clips, PolyType.ptClip, true);
            clip.Execute(ctype, solution, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd);
            if (isClosed)
                solution.PolyTreeToPts(conpl, cliptol, ref TopSilhouettePts, true);
            else
                solution.PolyTreeToPts(conpl, cliptol, ref TopSilhouettePts, false);
            return solution;
        }
        /// <summary>
        /// Builds N concentric inward rings with round joins. Ring i is offset by -(isetback +
        /// i*dist): with isetback 1, dist 0.5 and N 3 that gives -1, -1.5 and -2. The final Reverse
        /// flips the whole of TargetPts, including any entries it held before the call, so the
        /// deepest ring comes first. Afterwards, solution holds only the last ring's tree.
        /// </summary>
        public static void Shelling(IEnumerable<Curve> iCrvs, double itolerance, double isetback, double dist, int N, Plane cutPln, ref List<Point3dList> TargetPts, ref PolyTree solution)
        {
            ClipperOffset co = new ClipperOffset(1, 25000);
            co.CurveToOffsetPaths(JoinType.jtRound, iCrvs, cutPln, itolerance,
                ClipperHelper.ClipperTolerance);

            for (int i = 0; i < N; i++)
            {
                solution.Clear();
                double currentOffset = -1 * isetback - i * dist;
                co.Execute(ref solution, currentOffset / ClipperHelper.ClipperTolerance);
                solution.PolyTreeToPts(cutPln, ClipperHelper.ClipperTolerance, ref TargetPts, false);
            }
            TargetPts.Reverse();
        }
        /// <summary>
        /// Approximates the curve by a polyline within tolerance, keeping its start point. Each
        /// vertex is projected onto the plane to get its (u, v) parameters, which are scaled to
        /// integers: u = 1.5 at scale 1e-6 gives 1,500,000.
        /// </summary>
        static List<IntPoint> ConvertCurvesToPaths(Curve curve, Plane pln, double tolerance, double ClipperScaleTol)
        {
            Polyline pl;
            var polycurve = curve.ToPolyline(0, 0, 0, 0, 0, tolerance, 2, 0, true);
            polycurve.TryGetPolyline(out pl);

            //Clipper works with long numbers, so each coordinate is divided by the scale tolerance
            List<IntPoint> path = new List<IntPoint>();
            foreach (Point3d p in pl)
            {
                pln.ClosestParameter(p, out double x, out double y);
                path.Add(new IntPoint(x / ClipperScaleTol, y / ClipperScaleTol));
            }
            return path;
        }
        /// <summary>
        /// Adds every curve as a closed polygon to the offsetter, so open curves are offset as if
        /// closed as well. This must be called before Execute.
        /// </summary>
        public static void CurveToOffsetPaths(this ClipperOffset co, JoinType jType, IEnumerable<Curve> iCrvs,
            Plane cutPln, double itolerance, double ClipperScaleTol)
        {

            foreach (var Crv in iCrvs)
            {
                var path = ConvertCurvesToPaths(Crv, cutPln, itolerance, ClipperScaleTol);

                //offset
                co.AddPath(path, jType, EndType.etClosedPolygon);
            }
        }
        #region ClipperHelper
        /// <summary>
        /// Corners of the integer bounding box, mapped back onto refPl, in the order left-bottom,
        /// left-top, right-bottom, right-top; this is not perimeter order.
        /// </summary>
        public static Point3d[] GetPTreeBounds(this List<List<IntPoint>> paths, Plane refPl, double cliptol)
        {
            IntRect bound = ClipperBase.GetBounds(paths);
            Point3d ptA = refPl.PointAt(bound.left * cliptol, bound.bottom * cliptol);
            Point3d ptB = refPl.PointAt(bound.left * cliptol, bound.top * cliptol);
            Point3d ptC = refPl.PointAt(bound.right * cliptol, bound.bottom * cliptol);
            Point3d ptD = refPl.PointAt(bound.right * cliptol, bound.top * cliptol);
            Point3d[] bbs = new Point3d[] { ptA, ptB, ptC, ptD };
            return bbs;
        }
        /// <summary>
        /// Lays each contour out on world XY at z = 0 and then applies rotation. Every contour,
        /// open ones included, is cleaned with a 0.05-unit tolerance first, and closed contours are
        /// closed by repeating their first point.
        /// </summary>
        public static void PolyTreeToPts_OnConPl(this PolyTree solution, Transform rotation, double cliptol, ref List<Point3dList> pts, bool AreaCheck)
        {
            foreach (var node in solution.Iterator())
            {
                var _pts = new Point3dList();
                // 0.05 / cliptol expresses 0.05 model units in integer units, which is 50,000 at
                // the 1e-6 scale.
                var path = Clipper.CleanPolygon(node.Contour, 0.05 / cliptol);
                if (AreaCheck)
                {
                    // Dividing the integer area by cliptol^-2 (1e12) gives model area, so anything
                    // under one square unit is dropped: a 0.5 x 1 rectangle has 0.5e12 / 1e12 =
                    // 0.5 and is skipped.
                    if (path.Count == 0 || Math.Abs(Clipper.Area(path)) / (Math.Pow(cliptol, -2)) < 1)
                        continue;
                }
                else
                {
                    if (path.Count == 0)
                        continue;
                }

                foreach (var point in path)
                {
                    var ptt = new Point3d(point.X * cliptol, point.Y * cliptol, 0);
                    _pts.Add(ptt);
                }
                if (!node.IsOpen)
                    _pts.Add(_pts[0]);
                _pts.Transform(rotation);
                pts.Add(_pts);
            }
        }
        /// <summary>
        /// Maps each contour onto refPl in model units. Closed contours are cleaned, rotated to
        /// start at their vertex nearest refPl.Origin, and closed by repeating that vertex. Open
        /// contours keep their raw points and order.
        /// </summary>
        public static void PolyTreeToPts(this PolyTree solution, Plane refPl, double cliptol, ref List<Point3dList> pts, bool AreaCheck)
        {
            //Convert PolyTree to Points, Compatable with Polyline Paths
            foreach (var node in solution.Iterator())
            {
                var _pts = new Point3dList();
                if (!node.IsOpen)
                {
                    var path = Clipper.CleanPolygon(node.Contour, 0.05 / cliptol);
                    if (AreaCheck)
                    {
                        if (path.Count == 0 || Math.Abs(Clipper.Area(path)) / (Math.Pow(cliptol, -2)) < 1)
                            continue;
                    }
                    else
                    {
                        if (path.Count == 0)
                            continue;
                    }

                    foreach (var point in path)
                        _pts.Add(refPl.PointAt(point.X * cliptol, point.Y * cliptol));

                    // Rotates the ring so the entry point is near the origin: with [A,B,C,D] and
                    // index 2 the result is [C,D,A,B], then C is appended.
                    int index = _pts.ClosestIndex(refPl.Origin);
                    if (index != 0)
                    {
                        var s = new Point3dList();
                        s.AddRange(_pts.GetRange(0, index));
                        _pts.RemoveRange(0, index);
                        _pts.AddRange(s);

                    }
                    _pts.Add(_pts[0]);

                }
                else
                {
                    if (AreaCheck)
                    {
                        if (node.Contour.Count == 0 || Math.Abs(Clipper.Area(node.Contour)) / (Math.Pow(cliptol, -2)) < 1)
                            continue;
                    }
                    else
                    {
                        if (node.Contour.Count == 0)
                            continue;
                    }

                    foreach (var point in node.Contour)
                        _pts.Add(refPl.PointAt(point.X * cliptol, point.Y * cliptol));

                }

                pts.Add(_pts);
            }
        }
        /// <summary>
        /// Variant that maps points with refPl but chooses the start vertex nearest liftPl.Origin.
        /// It does no cleaning, and it closes every contour, open or not.
        /// </summary>
        public static void PolyTreeToPts(this PolyTree solution, Plane refPl, Plane liftPl, double cliptol, ref List<Point3dList> pts, bool AreaCheck)
        {
            //Convert PolyTree to Points, Compatable with Polyline Paths
            foreach (var node in solution.Iterator())
            {
                var _pts = new Point3dList();
                if (AreaCheck)
                {
                    // Here the area is signed, with no Math.Abs, so when AreaCheck is on, contours
                    // with negative area are dropped along with small ones.
                    if (node.Contour.Count == 0 || Clipper.Area(node.Contour) / (Math.Pow(cliptol, -2)) < 1)
                        continue;
                }
                else
                {
                    if (node.Contour.Count == 0)
                        continue;
                }

                foreach (var point in node.Contour)
                    _pts.Add(refPl.PointAt(point.X * cliptol, point.Y * cliptol));

                int index = _pts.ClosestIndex(liftPl.Origin);
                if (index != 0)
                {
                    var s = new Point3dList();
                    s.AddRange(_pts.GetRange(0, index));
                    _pts.RemoveRange(0, index);
                    _pts.AddRange(s);

                }
                _pts.Add(_pts[0]);

                pts.Add(_pts);
            }
        }
        #endregion
        #region CollisionCheck
        /// <summary>
        /// Looks at the straight link from the end of each path to the start of the next. If that
        /// link crosses any curve in iCrvs, the end is extended by its projection onto liftPln and
        /// that projection is also put in front of the next start. Each list must hold at least one
        /// point. Intersections use the active Rhino document's absolute tolerance.
        /// </summary>
        public static void CollisionCheck(List<Curve> iCrvs, List<Point3dList> TargetPts, Plane liftPln)
        {
            foreach (var iCrv in iCrvs)
            for (int i = 0; i < TargetPts.Count - 1; i++)
            {
                // Intersection check between iCrvs
                var iCurve = new Line(TargetPts[i][TargetPts[i].Count-1], TargetPts[i + 1][0]).ToNurbsCurve();
                if (Rhino.Geometry.Intersect.Intersection.CurveCurve(iCrv, iCurve,
                    Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance,
                    Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance).Count > 0)
                {
                    // This changes the link endpoints, so later curves in the outer loop test the
                    // lifted link, and a link crossing several curves can gain several lift
                    // points.
                    TargetPts[i].Add(liftPln.ClosestPoint(TargetPts[i][TargetPts[i].Count - 1]));
                    TargetPts[i + 1].Insert(0, liftPln.ClosestPoint(TargetPts[i + 1][0]));
                }

            }
        }
        #endregion

    }
}
