// 004 utilities: the tree tools (path remapping, dispatch, split, branch pick, insert), the frame
// at normalized U,V of a surface and the robot data export, each run in a Grasshopper stand-in
// document as the host runs them.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.Utils;
using Xunit;
using static SYRONIX.Tests.RobotProgramTests;

namespace SYRONIX.Tests
{
    /// <summary>
    /// Each test builds components with new, fills their inputs directly, passes them to Solve and
    /// then checks their output trees, runtime messages or written files.
    /// </summary>
    public class TreeUtilityTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so Plugin.Load runs before any test builds its
        /// components.
        /// </summary>
        public TreeUtilityTests() => Plugin.Load();

        /// <summary>Puts branches of numbers on a tree input: a path, then its numbers, and so on.</summary>
        private static void SetTree(GH_Component component, int input, params object[] pathsAndNumbers)
        {
            // The input must be a persistent parameter over IGH_Goo or the cast throws, and the
            // values go into its persistent data.
            var data = ((GH_PersistentParam<IGH_Goo>)component.Params.Input[input]).PersistentData;
            GH_Path path = null;
            foreach (object value in pathsAndNumbers)
            {
                // An int array starts a new branch and makes it current, so that branch exists
                // even when no numbers follow it. Every other value must be a boxed double (1.0,
                // not 1), because the unboxing cast throws otherwise.
                if (value is int[] indices) data.EnsurePath(path = new GH_Path(indices));
                else data.Append(new GH_Number((double)value), path);
            }
        }

        /// <summary>
        /// Gives the tree {0;3}:1,2 {1;0}:3 {1;2}:4,5,6 {2;0}:7, whose uneven paths and branch
        /// sizes make renumbering, dispatch and split each visible in the results.
        /// </summary>
        private static readonly object[] FourBranches = { new[] { 0, 3 }, 1.0, 2.0, new[] { 1, 0 }, 3.0, new[] { 1, 2 }, 4.0, 5.0, 6.0, new[] { 2, 0 }, 7.0 };

        /// <summary>An output tree as "{path}:item,item {path}:item".</summary>
        private static string Tree(GH_Component component, int output)
        {
            var data = component.Params.Output[output].VolatileData;
            // Paths print as {0;3} and numbers print through their goo text, so 1.0 reads "1". An
            // output with no paths gives "".
            return string.Join(" ", data.Paths.Select(p => p + ":" + string.Join(",", data.get_Branch(p).Cast<IGH_Goo>())));
        }

        /// <summary>Types a value into a slider of the component's first control group.</summary>
        private static void Slide(GH_Component component, int element, double value)
            => ((Builtin_Slider_UI)Element(component, 0, element)).ChangeCurrentValue(value);

        /// <summary>Clicks an item of the component's own context menu.</summary>
        private static void ClickMenu(GH_Component component, int item)
        {
            // A fresh menu holds only what the component appends itself, so the item index counts
            // from the component's own first item.
            var menu = new ToolStripDropDownMenu();
            component.AppendAdditionalMenuItems(menu);
            menu.Items[item].PerformClick();
        }

        [Fact]
        public void RemapDispatchAndSplitRenumberOrPartTheBranchesInOrder()
        {
            var sequential = new BranchPathRemapper();
            var odd = new BranchPathRemapper();
            var even = new BranchPathRemapper();
            // Going by the asserts below, item 1 gives odd paths and item 2 gives even paths,
            // while the sequential remapper keeps its default.
            ClickMenu(odd, 1);
            ClickMenu(even, 2);
            foreach (var remap in new[] { sequential, odd, even }) SetTree(remap, 0, FourBranches);
            var dispatch = new DispatchBranch();
            // The dispatch reads the sequential remapper's output, so it sees paths {0} to {3}
            // rather than the original paths of FourBranches.
            dispatch.Params.Input[0].AddSource(sequential.Params.Output[0]);
            // There are three booleans for four branches, so branch 3 takes the first value again.
            // Branches 0, 1 and 3 are true and branch 2 is false.
            Set(dispatch, 1, true, true, false);
            var split = new SplitTreeBranch();
            SetTree(split, 0, FourBranches);
            // Index 1 sends branches 0 and 1 to the first output and branches 2 and 3 to the
            // second.
            Slide(split, 0, 1);
            Solve(sequential, odd, even, dispatch, split);

            // Renumbering keeps the branch order and the items, so the i-th branch becomes {i}.
            Assert.Equal("{0}:1,2 {1}:3 {2}:4,5,6 {3}:7", Tree(sequential, 0));
            // Odd mode maps the i-th branch to {2i+1}: 0→1, 1→3, 2→5 and 3→7.
            Assert.Equal("{1}:1,2 {3}:3 {5}:4,5,6 {7}:7", Tree(odd, 0));
            Assert.Equal("Odd Number Path", odd.Message);
            // Even mode maps the i-th branch to {2i}, giving paths 0, 2, 4 and 6.
            Assert.Equal("{0}:1,2 {2}:3 {4}:4,5,6 {6}:7", Tree(even, 0));
            // The pattern true, true, false repeats over the branches; paths stay.
            Assert.Equal("{0}:1,2 {1}:3 {3}:7", Tree(dispatch, 0));
            Assert.Equal("{2}:4,5,6", Tree(dispatch, 1));
            // Branches up to the slider's index go up, the rest down, with their paths.
            Assert.Equal("{0;3}:1,2 {1;0}:3", Tree(split, 0));
            Assert.Equal("{1;2}:4,5,6 {2;0}:7", Tree(split, 1));
        }

