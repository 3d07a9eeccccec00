// Stand-in for the Clipper library (integer polygon clipping and offsetting), whose classes were
// compiled into the plug-in in namespace SYRONIX beside the enums of src/ClipperEnums.cs. Only the
// members the plug-in calls are here; the clipping and offsetting are handed on to the Clipper2
// package, and its results are turned back into this library's PolyTree of PolyNodes.
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace SYRONIX
{
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(double x, double y)
        {
            X = (long)Math.Round(x);
            Y = (long)Math.Round(y);
        }
    }

    public struct IntRect
    {
        public long left;
        public long top;
        public long right;
        public long bottom;
    }

    public class PolyNode
    {
        public List<IntPoint> Contour { get; } = new List<IntPoint>();
        public List<PolyNode> Childs { get; } = new List<PolyNode>();
        public int ChildCount => Childs.Count;
        public bool IsOpen { get; internal set; }
        public bool IsHole { get; internal set; }

        /// <summary>Copies the children of a Clipper2 tree node below this node, outer contours
        /// counter-clockwise (positive area) and holes clockwise, whatever the input's winding.</summary>
        internal void AddChildren(PolyPath64 source)
        {
            for (int i = 0; i < source.Count; i++)
            {
                PolyPath64 child = source.Child(i);
                var node = new PolyNode { IsHole = child.IsHole };
                node.Contour.AddRange(Clipper.FromPath64(child.Polygon));
                if (child.IsHole == Clipper2Lib.Clipper.Area(child.Polygon) > 0) node.Contour.Reverse();
                node.AddChildren(child);
                Childs.Add(node);
            }
        }
    }

    /// <summary>The root node: its own contour is empty, closed results are its descendants and
    /// open results its direct children.</summary>
    public class PolyTree : PolyNode
    {
        public void Clear() => Childs.Clear();

        /// <summary>Number of result paths, the root not counted.</summary>
        public int Total => Count(this) - 1;

        static int Count(PolyNode node) => 1 + node.Childs.Sum(Count);

        internal void Fill(PolyTree64 closed, Paths64 open)
        {
            Clear();
            AddChildren(closed);
            if (open == null) return;
            foreach (Path64 path in open)
            {
                var node = new PolyNode { IsOpen = true };
                node.Contour.AddRange(Clipper.FromPath64(path));
                Childs.Add(node);
            }
        }
    }

    public class ClipperBase
    {
        public static IntRect GetBounds(List<List<IntPoint>> paths)
        {
            Rect64 r = Clipper2Lib.Clipper.GetBounds(Clipper.ToPaths64(paths));
            if (!r.IsValid()) return new IntRect();
            return new IntRect { left = r.left, top = r.top, right = r.right, bottom = r.bottom };
        }
    }

    public class Clipper : ClipperBase
    {
        private readonly Clipper64 engine = new Clipper64();

        public bool AddPath(List<IntPoint> path, PolyType polyType, bool closed)
        {
            Path64 p = ToPath64(path);
            if (polyType == PolyType.ptClip) engine.AddClip(p);
            else if (closed) engine.AddSubject(p);
            else engine.AddOpenSubject(p);
            return true;
        }

        public bool AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
        {
            foreach (var path in paths) AddPath(path, polyType, closed);
            return true;
        }

        /// <summary>Both fill types are taken from the subject's; the plug-in always passes the
        /// same one twice.</summary>
        public bool Execute(ClipType clipType, PolyTree solution, PolyFillType subjFillType, PolyFillType clipFillType)
        {
            var closed = new PolyTree64();
            var open = new Paths64();
            bool ok = engine.Execute(ToClipType(clipType), (FillRule)(int)subjFillType, closed, open);
            solution.Fill(closed, open);
            return ok;
        }

        public static List<List<IntPoint>> PolyTreeToPaths(PolyTree polytree)
        {
            var result = new List<List<IntPoint>>();
            AddClosed(polytree, result);
            return result;
        }

        static void AddClosed(PolyNode node, List<List<IntPoint>> result)
        {
            if (!node.IsOpen && node.Contour.Count > 0) result.Add(node.Contour);
            foreach (var child in node.Childs) AddClosed(child, result);
        }

        /// <summary>Drops the vertices that lie within distance of the line through their
        /// neighbours (near duplicates and near-collinear points); a polygon left with fewer than
        /// three vertices comes back empty.</summary>
        public static List<IntPoint> CleanPolygon(List<IntPoint> path, double distance)
        {
            Path64 cleaned = Clipper2Lib.Clipper.SimplifyPath(
                Clipper2Lib.Clipper.StripDuplicates(ToPath64(path), true), distance, true);
            return cleaned.Count < 3 ? new List<IntPoint>() : FromPath64(cleaned).ToList();
        }

        /// <summary>Signed area, positive for counter-clockwise polygons (Y up).</summary>
        public static double Area(List<IntPoint> path) => Clipper2Lib.Clipper.Area(ToPath64(path));

        static Clipper2Lib.ClipType ToClipType(ClipType clipType)
        {
            switch (clipType)
            {
                case ClipType.ctIntersection: return Clipper2Lib.ClipType.Intersection;
                case ClipType.ctUnion: return Clipper2Lib.ClipType.Union;
                case ClipType.ctDifference: return Clipper2Lib.ClipType.Difference;
                default: return Clipper2Lib.ClipType.Xor;
            }
        }

        internal static Path64 ToPath64(List<IntPoint> path)
        {
            var p = new Path64(path.Count);
            foreach (var pt in path) p.Add(new Point64(pt.X, pt.Y));
            return p;
        }

        internal static Paths64 ToPaths64(List<List<IntPoint>> paths)
        {
            var p = new Paths64(paths.Count);
            foreach (var path in paths) p.Add(ToPath64(path));
            return p;
        }

        internal static IEnumerable<IntPoint> FromPath64(Path64 path) =>
            path.Select(pt => new IntPoint { X = pt.X, Y = pt.Y });
    }

    public class ClipperOffset
    {
        private readonly Clipper2Lib.ClipperOffset engine;

        public ClipperOffset(double miterLimit, double arcTolerance)
        {
            engine = new Clipper2Lib.ClipperOffset(miterLimit, arcTolerance, false, false);
        }

        public void AddPath(List<IntPoint> path, JoinType joinType, EndType endType) =>
            engine.AddPath(Clipper.ToPath64(path), ToJoinType(joinType), ToEndType(endType));

        public void AddPaths(List<List<IntPoint>> paths, JoinType joinType, EndType endType) =>
            engine.AddPaths(Clipper.ToPaths64(paths), ToJoinType(joinType), ToEndType(endType));

        /// <summary>Offsets every added path by delta (negative shrinks closed polygons); the
        /// added paths stay, so each call starts again from them.</summary>
        public void Execute(ref PolyTree solution, double delta)
        {
            var tree = new PolyTree64();
            engine.Execute(delta, tree);
            solution.Fill(tree, null);
        }

        static Clipper2Lib.JoinType ToJoinType(JoinType joinType)
        {
            switch (joinType)
            {
                case JoinType.jtRound: return Clipper2Lib.JoinType.Round;
                case JoinType.jtMiter: return Clipper2Lib.JoinType.Miter;
                default: return Clipper2Lib.JoinType.Square;
            }
        }

        static Clipper2Lib.EndType ToEndType(EndType endType)
        {
            switch (endType)
            {
                case EndType.etClosedPolygon: return Clipper2Lib.EndType.Polygon;
                case EndType.etClosedLine: return Clipper2Lib.EndType.Joined;
                case EndType.etOpenButt: return Clipper2Lib.EndType.Butt;
                case EndType.etOpenSquare: return Clipper2Lib.EndType.Square;
                default: return Clipper2Lib.EndType.Round;
            }
        }
    }
}
