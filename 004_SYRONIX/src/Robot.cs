/*
 * Holds the shared preview state of a robot: meshes, joint planes, work-range tree, tool,
 * positioner and a clipping box. The main constructor only creates empty containers and the
 * display material, and a subclass's Load fills them from disk. The copy constructor builds
 * independent copies of most members, so a duplicate can be moved or edited without changing its
 * source. Subclasses return that copy through Duplicate.
 */
using SYRONIX.ABB_DataTypes;
using SYRONIX.Enum;
using SYRONIX.Utils;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;


namespace SYRONIX
{
    public abstract class Robot
    {
        #region attributes
        /// <summary>
        /// Set by subclasses; true when the tool is mounted on the flange.
        /// </summary>
        protected bool _toolMountorNot;
        private Robot_Manufacturer maker;
        private GH_Number modelNo;
        private List<GH_Mesh> robotMeshList;
        /// <summary>
        /// The sub-part collections are not created here and may stay null; the copy constructor
        /// uses ?. for them.
        /// </summary>
        private List<GH_Mesh> subPartMeshList;
        private List<GH_Mesh> bATLogoMeshList;
        private List<GH_Integer> bATLogoNumber;
        private DisplayMaterial robotMat;
        private GH_Plane robBasePl;
        private List<GH_Plane> robJPlsList;
        private List<GH_Plane> sub_JonintPlns_Standard;
        private List<GH_Integer> subPartLinkJointNumber;
        /// <summary>
        /// Holds one branch of doubles per line of a work-range file.
        /// </summary>
        private DataTree<double> robWRsTree;
        private ToolData toolData;
        private GH_Plane tCP_On_RobotFlange;
        private List<GH_Mesh> toolMeshes;
        private Positioner positionerSetup;
        #endregion attributes



        #region properties

        public Robot_Manufacturer Maker { get => maker; set => maker = value; }
        public GH_Number ModelNo { get => modelNo; set => modelNo = value; }
        public List<GH_Mesh> RobotMeshList { get => robotMeshList; set => robotMeshList = value; }
        public List<GH_Mesh> SubPartMeshList { get => subPartMeshList; set => subPartMeshList = value; }
        public List<GH_Mesh> BATLogoMeshList { get => bATLogoMeshList; set => bATLogoMeshList = value; }
        public List<GH_Integer> BATLogoNumber { get => bATLogoNumber; set => bATLogoNumber = value; }
        public DisplayMaterial RobotMat { get => robotMat; set => robotMat = value; }
        public GH_Plane RobBasePl { get => robBasePl; set => robBasePl = value; }
        public List<GH_Plane> RobJPlsList { get => robJPlsList; set => robJPlsList = value; }
        public List<GH_Plane> Sub_JonintPlns_Standard { get => sub_JonintPlns_Standard; set => sub_JonintPlns_Standard = value; }
        public List<GH_Integer> SubPartLinkJointNumber { get => subPartLinkJointNumber; set => subPartLinkJointNumber = value; }
        public DataTree<double> RobWRsTree { get => robWRsTree; set => robWRsTree = value; }
        public ToolData ToolData { get => toolData; set => toolData = value; }
        public GH_Plane TCP_On_RobotFlange { get => tCP_On_RobotFlange; set => tCP_On_RobotFlange = value; }
        public List<GH_Mesh> ToolMeshes { get => toolMeshes; set => toolMeshes = value; }

        public bool ToolMountorNot => _toolMountorNot;

        public Positioner PositionerSetup { get => positionerSetup; set => positionerSetup = value; }

        public abstract bool IsValid { get; }

        public BoundingBox ClippingBox => _clippingBox;

        #endregion properties



        #region abstract methods
        public abstract void Load();
        public abstract void SetPoisionerSetUp(Positioner _positioner);
        public abstract void DrawRobotSetupMeshes(IGH_PreviewArgs args);
        /// <summary>
        /// Protected so that subclasses can grow it with Union while loading meshes, tools and
        /// positioners.
        /// </summary>
        protected BoundingBox _clippingBox;

        #endregion


        #region constructors and duplicates
        public Robot()
        {
        }

        public Robot(GH_Plane _robotBasePlane, Robot_Manufacturer _maker, GH_Number _ModelNo, GH_Colour _RoboColor, GH_Number _RoboTrans,SYRONIX.ABB_DataTypes.ToolData _toolData)
        {

            Maker = _maker;
            ModelNo = _ModelNo;
            RobotMeshList = new List<GH_Mesh>();
            BATLogoMeshList = new List<GH_Mesh>();
            BATLogoNumber = new List<GH_Integer>();
            // Transparency is capped at 0.9: an input of 1.0 becomes 0.9, while 0.4 stays 0.4, so
            // the robot never turns fully invisible.
            RobotMat = new DisplayMaterial(_RoboColor.Value, Math.Min(.9, _RoboTrans.Value));


            RobBasePl = _robotBasePlane;
            RobJPlsList = new List<GH_Plane>();
            RobWRsTree = new DataTree<double>();

            ToolData = _toolData;
            TCP_On_RobotFlange = new GH_Plane();
            ToolMeshes = new List<GH_Mesh>();
            _clippingBox = new BoundingBox();

        }

        /// <summary>
        /// Duplicate Robot
        /// </summary>
        /// <param name="_CloneRobot"></param>
        public Robot(Robot _CloneRobot)
        {

            Maker = _CloneRobot.Maker;
            ModelNo = _CloneRobot.ModelNo;
            // Each mesh is duplicated, so changes to the copy's geometry leave the source
            // untouched.
            RobotMeshList = _CloneRobot.RobotMeshList.ConvertAll(a => a.DuplicateMesh());
            SubPartMeshList = _CloneRobot.SubPartMeshList?.ConvertAll(a => a.DuplicateMesh());
            Sub_JonintPlns_Standard = _CloneRobot.Sub_JonintPlns_Standard?.ConvertAll(a => a.DuplicatePlane());
            SubPartLinkJointNumber = _CloneRobot.SubPartLinkJointNumber?.ConvertAll(a => a.DuplicateInteger());
            // The copy starts with empty logo lists, so the source's logo meshes and numbers are
            // not carried over to the duplicate.
            BATLogoMeshList = new List<GH_Mesh>();
            BATLogoNumber = new List<GH_Integer>();
            RobotMat = new DisplayMaterial(_CloneRobot.RobotMat);

            RobBasePl = _CloneRobot.RobBasePl.DuplicatePlane();
            RobJPlsList = _CloneRobot.RobJPlsList.ConvertAll(a => a.DuplicatePlane());
            // The tree is copied into a new DataTree; since its items are doubles, the copy's
            // values are independent of the source.
            RobWRsTree = new DataTree<double>(_CloneRobot.RobWRsTree);

            ToolData = new ToolData(_CloneRobot.ToolData);
            TCP_On_RobotFlange = _CloneRobot.TCP_On_RobotFlange.DuplicatePlane();
            ToolMeshes = _CloneRobot.ToolMeshes.ConvertAll(a => a.DuplicateMesh());
            // BoundingBox is a struct, so this assignment copies it, and later Unions on either
            // robot stay separate.
            _clippingBox = _CloneRobot.ClippingBox;

        }

        public abstract Robot Duplicate();
        #endregion constructors and duplicates

    }
}