        [Fact]
        public void TreeBranchCountsANegativeSliderBackFromTheLastBranch()
        {
            var branch = new TreeBranch();
            SetTree(branch, 0, FourBranches);
            // With four branches, -1 picks index 3, which is the last branch.
            Slide(branch, 0, -1);
            Solve(branch);

            Assert.Equal("{2;0}:7", Tree(branch, 0));
        }

        [Fact]
        public void InsertPutsTheValuesAtOneIndexOrAtAnIndexEachReusingTheirBranches()
        {
            var block = new Insert_Items_To_Tree();
            // The tree has two branches, of three and two numbers. The values and the index go in
            // as flat lists that each branch reuses.
            SetTree(block, 0, new[] { 0 }, 1.0, 2.0, 3.0, new[] { 1 }, 4.0, 5.0);
            Set(block, 1, 100.0, 200.0);
            // A single index puts all the values there as a block, so branch {0} becomes 1, then
            // 100 and 200, then 2 and 3.
            Set(block, 2, 1);
            var each = new Insert_Items_To_Tree();
            SetTree(each, 0, new[] { 0 }, 1.0, 2.0, 3.0, new[] { 1 }, 4.0, 5.0);
            Set(each, 1, 100.0, 200.0);
            // Two indices for two values pair them up: 100 goes in at 0, then 200 goes in at -1.
            Set(each, 2, 0, -1);
            Solve(block, each);

            Assert.Equal("{0}:1,100,200,2,3 {1}:4,100,200,5", Tree(block, 0));
            // -1 is the end of the list; each insert shifts the later ones by one.
            Assert.Equal("{0}:100,1,2,3,200 {1}:100,4,5,200", Tree(each, 0));
        }

        [Fact]
        public void InsertLeavesOutABranchWhoseIndicesAreNeitherOneNorOnePerValue()
        {
            var insert = new Insert_Items_To_Tree();
            Set(insert, 0, 1.0, 2.0, 3.0);
            Set(insert, 1, 100.0, 200.0);
            // Three indices for two values is neither one index nor one per value.
            Set(insert, 2, 0, 1, 2);
            Solve(insert);

            // "" means no branch reached the output at all, because an empty branch would still
            // print as "{0}:".
            Assert.Equal("", Tree(insert, 0));
            Assert.Contains(insert.RuntimeMessages(GH_RuntimeMessageLevel.Warning), m => m.StartsWith("Indices length must be"));
        }

        [Fact]
        public void SurfaceFrameSitsAtTheNormalizedParametersOfTheFirstFace()
        {
            // The bottom face of a 10 x 20 x 5 box runs along Y, then X; its domains are its lengths.
            var box = Brep.CreateFromBox(new Box(new BoundingBox(0, 0, 0, 10, 20, 5)));
            // When the domains equal the side lengths, a normalized parameter times the length
            // gives the distance along that side.
            box.Faces[0].SetDomain(0, new Interval(0, 20));
            box.Faces[0].SetDomain(1, new Interval(0, 10));
            var frame = new SurfaceFrame();
            Set(frame, 0, box);
            // U 0.3 on [0,20] is 6 along Y and V 0.7 on [0,10] is 7 along X, which gives the
            // origin (7, 6, 0).
            Slide(frame, 0, 0.3);
            Slide(frame, 1, 0.7);
            Solve(frame);

            Plane plane = ((GH_Plane)Out(frame, 0).Single()).Value;
            Assert.Equal(new Point3d(7, 6, 0), plane.Origin);
            Assert.Equal(Vector3d.YAxis, plane.XAxis);
            // The bottom face's normal points down, so the frame's Z axis is -Z.
            Assert.Equal(-Vector3d.ZAxis, plane.ZAxis);
        }

