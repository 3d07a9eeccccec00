// 004 controller link, against a virtual controller of the ABB SDK stand-in kept in a temporary
// folder: the controller components sit behind the licence gate, so their work is done by calling
// ABBController as they call it; CodeSolver's transfer runs through the component.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using SYRONIX.GH.Core;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.Goos;
using SYRONIX.Utils;
using Xunit;

namespace SYRONIX.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own temporary root, its own
    /// system id and a freshly written controller folder. Tests in one class run one after another,
    /// so the process-wide ABB_CONTROLLERS_DIR always points at the current instance's root until
    /// Dispose clears it.
    /// </summary>
    public class ControllerTests : IDisposable
    {
        /// <summary>
        /// A new GUID in "N" format (32 hex digits, no hyphens) keeps the roots of separate
        /// instances and runs apart.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "syronix-controllers-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Written as SystemId into system.txt, expected back from the scan, used to connect, and
        /// passed to CodeSolver as the controller id.
        /// </summary>
        private readonly Guid id = Guid.NewGuid();

        public ControllerTests()
        {
            Plugin.Load();
            string vc = Path.Combine(root, "VC1");
            Directory.CreateDirectory(vc);
            // The single task T_Module0 is the folder name that the load assertions read under
            // RAPID. The id is interpolated in the Guid's default hyphenated form, the same text
            // the scan assertions compare against.
            File.WriteAllText(Path.Combine(vc, "system.txt"), $"Name=VC1\nSystemId={id}\nVirtual=true\nIPAddress=127.0.0.1\nTasks=T_Module0\n");
            // Each line gives a unit, a signal and a type, with a trailing "system" marker on
            // soMotorOn. Local holds doGun, diReady and soMotorOn, and D652 holds doWire and
            // aoFeed, in the order the assertions expect them back.
            File.WriteAllText(Path.Combine(vc, "io.txt"), "Local doGun DO\nLocal diReady DI\nD652 doWire DO\nD652 aoFeed AO\nLocal soMotorOn DO system\n");
            // The six rax values and the trans point are what realtimeDisplay and getPosition are
            // expected to return below.
            File.WriteAllText(Path.Combine(vc, "motion.txt"), "ROB_1 rax=10,20,30,0,45,90 trans=900,0,1000 rot=0.5,0,0.866025,0\n");
            // Set only after the files exist, so anything that reads the folder finds it complete.
            Environment.SetEnvironmentVariable("ABB_CONTROLLERS_DIR", root);
        }

        public void Dispose()
        {
            // The variable is cleared before the recursive delete, which also removes the pc
            // folder and every copy a transfer made under HOME and RAPID.
            Environment.SetEnvironmentVariable("ABB_CONTROLLERS_DIR", null);
            Directory.Delete(root, true);
        }

        // signalsInUnit leaves empty slots for the signals of other units; they are skipped here.
        private static List<string> Branch(GH_Structure<GH_String> tree, int path) => tree.get_DataList(tree.Paths.IndexOf(new GH_Path(path))).Where(s => s != null).Select(s => s.Value).ToList();

        [Fact]
        public void ScanFindsTheVirtualControllerAndListsItsSignals()
        {
            var scanner = new ABBController();
            scanner.scanningController(SYRONIXController.ControllerType.Virtual);
            // Branch {1} of the system info holds exactly two lines, the name and the id.
            Assert.Equal(new[] { "Controller Name : VC1", "Controller ID : " + id }, Branch(scanner.systemInfo_ghStr, 1));
            Assert.Equal(id.ToString(), scanner.systemID_list.Single().Value);
            // Assert.Throws passes only for exactly System.Exception, not a subclass, so a Real
            // scan must throw that type.
            Assert.Throws<Exception>(() => new ABBController().scanningController(SYRONIXController.ControllerType.Real));

            // Connects by parsing the scanned id text back into a Guid.
            var controller = new ABBController(new GH_Guid(new Guid(scanner.systemID_list[0].Value)));
            controller.connectController();
            // Digital outputs (2 | 32), as SearchingIOSystem passes the checked filters.
            GH_Structure<GH_String> io = controller.GetIOSystem(new[] { 2, 32 });
            // Branch 0 holds a header and then the units in file order. Branch 1 holds a header
            // and the signals passing the filter: the three DO signals, without diReady (DI) or
            // aoFeed (AO).
            Assert.Equal(new[] { "ControllerUnit", "Local", "D652" }, Branch(io, 0));
            Assert.Equal(new[] { "ControllerSignal", "doGun", "doWire", "soMotorOn" }, Branch(io, 1));
            // Filter 1 alone keeps only soMotorOn, the line marked system.
            Assert.Equal(new[] { "ControllerSignal", "soMotorOn" }, Branch(controller.GetIOSystem(new[] { 1 }), 1));
            // An empty filter array only has to return without throwing.
            controller.GetIOSystem(new int[0]);
            // Listing by unit keeps D652's signals of every type, doWire and aoFeed, after a
            // header line.
            Assert.Equal(new[] { "Signal of Unit : D652", "doWire", "aoFeed" }, Branch(controller.signalsInUnit(new List<GH_String> { new GH_String("D652") }), 0));

            controller.realtimeDisplay(SYRONIXController.ExternalAxisConnection.NotConnected);
            // The axis values come back in file order, one GH_Number per axis.
            Assert.Equal(new double[] { 10, 20, 30, 0, 45, 90 }, controller.robAx.Select(a => a.Value));
            // Index 0 selects ROB_1, and the position's origin equals its trans point.
            Assert.Equal(new Point3d(900, 0, 1000), controller.getPosition(new GH_Integer(0)).Origin);
            // RealTImeDisplay poses the robot at the axis values read.
            var sim = new SYRONIXSim(RobotProgramTests.Robot(Plane.WorldXY));
            sim.realtimeSimulate(controller.robAx, new GH_Number[0]);
            Assert.Equal(7, sim.RobMeshesTrList.Count);
            // The first joint plane's X axis is turned 10° from world X, matching the first axis
            // value, checked to 6 decimal places.
            Assert.Equal(10, Rhino.RhinoMath.ToDegrees(Rhino.Geometry.Vector3d.VectorAngle(Rhino.Geometry.Vector3d.XAxis, sim.RobJPlsTrList[0].Value.XAxis)), 6);
        }

        /// <summary>
        /// Posing at 0 and then at 30 must give the same last joint origin as posing at 30 once,
        /// with the mesh lists replaced rather than appended.
        /// </summary>
        [Fact]
        public void EachRealtimeReadingPosesTheSetupAfresh()
        {
            ABBRobot robot = RobotProgramTests.Robot(Plane.WorldXY);
            var positioner = new ABB_IRBP_Positioner("STN1", new GH_Plane(Plane.WorldXY), SYRONIX.Enum.ABBPositioners_ModelNo.IRBPA500_D1000_H700, Vector3d.YAxis, Vector3d.ZAxis, false);
            var bench = new List<GH_Mesh> { new GH_Mesh(Mesh.CreateFromBox(new Box(new BoundingBox(0, 0, 0, 100, 100, 10)), 1, 1, 1)) };
            positioner.Workbench = new WorkBench(bench, new GH_Plane(Plane.WorldXY), new GH_Plane(Plane.WorldXY), new GH_Colour(System.Drawing.Color.Gray), new GH_Number(0));
            robot.SetPoisionerSetUp(positioner);
            // Each array holds six references to one GH_Number instance.
            GH_Number[] Angles(double a) => Enumerable.Repeat(new GH_Number(a), 6).ToArray();

            var once = new SYRONIXSim(robot);
            once.realtimeSimulate(Angles(30), Angles(30));
            var twice = new SYRONIXSim(robot);
            twice.realtimeSimulate(Angles(0), Angles(0));
            twice.realtimeSimulate(Angles(30), Angles(30));
            // After two readings there are still seven robot meshes and one workbench mesh, so the
            // second reading did not add to the first.
            Assert.Equal(7, twice.RobMeshesTrList.Count);
            Assert.Single(twice.WorkBenchMeshTrList);
            Assert.Equal(once.RobJPlsTrList.Last().Value.Origin, twice.RobJPlsTrList.Last().Value.Origin);

            // Without an external axis reading the positioner, and the workbench on it, are not posed.
            var noExtAx = new SYRONIXSim(robot);
            noExtAx.realtimeSimulate(Angles(30), new GH_Number[0]);
            // An empty external-axis array leaves the workbench mesh list empty even though the
            // robot carries a positioner setup.
            Assert.Empty(noExtAx.WorkBenchMeshTrList);
        }

        /// <summary>
        /// CodeSolver in an online mode (1 transfer, 2 transfer and load) writing eight moves as a
        /// single module (0) or split into four (1); the folder the transfer wrote on the controller.
        /// </summary>
        private string Transfer(int online, int modules)
        {
            var code = new CodeSolver();
            // Group 0, element 0 is the online dropdown. Its selection is set directly and the
            // handler is then called with it as sender, as a user pick would do. The online mode
            // is applied before the generation mode.
            var onlineMode = (Builtin_Dropdown_UI)RobotProgramTests.Element(code, 0, 0);
            onlineMode.SelectionsID[0] = online;
            code.UpdateOnlineParams(onlineMode, EventArgs.Empty);
            var generation = (Builtin_Dropdown_UI)RobotProgramTests.Element(code, 0, 1);
            generation.SelectionsID[0] = modules;
            code.UpdateGenerationParams(generation, EventArgs.Empty);
            string pc = Path.Combine(root, "pc");
            // Inputs in order: the code of eight moves at world XY, the PC folder, the program
            // name "weld", a true flag, the "/" path, the controller id and the system "SYS1".
            var inputs = new List<object> { new GH_SYRONIX_Code(new Code(RobotProgramTests.Moves(Enumerable.Repeat(Plane.WorldXY, 8).ToArray()))), pc, "weld", true, "/", id.ToString(), "SYS1" };
            // With split generation the split count goes in at index 4, shifting "/" and every
            // later input one place on.
            if (modules == 1) inputs.Insert(4, 4); // split count
            for (int i = 0; i < inputs.Count; i++) RobotProgramTests.Set(code, i, inputs[i]);
            RobotProgramTests.Solve(code);
            // Single() throws unless the transfer created exactly one folder under pc. That
            // folder's name is expected again under VC1/HOME/SYS1.
            return Path.Combine(root, "VC1", "HOME", "SYS1", Path.GetFileName(Directory.GetDirectories(pc).Single()));
        }

        [Fact]
        public void CodeSolverTransfersTheRapidFolderToTheController()
        {
            string folder = Transfer(1, 0);
            Assert.True(File.Exists(Path.Combine(folder, "weld_main.mod")));
            Assert.True(File.Exists(Path.Combine(folder, "weld_01.mod")));
        }

        [Theory]
        [InlineData(0, "weld_01.mod")]
        [InlineData(1, "weld_init.mod")]
        public void TransferAndLoadLeavesTheMainAndStartModulesLoadedInTheTask(int modules, string start)
        {
            Transfer(2, modules);
            // Only the start module and the main module end up in the task folder. Ordinal sorting
            // puts "weld_01.mod" and "weld_init.mod" before "weld_main.mod", since '0' and 'i'
            // sort below 'm'.
            Assert.Equal(new[] { start, "weld_main.mod" }, Directory.GetFiles(Path.Combine(root, "VC1", "RAPID", "T_Module0")).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
        }

        [Fact]
        public void LoadingAProgramThatIsNotOnTheControllerFails()
        {
            var controller = new ABBController(new GH_Guid(id));
            controller.connectController();
            // Loading a folder name that the controller's HOME does not hold must throw exactly
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => controller.uploadRAPIDCode(controller, new GH_String("weld"), new GH_String(root), new GH_String("/"), new GH_String("SYS1"), new GH_String("missing"), "_01"));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void SplitInitLoadsAndUnloadsFilesThatTheTransferPutOnTheController(int online)
        {
            string init = File.ReadAllText(Path.Combine(Transfer(online, 1), "weld_init.mod"));
            // Each match captures a quoted path, then \File:= and a quoted file name. The C#
            // string's four backslashes become one literal backslash in the pattern.
            List<Match> files = Regex.Matches(init, "\"([^\"]*)\" \\\\File:=\"([^\"]*)\"").Cast<Match>().ToList();
            Assert.Equal(8, files.Count); // a Load and an UnLoad for each of the four modules
            foreach (Match file in files)
                Assert.True(File.Exists(Path.Combine(root, "VC1", "HOME", file.Groups[1].Value.TrimStart('/'), file.Groups[2].Value)), file.Value);
        }
    }
}
