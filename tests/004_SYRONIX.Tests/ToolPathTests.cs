// 004 toolpaths: the WAAM slicing and infill, roughing and finishing passes that the gated
// components hand to Offset and Contour, the ungated Drawing and OnionPeeling components in a
// Grasshopper stand-in document, the licence gate of the others, and the rules of the Clipper,
// zig-zag and toolpath-model helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Collections;
using Rhino.Geometry;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.Goos;
using SYRONIX.GH.ToolPath;
using SYRONIX.GH.ToolPathHelper;
using Xunit;
using static SYRONIX.Tests.RobotProgramTests;

namespace SYRONIX.Tests
{
    public class ToolPathTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Plugin.Load runs before each one.
        /// </summary>
        public ToolPathTests() => Plugin.Load();

        /// <summary>
        /// Axis-aligned solid from the origin to (x, y, z), so its faces lie on x = 0, y = 0, z = 0
        /// and the three given extents.
        /// </summary>
        private static Brep Block(double x, double y, double z) => Brep.CreateFromBox(new Box(new BoundingBox(0, 0, 0, x, y, z)));

        /// <summary>A 40 x 30 x 20 box sliced every 5 from 0.5 up, three shells of width 2 set back 1.</summary>
        private static SYRONIXShellData SliceBox(out DataTree<Polyline> rings, out GH_Structure<GH_DepositionToolPath> toolpaths)
        {
            rings = new DataTree<Polyline>();
            toolpaths = new GH_Structure<GH_DepositionToolPath>();
            var shellData = new GH_SYRONIX_ShellData(new SYRONIXShellData { LayerWidth = 2 });
            // shellData goes in by ref, so the call can fill or replace it; only its Value comes
            // back, and rings and toolpaths are handed out through the out parameters.
            Offset.CreateShells_SolidSlicing(new List<GeometryBase> { Block(40, 30, 20) }, Plane.WorldXY, 1, 3, 2, 0.5, 5, 0.01, 0, 0, 1, 0,
                ref rings, ref toolpaths, ref shellData);
            return shellData.Value;
        }

        /// <summary>Twice the signed area in the XY plane: positive when the ring runs counter-clockwise.</summary>
        private static double Winding(Polyline ring) => ring.Zip(ring.Skip(1), (a, b) => a.X * b.Y - b.X * a.Y).Sum();

        [Fact]
        public void SlicingABoxGivesLayersOfShellsSetBackInside()
        {
            SYRONIXShellData shellData = SliceBox(out var rings, out var toolpaths);

            // Every ring of a layer is flat, so its first point's Z names the layer.
            var layers = rings.AllData().GroupBy(r => r[0].Z).ToList();
            // Heights step by 5 from 0.5; 20.5 is above the 20-high box, so there are four layers.
            Assert.Equal(new[] { 0.5, 5.5, 10.5, 15.5 }, layers.Select(l => l.Key));
            // 38 x 28, 34 x 24, 30 x 20: rings 1, 3 and 5 inside the 40 x 30 section.
            foreach (var layer in layers) Assert.Equal(new[] { 132.0, 116.0, 100.0 }, layer.Select(r => Math.Round(r.Length, 6)));
            // Four layers of three shells each gives 12, so each ring becomes one toolpath.
            Assert.Equal(12, toolpaths.DataCount);
            // Each toolpath carries exactly one target plane per polyline vertex.
            Assert.All(toolpaths, t => Assert.Equal(t.Value.ToolpathPolyline.Count, t.Value.TargetPlanes.Length));
            // Contour data holds one entry per layer, numbered in slicing order from the bottom.
            Assert.Equal(new[] { 0, 1, 2, 3 }, shellData.SYRONIXContourData.Select(c => c.Value.ConPl_idx));
            // The test asserts 3 for every layer, the same as the number of shells.
            Assert.All(shellData.SYRONIXContourData, c => Assert.Equal(3, c.Value.SectionTargetPts_Counts));
        }

