/*
 * Solves inverse kinematics for a six-axis arm with a spherical wrist, one target at a time, and
 * rebuilds the posed joint planes used for simulation. Inverse_Forward_Solver walks the motion
 * instructions and expresses each target in the robot base frame. It places the home wrist-centre
 * and flange planes on the previous and current targets, then calls the axis routines in a fixed
 * order: axis 1, axes 2 and 3 by the law of cosines, axis 4, axis 5, and finally axis 6 with the
 * flange and TCP planes. Each routine writes into the current target's branch of the shared angle
 * and plane trees, and reads entries written before it, including the previous target's branch.
 * The axis 1, 4 and 6 angles are then turned into quadrant flags for the target's configuration
 * data.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Rhino;
using Rhino.Geometry;
using SYRONIX.ABB_Instructions;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using SYRONIX.ABB_DataTypes;

namespace SYRONIX
{
    /// <summary>
    /// Works from the home joint planes in RobJPlsList, indices 0 to 6, with the wrist centre at
    /// index 4 and the flange at the last index. Solved angles are in radians and turn those home
    /// planes about their own Z axes.
    /// </summary>
    public class SphericalWristSolver : Solver
    {
        public SphericalWristSolver() { }
        /// <summary>
        /// ConfOption is copied into a new GH_Integer. Its value 0 or 1 becomes the fourth
        /// configuration flag, and a value of 1 also changes how the first target's axis 4 angle is
        /// measured.
        /// </summary>
        public SphericalWristSolver(Robot robot, List<ABB_Instruction> instructions, GH_Integer confOption)
            : base(robot, instructions)
        {
            ConfOption = new GH_Integer(confOption);
            // The as-cast gives null when the robot is not an ABBRobot; Calcuconfig reads the
            // joint ranges through this field.
            this.robot = robot as ABBRobot;
        }

        /// <summary>
        /// Always reports valid; no input is checked here.
        /// </summary>
        public override bool IsValid => true;

        public override void Inverse_Forward_Solver()
        {
            // Both lists are rebuilt on every solve. CheckVec gains one direction per
            // GetAngleForSolver call, so three per motion target.
            WristPaths.Clear();
            CheckVec.Clear();
            // Slot 0 holds the previous target and slot 1 the current one. Before the first
            // target, the previous one is the world XY plane.
            GH_Plane[] RobTargs = new GH_Plane[2];
            GH_Plane mTarg = new GH_Plane(Plane.WorldXY);
            // Counts motion instructions only, and serves as the tree path and list index for
            // every per-target result.
            int first = 0;
            // With a positioner, each target also records which positioner joint planes apply to
            // it; the return skips the plain loop below.
            if (positionerData != null)
            {
                List<GH_Plane> mPosTarg = positionerData.PositionerJPls_List;
                GH_Structure<GH_Plane> mPosTargTree = positionerData.Positioner_solver.Positioner_JPlnsGroup_Oriented_at_Targets;
                // Advances only for targets on the positioner, so it indexes the positioner tree
                // by on-positioner target.
                int i = 0;
                foreach (ABB_Instruction instruction in ABBInstructions)
                {
                    if (instruction is IMotionInstruction m)
                    {
                        // Every motion instruction is stamped with this solver's tool name.
                        m.ToolDataName = ToolName;

                        GH_Plane curTarg = mTarg;
                        RobTargs[0] = curTarg;

                        curTarg = new GH_Plane(m.Robtarget.TargetPl_On_World_for_Solver);
                        Actual_TargetPls_for_Sim.Add(new GH_Plane(m.Robtarget.TargetPl_On_World));

                        // Off-positioner targets reuse the last positioner plane list, which
                        // starts as PositionerJPls_List.
                        if (m.Robtarget.OnPositioner)
                        {
                            mPosTarg = mPosTargTree.get_DataList(i);
                            i++;
                        }
                        Final_PositionerJPlnsGroup_Oriented_at_Targets.AddRange(mPosTarg, new GH_Path(first));

                        // Re-expresses the target in the coordinates of the robot base plane, so
                        // the joint-plane arithmetic below works in the robot's own frame.
                        curTarg.Transform(Transform.ChangeBasis(Plane.WorldXY, RobBasePl.Value));
                        // The copy is taken after the base change, so the next target's previous
                        // plane is also in base coordinates.
                        mTarg = curTarg.DuplicatePlane();
                        RobTargs[1] = curTarg;
                        // Home wrist-centre plane placed on the previous and current targets; its
                        // origin is the point that axes 1 to 3 must reach.
                        GH_Plane[] juxFlg = ChangePln(RobTargs, WorF.Wrist);
                        GH_Point p = new GH_Point(juxFlg[1].Value.Origin);
                        WristPaths.Add(p);
                        // Call order matters, because each step reads oriented planes inserted by
                        // an earlier one. For example, Axis4 needs plane 2 from Axes3to6, and
                        // Axis6andPlns needs plane 4 from Axis5and6.
                        Axes1to3(juxFlg, first);
                        Axes3to6(juxFlg[1], first);
                        // Flange planes on the same two targets drive the wrist axes 4 to 6.
                        GH_Plane[] flanFlg = ChangePln(RobTargs, WorF.Flange);
                        Axis4(flanFlg, first);
                        Axis5and6(flanFlg[1], first);
                        Axis6andPlns(flanFlg, first);
                        // Uses the six angles just stored in this target's branch.
                        m.Robtarget.ConfData = Calcuconfig(RobJAnglesGroup_at_Targets.Branch(first));

                        first++;
                    }
                }
                return;
            }
            // Same per-target sequence as above, without the positioner bookkeeping.
            foreach (ABB_Instruction instruction in ABBInstructions)
            {
                if (instruction is IMotionInstruction m)
                {
                    m.ToolDataName = ToolName;
                    GH_Plane curTarg = mTarg;
                    RobTargs[0] = curTarg;

                    curTarg = new GH_Plane(m.Robtarget.TargetPl_On_World_for_Solver);
                    curTarg.Transform(Transform.ChangeBasis(Plane.WorldXY, RobBasePl.Value));
                    Actual_TargetPls_for_Sim.Add(new GH_Plane(m.Robtarget.TargetPl_On_World));
                    RobTargs[1] = curTarg;

                    mTarg = curTarg.DuplicatePlane();
                    GH_Plane[] juxFlg = ChangePln(RobTargs, WorF.Wrist);
                    GH_Point p = new GH_Point(juxFlg[1].Value.Origin);
                    WristPaths.Add(p);
                    Axes1to3(juxFlg, first);
                    Axes3to6(juxFlg[1], first);
                    GH_Plane[] flanFlg = ChangePln(RobTargs, WorF.Flange);
                    Axis4(flanFlg, first);
                    Axis5and6(flanFlg[1], first);
                    Axis6andPlns(flanFlg, first);
                    m.Robtarget.ConfData = Calcuconfig(RobJAnglesGroup_at_Targets.Branch(first));

                    first++;
                }
            }
        }

        #region - Internal Config Solvers -

        /// <summary>
        /// Builds four configuration flags: a quadrant index for each of axes 1, 4 and 6 from their
        /// solved angles in radians, plus a fourth flag taken from ConfOption.
        /// </summary>
        Confdata Calcuconfig(List<double> list)
        {
            // Axes 1,4,6
            double[] adds = {
                list[0],
                list[3],
                list[5]
            };
            // Per-axis limits converted from degrees. By how they are used below, column 0 acts as
            // the upper limit and column 1 as the lower limit.
            double[,] rans =
            {
                {RhinoMath.ToRadians(robot.RobWRsTree.Branch(0)[0]),RhinoMath.ToRadians(robot.RobWRsTree.Branch(0)[1])},
                {RhinoMath.ToRadians(robot.RobWRsTree.Branch(3)[0]),RhinoMath.ToRadians(robot.RobWRsTree.Branch(3)[1])},
                {RhinoMath.ToRadians(robot.RobWRsTree.Branch(5)[0]),RhinoMath.ToRadians(robot.RobWRsTree.Branch(5)[1])},
            };
            // Flags not set stay 0. This covers the fourth flag when ConfOption is neither 0 nor
            // 1, and any angle that falls outside every band below.
            int[] flgs = new int[4];

            if (ConfOption.Value == 0)
                flgs[3] = 0;
            else if (ConfOption.Value == 1)
                flgs[3] = 1;

            for (int i = 0; i < adds.Length; i++)
            {
                // When both limits lie within ±2π, the flag is floor(angle / (π/2)) over [-2π,
                // 2π). For example, 3.5 rad falls in [π, 1.5π) and gives 2, while -0.4 rad gives
                // -1.
                if (rans[i, 0] <= 2 * Math.PI && rans[i, 1] >= -2 * Math.PI)
                {
                    if (adds[i] >= 0 && adds[i] < 0.5 * Math.PI)
                    {
                        flgs[i] = 0;
                    }
                    else if (adds[i] >= 0.5 * Math.PI && adds[i] < Math.PI)
                    {
                        flgs[i] = 1;
                    }
                    else if (adds[i] >= Math.PI && adds[i] < 1.5 * Math.PI)
                    {
                        flgs[i] = 2;
                    }
                    else if (adds[i] >= 1.5 * Math.PI && adds[i] < 2 * Math.PI)
                    {
                        flgs[i] = 3;
                    }
                    else if (adds[i] >= -0.5 * Math.PI && adds[i] < 0)
                    {
                        flgs[i] = -1;
                    }
                    else if (adds[i] >= -Math.PI && adds[i] < -0.5 * Math.PI)
                    {
                        flgs[i] = -2;
                    }
                    else if (adds[i] >= -1.5 * Math.PI && adds[i] < -Math.PI)
                    {
                        flgs[i] = -3;
                    }
                    else if (adds[i] >= -2 * Math.PI && adds[i] < -1.5 * Math.PI)
                    {
                        flgs[i] = -4;
                    }
                }
                else if (rans[i, 0] > 2 * Math.PI || rans[i, 1] < -2 * Math.PI)
                {
                    // Reached when a limit goes beyond ±2π. The outer bands then stretch up to the
                    // upper limit and down to the lower limit, so with an upper limit of 400°
                    // (about 6.98 rad) an angle of 6.5 rad still gives 3.
                    if (adds[i] >= 0)
                    {
                        if (adds[i] >= 0 && adds[i] < 0.5 * Math.PI)
                        {
                            flgs[i] = 0;
                        }
                        else if (adds[i] >= 0.5 * Math.PI && adds[i] < Math.PI)
                        {
                            flgs[i] = 1;
                        }
                        else if (adds[i] >= Math.PI && adds[i] < 1.5 * Math.PI)
                        {
                            flgs[i] = 2;
                        }
                        else if (adds[i] >= 1.5 * Math.PI && adds[i] <= rans[i, 0])
                        {
                            flgs[i] = 3;
                        }
                    }
                    else if (adds[i] < 0)
                    {
                        if (adds[i] >= -0.5 * Math.PI && adds[i] < 0)
                        {
                            flgs[i] = -1;
                        }
                        else if (adds[i] >= -Math.PI && adds[i] < -0.5 * Math.PI)
                        {
                            flgs[i] = -2;
                        }
                        else if (adds[i] >= -1.5 * Math.PI && adds[i] < -Math.PI)
                        {
                            flgs[i] = -3;
                        }
                        else if (adds[i] >= rans[i, 1] && adds[i] < -1.5 * Math.PI)
                        {
                            flgs[i] = -4;
                        }
                    }
                }
            }

            return new Confdata(flgs);
        }

        /// <summary>
        /// Carries a home joint plane (index 4 for Wrist, the last index for Flange) from the TCP
        /// frame onto each given target. The result shows where that joint sits when the tool
        /// centre is on the target.
        /// </summary>
        GH_Plane[] ChangePln(GH_Plane[] CurPls, WorF dir)
        {
            GH_Plane[] plns = new GH_Plane[2];
            // Negating X while keeping Y also flips Z, so the TCP plane is turned 180° about its Y
            // axis before being mapped onto the targets.
            Plane WToolPln = new Plane(ToolCenterPl.Value.Origin, -1 * ToolCenterPl.Value.XAxis, ToolCenterPl.Value.YAxis);
            GH_Plane WToolPl = new GH_Plane(WToolPln);
            if (dir == WorF.Wrist)
            {
                for (int i = 0; i < CurPls.Length; i++)
                {
                    GH_Plane tmp = new GH_Plane(RobJPlsList[4]);
                    tmp.Transform(Transform.PlaneToPlane(WToolPl.Value, CurPls[i].Value));
                    plns[i] = tmp;
                }
            }
            else if (dir == WorF.Flange)
            {
                for (int i = 0; i < CurPls.Length; i++)
                {
                    GH_Plane tmp = new GH_Plane(RobJPlsList[RobJPlsList.Count - 1]);
                    tmp.Transform(Transform.PlaneToPlane(WToolPl.Value, CurPls[i].Value));
                    plns[i] = tmp;
                }
            }

            return plns;
        }

        /// <summary>
        /// Returns the angle of joint Axis (1, 4 or 6) for target index a by projecting a target
        /// point into that joint's rotation plane and measuring its direction. For later targets
        /// the angle is accumulated onto the previous target's stored angle, so it can pass ±π
        /// without wrapping; the first target gets an absolute angle from the X axis.
        /// </summary>
        double GetAngleForSolver(GH_Plane[] Plns, GH_Integer a, GH_Integer Axis)
        {
            double tmpAng = 0;
            GH_Point CurTargPt = new GH_Point(Plns[1].Value.Origin);

            if (a.Value > 0)
            {
                GH_Point PrevTargPt = new GH_Point(Plns[0].Value.Origin);
                // Axis 1 turns in joint plane 0, which does not move, so both points are projected
                // onto it and mapped to world XY coordinates.
                if (Axis.Value == 1)
                {
                    CurTargPt.Transform(Transform.PlanarProjection(RobJPlsList[0].Value));
                    CurTargPt.Transform(Transform.PlaneToPlane(RobJPlsList[0].Value, Plane.WorldXY));
                    PrevTargPt.Transform(Transform.PlanarProjection(RobJPlsList[0].Value));
                    PrevTargPt.Transform(Transform.PlaneToPlane(RobJPlsList[0].Value, Plane.WorldXY));
                }
                else if (Axis.Value != 1)
                {
                    // For axis 6 the origin alone cannot show rotation about the flange, so each
                    // point is moved one X-axis length along its own plane.
                    if (Axis.Value == 6) CurTargPt.Transform(Transform.Translation(Plns[1].Value.XAxis));
                    if (Axis.Value == 6) PrevTargPt.Transform(Transform.Translation(Plns[0].Value.XAxis));
                    // Joint plane Axis-1 is carried along with oriented plane Axis-2 of the same
                    // target; for axis 4, joint plane 3 follows oriented plane 2. Those entries
                    // must already exist for both targets a and a-1.
                    GH_Plane tmp = new GH_Plane(RobJPlsList[Axis.Value - 1]);
                    tmp.Transform(Transform.PlaneToPlane(RobJPlsList[Axis.Value - 2].Value, RobJPlnsGroup_Oriented_at_Targets.Branch(a.Value)[Axis.Value - 2].Value));
                    CurTargPt.Transform(Transform.PlanarProjection(tmp.Value));
                    CurTargPt.Transform(Transform.PlaneToPlane(tmp.Value, Plane.WorldXY));
                    // The previous point is projected into the plane as it was posed at target
                    // a-1.
                    tmp = new GH_Plane(RobJPlsList[Axis.Value - 1]);
                    tmp.Transform(Transform.PlaneToPlane(RobJPlsList[Axis.Value - 2].Value, RobJPlnsGroup_Oriented_at_Targets.Branch(a.Value - 1)[Axis.Value - 2].Value));
                    PrevTargPt.Transform(Transform.PlanarProjection(tmp.Value));
                    PrevTargPt.Transform(Transform.PlaneToPlane(tmp.Value, Plane.WorldXY));
                }

                // Coordinates are truncated toward zero at the sixth decimal before the vectors
                // are unitized.
                Vector3d dirPv = new Vector3d((Math.Truncate(PrevTargPt.Value.X * 1000000)) / 1000000,
                    (Math.Truncate(PrevTargPt.Value.Y * 1000000)) / 1000000,
                    (Math.Truncate(PrevTargPt.Value.Z * 1000000)) / 1000000);
                Vector3d dirCv = new Vector3d((Math.Truncate(CurTargPt.Value.X * 1000000)) / 1000000,
                    (Math.Truncate(CurTargPt.Value.Y * 1000000)) / 1000000,
                    (Math.Truncate(CurTargPt.Value.Z * 1000000)) / 1000000);
                dirPv.Unitize();
                dirCv.Unitize();
                CheckVec.Add(dirCv);

                // After the mapping both vectors lie in the XY plane. The cross product therefore
                // points along +Z for a counter-clockwise turn and along -Z for a clockwise one.
                Vector3d tmpvec = Vector3d.CrossProduct(dirPv, dirCv);
                if (tmpvec.IsParallelTo(Plane.WorldXY.ZAxis) == 1)
                {
                    // Counter-clockwise case: the angle measured in world XY is added to the
                    // previous target's angle. For example, a stored 0.3 plus a 0.2 turn gives
                    // 0.5.
                    tmpAng = Vector3d.VectorAngle(dirPv, dirCv, Plane.WorldXY);
                    tmpAng += RobJAnglesGroup_at_Targets.Branch(a.Value - 1)[Axis.Value - 1];
                }
                else
                {
                    tmpvec = Vector3d.CrossProduct(dirPv, dirCv);
                    if (tmpvec.IsParallelTo(Plane.WorldXY.ZAxis) == -1)
                    {
                        Plane tmpp = new Plane(Plane.WorldXY);
                        tmpp.Flip();
                        // Clockwise case: measuring in the flipped plane keeps the step between 0
                        // and π, and the sign makes it negative before it is added.
                        tmpAng = -1 * Vector3d.VectorAngle(dirPv, dirCv, tmpp);
                        tmpAng += RobJAnglesGroup_at_Targets.Branch(a.Value - 1)[Axis.Value - 1];
                    }
                    else
                    {
                        tmpvec = Vector3d.CrossProduct(dirPv, dirCv);
                        if (tmpvec.IsParallelTo(Plane.WorldXY.ZAxis) == 0)
                        {
                            // When the parallel test gives 0, the previous target's angle is
                            // carried over unchanged.
                            tmpAng = RobJAnglesGroup_at_Targets.Branch(a.Value - 1)[Axis.Value - 1];
                        }
                    }
                }
            }
            else
            {
                // First target: with no previous direction, the angle is measured from the X axis
                // of the projected plane.
                if (Axis.Value == 1)
                {
                    CurTargPt.Transform(Transform.PlanarProjection(RobJPlsList[0].Value));
                    CurTargPt.Transform(Transform.PlaneToPlane(RobJPlsList[0].Value, Plane.WorldXY));
                }
                else if (Axis.Value != 1)
                {
                    if (Axis.Value == 6) CurTargPt.Transform(Transform.Translation(Plns[1].Value.XAxis));
                    GH_Plane tmp = new GH_Plane(RobJPlsList[Axis.Value - 1]);
                    tmp.Transform(Transform.PlaneToPlane(RobJPlsList[Axis.Value - 2].Value, RobJPlnsGroup_Oriented_at_Targets.Branch(a.Value)[Axis.Value - 2].Value));
                    CurTargPt.Transform(Transform.PlanarProjection(tmp.Value));
                    CurTargPt.Transform(Transform.PlaneToPlane(tmp.Value, Plane.WorldXY));
                }

                Vector3d dirCv = new Vector3d(CurTargPt.Value);
                dirCv.Unitize();
                CheckVec.Add(dirCv);

                // ConfOption 1 measures axis 4 from -X instead of +X. Other axes, and option 0,
                // use +X, with positive angles counter-clockwise and negative angles clockwise.
                if (ConfOption.Value == 1)
                {
                    if (Axis.Value == 4)
                    {
                        Vector3d tmpvec = Vector3d.CrossProduct(-1 * Plane.WorldXY.XAxis, dirCv);
                        if (tmpvec.IsParallelTo(Plane.WorldXY.ZAxis) == 1)
                        {
                            tmpAng = Vector3d.VectorAngle(-1 * Plane.WorldXY.XAxis, dirCv, Plane.WorldXY);
                        }
                        else
                        {
                            tmpvec = Vector3d.CrossProduct(-1 * Plane.WorldXY.XAxis, dirCv);
                            if (tmpvec.IsParallelTo(Plane.WorldXY.ZAxis) == -1)
                            {
                                Plane tmpp = new Plane(Plane.WorldXY);
                                tmpp.Flip();
                                tmpAng = -1 * Vector3d.VectorAngle(-1 * Plane.WorldXY.XAxis, dirCv, tmpp);
                            }
                        }
                        // An axis 4 result left at exactly 0 is replaced by -π.
                        if (tmpAng == 0) tmpAng = -Math.PI;
                    }
                    else
                    {
                        Vector3d tmpvec = Vector3d.CrossProduct(Plane.WorldXY.XAxis, dirCv);
                        if (tmpvec.IsParallelTo(Plane.WorldXY.ZAxis) == 1)
                        {
                            tmpAng = Vector3d.VectorAngle(Plane.WorldXY.XAxis, dirCv, Plane.WorldXY);
                        }
                        else
                        {
                            tmpvec = Vector3d.CrossProduct(Plane.WorldXY.XAxis, dirCv);
                            if (tmpvec.IsParallelTo(Plane.WorldXY.ZAxis) == -1)
                            {
                                Plane tmpp = new Plane(Plane.WorldXY);
                                tmpp.Flip();
                                tmpAng = -1 * Vector3d.VectorAngle(Plane.WorldXY.XAxis, dirCv, tmpp);
                            }
                        }
                    }
                }
                else
                {
                    Vector3d tmpvec = Vector3d.CrossProduct(Plane.WorldXY.XAxis, dirCv);
                    if (tmpvec.IsParallelTo(Plane.WorldXY.ZAxis) == 1)
                    {
                        tmpAng = Vector3d.VectorAngle(Plane.WorldXY.XAxis, dirCv, Plane.WorldXY);
                    }
                    else
                    {
                        tmpvec = Vector3d.CrossProduct(Plane.WorldXY.XAxis, dirCv);
                        if (tmpvec.IsParallelTo(Plane.WorldXY.ZAxis) == -1)
                        {
                            Plane tmpp = new Plane(Plane.WorldXY);
                            tmpp.Flip();
                            tmpAng = -1 * Vector3d.VectorAngle(Plane.WorldXY.XAxis, dirCv, tmpp);
                        }
                    }
                }
            }
            return tmpAng;
        }

        // Calculation for Axis 1
        void Axes1to3(GH_Plane[] BaseFlgPls, int first)
        {
            // for The RobotJAngles
            RobJAnglesGroup_at_Targets.Insert(GetAngleForSolver(BaseFlgPls, new GH_Integer(first), new GH_Integer(1)), new GH_Path(first), 0);

            // Home plane 0 is turned about its own Z axis by the axis 1 angle; later steps carry
            // the other home planes along with this oriented plane.
            GH_Plane tmp = new GH_Plane(RobJPlsList[0]);
            tmp.Transform(Transform.Rotation(RobJAnglesGroup_at_Targets.Branch(first)[0], tmp.Value.ZAxis, tmp.Value.Origin));
            RobJPlnsGroup_Oriented_at_Targets.Insert(tmp, new GH_Path(first), 0);
        }

        // Calculation for Axes 2,3
        void Axes3to6(GH_Plane Target_PlnCenter, int first)
        {
            // l is the length from joint 1 to joint 2, and m the length from joint 2 to the wrist
            // centre: the two links of a planar two-link arm.
            Point3d Prev = RobJPlsList[1].Value.Origin;
            double l = Prev.DistanceTo(RobJPlsList[2].Value.Origin);
            Prev = RobJPlsList[2].Value.Origin;
            double m = Prev.DistanceTo(RobJPlsList[4].Value.Origin);
            GH_Point Q = new GH_Point(RobJPlsList[4].Value.Origin);
            // The frame sits at joint 1 with world X and world Z as its axes, so its XY
            // coordinates describe the vertical arm plane.
            Plane framePl = new Plane(RobJPlsList[1].Value.Origin, Plane.WorldXY.XAxis, Plane.WorldXY.ZAxis);
            // Q is the home wrist centre in that frame. It is read here, before the frame is
            // turned by axis 1 further down.
            Q.Transform(Transform.ChangeBasis(Plane.WorldXY, framePl));

            double x = Q.Value.X * Q.Value.X + Q.Value.Y * Q.Value.Y;

            double d = 2.0 * l * m;
            // Law of cosines for the elbow: cos3 = (x - l² - m²) / (2lm), where x is the squared
            // reach. For example, l = m = 1 with the point at (1, 1) gives x = 2 and cos3 = 0.
            double cos3 = (x - (l * l) - (m * m)) / d;

            // Clamping keeps Acos defined when the point is out of reach or rounding pushes the
            // ratio past ±1; the two links are then fully stretched or fully folded.
            cos3 = Math.Min(1.0, Math.Max(-1.0, cos3));

            // The negative root picks one of the two elbow solutions.
            double ang3 = -Math.Acos(cos3);

            double sin3 = Math.Sin(ang3);
            double xm = l + m * cos3;
            double ym = m * sin3;
            // Shoulder angle of the two-link arm: the direction to the point minus the angle added
            // by the elbow offset, combined into one atan2.
            double ang2 = Math.Atan2(-1.0 * ym * Q.Value.X + xm * Q.Value.Y, xm * Q.Value.X + ym * Q.Value.Y);

            GH_Point V1_Temp = new GH_Point(Target_PlnCenter.Value.Origin);
            GH_Plane a1_LinegTemp = new GH_Plane(RobJPlsList[1]);
            // Turning the frame and joint plane 1 by the axis 1 rotation puts the target wrist
            // centre in the same vertical arm plane as the home one.
            framePl.Transform(Transform.PlaneToPlane(RobJPlsList[0].Value, RobJPlnsGroup_Oriented_at_Targets.Branch(first)[0].Value));
            a1_LinegTemp.Transform(Transform.PlaneToPlane(RobJPlsList[0].Value, RobJPlnsGroup_Oriented_at_Targets.Branch(first)[0].Value));
            V1_Temp.Transform(Transform.ChangeBasis(Plane.WorldXY, framePl));

            // Same link lengths as l and m, recomputed for the target pass.
            double mm = RobJPlsList[1].Value.Origin.DistanceTo(RobJPlsList[2].Value.Origin);
            double nn = RobJPlsList[2].Value.Origin.DistanceTo(RobJPlsList[4].Value.Origin);

            double x_Temp = V1_Temp.Value.X * V1_Temp.Value.X + V1_Temp.Value.Y * V1_Temp.Value.Y;

            double d_Temp = 2.0 * mm * nn;
            double cos3_Temp = (x_Temp - (mm * mm) - (nn * nn)) / d_Temp;

            cos3_Temp = Math.Min(1.0, Math.Max(-1.0, cos3_Temp));

            double ang3_Temp = -Math.Acos(cos3_Temp);

            double sin3_Temp = Math.Sin(ang3_Temp);
            double xm_Temp = mm + nn * cos3_Temp;
            double ym_Temp = nn * sin3_Temp;
            double ang2_Temp = Math.Atan2(-1.0 * ym_Temp * V1_Temp.Value.X + xm_Temp * V1_Temp.Value.Y, xm_Temp * V1_Temp.Value.X + ym_Temp * V1_Temp.Value.Y);

            // Stored angles are the home two-link angles minus the target ones, so a target wrist
            // centre at the home position gives 0 for both. NACHI robots use the opposite sign.
            if (maker == Enum.Robot_Manufacturer.NACHI)
            {
                RobJAnglesGroup_at_Targets.Insert((-1 * (ang2 - ang2_Temp)), new GH_Path(first), 1);
                RobJAnglesGroup_at_Targets.Insert((-1 * (ang3 - ang3_Temp)), new GH_Path(first), 2);
            }
            else
            {
                RobJAnglesGroup_at_Targets.Insert((ang2 - ang2_Temp), new GH_Path(first), 1);
                RobJAnglesGroup_at_Targets.Insert((ang3 - ang3_Temp), new GH_Path(first), 2);
            }

            // Plane 1 follows axis 1 and then turns about its own Z by the axis 2 angle; plane 2
            // is carried by plane 1 and turned by axis 3.
            GH_Plane tmp = new GH_Plane(a1_LinegTemp);
            tmp.Transform(Transform.Rotation(RobJAnglesGroup_at_Targets.Branch(first)[1], tmp.Value.ZAxis, tmp.Value.Origin));
            RobJPlnsGroup_Oriented_at_Targets.Insert(tmp, new GH_Path(first), 1);

            tmp = new GH_Plane(RobJPlsList[2]);
            tmp.Transform(Transform.PlaneToPlane(RobJPlsList[1].Value, RobJPlnsGroup_Oriented_at_Targets.Branch(first)[1].Value));
            tmp.Transform(Transform.Rotation(RobJAnglesGroup_at_Targets.Branch(first)[2], tmp.Value.ZAxis, tmp.Value.Origin));
            RobJPlnsGroup_Oriented_at_Targets.Insert(tmp, new GH_Path(first), 2);

            // Models numbered 17 and above also get two sub-joint planes, carried by oriented
            // planes 1 and 0 respectively.
            if (ModelNo.Value >= 17)
            {
                // For SubJPlnGroup_Oriented_at_Target
                GH_Plane[] tmpSub = new GH_Plane[2];
                tmpSub[0] = new GH_Plane(Sub_JointPlns[0]);
                tmpSub[1] = new GH_Plane(Sub_JointPlns[1]);
                tmpSub[0].Transform(Transform.PlaneToPlane(RobJPlsList[1].Value, RobJPlnsGroup_Oriented_at_Targets.Branch(first)[1].Value));
                tmpSub[1].Transform(Transform.PlaneToPlane(RobJPlsList[0].Value, RobJPlnsGroup_Oriented_at_Targets.Branch(first)[0].Value));

                // Each sub plane keeps its origin, takes X toward the other sub plane's origin,
                // and takes Y as its own Z crossed with that X.
                Line tmpline = new Line(tmpSub[0].Value.Origin, tmpSub[1].Value.Origin);
                Vector3d xax = new Vector3d(tmpline.Direction);
                xax.Unitize();
                Plane yes = new Plane(tmpSub[0].Value.Origin, xax, Vector3d.CrossProduct(tmpSub[0].Value.ZAxis, xax));
                SubJPlnGroup_Oriented_at_Target.Insert(new GH_Plane(yes), new GH_Path(first), 0);

                tmpline = new Line(tmpSub[1].Value.Origin, tmpSub[0].Value.Origin);
                xax = new Vector3d(tmpline.Direction);
                xax.Unitize();
                yes = new Plane(tmpSub[1].Value.Origin, xax, Vector3d.CrossProduct(tmpSub[1].Value.ZAxis, xax));
                SubJPlnGroup_Oriented_at_Target.Insert(new GH_Plane(yes), new GH_Path(first), 1);
            }
        }

        //Calculation of Axis4
        void Axis4(GH_Plane[] FlgPlns, int first)
        {
            RobJAnglesGroup_at_Targets.Insert(GetAngleForSolver(FlgPlns, new GH_Integer(first), new GH_Integer(4)), new GH_Path(first), 3);

            // Joint plane 3 follows oriented plane 2 and then turns about its own Z by the axis 4
            // angle.
            GH_Plane tmp = new GH_Plane(RobJPlsList[3]);
            tmp.Transform(Transform.PlaneToPlane(RobJPlsList[2].Value, RobJPlnsGroup_Oriented_at_Targets.Branch(first)[2].Value));
            tmp.Transform(Transform.Rotation(RobJAnglesGroup_at_Targets.Branch(first)[3], tmp.Value.ZAxis, tmp.Value.Origin));
            RobJPlnsGroup_Oriented_at_Targets.Insert(tmp, new GH_Path(first), 3);
        }

        //Calculation of Axis5
        void Axis5and6(GH_Plane FlgPln, int first)
        {
            // Axis 5 is taken directly from the current flange position, not accumulated from the
            // previous target.
            GH_Point FlgPt = new GH_Point(FlgPln.Value.Origin);

            GH_Plane tmp = new GH_Plane(RobJPlsList[4]);
            tmp.Transform(Transform.PlaneToPlane(RobJPlsList[3].Value, RobJPlnsGroup_Oriented_at_Targets.Branch(first)[3].Value));
            // Expressing the flange origin in joint plane 4, as posed by axis 4, makes atan2(y, x)
            // its bend angle. For example, a point at (0, 1) gives π/2; results lie in (-π, π].
            FlgPt.Transform(Transform.ChangeBasis(Plane.WorldXY, tmp.Value));

            double ang5 = Math.Atan2(FlgPt.Value.Y, FlgPt.Value.X);
            RobJAnglesGroup_at_Targets.Insert(ang5, new GH_Path(first), 4);

            // tmp is reused, so the stored plane 4 is the posed joint plane turned by axis 5.
            tmp.Transform(Transform.Rotation(RobJAnglesGroup_at_Targets.Branch(first)[4], tmp.Value.ZAxis, tmp.Value.Origin));
            RobJPlnsGroup_Oriented_at_Targets.Insert(tmp, new GH_Path(first), 4);
        }

        //Calculation of Axis6, the flange plane and the TCP
        void Axis6andPlns(GH_Plane[] FlgPlns, int first)
        {
            // Axis 6 is measured from a point one X-axis length along the flange, in joint plane 5
            // as posed by axis 4.
            RobJAnglesGroup_at_Targets.Insert(GetAngleForSolver(FlgPlns, new GH_Integer(first), new GH_Integer(6)), new GH_Path(first), 5);

            GH_Plane tmp = new GH_Plane(RobJPlsList[5]);
            tmp.Transform(Transform.PlaneToPlane(RobJPlsList[4].Value, RobJPlnsGroup_Oriented_at_Targets.Branch(first)[4].Value));
            tmp.Transform(Transform.Rotation(RobJAnglesGroup_at_Targets.Branch(first)[5], tmp.Value.ZAxis, tmp.Value.Origin));
            RobJPlnsGroup_Oriented_at_Targets.Insert(tmp, new GH_Path(first), 5);

            //For Plns_Group_Oriented_at_Targets - Axis6
            tmp = new GH_Plane(RobJPlsList[6]);
            // Joint plane 6 is only carried along by plane 5, with no rotation of its own.
            tmp.Transform(Transform.PlaneToPlane(RobJPlsList[5].Value, RobJPlnsGroup_Oriented_at_Targets.Branch(first)[5].Value));
            RobJPlnsGroup_Oriented_at_Targets.Insert(tmp, new GH_Path(first), 6);

            //For FlippedTCPs_Oriented_at_Targets
            tmp = new GH_Plane(ToolCenterPl);
            // The unflipped TCP plane rides with the flange from its home pose to this target.
            tmp.Transform(Transform.PlaneToPlane(RobJPlsList[6].Value, RobJPlnsGroup_Oriented_at_Targets.Branch(first)[6].Value));
            // List.Insert requires first to be at most the list's current count, which holds when
            // the list has one entry per earlier target.
            FlippedTCPs_Oriented_at_Targets.Insert(first, tmp);
        }
        #endregion
    }
}
