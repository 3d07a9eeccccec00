/*
 * Describes a robot tool: a base frame and a tool frame in world coordinates, the pose between
 * them, the load, and display meshes with a material. The two flange methods map the tool frame,
 * or copies of the meshes, from the base frame onto a given flange frame and leave the stored data
 * unchanged. The declaration writer emits a RAPID persistent tooldata from the hold flag, the pose
 * and the load.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino.Display;
using Rhino.Geometry;

using Grasshopper.Kernel.Types;

using SYRONIX.Enum;
using SYRONIX.ABB_Helper;


namespace SYRONIX.ABB_DataTypes
{
    public class ToolData : ABB_DataType, IProgramData
    {
        private static ProgramDataID _programDataID = SYRONIX.Enum.ProgramDataID.ToolData;
        private string _name;
        private bool _robotHold;
        private Pose _toolFrame;
        private LoadData _toolLoad;
        private BoundingBox _clippingBox;

        //Constructors
        public ToolData()
        {
            // The defaults use world XY for both frames, so the pose is taken between two
            // identical planes, and no load is set.
            _name = "tool0";
            _robotHold = false;

            BaseFrame_on_World = Plane.WorldXY;
            ToolFrame_on_World = Plane.WorldXY;
            _toolFrame = Target_Helper.GetPose_On_BasePlane(BaseFrame_on_World, ToolFrame_on_World);
            _toolLoad = null;
            _clippingBox = new BoundingBox();
            ToolGeo = new List<GH_Mesh>();
            ToolMat = new DisplayMaterial();
        }
        public ToolData(string name, bool robotHold, Plane baseFrame_on_World, Plane toolFrame_on_World, LoadData load, List<GH_Mesh> toolGeo, GH_Colour tooltMat, GH_Number tooltMatTransparacy)
        {
            _name = name;
            _robotHold = robotHold;

            BaseFrame_on_World = baseFrame_on_World;
            ToolFrame_on_World = toolFrame_on_World;
            _toolFrame = Target_Helper.GetPose_On_BasePlane(baseFrame_on_World, toolFrame_on_World);
            _toolLoad = load;
            _clippingBox = new BoundingBox();
            ToolGeo = toolGeo;
            // Transparency is capped at 0.9: an input of 1.0 becomes 0.9, while 0.5 passes through
            // unchanged.
            ToolMat = new DisplayMaterial(tooltMat.Value, Math.Min(0.9, tooltMatTransparacy.Value));

            // Only this constructor builds the clipping box from the meshes; the default
            // constructor keeps an empty box and the copy takes the source's box.
            SetBB();
        }
        /// <summary>
        /// Meshes are duplicated but the display material and frames are shared; a null load on the
        /// source stays null.
        /// </summary>
        public ToolData(ToolData A)
        {
            _name = A.Name;
            _robotHold = A.RobHold;
            ToolFrame_on_World = A.ToolFrame_on_World;
            BaseFrame_on_World = A.BaseFrame_on_World;
            _toolFrame = new Pose(A.ToolFrame);
            _toolLoad = A.ToolLoad == null ? null : new LoadData(A.ToolLoad);
            _clippingBox = A.ClippingBox;
            ToolGeo = A.ToolGeo.ConvertAll(x => x.DuplicateMesh());
            ToolMat = A.ToolMat;
        }



        //Functions
        private void SetBB()
        {
            // GetBoundingBox(true) asks for an accurate box for each mesh, and each result is
            // unioned into the clipping box.
            foreach (var geo in ToolGeo)
                _clippingBox.Union(geo.Value.GetBoundingBox(true));

        }
        public Plane Get_Oriented_TCP_on_RobotFlange(Plane robotFlangeFrame)
        {
            // The transform carries the base frame onto the flange, so the tool frame keeps its
            // offset from the base. When the flange equals the base frame, the TCP equals
            // ToolFrame_on_World.
            Transform toolOrientationTransform = Transform.PlaneToPlane(BaseFrame_on_World, robotFlangeFrame);
            Plane TCP = new Plane(ToolFrame_on_World);
            TCP.Transform(toolOrientationTransform);
            return TCP;
        }
        public List<GH_Mesh> Get_Oriented_ToolGeo_on_RobotFlange(Plane robotFlangeFrame)
        {
            List<GH_Mesh> toolGeo_OrientedToRobotFlange = new List<GH_Mesh>();
            var toolOrientationTransform = Transform.PlaneToPlane(BaseFrame_on_World, robotFlangeFrame);
                        
            if (ToolGeo.Any())
            {
                foreach (GH_Mesh mesh in ToolGeo)
                {
                    // Each mesh is duplicated before it is transformed, so ToolGeo stays in its
                    // base-frame position for later calls. An empty ToolGeo gives an empty list.
                    GH_Mesh dupMesh = mesh.DuplicateMesh();
                    dupMesh.Transform(toolOrientationTransform);
                    toolGeo_OrientedToRobotFlange.Add(dupMesh);
                }                
            }
            return toolGeo_OrientedToRobotFlange;
        }
        public override ABB_DataType Duplicate() { return new ToolData(this); }
        public IProgramData DuplicateProgramData() { return new ToolData(this); }
        public override string Write_ABBType_Declaration()
        {
            // The hold flag is written through bool.ToString, which gives True or False.
            return "PERS tooldata "+
                _name +
                ":=[" +
                _robotHold + "," +
                _toolFrame.Write_ABBType_Declaration() +
                "," +
                _toolLoad.Write_ABBType_Declaration() +
                "];\n";
        }
        public override  bool IsValid { get => true; }



        //Properties
        public string Name { get => _name; set => _name = value; }
        public bool RobHold { get => _robotHold; set => _robotHold = value; }
        public Pose ToolFrame { get => _toolFrame; set => _toolFrame = value; }
        public LoadData ToolLoad { get => _toolLoad; set => _toolLoad = value; }        
        public int ProgramDataID => (int)_programDataID;
        public Plane ToolFrame_on_World { get; set; }
        public Plane BaseFrame_on_World { get; set; }
        public List<GH_Mesh> ToolGeo { get; set; }
        public DisplayMaterial ToolMat { get; set; }
        public BoundingBox ClippingBox => _clippingBox;
    }
}