        [Fact]
        public void OffsetInfillFillsTheInnermostShellUntilNothingIsLeft()
        {
            SYRONIXShellData shellData = SliceBox(out _, out _);
            var up = new DataTree<Polyline>();
            var down = new DataTree<Polyline>();
            var toolpaths = new GH_Structure<GH_DepositionToolPath>();
            // The flag picks the direction. Both calls append to the same toolpaths structure,
            // while up and down collect their rings separately.
            Offset.CreateOffsetInfill(shellData.SYRONIXContourData, shellData.LayerWidth, true, ref up, ref toolpaths);
            Offset.CreateOffsetInfill(shellData.SYRONIXContourData, shellData.LayerWidth, false, ref down, ref toolpaths);

            // The 30 x 20 innermost shell, offset by 2, 4, 6 and 8; at 10 it is gone.
            foreach (var layer in up.AllData().GroupBy(r => r[0].Z))
                Assert.Equal(new[] { 84.0, 68.0, 52.0, 36.0 }, layer.Select(r => Math.Round(r.Length, 6)));
            // Offsetting the 30 x 20 shell by 2, 4, 6 and 8 gives 26 x 16 = 84, 22 x 12 = 68, 18 x
            // 8 = 52 and 14 x 4 = 36; at 10 it collapses to 10 x 0. That makes 4 rings on each of
            // 4 layers, 16 in all.
            Assert.Equal(16, up.DataCount);
            // True yields counter-clockwise rings and false yields clockwise ones, judged by the
            // sign of Winding.
            Assert.All(up.AllData(), r => Assert.True(Winding(r) > 0));
            Assert.All(down.AllData(), r => Assert.True(Winding(r) < 0));
        }

        [Fact]
        public void RoughingRunsFromTheTopLayerDownAndRetractsToTheLiftPlane()
        {
            var passes = new DataTree<Polyline>();
            var targets = new GH_Structure<GH_Plane>();
            var boundaries = new GH_Structure<GH_Curve>();
            // The lift plane sits at z = 30, 10 above the 20-high block.
            Offset.CreateShells_Roughing(new List<GeometryBase> { Block(40, 30, 20) }, new List<Plane> { new Plane(new Point3d(0, 0, 30), Vector3d.ZAxis) },
                1, 4, 0.5, 5, 0.01, true, ref passes, ref targets, ref boundaries);

            List<Polyline> all = passes.AllData();
            // The first pass starts on the lift plane rather than at the first cut.
            Assert.Equal(30, all.First()[0].Z);
            // The last pass ends back on the lift plane.
            Assert.Equal(30, all.Last().Last.Z);
            // Passes cut at 15.5, 10.5, 5.5, 0.5: each layer's first ring is where the cut starts.
            Assert.Equal(new[] { 15.5, 10.5, 5.5, 0.5 }, Enumerable.Range(0, 4).Select(j => passes.Branch(new GH_Path(0, j, 0, 0))[1][0].Z));
            // One target plane is made for every vertex of every pass.
            Assert.Equal(all.Sum(p => p.Count), targets.DataCount);
            // One boundary curve is made per cut layer.
            Assert.Equal(4, boundaries.DataCount);
        }

        [Fact]
        public void RoughingSkipsTheLayersInAGapBetweenTwoParts()
        {
            var parts = Mesh.CreateFromBox(new Box(new BoundingBox(0, 0, 0, 40, 30, 10)), 1, 1, 1);
            // Append merges both boxes into a single mesh, so they reach roughing as one part with
            // an empty band from z = 10 to 20.
            parts.Append(Mesh.CreateFromBox(new Box(new BoundingBox(0, 0, 20, 40, 30, 30)), 1, 1, 1));
            var passes = new DataTree<Polyline>();
            var targets = new GH_Structure<GH_Plane>();
            var boundaries = new GH_Structure<GH_Curve>();
            // The lift plane at 40 clears the top box, which ends at 30.
            Offset.CreateShells_Roughing(new List<GeometryBase> { parts }, new List<Plane> { new Plane(new Point3d(0, 0, 40), Vector3d.ZAxis) },
                1, 4, 0.5, 5, 0.01, true, ref passes, ref targets, ref boundaries);

            // Slices at 15.5 and 10.5 cut nothing: layers 2 and 3 are skipped, the others are cut.
            Assert.Equal(new[] { 0, 1, 4, 5 }, passes.Paths.Select(p => p[1]).Distinct());
            // The targets still match the vertex count, so skipped layers add no planes.
            Assert.Equal(passes.AllData().Sum(p => p.Count), targets.DataCount);
        }

