/*
 * Abstract base for robot solvers. The robot constructor copies the given Robot's model number,
 * planes, wrist data, tool data, maker and positioner setup into protected fields. It also creates
 * empty public output trees and lists. A subclass fills those outputs in Inverse_Forward_Solver
 * and reports its state through IsValid. The parameterless constructor sets no fields, so every
 * field stays null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using Rhino.Collections;

namespace SYRONIX
{
    public abstract class Solver
    {
        /// <summary>
        /// Implemented by subclasses to compute per-target results into the public collections
        /// prepared by the robot constructor; this class never calls it.
        /// </summary>
        public abstract void Inverse_Forward_Solver();


        public GH_Integer ConfOption;
        public Robot robot;
        protected Enum.Robot_Manufacturer maker;
        protected bool toolMountorNot;

        protected GH_Number ModelNo;
        protected List<GH_Plane> RobJPlsList;
        protected GH_Plane RobBasePl;
        protected GH_Plane ToolCenterPl;
        protected string ToolName;
        protected DataTree<double> RobWRsTree;
        protected List<GH_Plane> Sub_JointPlns;

        protected enum WorF
        {
            Wrist,
            Flange
        }

        public DataTree<GH_Plane> RobJPlnsGroup_Oriented_at_Targets;
        public List<GH_Plane> FlippedTCPs_Oriented_at_Targets;
        public DataTree<double> RobJAnglesGroup_at_Targets;
        protected Positioner positionerData;

        public DataTree<GH_Plane> Final_PositionerJPlnsGroup_Oriented_at_Targets;
        public List<GH_Point> Actual_TargetPts_for_Dynamic_ToolPath_Tracking;
        public List<GH_Plane> Actual_TargetPls_for_Sim;
        /// <summary>
        /// Hides the backing field in the debugger so that only the SubJPlnGroup_Oriented_at_Target
        /// property appears.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private DataTree<GH_Plane> subJPlnGroup_Oriented_at_Target;
        public DataTree<GH_Plane> SubJPlnGroup_Oriented_at_Target { get => subJPlnGroup_Oriented_at_Target; set => subJPlnGroup_Oriented_at_Target = value; }
        public List<GH_Point> WristPaths;
        public List<Vector3d> CheckVec;
        public List<ABB_Instructions.ABB_Instruction> ABBInstructions;
        public abstract bool IsValid { get; }

        public Solver()
        {

        }
        /// <summary>
        /// robot is dereferenced at once, so a null robot throws NullReferenceException;
        /// instructions is stored as given.
        /// </summary>
        public Solver(Robot robot, List<ABB_Instructions.ABB_Instruction> instructions)
        {
            ToolCenterPl = robot.TCP_On_RobotFlange;
            ToolName = robot.ToolData.Name;
            RobBasePl = robot.RobBasePl;
            ModelNo = robot.ModelNo;
            maker = robot.Maker;
            toolMountorNot = robot.ToolMountorNot;
            RobJPlsList = robot.RobJPlsList;

            //external positioner = the external axes
            positionerData = robot.PositionerSetup;
            Final_PositionerJPlnsGroup_Oriented_at_Targets = new DataTree<GH_Plane>();

            ABBInstructions = instructions;

            RobWRsTree = robot.RobWRsTree;

            // Only models numbered 17 or higher get sub-joint planes and their output tree. With
            // ModelNo 16, for example, both Sub_JointPlns and SubJPlnGroup_Oriented_at_Target stay
            // null, so code that uses them must check the model first.
            if (ModelNo.Value >= 17)
            {
                Sub_JointPlns = robot.Sub_JonintPlns_Standard;
                SubJPlnGroup_Oriented_at_Target = new DataTree<GH_Plane>();
            }

            FlippedTCPs_Oriented_at_Targets = new List<GH_Plane>();


            RobJPlnsGroup_Oriented_at_Targets = new DataTree<GH_Plane>();
            RobJAnglesGroup_at_Targets = new DataTree<double>();

            WristPaths = new List<GH_Point>();
            CheckVec = new List<Vector3d>();

            Actual_TargetPts_for_Dynamic_ToolPath_Tracking = new List<GH_Point>();
            Actual_TargetPls_for_Sim = new List<GH_Plane>();
        }
    }
}
