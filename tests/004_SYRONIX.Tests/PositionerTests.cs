// 004 IRBP A positioner: the positioner and positioner-target components in a Grasshopper
// stand-in document, and the static solve that gives each branch its tilting plane's axis values.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using SYRONIX.ABB_DataTypes;
using SYRONIX.Enum;
using SYRONIX.GH.ABB_DataTypes;
using SYRONIX.GH.ABB_Types;
using SYRONIX.GH.Goos;
using SYRONIX.GH.Robots.ABB;
using Xunit;
using static SYRONIX.Tests.RobotProgramTests;

namespace SYRONIX.Tests
{
    /// <summary>
    /// Positioner components are checked in a document, and the solver is called directly.
    /// </summary>
    public class PositionerTests
    {
        public PositionerTests() => Plugin.Load();

        /// <summary>
        /// Goals sit at height 100 with their axes along world X and Y, so only their XY position
        /// varies.
        /// </summary>
        private static GH_Plane Goal(double x, double y) => new GH_Plane(new Plane(new Point3d(x, y, 100), Vector3d.XAxis, Vector3d.YAxis));

        [Fact]
        public void AWorkbenchClipsAroundAPartTallerThanItself()
        {
            var bench = new CreateWorkbench();
            // The bench is 1000 by 800 by 50. The part rises to 2000, far above it, so the clip
            // box must reach 2000.
            Set(bench, 0, Mesh.CreateFromBox(new Box(new BoundingBox(0, 0, 0, 1000, 800, 50)), 1, 1, 1));
            Set(bench, 1, Plane.WorldXY);
            Set(bench, 2, Plane.WorldXY);
            Set(bench, 3, Mesh.CreateFromBox(new Box(new BoundingBox(400, 300, 50, 600, 500, 2000)), 1, 1, 1));
            Solve(bench);
            Assert.Equal(2000, bench.ClippingBox.Max.Z);
        }

        [Fact]
        public void PositionerTurnsEachGoalTowardsTheRobot()
        {
            var positioner = new ABB_IRBPA_Positioner();
            // A movable work object: the user frame follows the positioner (its menu item).
            var wobj = new Define_WobjData();
            Set(wobj, 0, "wobjStn");
            // Movable is a non-public menu handler, so it is invoked by reflection with a null
            // sender.
            typeof(Define_WobjData).GetMethod("Movable", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(wobj, new object[] { null, EventArgs.Empty });
            wobj.Params.Input[1].AddSource(positioner.Params.Output[0]);
            var targets = new Define_PositionerRobT();
            targets.Params.Input[0].AddSource(positioner.Params.Output[0]);
            // Targets are named with the prefix, branch and index, giving q0_0 to q0_2.
            Set(targets, 1, "q");
            // The goals are 200 along +X, 200 along -Y and 150 along -X. Turning each one to +Y
            // takes 90, 180 and 270 degrees.
            Set(targets, 2, Goal(200, 0).Value, Goal(0, -200).Value, Goal(-150, 0).Value);
            targets.Params.Input[5].AddSource(wobj.Params.Output[0]);
            Solve(positioner, wobj, targets);

            var irbp = (ABB_IRBP_Positioner)((GH_SYRONIX_Positioner)Out(positioner, 0)[0]).Value;
            Assert.Equal(3, irbp.PositionerMesh_List.Count);
            Assert.Equal(4, irbp.PositionerJPls_List.Count);
            List<RobTarget> robTargets = Out(targets, 0).Cast<GH_ABB_RobTarget>().Select(g => g.Value).ToList();
            Assert.Equal(new[] { "q0_0", "q0_1", "q0_2" }, robTargets.Select(t => t.Name));
            // The plate turns each goal to the approach side (+Y of the rotating plane), keeping its distance.
            double[] radius = { 200, 200, 150 };
            for (int i = 0; i < 3; i++)
            {
                Assert.True(robTargets[i].OnPositioner);
                // The tolerance absorbs rounding from the rotation.
                Assert.True(robTargets[i].TargetPl_On_World_for_Solver.Origin.DistanceTo(new Point3d(0, radius[i], 100)) < 1e-6);
            }
            Assert.Equal(new[] { "90", "180", "270" }, robTargets.Select(t => t.Extjoint._eax_c));
            // In RAPID wobjdata, the second FALSE (ufprog) marks the user frame as moved by the
            // mechanical unit named in the third field.
            Assert.StartsWith("PERS wobjdata wobjStn:=[FALSE,FALSE,\"EAX_f_sys_pos\",[[0,0,0],", Out(wobj, 0)[0].ToString());
        }

        [Fact]
        public void WobjSwitchedBackToFixedTakesTheWorldFrame()
        {
            var wobj = new Define_WobjData();
            Set(wobj, 0, "wobj1");
            // Fixed, called after Movable, must undo the movable state and leave the world XY
            // frame.
            foreach (string mode in new[] { "Movable", "Fixed" })
                typeof(Define_WobjData).GetMethod(mode, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(wobj, new object[] { null, EventArgs.Empty });
            Solve(wobj);
            Assert.Equal(Plane.WorldXY, ((GH_ABB_WobjData)Out(wobj, 0).Single()).Value.ObjectFramePl);
        }

        [Fact]
        public void StaticSolveGivesEachBranchItsTiltingPlanesAxisValues()
        {
            // The static solve, given one tilting plane per branch, must give the same axis values
            // as the dynamic solve's first and last targets.
            var irbp = new ABB_IRBP_Positioner("STN1", new GH_Plane(Plane.WorldXY), ABBPositioners_ModelNo.IRBPA500_D1000_H700, Vector3d.YAxis, Vector3d.ZAxis, false);
            PositionerSolver solver = irbp.Positioner_solver;
            solver.Pos_WObjData = new WobjData();
            solver.Pos_FCPL = Plane.WorldXY;

            var goals = new GH_Structure<GH_Plane>();
            // For the dynamic solve both goals share one branch, which yields the first, middle
            // and last trees.
            goals.Append(Goal(200, 0), new GH_Path(0));
            goals.Append(Goal(0, -200), new GH_Path(0));
            DataTree<RobTarget> first = new DataTree<RobTarget>(), mid = new DataTree<RobTarget>(), last = new DataTree<RobTarget>();
            solver.Get_Robtargets_on_Multi_Axis_Positioner_Dynamic("d", goals, Plane.WorldXY, Plane.WorldXY, ref first, ref mid, ref last);

            var branches = new GH_Structure<GH_Plane>();
            branches.Append(Goal(200, 0), new GH_Path(0));
            // For the static solve each goal is its own branch, with tilting planes given in the
            // same order.
            branches.Append(Goal(0, -200), new GH_Path(1));
            var tilting = new List<Plane> { Goal(200, 0).Value, Goal(0, -200).Value };
            DataTree<RobTarget> robTs = new DataTree<RobTarget>();
            solver.Get_Robtargets_on_Multi_Axis_Positioner_Static("s", branches, Plane.WorldXY, Plane.WorldXY, tilting, ref robTs);

            // The axis values are compared through their RAPID declaration text.
            Assert.Equal(first.Branch(0)[0].Extjoint.Write_ABBType_Declaration(), robTs.Branch(0)[0].Extjoint.Write_ABBType_Declaration());
            Assert.Equal(last.Branch(0)[0].Extjoint.Write_ABBType_Declaration(), robTs.Branch(1)[0].Extjoint.Write_ABBType_Declaration());
        }
    }
}