        [Fact]
        public void FinishingContoursRunEverySecondSliceTheOtherWay()
        {
            var curves = new GH_Structure<GH_Curve>();
            var targets = new GH_Structure<GH_Plane>();
            // Slices step by 5 through the 30-deep block in Y, which gives six contours.
            Contour.CreateHorizontalContourPolylines(new List<GeometryBase> { Block(40, 30, 20) }, Plane.WorldXY, 5, 0.01, 0, false, ref curves, ref targets);

            // Slices normal to Y at 0.5, 5.5, ... 25.5; their loops turn about +Y, then -Y, and so on.
            var loops = curves.Select(c => c.Value.TryGetPolyline(out Polyline loop) ? loop : null).ToList();
            // a.Z * b.X - b.Z * a.X is the Y component of a × b, so the sum is twice the loop's
            // signed area seen along +Y, and its sign gives the turning direction.
            var turns = loops.Select(l => Math.Sign(l.Zip(l.Skip(1), (a, b) => a.Z * b.X - b.Z * a.X).Sum())).ToList();
            Assert.Equal(6, turns.Count);
            // Each contour turns opposite to the one before it.
            for (int k = 1; k < turns.Count; k++) Assert.Equal(-turns[k - 1], turns[k]);
            // The contours get one target plane per vertex.
            Assert.Equal(loops.Sum(l => l.Count), targets.DataCount);
        }

        [Fact]
        public void FinishingContoursOfAShorterMeshStopAtItsEnd()
        {
            var curves = new GH_Structure<GH_Curve>();
            var targets = new GH_Structure<GH_Plane>();
            var meshes = new List<GeometryBase> { Mesh.CreateFromBox(new Box(new BoundingBox(0, 0, 0, 40, 30, 20)), 1, 1, 1), Mesh.CreateFromBox(new Box(new BoundingBox(0, 0, 0, 40, 10, 20)), 1, 1, 1) };
            // Each mesh gets its own branch, indexed by its position in the list.
            Contour.CreateHorizontalContourPolylines(meshes, Plane.WorldXY, 5, 0.01, 0, false, ref curves, ref targets);

            // Slices normal to Y at 0.5, 5.5, ... 25.5 cut the first mesh six times, the second only at 0.5 and 5.5.
            Assert.Equal(new[] { 6, 2 }, new[] { 0, 1 }.Select(i => curves.get_Branch(new GH_Path(i, 0, 0)).Count));
        }

        [Fact]
        public void DrawingPutsAPlaneOnEveryVertexTiltedTowardTheSurface()
        {
            var drawing = new Drawing();
            // The path runs at y = -5, right on the brep's y = -5 face, with vertex heights 2, 5
            // and 8.
            Set(drawing, 0, new PolylineCurve(new[] { new Point3d(0, -5, 2), new Point3d(10, -5, 5), new Point3d(20, -5, 8) }));
            Set(drawing, 2, Brep.CreateFromBox(new Box(new BoundingBox(-5, -5, 0, 25, 15, 10))));
            ((Builtin_Slider_UI)Element(drawing, 0, 3)).CurrentValue = 0.5;
            Solve(drawing);

            var planes = Out(drawing, 0).Cast<GH_Plane>().Select(p => p.Value).ToList();
            // One plane sits at each path vertex, at that vertex's height.
            Assert.Equal(new[] { 2.0, 5.0, 8.0 }, planes.Select(p => p.OriginZ));
            // Halfway from +Z toward the face's -Y normal.
            Assert.All(planes, p => Assert.True((p.ZAxis - new Vector3d(0, -Math.Sqrt(0.5), Math.Sqrt(0.5))).Length < 1e-9));
        }

