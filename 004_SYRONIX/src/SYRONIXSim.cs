/*
 * Poses a robot cell for Grasshopper preview by moving rest-pose meshes from a Robot onto posed
 * joint planes and drawing them shaded. realtimeSimulate builds the posed robot and positioner
 * planes from axis angles in degrees, chaining each plane from the one before, then places the
 * robot, tool, positioner and workbench meshes. Simulate and Simulate_new only place meshes, so
 * RobJPlsTrList and PositionerJPlsTrList must already hold posed planes when they run. The
 * tracking methods turn a range of target planes into a polyline that moves with the positioner.
 * Simulate_new, realtimeSimulate and the tracking methods widen the shared _clippingBox, and
 * DrawSimulationMeshes reads the *TrList lists these methods fill.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Rhino;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Display;

namespace SYRONIX
{
    /// <summary>
    /// Pairs each rest-pose list with a posed *TrList list. A mesh is posed by the plane-to-plane
    /// transform from a joint's rest plane to the same joint's posed plane, so the rest and posed
    /// plane lists must stay index-aligned.
    /// </summary>
    public class SYRONIXSim : Display
    {
        public SYRONIXSim()
        {
        }
        /// <summary>
        /// Takes the rest geometry from the robot and starts every posed list empty. The Insert(i,
        /// ...) calls in the simulate methods put item i at position i, so these lists need to be
        /// filled in order from zero.
        /// </summary>
        public SYRONIXSim(Robot _robot)
        {
            RobBasePl = _robot.RobBasePl;
            ModelNo = _robot.ModelNo;
            BATLogoMeshList = _robot.BATLogoMeshList;
            BATLogoNumber = _robot.BATLogoNumber;
            RobMeshesList = _robot.RobotMeshList;
            RobJPlsList = _robot.RobJPlsList;
            // Without tool data ToolMeshesList is not set here, and every simulate method skips
            // tool meshes when that list is null.
            if (_robot.ToolData != null)
                ToolMeshesList = _robot.ToolMeshes;

            // Positioner lists are taken only when the robot has a positioner setup. While
            // PositionerMeshList stays null, the positioner steps are skipped, and in Simulate_new
            // so are the positioner logo steps.
            if (_robot.PositionerSetup != null)
            {
                PositionerMeshList = _robot.PositionerSetup.PositionerMesh_List;
                // Workbench meshes are optional even with a positioner; a null list makes the
                // simulate methods skip them.
                if (_robot.PositionerSetup.Workbench.WorkBenchMeshes != null)
                { WorkBenchMeshList = _robot.PositionerSetup.Workbench.WorkBenchMeshes; }
                PositionerJPlsList = _robot.PositionerSetup.PositionerJPls_List;
                PositionerJPlsTrList = _robot.PositionerSetup.PositionerJPls_List;
            }
            BATLogoMeshTrList = new List<GH_Mesh>();
            RobMeshesTrList = new List<GH_Mesh>();
            ToolMeshesTrList = new List<GH_Mesh>();
            PositionerMeshTrList = new List<GH_Mesh>();
            WorkBenchMeshTrList = new List<GH_Mesh>();
            ObjsMeshTrList = new List<GH_Mesh>();
            RobJPlsTrList = new List<GH_Plane>();
            PositionerJPlsTrList = new List<GH_Plane>();

            // Union widens this box in the placement and tracking methods. Nothing in this class
            // resets it after construction, so it keeps covering every pose placed since then.
            _clippingBox = new BoundingBox();
        }
        /// <summary>
        /// Leaves geometry setup to the base constructor and keeps the solver and the step index,
        /// with the index wrapped as a GH_Integer.
        /// </summary>
        public SYRONIXSim(Robot _robot, Solver _solver, int _index) : base(_robot, _solver, _index)
        {
            solver = _solver;
            index = new GH_Integer(_index);
            
            _clippingBox = new BoundingBox();
        }

        /// <summary>
        /// Reported valid in every state, whatever the lists hold.
        /// </summary>
        public override bool IsValid => true;

        /// <summary>
        /// Places meshes for posed planes already in the Tr lists and does not widen the clipping
        /// box. BATLogoNumber holds 1-based joint numbers: a value of 3 moves a logo from
        /// RobJPlsList[2] to RobJPlsTrList[2]. Robot meshes also get a WorldXY-to-RobBasePl step,
        /// so here the posed robot planes are read as relative to WorldXY. In realtimeSimulate the
        /// base step is already built into the planes.
        /// </summary>
        public override void Simulate()
        {
            // Position of Robot BAT Logo
            for (int i = 0; i < BATLogoNumber.Count; i++)
            {

                // Duplicate Logo Mesh (Local Coordinate)
                GH_Mesh _MeshBATGoo = BATLogoMeshList[i].DuplicateMesh();

                // Transform Logo Mesh to Global Coordinate
                _MeshBATGoo.Transform(Transform.PlaneToPlane(RobJPlsList[BATLogoNumber[i].Value - 1].Value, RobJPlsTrList[BATLogoNumber[i].Value - 1].Value));

                // Transform Logo Mesh to Robot Base Coordinate (Worldxy to RobBasePl)
                _MeshBATGoo.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));

                // Add Moved Mesh to Global Mesh List
                BATLogoMeshTrList.Add(_MeshBATGoo);
            }

            // Position of Robot Part Meshes
            for (int i = 0; i < RobMeshesList.Count; i++)
            {
                // Mesh 0 is the base. It has no joint plane of its own and is only carried from
                // WorldXY to RobBasePl. Every other mesh i follows joint i-1; for example, mesh 3
                // maps RobJPlsList[2] onto RobJPlsTrList[2]. Both plane lists therefore need at
                // least RobMeshesList.Count - 1 entries.
                if (i == 0)
                {
                    GH_Mesh _MeshPartGoo_0 = new GH_Mesh(RobMeshesList[i].DuplicateMesh());
                    _MeshPartGoo_0.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));
                    RobMeshesTrList.Insert(i, _MeshPartGoo_0);
                }
                else if (i == 2)
                {
                    // Mesh 2 follows joint plane 1 like any other part; this branch exists to add
                    // the sub-part meshes after it.
                    GH_Mesh _MeshPartGoo_12 = new GH_Mesh(RobMeshesList[i].DuplicateMesh());
                    _MeshPartGoo_12.Transform(Transform.PlaneToPlane(RobJPlsList[(i - 1)].Value, RobJPlsTrList[(i - 1)].Value));
                    _MeshPartGoo_12.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));
                    RobMeshesTrList.Insert(i, _MeshPartGoo_12);

                    // For ModelNo values of 17 and up, two extra sub-part meshes are placed from their
                    // own plane pairs. SubPartMeshList, SubPartPlsList and SubPartPlsTrList then
                    // need at least two entries each.
                    if (ModelNo.Value >= 17)
                    {
                        // Each sub-part moves from its own rest plane to its posed plane, then
                        // onto the base. It is inserted at fixed slot 0 or 1 rather than at i.
                        GH_Mesh _SubPartMesh_0 = new GH_Mesh(SubPartMeshList[0].DuplicateMesh());
                        _SubPartMesh_0.Transform(Transform.PlaneToPlane(SubPartPlsList[0].Value, SubPartPlsTrList[0].Value));
                        _SubPartMesh_0.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));
                        SubPartMeshTrList.Insert(0, _SubPartMesh_0);

                        GH_Mesh _SubPartMesh_1 = new GH_Mesh(SubPartMeshList[1].DuplicateMesh());
                        _SubPartMesh_1.Transform(Transform.PlaneToPlane(SubPartPlsList[1].Value, SubPartPlsTrList[1].Value));
                        _SubPartMesh_1.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));
                        SubPartMeshTrList.Insert(1, _SubPartMesh_1);
                    }
                }
                else if (i == 4)
                {
                    // Mesh 4 is placed exactly as in the default branch, from joint plane 3.
                    GH_Mesh _MeshPartGoo_34 = new GH_Mesh(RobMeshesList[i].DuplicateMesh());
                    _MeshPartGoo_34.Transform(Transform.PlaneToPlane(RobJPlsList[(i - 1)].Value, RobJPlsTrList[(i - 1)].Value));
                    _MeshPartGoo_34.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));
                    RobMeshesTrList.Insert(i, _MeshPartGoo_34);
                }
                else
                {
                    // Default case: the mesh moves from rest joint plane i-1 onto its posed plane,
                    // then from WorldXY onto the robot base.
                    GH_Mesh _MeshPartGoo_other = new GH_Mesh(RobMeshesList[i].DuplicateMesh());
                    _MeshPartGoo_other.Transform(Transform.PlaneToPlane(RobJPlsList[(i - 1)].Value, RobJPlsTrList[(i - 1)].Value));
                    _MeshPartGoo_other.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));
                    RobMeshesTrList.Insert(i, _MeshPartGoo_other);

                }
            }

            // Position of ToolMeshes
            if (ToolMeshesList != null)
            {
                // Every tool mesh is carried by the last joint plane, so tools move only with the
                // end of the chain.
                for (int i = 0; i < ToolMeshesList.Count; i++)
                {
                    GH_Mesh _ToolMesh = new GH_Mesh();
                    _ToolMesh = ToolMeshesList[i].DuplicateMesh();
                    _ToolMesh.Transform(Transform.PlaneToPlane(RobJPlsList[RobJPlsList.Count - 1].Value, RobJPlsTrList[RobJPlsTrList.Count - 1].Value));
                    _ToolMesh.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));
                    ToolMeshesTrList.Insert(i, _ToolMesh);
                }
            }

            // Position of PositionerMeshes
            if (PositionerMeshList != null)
            {
                // Positioner mesh i follows positioner plane i with no RobBasePl step, so the
                // positioner is placed independently of the robot base. PositionerJPlsTrList needs
                // at least as many entries as PositionerMeshList.
                for (int i = 0; i < PositionerMeshList.Count; i++)
                {
                    GH_Mesh _PositionerMesh = PositionerMeshList[i].DuplicateMesh();
                    _PositionerMesh.Transform(Transform.PlaneToPlane(PositionerJPlsList[i].Value, PositionerJPlsTrList[i].Value));
                    PositionerMeshTrList.Insert(i, _PositionerMesh);
                }
            }

            // Position of WorkBenchMeshes
            if (WorkBenchMeshList != null)
            {
                for (int i = 0; i < WorkBenchMeshList.Count; i++)
                {
                    GH_Mesh _WorkbenchMesh = WorkBenchMeshList[i].DuplicateMesh();
                    // All workbench meshes ride on the last positioner plane, so they move with
                    // every positioner axis before it.
                    _WorkbenchMesh.Transform(Transform.PlaneToPlane(PositionerJPlsList.Last().Value, PositionerJPlsTrList.Last().Value));
                    WorkBenchMeshTrList.Insert(i, _WorkbenchMesh);
                }
            }

            // Object meshes share the workbench placement on the last positioner plane. Their step
            // does not check for a positioner, so Last() needs both positioner plane lists to be
            // non-empty whenever ObjsMesh_List is set; Last() throws on an empty list.
            if (ObjsMesh_List != null)
            {
                for (int i = 0; i < ObjsMesh_List.Count; i++)
                {
                    GH_Mesh _ObjsMesh = ObjsMesh_List[i].DuplicateMesh();
                    _ObjsMesh.Transform(Transform.PlaneToPlane(PositionerJPlsList.Last().Value, PositionerJPlsTrList.Last().Value));
                    ObjsMeshTrList.Insert(i, _ObjsMesh);
                }
            }
        }
        /// <summary>
        /// Poses the cell from axis values in degrees: robAx[i] drives robot joint i for i below 6,
        /// and extAx[0] and extAx[1] drive the two positioner axes. An empty robAx makes the call
        /// do nothing. Otherwise robAx needs an entry for each of the first min(6,
        /// RobJPlsList.Count) planes. Logos here get no separate base step, because the posed
        /// planes already contain it. Object meshes, sub-parts and positioner logos are not placed
        /// by this method.
        /// </summary>
        public void realtimeSimulate(GH_Number[] robAx, GH_Number[] extAx)
        {
            if (robAx.Length != 0)
            {
                // Each call poses from the rest planes again, so what an earlier call placed is
                // emptied first.
                RobJPlsTrList.Clear(); BATLogoMeshTrList.Clear(); RobMeshesTrList.Clear(); ToolMeshesTrList.Clear();
                // ObjsMeshTrList, SubPartMeshTrList and Posi_BATLogoMeshTrList are not cleared and
                // are not refilled below, so they keep whatever earlier placement they had.
                PositionerJPlsTrList.Clear(); PositionerMeshTrList.Clear(); WorkBenchMeshTrList.Clear();

                // Adjust Robot Joint FramePlane
                for (int i = 0; i < RobJPlsList.Count; i++)
                {
                    // Joint 0 turns about its own rest Z axis through its own origin by robAx[0]
                    // degrees; for example, 90 becomes a rotation of π/2 radians. Only then is it
                    // carried from WorldXY to RobBasePl, so every posed plane built after it
                    // already includes the robot base.
                    if (i == 0)
                    {
                        GH_Plane _rotplstep_0 = new GH_Plane(RobJPlsList[i]);
                        _rotplstep_0.Transform(Transform.Rotation(RhinoMath.ToRadians(robAx[i].Value), _rotplstep_0.Value.ZAxis, _rotplstep_0.Value.Origin));
                        _rotplstep_0.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));
                        RobJPlsTrList.Insert(i, _rotplstep_0);
                    }
                    else if (i != 0 && i < 6)
                    {
                        // Joints 1 to 5 first turn about their own rest Z axis, then take on the
                        // motion of the joint before by mapping RobJPlsList[i-1] onto
                        // RobJPlsTrList[i-1]. Because each step reads the entry just inserted, the
                        // loop has to run in ascending order.
                        GH_Plane _rotplstep_12 = new GH_Plane(RobJPlsList[i]);
                        _rotplstep_12.Transform(Transform.Rotation(RhinoMath.ToRadians(robAx[i].Value), _rotplstep_12.Value.ZAxis, _rotplstep_12.Value.Origin));
                        _rotplstep_12.Transform(Transform.PlaneToPlane(RobJPlsList[(i - 1)].Value, RobJPlsTrList[(i - 1)].Value));
                        RobJPlsTrList.Insert(i, _rotplstep_12);
                    }
                    else
                    {
                        // Planes from index 6 on get no rotation of their own and only follow the
                        // previous plane, so extra frames past the sixth joint move rigidly with
                        // it.
                        GH_Plane _rotplstep_other = new GH_Plane(RobJPlsList[i]);
                        _rotplstep_other.Transform(Transform.PlaneToPlane(RobJPlsList[(i - 1)].Value, RobJPlsTrList[(i - 1)].Value));
                        RobJPlsTrList.Insert(i, _rotplstep_other);
                    }
                }

                // Position of Robot BAT Logo
                for (int i = 0; i < BATLogoNumber.Count; i++)
                {
                    // Duplicate Logo Mesh (Local Coordinate)
                    GH_Mesh _MeshPartGoo = new GH_Mesh(BATLogoMeshList[i].DuplicateMesh());

                    // Transform Logo Mesh to Global Coordinate
                    _MeshPartGoo.Transform(Transform.PlaneToPlane(RobJPlsList[BATLogoNumber[i].Value - 1].Value, RobJPlsTrList[BATLogoNumber[i].Value - 1].Value));

                    // Add Moved Mesh to Global Mesh List
                    BATLogoMeshTrList.Insert(i, _MeshPartGoo);

                    // Update the clippingBox
                    _clippingBox.Union(_MeshPartGoo.Value.GetBoundingBox(true));
                }

                // Position of Robot Part Meshes
                GH_Mesh _MeshPartGoo_0 = new GH_Mesh(RobMeshesList[0].DuplicateMesh());
                // Only the base mesh needs the WorldXY-to-RobBasePl step here; the other parts
                // reach the base through their posed planes.
                _MeshPartGoo_0.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));
                RobMeshesTrList.Insert(0, _MeshPartGoo_0);
                _clippingBox.Union(_MeshPartGoo_0.Value.GetBoundingBox(true));

                // Meshes 1 to 6 are placed one by one, mesh k from joint plane k-1. RobMeshesList
                // needs at least seven entries, and only the first seven are placed.
                GH_Mesh _MeshPartGoo_1 = new GH_Mesh(RobMeshesList[1].DuplicateMesh());
                _MeshPartGoo_1.Transform(Transform.PlaneToPlane(RobJPlsList[0].Value, RobJPlsTrList[0].Value));
                RobMeshesTrList.Insert(1, _MeshPartGoo_1);
                _clippingBox.Union(_MeshPartGoo_1.Value.GetBoundingBox(true));

                GH_Mesh _MeshPartGoo_2 = new GH_Mesh(RobMeshesList[2].DuplicateMesh());
                _MeshPartGoo_2.Transform(Transform.PlaneToPlane(RobJPlsList[1].Value, RobJPlsTrList[1].Value));
                RobMeshesTrList.Insert(2, _MeshPartGoo_2);
                _clippingBox.Union(_MeshPartGoo_2.Value.GetBoundingBox(true));

                GH_Mesh _MeshPartGoo_3 = new GH_Mesh(RobMeshesList[3].DuplicateMesh());
                _MeshPartGoo_3.Transform(Transform.PlaneToPlane(RobJPlsList[2].Value, RobJPlsTrList[2].Value));
                RobMeshesTrList.Insert(3, _MeshPartGoo_3);
                _clippingBox.Union(_MeshPartGoo_3.Value.GetBoundingBox(true));

                GH_Mesh _MeshPartGoo_4 = new GH_Mesh(RobMeshesList[4].DuplicateMesh());
                _MeshPartGoo_4.Transform(Transform.PlaneToPlane(RobJPlsList[3].Value, RobJPlsTrList[3].Value));
                RobMeshesTrList.Insert(4, _MeshPartGoo_4);
                _clippingBox.Union(_MeshPartGoo_4.Value.GetBoundingBox(true));

                GH_Mesh _MeshPartGoo_5 = new GH_Mesh(RobMeshesList[5].DuplicateMesh());
                _MeshPartGoo_5.Transform(Transform.PlaneToPlane(RobJPlsList[4].Value, RobJPlsTrList[4].Value));
                RobMeshesTrList.Insert(5, _MeshPartGoo_5);
                _clippingBox.Union(_MeshPartGoo_5.Value.GetBoundingBox(true));

                GH_Mesh _MeshPartGoo_6 = new GH_Mesh(RobMeshesList[6].DuplicateMesh());
                _MeshPartGoo_6.Transform(Transform.PlaneToPlane(RobJPlsList[5].Value, RobJPlsTrList[5].Value));
                RobMeshesTrList.Insert(6, _MeshPartGoo_6);
                _clippingBox.Union(_MeshPartGoo_6.Value.GetBoundingBox(true));

                // Position of ToolMeshes
                if (ToolMeshesList != null)
                {
                    // Tools follow the last posed joint plane, which already includes the base, so
                    // no separate base step is applied.
                    for (int i = 0; i < ToolMeshesList.Count; i++)
                    {
                        GH_Mesh _ToolMesh = new GH_Mesh(ToolMeshesList[i].DuplicateMesh());
                        _ToolMesh.Transform(Transform.PlaneToPlane(RobJPlsList.Last().Value, RobJPlsTrList.Last().Value));
                        ToolMeshesTrList.Insert(i, _ToolMesh);
                        _clippingBox.Union(_ToolMesh.Value.GetBoundingBox(true));
                    }

                }

                // Position of PositionerMeshes
                if (PositionerMeshList != null && extAx.Length != 0)
                {
                    // Base of Positioner
                    PositionerJPlsTrList.Insert(0, PositionerJPlsList[0].DuplicatePlane());

                    // 1st Axis of Positioner
                    GH_Plane _posiplstep_1 = new GH_Plane(PositionerJPlsList[1].DuplicatePlane());
                    // Positioner plane 0 was copied unchanged just above, so the positioner base
                    // stays fixed. Plane 1 turns about its own Z by extAx[0] degrees and is not
                    // chained to plane 0 or to the robot base.
                    _posiplstep_1.Transform(Transform.Rotation(RhinoMath.ToRadians(extAx[0].Value), _posiplstep_1.Value.ZAxis, _posiplstep_1.Value.Origin));
                    PositionerJPlsTrList.Insert(1, _posiplstep_1);

                    // 2nd Axis of Positioner
                    GH_Plane _posiplstep_2 = new GH_Plane(PositionerJPlsList[2].DuplicatePlane());
                    // Plane 2 turns by extAx[1] about its own Z, then rides on plane 1's motion,
                    // so it moves with both positioner axes. extAx therefore needs at least two
                    // entries.
                    _posiplstep_2.Transform(Transform.Rotation(RhinoMath.ToRadians(extAx[1].Value), _posiplstep_2.Value.ZAxis, _posiplstep_2.Value.Origin));
                    _posiplstep_2.Transform(Transform.PlaneToPlane(PositionerJPlsList[1].Value, PositionerJPlsTrList[1].Value));
                    PositionerJPlsTrList.Insert(2, _posiplstep_2);

                    // WorkBench not Rotatable
                    GH_Plane _posiplstep_3 = new GH_Plane(PositionerJPlsList[3].DuplicatePlane());
                    // Plane 3 gets no rotation and only follows plane 2; the workbench meshes
                    // below are carried by it as the last positioner plane.
                    _posiplstep_3.Transform(Transform.PlaneToPlane(PositionerJPlsList[2].Value, PositionerJPlsTrList[2].Value));
                    PositionerJPlsTrList.Insert(3, _posiplstep_3);

                    // Base of Positioner
                    GH_Mesh _posimeshstep_0 = new GH_Mesh(PositionerMeshList[0].DuplicateMesh());
                    // Only three positioner meshes are placed, mesh k from plane k, with mesh 0
                    // left unmoved. Entries after index 2 in PositionerMeshList are not placed
                    // here, while PositionerJPlsList needs at least four planes.
                    PositionerMeshTrList.Insert(0, _posimeshstep_0);
                    _clippingBox.Union(_posimeshstep_0.Value.GetBoundingBox(true));

                    // 1st Axis of Positioner
                    GH_Mesh _posimeshstep_1 = new GH_Mesh(PositionerMeshList[1].DuplicateMesh());
                    _posimeshstep_1.Transform(Transform.PlaneToPlane(PositionerJPlsList[1].Value,PositionerJPlsTrList[1].Value));
                    PositionerMeshTrList.Insert(1, _posimeshstep_1);
                    _clippingBox.Union(_posimeshstep_1.Value.GetBoundingBox(true));

                    // 2nd Axis of Positioner
                    GH_Mesh _posimeshstep_2 = new GH_Mesh(PositionerMeshList[2].DuplicateMesh());
                    _posimeshstep_2.Transform(Transform.PlaneToPlane(PositionerJPlsList[2].Value, PositionerJPlsTrList[2].Value));
                    PositionerMeshTrList.Insert(2, _posimeshstep_2);
                    _clippingBox.Union(_posimeshstep_2.Value.GetBoundingBox(true));
                }

                // Position of WorkBenchMeshes
                if (WorkBenchMeshList != null && extAx.Length != 0)
                {
                    for (int i = 0; i < WorkBenchMeshList.Count; i++)
                    {
                        GH_Mesh _WorkbenchMesh = WorkBenchMeshList[i].DuplicateMesh();
                        // Workbench meshes follow the last positioner plane, so like the
                        // positioner they are placed only when extAx holds its angles.
                        _WorkbenchMesh.Transform(Transform.PlaneToPlane(PositionerJPlsList.Last().Value, PositionerJPlsTrList.Last().Value));
                        WorkBenchMeshTrList.Insert(i, _WorkbenchMesh);
                        _clippingBox.Union(_WorkbenchMesh.Value.GetBoundingBox(true));
                    }
                }
            }
        }


        /// <summary>
        /// Does the same placement as Simulate, reading already posed planes. It also widens
        /// _clippingBox as it places meshes, inserts logos at their index instead of appending
        /// them, and places the positioner logo meshes.
        /// </summary>
        public override void Simulate_new()
        {
            // Position of Robot BAT Logo
            for (int i = 0; i < BATLogoNumber.Count; i++)
            {
                // Duplicate Logo Mesh (Local Coordinate)
                GH_Mesh _MeshPartGoo = new GH_Mesh();
                // BATLogoNumber values are 1-based joint numbers: a value of 2 moves the logo from
                // RobJPlsList[1] to RobJPlsTrList[1].
                _MeshPartGoo = BATLogoMeshList[i].DuplicateMesh();

                // Transform Logo Mesh to Global Coordinate
                _MeshPartGoo.Transform(Transform.PlaneToPlane(RobJPlsList[BATLogoNumber[i].Value - 1].Value, RobJPlsTrList[BATLogoNumber[i].Value - 1].Value));

                // Transform Logo Mesh to Robot Base Coordinate (Worldxy to RobBasePl)
                _MeshPartGoo.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));

                // Add Moved Mesh to Global Mesh List
                BATLogoMeshTrList.Insert(i, _MeshPartGoo);

                // Update the clippingBox
                _clippingBox.Union(_MeshPartGoo.Value.GetBoundingBox(true));
            }

            // Position of Robot Part Meshes
            for (int i = 0; i < RobMeshesList.Count; i++)
            {
                // The branches match Simulate: mesh 0 takes only the base step, and any other mesh
                // i follows joint i-1 before the base step.
                if (i == 0)
                {
                    GH_Mesh _MeshPartGoo_0 = new GH_Mesh(RobMeshesList[i].DuplicateMesh());
                    _MeshPartGoo_0.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));
                    RobMeshesTrList.Insert(i, _MeshPartGoo_0);
                    _clippingBox.Union(_MeshPartGoo_0.Value.GetBoundingBox(true));
                }
                else if (i == 2)
                {
                    GH_Mesh _MeshPartGoo_12 = new GH_Mesh(RobMeshesList[i].DuplicateMesh());
                    _MeshPartGoo_12.Transform(Transform.PlaneToPlane(RobJPlsList[(i - 1)].Value, RobJPlsTrList[(i - 1)].Value));
                    _MeshPartGoo_12.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));
                    RobMeshesTrList.Insert(i, _MeshPartGoo_12);
                    _clippingBox.Union(_MeshPartGoo_12.Value.GetBoundingBox(true));

                    if (ModelNo.Value >= 17)
                    {
                        GH_Mesh _SubPartMesh_0 = new GH_Mesh(SubPartMeshList[0].DuplicateMesh());
                        _SubPartMesh_0.Transform(Transform.PlaneToPlane(SubPartPlsList[0].Value, SubPartPlsTrList[0].Value));
                        _SubPartMesh_0.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));
                        SubPartMeshTrList.Insert(0, _SubPartMesh_0);

                        GH_Mesh _SubPartMesh_1 = new GH_Mesh(SubPartMeshList[1].DuplicateMesh());
                        _SubPartMesh_1.Transform(Transform.PlaneToPlane(SubPartPlsList[1].Value, SubPartPlsTrList[1].Value));
                        _SubPartMesh_1.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));
                        SubPartMeshTrList.Insert(1, _SubPartMesh_1);
                        _clippingBox.Union(_SubPartMesh_1.Value.GetBoundingBox(true));
                    }
                }
                else if (i == 4)
                {
                    GH_Mesh _MeshPartGoo_34 = new GH_Mesh(RobMeshesList[i].DuplicateMesh());
                    _MeshPartGoo_34.Transform(Transform.PlaneToPlane(RobJPlsList[(i - 1)].Value, RobJPlsTrList[(i - 1)].Value));
                    _MeshPartGoo_34.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));
                    RobMeshesTrList.Insert(i, _MeshPartGoo_34);
                    _clippingBox.Union(_MeshPartGoo_34.Value.GetBoundingBox(true));
                }
                else
                {
                    GH_Mesh _MeshPartGoo_other = new GH_Mesh(RobMeshesList[i].DuplicateMesh());
                    _MeshPartGoo_other.Transform(Transform.PlaneToPlane(RobJPlsList[(i - 1)].Value, RobJPlsTrList[(i - 1)].Value));
                    _MeshPartGoo_other.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));
                    RobMeshesTrList.Insert(i, _MeshPartGoo_other);
                    _clippingBox.Union(_MeshPartGoo_other.Value.GetBoundingBox(true));
                }
            }

            // Position of ToolMeshes
            if (ToolMeshesList != null)
            {
                // Tool meshes follow the last robot joint plane and then the base, as in Simulate.
                for (int i = 0; i < ToolMeshesList.Count; i++)
                {
                    GH_Mesh _ToolMesh = new GH_Mesh();
                    _ToolMesh = ToolMeshesList[i].DuplicateMesh();
                    _ToolMesh.Transform(Transform.PlaneToPlane(RobJPlsList[RobJPlsList.Count - 1].Value, RobJPlsTrList[RobJPlsTrList.Count - 1].Value));
                    _ToolMesh.Transform(Transform.PlaneToPlane(Plane.WorldXY, RobBasePl.Value));
                    ToolMeshesTrList.Insert(i, _ToolMesh);
                    _clippingBox.Union(_ToolMesh.Value.GetBoundingBox(true));
                }
            }

            // Position of PositionerMeshes
            if (PositionerMeshList != null)
            {
                // Positioner mesh i follows positioner plane i without any robot base step.
                for (int i= 0; i < PositionerMeshList.Count; i++)
                {
                    GH_Mesh _PositionerMesh = PositionerMeshList[i].DuplicateMesh();
                    _PositionerMesh.Transform(Transform.PlaneToPlane(PositionerJPlsList[i].Value, PositionerJPlsTrList[i].Value));
                    PositionerMeshTrList.Insert(i, _PositionerMesh);
                    _clippingBox.Union(_PositionerMesh.Value.GetBoundingBox(true));
                }

                // Position of BAT Logo on Positioner
                for (int i = 0; i < Posi_BATLogoNumber.Count; i++)
                {
                    // Positioner logos use the same 1-based numbering as robot logos but index the
                    // positioner planes; for example, 3 selects PositionerJPlsList[2]. This loop
                    // runs only inside the positioner branch, so Posi_BATLogoNumber must be set
                    // whenever PositionerMeshList is.
                    GH_Mesh _PosiBATLogoMesh = new GH_Mesh();
                    _PosiBATLogoMesh = Posi_BATLogoMeshList[i].DuplicateMesh();
                    _PosiBATLogoMesh.Transform(Transform.PlaneToPlane(PositionerJPlsList[Posi_BATLogoNumber[i].Value - 1].Value, PositionerJPlsTrList[Posi_BATLogoNumber[i].Value - 1].Value));
                    Posi_BATLogoMeshTrList.Insert(i, _PosiBATLogoMesh);
                    _clippingBox.Union(_PosiBATLogoMesh.Value.GetBoundingBox(true));
                }
            }

            // Position of WorkBenchMeshes
            if (WorkBenchMeshList != null)
            {
                for (int i = 0; i < WorkBenchMeshList.Count; i++)
                {
                    GH_Mesh _WorkbenchMesh = new GH_Mesh();
                    _WorkbenchMesh = WorkBenchMeshList[i].DuplicateMesh();
                    _WorkbenchMesh.Transform(Transform.PlaneToPlane(PositionerJPlsList.Last().Value, PositionerJPlsTrList.Last().Value));
                    WorkBenchMeshTrList.Insert(i, _WorkbenchMesh);
                    _clippingBox.Union(_WorkbenchMesh.Value.GetBoundingBox(true));
                }
            }

            // Position of Objects
            if (ObjsMesh_List != null)
            {
                for (int i = 0; i < ObjsMesh_List.Count; i++)
                {
                    GH_Mesh _ObjMesh = new GH_Mesh();
                    _ObjMesh = ObjsMesh_List[i].DuplicateMesh();
                    _ObjMesh.Transform(Transform.PlaneToPlane(PositionerJPlsList.Last().Value, PositionerJPlsTrList.Last().Value));
                    ObjsMeshTrList.Insert(i, _ObjMesh);
                    _clippingBox.Union(_ObjMesh.Value.GetBoundingBox(true));
                }
            }
        }

        /// <summary>
        /// Builds a polyline through the origins of TargetPls_On_World from minimumVal to index
        /// inclusive. For example, minimumVal 3 and index 7 give a 5-point path through targets 3
        /// to 7. GetRange throws if index is below minimumVal - 1 or if the range runs past the end
        /// of the list.
        /// </summary>
        public override void TrackingPath(int index, int minimumVal, ref Polyline _trackingPaths )
        {
            List<Point3d> targetpl_each = TargetPls_On_World.GetRange(minimumVal, index - minimumVal + 1).ConvertAll(a => a.Value.Origin);
            _trackingPaths = new Polyline(targetpl_each);

            if (PositionerMeshList != null)
            {
                // With a positioner, the path is carried by the rest-to-posed motion of positioner
                // plane 2, which both positioner axes act on, so the path moves with them.
                Transform xform = Transform.PlaneToPlane(PositionerJPlsList[2].Value, PositionerJPlsTrList[2].Value);
                _trackingPaths.Transform(xform);
            }

                // Widens the clipping box so the drawn path lies inside it.
                _clippingBox.Union(new BoundingBox(_trackingPaths));
        }

        /// <summary>
        /// Builds the same path as TrackingPath and also returns target planes. With a positioner,
        /// every plane of TargetPls_On_World is duplicated and moved by the plane-2 transform, not
        /// only the minimumVal..index range. Without one, targetpls becomes the same list instance
        /// as TargetPls_On_World, so changes made through either reference are seen by both.
        /// </summary>
        public override void TrackingPath_and_TargetPl(int index, int minimumVal, ref Polyline _trackingPaths, ref List<GH_Plane> targetpls)
        {
            List<Point3d> targetpl_each = TargetPls_On_World.GetRange(minimumVal, index - minimumVal + 1).ConvertAll(a => a.Value.Origin);
            _trackingPaths = new Polyline(targetpl_each);

            if (PositionerMeshList != null)
            {  
                targetpls = new List<GH_Plane>();
                Transform xform = Transform.PlaneToPlane(PositionerJPlsList[2].Value, PositionerJPlsTrList[2].Value);
                _trackingPaths.Transform(xform);

                for (int i = 0; i < TargetPls_On_World.Count; i++)
                {
                    GH_Plane _targetpl = TargetPls_On_World[i].DuplicatePlane();
                    _targetpl.Transform(xform);
                    targetpls.Add(_targetpl);
                }
            }
            else
            {
                targetpls = TargetPls_On_World;
            }
            _clippingBox.Union(new BoundingBox(_trackingPaths));
        }

        /// <summary>
        /// Draws the posed lists that the simulate methods fill; it only reads them, so a pose
        /// appears after a simulate call has run. The logo lists are drawn inside the robot and
        /// positioner blocks without their own null check, so BATLogoMeshTrList and
        /// Posi_BATLogoMeshTrList must be non-null when their block runs.
        /// </summary>
        public void DrawSimulationMeshes(IGH_PreviewArgs args)
        {
            // Draw robot
            if (RobMeshesTrList != null)
            {
                foreach (var robotmesh in RobMeshesTrList)
                {
                    args.Display.DrawMeshShaded(robotmesh.Value, _RobMaterial);
                }
                foreach (var robotlogomesh in BATLogoMeshTrList)
                {
                    args.Display.DrawMeshShaded(robotlogomesh.Value, _RobotLogoMaterial);
                }

            }

            // Draw Toolmeshes
            if (ToolMeshesTrList != null)
            {
                foreach (var toolmesh in ToolMeshesTrList)
                {
                    args.Display.DrawMeshShaded(toolmesh.Value, _ToolMaterial);
                }
            }

            // Draw Positionermeshes
            if (PositionerMeshTrList != null)
            {
                foreach (var positionermesh in PositionerMeshTrList)
                {
                    args.Display.DrawMeshShaded(positionermesh.Value, _PositionerMaterial);
                }
                foreach (var positionerlogomesh in Posi_BATLogoMeshTrList)
                {
                    // Positioner logos get a new black material with 0.3 transparency, created on
                    // each draw, instead of one of the stored materials.
                    args.Display.DrawMeshShaded(positionerlogomesh.Value, new DisplayMaterial(Color.Black, 0.3));
                }
            }

            // Draw WorkBenchmeshes
            if (WorkBenchMeshTrList != null)
            {
                foreach (var objectmesh in WorkBenchMeshTrList)
                {
                    args.Display.DrawMeshShaded(objectmesh.Value, _WorkBenchMaterial);
                }
            }

            // Draw Objects
            if (ObjsMeshTrList != null)
            {
                foreach (var objmesh in ObjsMeshTrList)
                {
                    args.Display.DrawMeshShaded(objmesh.Value, _ObjsMaterial);
                }
            }
        }
    }
}
