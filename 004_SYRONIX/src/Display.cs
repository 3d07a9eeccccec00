/*
 * Sets up the shared state for simulation displays of a robot, an optional tool and an optional
 * positioner with workbench. The constructor takes the untransformed meshes, joint planes and
 * materials from a Robot. It takes the target-oriented joint planes for one index from a Solver.
 * Each source list is paired with an empty "Tr" list for derived classes to fill with transformed
 * meshes, and derived classes supply Simulate, the path-tracking methods and IsValid.
 */
using System.Collections.Generic;
using System.Drawing;

using Rhino;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Collections;
using Rhino.Display;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Attributes;

namespace SYRONIX
{
    public abstract class Display
    {
        #region Display Objects
        
        public Solver solver;
        public List<GH_Mesh> RobMeshesList { get; set; }

        public List<GH_Mesh> RobMeshesTrList { get; set; }

        public List<GH_Mesh> ToolMeshesList { get; set; }

        public List<GH_Mesh> ToolMeshesTrList { get; set; }

        public List<GH_Plane> RobJPlsList { get; set; }
        public List<GH_Plane> RobJPlsTrList { get; set; }

        public GH_Plane RobBasePl; 
        internal GH_Number ModelNo;

        internal List<GH_Integer> BATLogoNumber;
        public List<GH_Mesh> BATLogoMeshList;
        public List<GH_Mesh> BATLogoMeshTrList;
        
        public List<GH_Plane> SubPartPlsList { get; set; }
        public List<GH_Plane> SubPartPlsTrList { get; set; }
        public List<GH_Mesh> SubPartMeshList { get; set; }
        public List<GH_Mesh> SubPartMeshTrList { get; set; }

        public List<GH_Mesh> PositionerMeshList { get; set; }

        public List<GH_Mesh> WorkBenchMeshList { get; set; }
        
        public List<GH_Plane> PositionerJPlsList { get; set; }
        public List<GH_Plane> PositionerJPlsTrList { get; set; }

        public List<GH_Mesh> PositionerMeshTrList { get; set; }

        public List<GH_Mesh> WorkBenchMeshTrList { get; set; }
        internal List<GH_Integer> Posi_BATLogoNumber;
        public List<GH_Mesh> Posi_BATLogoMeshList;
        public List<GH_Mesh> Posi_BATLogoMeshTrList;

        public List<GH_Mesh> ObjsMesh_List { get; set; }
        public List<GH_Mesh> ObjsMeshTrList { get; set; }

        public DisplayMaterial _RobotLogoMaterial { get; set; }

        public DisplayMaterial _RobMaterial { get; set; }

        public DisplayMaterial _ToolMaterial { get; set; }

        public DisplayMaterial _PositionerMaterial { get; set; }
        
        public DisplayMaterial _WorkBenchMaterial { get; set; }

        public DisplayMaterial _ObjsMaterial { get; set; }

        public List<GH_Plane> TargetPls_On_World { get; set; }

        /// <summary>
        /// This is read-only from outside; only derived classes can change the box, through the
        /// protected _clippingBox field.
        /// </summary>
        public BoundingBox ClippingBox {
            get {
                return _clippingBox;
            }
        }

        protected BoundingBox _clippingBox;

        #endregion Display Objects

        public GH_Integer index;
        #region Simulation Simple

        public abstract void Simulate();

        public abstract void Simulate_new();

        public abstract void TrackingPath(int index, int minimumVal, ref Polyline _trackingPaths);

        public abstract void TrackingPath_and_TargetPl(int index, int minimumVal, ref Polyline _trackingPaths, ref List<GH_Plane> targetpls);

        public abstract bool IsValid { get; }

        /// <summary>
        /// With this constructor every list, plane and material stays null, so a derived class
        /// using it must assign whatever its Simulate reads.
        /// </summary>
        public Display() 
        {
        }

        /// <summary>
        /// The index argument selects one branch of each solver data tree. The same index must be
        /// valid for every tree that the robot configuration touches.
        /// </summary>
        public Display(Robot robot, Solver _solver, int index)
        {
            RobBasePl = robot.RobBasePl;
            ModelNo = robot.ModelNo;
            BATLogoMeshList = robot.BATLogoMeshList;
            BATLogoNumber = robot.BATLogoNumber;
            RobMeshesList = robot.RobotMeshList;
            RobJPlsList = robot.RobJPlsList;
            // Without tool data, ToolMeshesList and _ToolMaterial stay null, although
            // ToolMeshesTrList is still created below.
            if (robot.ToolData != null)
            {
                ToolMeshesList = robot.ToolMeshes;
                _ToolMaterial = robot.ToolData.ToolMat;             
            }
            // Branch(index) returns the list at that position among the tree's paths, so the
            // planes for this display come from one solved branch.
            RobJPlsTrList = _solver.RobJPlnsGroup_Oriented_at_Targets.Branch(index);
            _RobotLogoMaterial = new DisplayMaterial(Color.Black, 0.3);
            _RobMaterial = robot.RobotMat;
            // Without a positioner setup, every positioner, positioner-logo, workbench and object
            // source list stays null, while their Tr lists below are still created empty.
            if (robot.PositionerSetup != null)
            {
                Posi_BATLogoMeshList = robot.PositionerSetup.BATLogoMeshList;
                PositionerMeshList = robot.PositionerSetup.PositionerMesh_List;
                Posi_BATLogoNumber = robot.PositionerSetup.BATLogoNumber;
                // The object meshes and their material are read only when the workbench has
                // meshes, so objects on a workbench without meshes are not picked up.
                if (robot.PositionerSetup.Workbench.WorkBenchMeshes != null)
                {
                    WorkBenchMeshList = robot.PositionerSetup.Workbench.WorkBenchMeshes;
                    _WorkBenchMaterial = robot.PositionerSetup.Workbench.WorkbenchMat;
                    ObjsMesh_List = robot.PositionerSetup.Workbench.ObjsMeshes;
                    _ObjsMaterial = robot.PositionerSetup.Workbench.ObjsMat;
                }
                PositionerJPlsList = robot.PositionerSetup.PositionerJPls_List;
                PositionerJPlsTrList = _solver.Final_PositionerJPlnsGroup_Oriented_at_Targets.Branch(index);
                _PositionerMaterial = robot.PositionerSetup.PositionerMat;
            }
            // Sub-part data is filled only when the model number is 17 or higher. For a lower
            // number such as 12, all four SubPart lists, including SubPartMeshTrList, remain null.
            if (ModelNo.Value >= 17)
            {
                SubPartPlsList = robot.Sub_JonintPlns_Standard;
                SubPartPlsTrList = _solver.SubJPlnGroup_Oriented_at_Target.Branch(index);
                SubPartMeshList = robot.SubPartMeshList;
                SubPartMeshTrList = new List<GH_Mesh>();
            }
            // These output lists start empty whatever the configuration, so derived classes can
            // add to them without null checks.
            BATLogoMeshTrList = new List<GH_Mesh>();
            RobMeshesTrList = new List<GH_Mesh>();
            ToolMeshesTrList = new List<GH_Mesh>();
            PositionerMeshTrList = new List<GH_Mesh>();
            Posi_BATLogoMeshTrList = new List<GH_Mesh>();
            WorkBenchMeshTrList = new List<GH_Mesh>();
            ObjsMeshTrList = new List<GH_Mesh>();
            // The world-space target planes are read from the solver in full, not from the branch
            // chosen by index.
            TargetPls_On_World = _solver.Actual_TargetPls_for_Sim;
        }

        #endregion
    }
}