        [Fact]
        public void DrawingLeavesPlanesUntiltedWhereTheMeshIsOutOfReach()
        {
            var drawing = new Drawing();
            Set(drawing, 0, new PolylineCurve(new[] { new Point3d(0, -5, 2), new Point3d(10, -5, 5), new Point3d(20, -5, 8) }));
            // The mesh's nearest face is 5 away from the path, beyond the search distance of 1.
            Set(drawing, 2, Mesh.CreateFromBox(new Box(new BoundingBox(-5, 0, 0, 25, 15, 10)), 1, 1, 1));
            ((Builtin_Slider_UI)Element(drawing, 0, 3)).CurrentValue = 0.5;
            Solve(drawing);

            var planes = Out(drawing, 0).Cast<GH_Plane>().Select(p => p.Value).ToList();
            Assert.Equal(new[] { 2.0, 5.0, 8.0 }, planes.Select(p => p.OriginZ));
            // With no face in reach, each plane keeps the world Z axis.
            Assert.All(planes, p => Assert.Equal(Vector3d.ZAxis, p.ZAxis));
        }

        [Fact]
        public void OnionPeelingFramesTheSectionItDivides()
        {
            var onion = new OnionPeeling();
            Set(onion, 0, Block(20, 10, 10));
            // The cutter is a 60 x 50 slab from z = 2 to 8, larger than the 20 x 10 x 10 block in
            // X and Y.
            Set(onion, 1, Brep.CreateFromBox(new Box(new BoundingBox(-20, -20, 2, 40, 30, 8))));
            // The plane at z = 5 lies inside both the block and the slab.
            Set(onion, 2, new Plane(new Point3d(10, 5, 5), Vector3d.ZAxis));
            // Input 3 is the count that the four frames below follow.
            Set(onion, 3, 4);
            Solve(onion);

            var frames = Out(onion, 3).Cast<GH_Plane>().Select(p => p.Value).ToList();
            Assert.Equal(4, frames.Count);
            // On the 60 x 50 section at height 5, each frame looking along the section.
            Assert.All(frames, f => Assert.Equal(5, f.OriginZ, 9));
            Assert.All(frames, f => Assert.Equal(0, f.ZAxis.Z, 9));
            // Output 1 holds a single item.
            Assert.Single(Out(onion, 1));
        }