        /// <summary>
        /// The bounding box of this cube tops out at Z equal to its size, which lets the export
        /// test tell the meshes apart.
        /// </summary>
        private static Mesh Cube(double size) => Mesh.CreateFromBox(new Box(new BoundingBox(0, 0, 0, size, size, size)), 1, 1, 1);

        /// <summary>An exporter with the meshes 1..count (cubes of that size) at (0, 0, 10 i), writing into the folder.</summary>
        private static RobotDataExporter Exporter(string folder, int meshes, int positions)
        {
            var exporter = new RobotDataExporter();
            Set(exporter, 0, folder);
            Set(exporter, 1, "Arm");
            // Mesh i is a cube of size i, so its top Z is i.
            Set(exporter, 2, Enumerable.Range(1, meshes).Select(i => (object)Cube(i)).ToArray());
            Set(exporter, 3, Enumerable.Range(0, positions).Select(i => (object)new Point3d(0, 0, 10 * i)).ToArray());
            Set(exporter, 10, true);
            return exporter;
        }

        [Fact]
        public void RobotDataExporterWritesMeshesPositionsNamesAndMatchedAnimationsAsLines()
        {
            // A GUID-named folder under the temp path keeps runs apart and lets the test assert on
            // exactly what was written.
            string folder = Path.Combine(Path.GetTempPath(), "RobotDataExporter" + Guid.NewGuid().ToString("N"));
            try
            {
                var exporter = Exporter(folder, 7, 7);
                // Two animation meshes with two frames are written; three linear-motion meshes (odd) are not.
                Set(exporter, 5, Cube(1), Cube(2));
                Set(exporter, 6, 0, 10);
                Set(exporter, 7, Cube(1), Cube(2), Cube(3));
                Set(exporter, 8, Point3d.Origin, Point3d.Origin, Point3d.Origin);
                Set(exporter, 9, 0, 1, 2);
                Solve(exporter);

                // The files land in a subfolder named by input 1, here "Arm".
                string written = Path.Combine(folder, "Arm");
                // Ordinal sorting makes the comparison independent of how the file system lists
                // the files, and no sixth file may exist.
                Assert.Equal(new[] { "AnimatedRobot-FrameData.txt", "AnimatedRobotData.bin", "RobotData.bin", "RobotDataNames.txt", "RobotDataPositionData.bin" },
                    Directory.GetFiles(written).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
                // Each line of RobotData.bin holds one mesh, as the base64 text of its GH_Convert
                // bytes, and is decoded back here.
                var meshes = File.ReadAllLines(Path.Combine(written, "RobotData.bin")).Select(l => GH_Convert.ByteArrayToCommonObject<Mesh>(Convert.FromBase64String(l)));
                // Top Z values of 1 to 7 show that the meshes were written in input order.
                Assert.Equal(new[] { 1.0, 2, 3, 4, 5, 6, 7 }, meshes.Select(m => m.GetBoundingBox(true).Max.Z));
                var points = File.ReadAllLines(Path.Combine(written, "RobotDataPositionData.bin")).Select(l => GH_Convert.ByteArrayToCommonObject<Point>(Convert.FromBase64String(l)));
                // The positions come back as Point objects with Z from 0 to 60, in input order.
                Assert.Equal(new[] { 0.0, 10, 20, 30, 40, 50, 60 }, points.Select(p => p.Location.Z));
                // Seven names are written, one per mesh, with Base first.
                Assert.Equal(new[] { "Base", "Link1", "Link2", "Link3", "Link4", "Link5", "Link6" }, File.ReadAllLines(Path.Combine(written, "RobotDataNames.txt")));
                // The frame file holds the values of input 6 as text, one per line.
                Assert.Equal(new[] { "0", "10" }, File.ReadAllLines(Path.Combine(written, "AnimatedRobot-FrameData.txt")));
            }
            finally
            {
                // This runs even when an assert fails, and removes the folder with all it holds.
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RobotDataExporterWritesNothingWithoutSevenMeshesAndSevenPositions()
        {
            string folder = Path.Combine(Path.GetTempPath(), "RobotDataExporter" + Guid.NewGuid().ToString("N"));
            // Both exporters share one folder; one of them lacks a mesh and the other lacks a
            // position.
            var sixMeshes = Exporter(folder, 6, 7);
            var sixPositions = Exporter(folder, 7, 6);
            Solve(sixMeshes, sixPositions);

            Assert.Contains("Must contain exactly 7 Meshes: Base, Link1...Link7.", sixMeshes.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
            Assert.Contains("Must contain exactly 7 Mesh Positions: One per Link and Base.", sixPositions.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
            // Neither exporter wrote anything, so the folder was never created.
            Assert.False(Directory.Exists(folder));
        }
    }
}
