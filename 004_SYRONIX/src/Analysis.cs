using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using SYRONIX.ABB_Instructions;

namespace SYRONIX
{
    /// <summary>
    /// Reachability of a solved program: the joint angles of every motion target against the
    /// robot's axis limits (RobWRsTree, one branch per axis holding its two limits in degrees).
    /// An empty SortedReport means every target lies within the limits.
    /// </summary>
    public class Analysis
    {
        private readonly Robot robot;
        private readonly Solver solver;
        private readonly List<ABB_Instruction> instructions;

        /// <summary>One line per axis: the angle range over all targets and where it peaks.</summary>
        public List<string> AngleReportList { get; } = new List<string>();
        /// <summary>One line per target past an axis limit, by axis, then the farthest first.</summary>
        public List<string> SortedReport { get; } = new List<string>();

        public Analysis() { }

        public Analysis(Robot robot, Solver solver, List<ABB_Instruction> instructions)
        {
            this.robot = robot;
            this.solver = solver;
            this.instructions = instructions;
        }

        public bool IsValid => robot != null && solver != null;

        public void TotalCheck()
        {
            AngleReportList.Clear();
            SortedReport.Clear();
            // The solver gives one branch of angles (radians) per motion instruction, in order.
            List<string> names = instructions.OfType<IMotionInstruction>().Select(m => m.Robtarget.Name).ToList();
            int count = Math.Min(names.Count, solver.RobJAnglesGroup_at_Targets.BranchCount);
            for (int axis = 0; axis < robot.RobWRsTree.BranchCount && count > 0; axis++)
            {
                double hi = robot.RobWRsTree.Branch(axis).Max(), lo = robot.RobWRsTree.Branch(axis).Min();
                List<double> deg = Enumerable.Range(0, count).Select(t => RhinoMath.ToDegrees(solver.RobJAnglesGroup_at_Targets.Branch(t)[axis])).ToList();
                int max = deg.IndexOf(deg.Max()), min = deg.IndexOf(deg.Min());
                AngleReportList.Add($"Axis {axis + 1}: {deg[min]:0.##} to {deg[max]:0.##} (limits {lo} to {hi}), min at {names[min]}, max at {names[max]}");
                foreach (int t in Enumerable.Range(0, count).Where(t => deg[t] > hi || deg[t] < lo).OrderByDescending(t => Math.Max(deg[t] - hi, lo - deg[t])))
                    SortedReport.Add($"Axis {axis + 1}: {names[t]} at {deg[t]:0.##} is past {(deg[t] > hi ? hi : lo)}");
            }
        }

        public override string ToString() => SortedReport.Count == 0
            ? "Analysis: every target within the axis limits"
            : $"Analysis: {SortedReport.Count} target angle(s) past an axis limit";
    }
}