        [Fact]
        public void GatedToolpathComponentsAreNotCreatedWithoutALicence()
        {
            // Activator.CreateInstance wraps any exception thrown by a constructor in a
            // TargetInvocationException, so the licence message is read from InnerException.
            foreach (Type type in new[] { typeof(HotWireToolPathFromCrvs), typeof(BlockDesign), typeof(BlockLaying), typeof(FlybyBranch), typeof(Slicer_Shell_Solid) })
            {
                var error = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(type));
                Assert.Equal("License was not detected", error.InnerException.Message);
            }
        }

        [Fact]
        public void BlockLayingArcsRunFromPivotToPivotAndTurnSteadilyOnBothLegs()
        {
            // The arc helper reads no licence field, so the component is made without its constructor.
            var laying = (BlockLaying)FormatterServices.GetUninitializedObject(typeof(BlockLaying));
            var pick = new GH_Plane(new Plane(new Point3d(500, -500, 0), Vector3d.XAxis, Vector3d.YAxis));
            var place = new GH_Plane(new Plane(new Point3d(500, 500, 0), Vector3d.XAxis, Vector3d.YAxis));
            // Tilts the place plane by 30 degrees about (1, 1, 0) through its own origin, so the
            // arc has to turn as well as move.
            place.Transform(Transform.Rotation(Math.PI / 6, new Vector3d(1, 1, 0), place.Value.Origin));
            // The trace of the relative rotation, a.X·b.X + a.Y·b.Y + a.Z·b.Z, equals 1 + 2 cos θ,
            // which gives θ as an angle from 0 to π. Min clamps rounding above 1 so that Acos does
            // not return NaN.
            double Turn(Plane a, Plane b) => Math.Acos(Math.Min(1, (a.XAxis * b.XAxis + a.YAxis * b.YAxis + a.ZAxis * b.ZAxis - 1) / 2));

            foreach (bool toPick in new[] { false, true })
            {
                var planes = new GH_Structure<GH_Plane>();
                // With toPick set, the call runs from place to pick and the two leading numbers
                // swap, so both legs are checked.
                laying.flybyplanes_from_fT_and_tT(toPick ? place : pick, toPick ? pick : place, new GH_Number(toPick ? 100 : 500), new GH_Number(toPick ? 500 : 100),
                    new GH_Number(5), new GH_Number(500), new GH_Plane(Plane.WorldXY), new GH_Integer(10), new GH_Path(0), ref planes, new GH_Boolean(toPick));
                // From the first pivot through the arc to the second pivot, before the lifted and the target plane.
                List<Plane> arc = planes.get_DataList(new GH_Path(0)).Select(p => p.Value).ToList();
                // Drops the first plane and the last two, which leaves the run from the first
                // pivot to the second.
                arc = arc.GetRange(1, arc.Count - 3);
                Plane first = arc[0], last = arc[arc.Count - 1];
                for (int k = 1; k < arc.Count; k++)
                {
                    // Each plane lies strictly farther from the first pivot than the one before
                    // it.
                    Assert.True(first.Origin.DistanceTo(arc[k].Origin) > first.Origin.DistanceTo(arc[k - 1].Origin));
                    // The angle from the first frame grows at every step and the angle to the last
                    // frame shrinks, so the rotation never reverses.
                    Assert.True(Turn(first, arc[k]) > Turn(first, arc[k - 1]) && Turn(arc[k], last) < Turn(arc[k - 1], last));
                }
            }
        }

        /// <summary>
        /// The four corners run counter-clockwise without repeating the first one; closure comes
        /// from the closed flag passed to Clipper.
        /// </summary>
        private static List<IntPoint> Square(double x0, double y0, double size) => new List<IntPoint>
        {
            new IntPoint(x0, y0), new IntPoint(x0 + size, y0), new IntPoint(x0 + size, y0 + size), new IntPoint(x0, y0 + size),
        };

        [Fact]
        public void ShellingOffsetsInwardAndListsTheInnermostRingFirst()
        {
            var square = new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 10, 0), new Point3d(0, 10, 0), new Point3d(0, 0, 0) });
            var rings = new List<Point3dList>();
            var tree = new PolyTree();
            // Offsets start 1 inside and step 2, so the rings sit 1 and 3 inside the square.
            ClipperHelper.Shelling(new[] { square }, 0.01, 1, 2, 3, Plane.WorldXY, ref rings, ref tree);

            // At 1 and 3 inside: 8 and 4 wide; at 5 nothing is left.
            Assert.Equal(new[] { 16.0, 32.0 }, rings.Select(r => Math.Round(new Polyline(r).Length, 6)));
            // Every vertex lies strictly inside the source square.
            Assert.All(rings, r => Assert.True(r.All(p => p.X > 0 && p.X < 10 && p.Y > 0 && p.Y < 10)));
        }

        [Fact]
        public void ClippingKeepsWhatTheOperationSelects()
        {
            var subject = new List<List<IntPoint>> { Square(0, 0, 10) };
            var clip = new List<List<IntPoint>> { Square(5, 5, 10) };
            // Clipper.Area is signed, so any hole in the result would subtract from the sum.
            double Area(PolyTree tree) => Clipper.PolyTreeToPaths(tree).Sum(p => Clipper.Area(p));

            // The squares overlap in a 5 x 5 patch, so the difference is 100 - 25 = 75.
            Assert.Equal(75, Area(ClipperHelper.ClippingPaths(subject, true, clip, ClipType.ctDifference)));
            // The union is 100 + 100 - 25 = 175.
            Assert.Equal(175, Area(ClipperHelper.ClippingPaths(subject, true, clip, ClipType.ctUnion)));

            // An open line through the square keeps its inside part, as an open path.
            var inside = new List<Point3dList>();
            // The line runs from x = -5 to 15 at y = 5; only 0 to 10 lies inside, which leaves
            // length 10 at scale 1.
            ClipperHelper.ClippingPath(new List<IntPoint> { new IntPoint(-5, 5), new IntPoint(15, 5) }, false, subject, Plane.WorldXY, 1, ClipType.ctIntersection, ref inside);
            Assert.Equal(10, new Polyline(Assert.Single(inside)).Length);
        }

        [Fact]
        public void ZigZagJoinsNeighbouringScanlinesAtAlternateEnds()
        {
            // A square from x = 0.5 to 4.5 crossed by scanlines x = 1..4, walked as the fill does.
            var connectors = new List<PolylineCurve>();
            // The ZigZagHelper writes its output into the connectors list.
            var zigZag = new ZigZagHelper(ref connectors, false, false, false, 0);
            // The bottom edge is walked in +X and crosses scanlines 1 to 4 in order.
            for (int x = 1; x <= 4; x++) zigZag.registerScanlineSegmentIntersection(new Point3d(x, 0.5, 0), x);
            zigZag.registerVertex(new Point3d(4.5, 0.5, 0));
            // The top edge is walked back in -X, so the scanlines arrive as 4 down to 1.
            for (int x = 4; x >= 1; x--) zigZag.registerScanlineSegmentIntersection(new Point3d(x, 4.5, 0), x);
            zigZag.registerVertex(new Point3d(0.5, 4.5, 0));
            // The polygon is closed here and its connectors are settled.
            zigZag.registerPolyFinished();

            // Scanlines 1-2 and 3-4 meet at the top, 2-3 at the bottom.
            Assert.Equal(new[] { "2,0.5-3,0.5", "4,4.5-3,4.5", "2,4.5-1,4.5" },
                connectors.Select(c => $"{c.PointAtStart.X},{c.PointAtStart.Y}-{c.PointAtEnd.X},{c.PointAtEnd.Y}"));
        }

        [Fact]
        public void FillCrossesEdgesThatEndOnTheFrameOriginOnEveryScanline()
        {
            // A regular octagon of radius 20 about the origin, its top and bottom vertices on x = 0.
            double r = 20 * Math.Sqrt(0.5);
            // The octagon is closed by repeating its first point.
            var octagon = new Point3dList { new Point3d(20, 0, 0), new Point3d(r, r, 0), new Point3d(0, 20, 0), new Point3d(-r, r, 0), new Point3d(-20, 0, 0),
                new Point3d(-r, -r, 0), new Point3d(0, -20, 0), new Point3d(r, -r, 0), new Point3d(20, 0, 0) };
            // Invoke writes the ref parameter back into the args array, so the output list is read
            // from args[3] afterwards.
            var args = new object[] { Plane.WorldXY, new List<Point3dList> { octagon }, 3.0, new List<PolylineCurve>() };
            // The method is private, so it is found by its exact signature; MakeByRefType matches
            // the ref parameter.
            typeof(Slicer_Fill).GetMethod("PlPtsToPlines", BindingFlags.Instance | BindingFlags.NonPublic, null,
                new[] { typeof(Plane), typeof(List<Point3dList>), typeof(double), typeof(List<PolylineCurve>).MakeByRefType() }, null)
                .Invoke(FormatterServices.GetUninitializedObject(typeof(Slicer_Fill)), args);

            // Fill lines run along Y; the zig-zag connectors between them do not.
            var fills = ((List<PolylineCurve>)args[3]).Where(c => c.PointAtStart.X == c.PointAtEnd.X).Select(c => c.PointAtStart.X).OrderBy(x => x);
            // Spacing 3 across the -20 to 20 width gives x = -18 to 18, 13 lines including x = 0,
            // which passes through both vertices at (0, ±20).
            Assert.Equal(Enumerable.Range(-6, 13).Select(z => z * 3.0), fills);
        }

        [Fact]
        public void HotWireWithOneDivisionCutsAtTheSurfacesStartEdge()
        {
            // The plane helpers read no licence field, so the component is made without its constructor.
            var hotWire = (HotWireToolPathFromSrf)FormatterServices.GetUninitializedObject(typeof(HotWireToolPathFromSrf));
            // Both private lists stay null on an uninitialized object, so they are set before the
            // helper runs.
            foreach (string list in new[] { "ghToolpathCrvs", "ghCutDirPreviewCrvs" })
                typeof(HotWireToolPathFromSrf).GetField(list, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hotWire, new List<GH_Curve>());
            // A flat 40 x 30 rectangle at z = 0; Faces[0] serves as its surface.
            Surface surface = Brep.CreateFromCornerPoints(new Point3d(0, 0, 0), new Point3d(40, 0, 0), new Point3d(40, 30, 0), new Point3d(0, 30, 0), 0.001).Faces[0];
            var planes = new List<Plane>();
            hotWire.Get_HotwireTargetPls_from_Surf(surface, false, false, false, 0, 1, new List<double> { 0.5 }, ref planes);
            // One division at 0.5 gives a single plane at (20, 0, 0), the middle of the 40-long
            // edge at y = 0.
            Assert.Equal(new Point3d(20, 0, 0), Assert.Single(planes).Origin);
        }

        [Fact]
        public void WipeRunsOnOverTheSeamAndStaysOutsideTheDepositedSpan()
        {
            // A closed 10 x 10 square of five points.
            var ring = new Polyline { new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 10, 0), new Point3d(0, 10, 0), new Point3d(0, 0, 0) };
            var toolpath = new DepositionToolPath(ring, Plane.WorldXY);
            // The 13-long wipe goes on past the seam: 10 to (10, 0), then 3 up the next edge to
            // (10, 3).
            toolpath.AddWapingToolpath(13);

            Assert.Equal(new[] { new Point3d(10, 0, 0), new Point3d(10, 3, 0) }, toolpath.ToolpathPolyline.Skip(5));
            // The five ring points plus the two wipe points make seven planes.
            Assert.Equal(7, toolpath.TargetPlanes.Length);
            // Deposition covers indices 0 to 4; the wipe lies after the span.
            Assert.Equal(new[] { 0, 4 }, toolpath.DeposionInterval);

            // Reverses a copy, so the original can be checked afterwards.
            var reversed = new DepositionToolPath(toolpath);
            reversed.Reverse();
            // The original's last plane stays at (10, 3, 0), so reversing the copy leaves the
            // source alone.
            Assert.Equal(new Point3d(10, 3, 0), toolpath.TargetPlanes[6].Origin);
            // Read as GH_BuildUp_ToolPath reads it: plane 0 starts, the planes but the span's ends
            // fill in, the span's end is last. Every corner is there, and the wipe runs the new way.
            int[] span = reversed.DeposionInterval;
            Assert.Equal(Point3d.Origin, reversed.TargetPlanes[0].Origin);
            // Reversed, the ring leaves the origin toward (0, 10), so the wipe covers those 10 and
            // then 3 more to (3, 10).
            Assert.Equal(new[] { new Point3d(0, 10, 0), new Point3d(10, 10, 0), new Point3d(10, 0, 0), new Point3d(0, 10, 0), new Point3d(3, 10, 0) },
                reversed.TargetPlanes.Where((p, i) => i != span[0] && i != span[1]).Select(p => p.Origin));
            Assert.Equal(Point3d.Origin, reversed.TargetPlanes[span[1]].Origin);
        }

        [Fact]
        public void TiltLeansTowardTheNearestNormalByWeightOnlyWithinReach()
        {
            var wall = Mesh.CreateFromBox(new Box(new BoundingBox(0, 0, 0, 10, 10, 10)), 1, 1, 1);
            var path = new Polyline { new Point3d(5, -1, 5), new Point3d(5, -3, 5) };
            // One target plane is made per path point: the first lies 1 from the wall's y = 0
            // face, the second 3 from it.
            var toolpath = new SYRONIXToolPath(path, Plane.WorldXY);
            toolpath.TiltToolPathsAlongMesh(wall, 0.5, 2, false);

            // 1 from the y = 0 face: Z turns 45 degrees toward -Y; 3 away: out of reach, untouched.
            Assert.True((toolpath.TargetPlanes[0].ZAxis - new Vector3d(0, -Math.Sqrt(0.5), Math.Sqrt(0.5))).Length < 1e-9);
            // The point 3 away is beyond the reach of 2, so its plane keeps world Z.
            Assert.Equal(Vector3d.ZAxis, toolpath.TargetPlanes[1].ZAxis);
        }
    }
}
