using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace SYRONIX
{
    public class IRBP_Positioner_Solver : PositionerSolver
    {
        private Grasshopper.Kernel.Types.GH_Plane armPlane;
        private Grasshopper.Kernel.Types.GH_Plane platePlane;
        private Rhino.Geometry.Vector3d approachingDirection;
        private Rhino.Geometry.Vector3d tiltingTCPDirection;
        private bool enableArm;
        public IRBP_Positioner_Solver(ABB_IRBP_Positioner irbp_ax) : base(irbp_ax)
        {
            armPlane = irbp_ax.ArmPlane;
            platePlane = irbp_ax.PlatePlane;
            approachingDirection = irbp_ax.ApproachingDirection;
            tiltingTCPDirection = irbp_ax.TiltingTCPDirection;
            enableArm = irbp_ax.Enable_Arm;
        }
        //Overriding the virtual methods to adjust parameters for the IRBP

        /// <summary>
        /// The IRBP A is a two-axis positioner; it has no single-axis solve.
        /// </summary>
        public override GH_Structure<GH_Plane> Get_Robtargets_on_Single_Axis_Positioner(string robTname,
            GH_Structure<GH_Plane> refTargetPls, Plane sourcePln, Plane plane_for_adjustment)
        {
            throw new NotSupportedException("IRBP A positioners are solved with the multi-axis methods.");
        }

        public override Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Plane> Get_Robtargets_on_Multi_Axis_Positioner_Dynamic(string robTname,
            Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Plane> refTargetPls, Plane sourcePln, Plane plane_for_adjustment, ref Grasshopper.DataTree<SYRONIX.ABB_DataTypes.RobTarget> first,
            ref Grasshopper.DataTree<SYRONIX.ABB_DataTypes.RobTarget> mid, ref Grasshopper.DataTree<SYRONIX.ABB_DataTypes.RobTarget> last)
        {
            // The joint plane group is rebuilt on every call, with one new path per target, so its
            // path count matches the number of targets processed.
            Positioner_JPlnsGroup_Oriented_at_Targets.Clear();
            GH_Structure<GH_Plane> Robtarget_Planes = new GH_Structure<GH_Plane>();
            // Both methods map the input from sourcePln into Pos_FCPL before solving, so all
            // angles are measured in that frame.
            Transform fromWorld_to_FCPL_trans = Transform.PlaneToPlane(sourcePln, Pos_FCPL); //Transform from the sourcePln to Pos_FCPL. Pos_FCPL is used instead of Pos_WObjData because on this method we want to obtain the external joints values to script the follower EAX move set command for post-processing.
            Vector3d ApproachDir = new Vector3d(this.approachingDirection);
            Vector3d TiltingTCPDir = new Vector3d(this.tiltingTCPDirection);
            // The arm is used only when it is enabled and its axis is perpendicular to the
            // approach direction; otherwise every target is solved with the plate axis alone.
            bool UsingArm = (enableArm && armPlane.Value.ZAxis.IsPerpendicularTo(approachingDirection));
            // ValA and ValB are not reset per target. Each solve adds onto the previous angle, and
            // ApproachDir and TiltingTCPDir are replaced by the last solved vector, so each target
            // is measured from where the positioner was left.
            double ValA = 0.0;
            double ValB = 0.0; //for the Joint Values

            for (int path_indx = 0; path_indx < refTargetPls.Paths.Count; path_indx++)
            {
                GH_Path path_i = refTargetPls.Paths[path_indx];

                for (int i = 0; i < refTargetPls.get_DataList(path_indx).Count; i++)
                {
                    // For example, a name prefix "T", path index 2 and target 5 give "T2_5".
                    string robName = robTname + path_indx + "_" + i; // Setting the robtarget Name with the index of the tilting axis plane and the index of the target_i

                    Plane Pln_to_Adjust = refTargetPls.get_DataList(path_indx)[i].Value.Clone();
                    Pln_to_Adjust.Transform(fromWorld_to_FCPL_trans);

                    Transform forward_trans;
                    if (UsingArm == true && UsingArm == true)
                    {
                        Transform[] tiltingTrans = new Transform[2];
                        tiltingTrans = Orient_Single_Plane_about_Double_Tilting_Planes(ref Pln_to_Adjust, ref ApproachDir, ref TiltingTCPDir, ref ValA, ref ValB);
                        forward_trans = Transform.Multiply(tiltingTrans[0], tiltingTrans[1]); //Applying the Tilting Plate rotation followed by the Arm rotation
                        List<GH_Plane> Combined_Pln_Group = External_Joint_Values_Solver_using_Pl(forward_trans, tiltingTrans[0]);
                        // Uses the current path count as the new path, so groups stay in target
                        // order.
                        Positioner_JPlnsGroup_Oriented_at_Targets.AppendRange(Combined_Pln_Group, new GH_Path(Positioner_JPlnsGroup_Oriented_at_Targets.PathCount));
                    }
                    else  //Single plane tilting
                    {
                        forward_trans = Orient_Single_Plane_about_Single_Tilting_Plane(ref Pln_to_Adjust, ref ApproachDir, ref ValA);
                        List<GH_Plane> Combined_Pln_Group = External_Joint_Values_Solver_using_Pl(forward_trans);
                        Positioner_JPlnsGroup_Oriented_at_Targets.AppendRange(Combined_Pln_Group, new GH_Path(Positioner_JPlnsGroup_Oriented_at_Targets.PathCount));
                    }

                    Transform reverse_trans;
                    forward_trans.TryGetInverse(out reverse_trans);

                    //Single Robtarget
                    Plane Refpln_Pos_SourceCS = new Plane(Pln_to_Adjust.Origin, plane_for_adjustment.XAxis, plane_for_adjustment.YAxis); //Correct Orientation
                    // Rebuilds the plane with the adjustment plane's X and Y axes, then turns its
                    // normal onto the target normal about their cross product, so only the Z
                    // direction comes from the target.
                    if (plane_for_adjustment.ZAxis != Pln_to_Adjust.ZAxis)
                    {
                        var rotVec_for_adj = Vector3d.CrossProduct(Refpln_Pos_SourceCS.ZAxis, Pln_to_Adjust.ZAxis); //axis to rotate
                        var ang_for_adj = Vector3d.VectorAngle(Refpln_Pos_SourceCS.ZAxis, Pln_to_Adjust.ZAxis);
                        Refpln_Pos_SourceCS.Rotate(ang_for_adj, rotVec_for_adj, Refpln_Pos_SourceCS.Origin);
                    }
                    // The clone keeps the oriented plane in the positioner-rotated pose, while the
                    // original is taken back below.
                    Plane Refpln_Pos_SourceCS_Cloned = Refpln_Pos_SourceCS.Clone(); //Cloned to keep trask of refpln_pos_sourceCS using the clone (NOT CHANGING TO SOURCEPLN/UFRAME)
                    // The inverse of the positioner motion returns the plane to the unrotated part
                    // frame, which is the frame the robtarget is stored in.
                    Refpln_Pos_SourceCS.Transform(reverse_trans);

                    // Angles are accumulated in radians and converted here for the external joint
                    // values.
                    double A = Rhino.RhinoMath.ToDegrees(ValA); // in degrees
                    double B = Rhino.RhinoMath.ToDegrees(ValB); // in degrees
                    if (i == 0) //start
                    {
                        // Extjoint takes the arm value first and the plate value second. A path
                        // with one target fills only first; a path with two fills first and last,
                        // leaving mid empty for that path.
                        first.Add(new SYRONIX.ABB_DataTypes.RobTarget(robName, Refpln_Pos_SourceCS, Refpln_Pos_SourceCS_Cloned, Pos_WObjData, new SYRONIX.ABB_DataTypes.Extjoint(B, A), forward_trans), path_i);
                    }
                    else if (i == refTargetPls.get_DataList(path_indx).Count - 1)//end
                    {
                        last.Add(new SYRONIX.ABB_DataTypes.RobTarget(robName, Refpln_Pos_SourceCS, Refpln_Pos_SourceCS_Cloned, Pos_WObjData, new SYRONIX.ABB_DataTypes.Extjoint(B, A), forward_trans), path_i);
                    }
                    else //middle
                    {
                        mid.Add(new SYRONIX.ABB_DataTypes.RobTarget(robName, Refpln_Pos_SourceCS, Refpln_Pos_SourceCS_Cloned, Pos_WObjData, new SYRONIX.ABB_DataTypes.Extjoint(B, A), forward_trans), path_i);
                    }

                    Robtarget_Planes.Append(new GH_Plane(Refpln_Pos_SourceCS), path_i);

                }
            }

            return Robtarget_Planes;

        }

        public override Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Plane> Get_Robtargets_on_Multi_Axis_Positioner_Static(string robTname,
            Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Plane> refTargetPls, Plane sourcePln, Plane plane_for_adjustment, List<Plane> MainTiltingPl,
            ref Grasshopper.DataTree<SYRONIX.ABB_DataTypes.RobTarget> robTs)
        {
            Positioner_JPlnsGroup_Oriented_at_Targets.Clear();
            GH_Structure<GH_Plane> Robtarget_Planes = new GH_Structure<GH_Plane>();
            // Same mapping as the dynamic method, applied here to the main tilting planes rather
            // than to each target.
            Transform fromWorld_to_FCPL_trans = Transform.PlaneToPlane(sourcePln, Pos_FCPL); //Transform from the sourcePln to Pos_FCPL. Pos_FCPL is used instead of Pos_WObjData because on this method we want to obtain the external joints values to script the follower EAX move set command for post-processing.
            Vector3d ApproachDir = new Vector3d(this.approachingDirection);
            Vector3d TiltingTCPDir = new Vector3d(this.tiltingTCPDirection);
            bool UsingArm = (enableArm && armPlane.Value.ZAxis.IsPerpendicularTo(approachingDirection));
            double ValA = 0.0;
            double ValB = 0.0; //for the Joint Values


            //Calculating refrance plane ext joints and forward transformation
            List<List<GH_Plane>> JPlsPerMainTp = new List<List<GH_Plane>>(); //To hold the List of Planes of Joint at each Main Tilting plane ( the Main tilting Plane index is the index of the inner lists)       
            List<Transform> RefTransPerTpl = new List<Transform>();
            List<SYRONIX.ABB_DataTypes.Extjoint> RefPlnExtValsPerTpl = new List<SYRONIX.ABB_DataTypes.Extjoint>();
            // The list starts with a zero entry before any tilting plane is solved, so entry k+1
            // holds the joint values of tilting plane k.
            RefPlnExtValsPerTpl.Add(new SYRONIX.ABB_DataTypes.Extjoint(ValB, ValA));
            for (int tlp_indx = 0; tlp_indx < MainTiltingPl.Count; tlp_indx++)
            {
                Plane Currentpln = MainTiltingPl[tlp_indx].Clone();
                Currentpln.Transform(fromWorld_to_FCPL_trans);

                // Solved once per tilting plane and shared by all targets on paths that map to it.
                Transform forward_trans; //Transform to relocate the robtarget relative to the current position
                List<GH_Plane> JPlns;
                if (UsingArm == true && UsingArm == true)
                {
                    Transform[] tiltingTrans = new Transform[2]; //ArmTrans, PlateTrans
                    tiltingTrans = Orient_Single_Plane_about_Double_Tilting_Planes(ref Currentpln, ref ApproachDir, ref TiltingTCPDir, ref ValA, ref ValB);
                    forward_trans = Transform.Multiply(tiltingTrans[0], tiltingTrans[1]); //Applying the Tilting Plate rotation followed by the Arm rotation
                    JPlns = External_Joint_Values_Solver_using_Pl(forward_trans, tiltingTrans[0]);
                }
                else
                {
                    forward_trans = Orient_Single_Plane_about_Single_Tilting_Plane(ref Currentpln, ref ApproachDir, ref ValA);
                    JPlns = External_Joint_Values_Solver_using_Pl(forward_trans);
                }
                double A = Rhino.RhinoMath.ToDegrees(ValA);
                double B = Rhino.RhinoMath.ToDegrees(ValB);
                RefPlnExtValsPerTpl.Add(new SYRONIX.ABB_DataTypes.Extjoint(B, A));
                JPlsPerMainTp.Add(JPlns);
                RefTransPerTpl.Add(forward_trans);
            }

            for (int path_indx = 0; path_indx < refTargetPls.Paths.Count; path_indx++)
            {
                GH_Path path_i = refTargetPls.Paths[path_indx];

                // The first index of each path picks the tilting plane; values past the end are
                // clamped to the last plane.
                int tp_indx = Math.Min(MainTiltingPl.Count - 1, refTargetPls.Paths[path_indx][0]);

                Transform forward_trans = RefTransPerTpl[tp_indx];
                Transform reverse_trans;
                forward_trans.TryGetInverse(out reverse_trans);

                List<GH_Plane> JPls = JPlsPerMainTp[tp_indx];

                SYRONIX.ABB_DataTypes.Extjoint extJ = RefPlnExtValsPerTpl[tp_indx + 1];

                for (int i = 0; i < refTargetPls.get_DataList(path_indx).Count; i++)
                {
                    // Every target on a path reuses the joint planes of its tilting plane, still
                    // one path per target.
                    Positioner_JPlnsGroup_Oriented_at_Targets.AppendRange(JPls, new GH_Path(Positioner_JPlnsGroup_Oriented_at_Targets.PathCount));

                    //Robtarget
                    string robName = robTname + path_indx + "_" + i; // Setting the robtarget Name with the index of the tilting axis plane and the index of the target_i
                    // Plane is a struct, so this transforms a local copy and leaves the input tree
                    // unchanged.
                    Plane Csctg_Ref_Plane = refTargetPls.get_DataList(path_indx)[i].Value;
                    Csctg_Ref_Plane.Transform(forward_trans);
                    Plane Pln = new Plane(Csctg_Ref_Plane.Origin, plane_for_adjustment.XAxis, plane_for_adjustment.YAxis); //Correct Orientation
                    if (plane_for_adjustment.ZAxis != Csctg_Ref_Plane.ZAxis)
                    {
                        var rotVec_for_adj = Vector3d.CrossProduct(Pln.ZAxis, Csctg_Ref_Plane.ZAxis); //axis to rotate
                        var ang_for_adj = Vector3d.VectorAngle(Pln.ZAxis, Csctg_Ref_Plane.ZAxis);
                        Pln.Rotate(ang_for_adj, rotVec_for_adj, Pln.Origin);
                    }
                    Plane Csctg_Ref_Plane_Org_Oriented = Pln.Clone(); //Cloned to keep track of "Tilting_Ref_Plane_ChangeMode" using the clone (Not changing to "Csctg_Ref_Plane_Org_Oriented"/ufram)
                    Pln.Transform(reverse_trans);

                    //Single Robtarget
                    Robtarget_Planes.Append(new GH_Plane(Pln), path_i);
                    robTs.Add(new SYRONIX.ABB_DataTypes.RobTarget(robName, Pln, Csctg_Ref_Plane_Org_Oriented, Pos_WObjData, extJ, forward_trans), path_i);
                }

            }

            return Robtarget_Planes;

        }

        //IRBP only
        private Transform Orient_Single_Plane_about_Single_Tilting_Plane(ref Plane target_Pln, ref Vector3d ApproachDir, ref double TiltingPlAngToReturn)
        {
            // Only the plate axis is used here; the arm plane is ignored.
            Plane tilting_Pln = this.platePlane.Value; //Only one plane
            // The target origin is projected onto the plate so the angle is measured within the
            // plate plane.
            Point3d p3d = tilting_Pln.ClosestPoint(target_Pln.Origin); //projected Origin of target plane
            Vector3d ctg_ovec = new Vector3d(p3d - tilting_Pln.Origin); //origin vector for the target            
                                                                        //finding Angle between origin vectors
            Angle_Solver(ctg_ovec, ApproachDir, tilting_Pln, ref TiltingPlAngToReturn);
            // The next target is measured from this one, which keeps the accumulated ValA
            // consistent with the current plate position.
            ApproachDir = ctg_ovec;
            Transform cswitch = Transform.Rotation(TiltingPlAngToReturn, tilting_Pln.ZAxis, tilting_Pln.Origin);
            target_Pln.Transform(cswitch);
            return cswitch;
        }

        private Transform[] Orient_Single_Plane_about_Double_Tilting_Planes(ref Plane target_Pln, ref Vector3d ApproachDir, ref Vector3d tiltingDir, ref double RoofAngleToReturn,
            ref double ArmPlAngToReturn)
        {
            Plane tilting_Pln = this.platePlane.Value; // Roof Tilting Plane - tilting pln at original location
            Plane arm_Pln = this.armPlane.Value; // Arm Pln

            Point3d p3d;
            Vector3d ctg_ovec;
            Transform roofCS;
            Transform ArmSwitch;

            Vector3d vec_test;

            //on cross edge 
            bool IsCrossing_edge_case = (Vector3d.CrossProduct(tilting_Pln.ZAxis, target_Pln.ZAxis).Length != 0);
            //see if the ctg_pln and tilting_pln lines are connected: if they do the following will pass.
            if (IsCrossing_edge_case == true)
            {
                // Line along the intersection direction of the plate and target planes, through
                // the target origin.
                Line lineTilting_pln_ZAxis = new Line(target_Pln.Origin, Vector3d.CrossProduct(tilting_Pln.ZAxis, target_Pln.ZAxis));
                //project to plate at the connected point
                Point3d Point_at_Connected_point = lineTilting_pln_ZAxis.ClosestPoint(tilting_Pln.Origin, false);
                p3d = tilting_Pln.ClosestPoint(Point_at_Connected_point);
            }
            else
            {
                //not connected, just project using closest point
                p3d = tilting_Pln.ClosestPoint(target_Pln.Origin); // on Tilting Plate
            }

            ctg_ovec = new Vector3d(p3d - tilting_Pln.Origin); //origin vector for the target
                                                               //finding Angle between origin vectors
            Angle_Solver(ctg_ovec, ApproachDir, tilting_Pln, ref RoofAngleToReturn);
            // Plate rotation about the plate normal through its origin; it is applied to the
            // target before the arm angle is measured, so the arm solve sees the plate-rotated
            // normal.
            roofCS = Transform.Rotation(RoofAngleToReturn, tilting_Pln.ZAxis, tilting_Pln.Origin);
            ApproachDir = ctg_ovec;
            //3.Apply Roof Transformation to the ctg_xpln (to get the end point of the arm)
            target_Pln.Transform(roofCS);
            ////4. calculate the Arm Angle

            vec_test = target_Pln.ZAxis;

            Angle_Solver(vec_test, tiltingDir, arm_Pln, ref ArmPlAngToReturn);
            // Like ApproachDir, the arm reference becomes the current target normal, so the next
            // arm angle is relative to this one.
            tiltingDir = target_Pln.ZAxis;
            ArmSwitch = Transform.Rotation(ArmPlAngToReturn, arm_Pln.ZAxis, arm_Pln.Origin); //arm movement
            target_Pln.Transform(ArmSwitch); //applying the arm Transformation 
            // Arm first, then plate; callers rely on this order in tiltingTrans[0] and
            // tiltingTrans[1].
            Transform[] tiltingTrans = { ArmSwitch, roofCS };
            return tiltingTrans;
        }

        //IRBP Only
        private List<GH_Plane> External_Joint_Values_Solver_using_Pl(Transform forward_trans, Transform TiltingPlaneTrans)
        {
            // Index 0 stays fixed, index 1 receives only TiltingPlaneTrans, and higher indices
            // receive the full forward transform.
            List<GH_Plane> JoinPlanes = new List<GH_Plane>(0);
            for (int j = 0; j < this.PositionerJPls_List.Count; j++)
            {
                GH_Plane o = new GH_Plane(PositionerJPls_List[j].Value); //variable to create the joint planes

                if (j == 1) //tilting
                {
                    o.Transform(TiltingPlaneTrans);
                }
                else if (j > 1)
                {
                    o.Transform(forward_trans);
                }
                JoinPlanes.Add(o);
            }
            return JoinPlanes;
        }

        //IRBP Only
        private List<GH_Plane> External_Joint_Values_Solver_using_Pl(Transform forward_trans)
        {
            // Indices 0 and 1 stay fixed; only planes after the tilting joint follow the plate
            // rotation.
            List<GH_Plane> JoinPlanes = new List<GH_Plane>(0);
            for (int j = 0; j < this.PositionerJPls_List.Count; j++)
            {
                GH_Plane o = new GH_Plane(PositionerJPls_List[j].Value); //variable to create the joint planes

                if (j > 1)
                {
                    o.Transform(forward_trans);
                }
                JoinPlanes.Add(o);
            }
            return JoinPlanes;
        }

        /// <summary>
        /// Adds the signed angle from originalVector to targetVector onto val instead of replacing
        /// it, so callers get a running total across targets. The sign comes from the plane normal:
        /// with Z up, X rotated to Y gives a cross product of +Z, the dot product is positive, and
        /// val grows by π/2 (radians).
        /// </summary>
        private void Angle_Solver(Vector3d originalVector, Vector3d targetVector, Plane PlnltiVec, ref double val)
        {
            var rotV = Vector3d.CrossProduct(originalVector, targetVector); //axis to rotate
            double rota = Vector3d.VectorAngle(originalVector, targetVector);
            double dotProd = Vector3d.Multiply(PlnltiVec.ZAxis, rotV);
            if (dotProd > 0)
            {
                val += rota; //Angle in RAD
            }
            else
            {
                val -= rota; //Angle in RAD
            }
        }
    }
}
