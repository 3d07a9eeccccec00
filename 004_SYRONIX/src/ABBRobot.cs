/*
 * Builds an ABB robot for Grasshopper preview from data files in a folder named after the integer
 * value of its model enum, under the SYRONIX directory's RobotData folder. The constructor lets
 * the base create empty containers and the display material. It creates sub-part lists for model
 * values from 17, then calls Load to fill meshes, logos, joint planes and the work-range tree. The
 * last joint plane then serves as the flange on which the tool's TCP and meshes are oriented. A
 * shared clipping box is grown with every loaded mesh, the tool and any positioner, and
 * DrawRobotSetupMeshes shades all of them.
 */
using SYRONIX.ABB_DataTypes;
using SYRONIX.Enum;
using SYRONIX.Utils;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;


namespace SYRONIX
{
    public class ABBRobot : Robot
    {
        /// <summary>
        /// Its integer value names the data folder and, from 17 upward, switches on sub-part
        /// loading and the extra J2.1/J2.2 planes.
        /// </summary>
        internal ABBRobots_ModelNo _modelNr;

        // Constructors

        //Default Constructor
        public ABBRobot()
        {
        }

        /// <summary>
        /// Create Robot
        /// </summary>
        /// <param name="basePlane"></param>
        /// <param name="manufacturer"></param>
        /// <param name="modelNo"></param>
        /// <param name="RoboColor"></param>
        /// <param name="RoboTrans"></param>
        /// <param name="toolData"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ABBRobot(GH_Plane basePlane, Robot_Manufacturer manufacturer, ABBRobots_ModelNo modelNo, GH_Colour RoboColor, GH_Number RoboTrans, SYRONIX.ABB_DataTypes.ToolData toolData) : base(basePlane, manufacturer, new GH_Number((double)modelNo), RoboColor, RoboTrans, toolData)
        {
            _modelNr = modelNo;

            // Load appends to these lists when the sub-part files exist, so they must exist first;
            // for lower model values they stay null, which the drawing code and the base copy
            // constructor allow for.
            if ((int)_modelNr >= 17)
            {
                SubPartMeshList = new List<GH_Mesh>();
                Sub_JonintPlns_Standard = new List<GH_Plane>();
                SubPartLinkJointNumber = new List<GH_Integer>();
            }
            // Must run before the next lines: RobJPlsList stays empty until Load adds its seven
            // joint planes, and Last() would throw on an empty list.
            Load();
            // The last joint plane, built from the seventh joint point, is the flange plane on
            // which the tool data orients its TCP and tool geometry.
            TCP_On_RobotFlange = new GH_Plane(toolData.Get_Oriented_TCP_on_RobotFlange(RobJPlsList.Last().Value));
            ToolMeshes = ToolData.Get_Oriented_ToolGeo_on_RobotFlange(RobJPlsList.Last().Value);
            // Runs after ToolMeshes is set, so the box that Load already grew also takes in the
            // tool geometry.
            CalcClippingBox();
            // A tool named "onFloor" is treated as not mounted on the flange; any other name sets
            // the flag to true.
            _toolMountorNot = (toolData.Name != "onFloor");


        }


        /// <summary>
        /// Duplicate ABB Robot
        /// </summary>
        /// <param name="a"></param>
        public ABBRobot(ABBRobot a) : base(a)
        {
            // The base copy constructor duplicates the shared state; only the model enum is
            // specific to this class.
            _modelNr = a._modelNr;
        }

        public override Robot Duplicate() => new ABBRobot(this);

        /// <summary>
        /// Validity is not checked; every ABB robot reports true.
        /// </summary>
        public override bool IsValid => true;


        private void CalcClippingBox()
        {
            foreach (GH_Mesh item in ToolMeshes)
            {
                // Union widens the stored box in place by each tool mesh's bounding box.
                _clippingBox.Union(item.Value.GetBoundingBox(true));
            }
        }


        public override void SetPoisionerSetUp(Positioner _positioner)
        {
            // The positioner's own clipping box is merged in, so previews that use ClippingBox
            // include the positioner.
            PositionerSetup = _positioner;
            _clippingBox.Union(PositionerSetup.ClippingBox);
        }
        // Load the robot from disk
        // methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Load()
        {
            // Path has the form <SYRONIX dir>\RobotData\<model number>; the files below are all
            // read from it.
            string DirectoryProject;
            // load information
            DirectoryProject = SYRONIX.Utils.SYRONIXDirectory.SYRONIXDir()+ @"\" + "RobotData" + @"\" + ((int)_modelNr).ToString();

            // load data

            // Load BAT's logo's

            string filePath = DirectoryProject + @"\" + "BAT_Logo_Meshes.json";

            // Each line holds one Base64 string of a serialized Rhino mesh. This file is required,
            // and a missing file makes StreamReader throw, stopping construction.
            using (StreamReader sr = new StreamReader(filePath))
            {
                string line;

                while (null != (line = sr.ReadLine()))
                {

                    GH_Mesh logo = new GH_Mesh(GH_Convert.ByteArrayToCommonObject<Rhino.Geometry.Mesh>(Convert.FromBase64String(line)));
                    BATLogoMeshList.Add(logo);
                    _clippingBox.Union(logo.Value.GetBoundingBox(true));
                }

            }

            filePath = DirectoryProject + @"\" + "BAT_Logo_Numbers.json";

            using (StreamReader sr = new StreamReader(filePath))
            {
                string line;

                while (null != (line = sr.ReadLine()))
                {
                    // One integer per line; a line that is not an integer makes Convert.ToInt32
                    // throw.
                    BATLogoNumber.Add(new GH_Integer(Convert.ToInt32(line)));
                }

            }


            // Load robot body's mesh
            filePath = DirectoryProject + @"\" + "Manipulator_Meshes.json";

            // Body meshes use the same one-mesh-per-line format and are later shaded with
            // RobotMat.
            using (StreamReader sr = new StreamReader(filePath))
            {
                string line;

                while (null != (line = sr.ReadLine()))
                {
                    GH_Mesh mesh = new GH_Mesh(GH_Convert.ByteArrayToCommonObject<Rhino.Geometry.Mesh>(Convert.FromBase64String(line)));
                    RobotMeshList.Add(mesh);
                    _clippingBox.Union(mesh.Value.GetBoundingBox(true));
                }

            }


            // Load robot specific data

            List<GH_Point> RB_pts, SubJ_pts;
            // RB_pts holds the main joint points, SubJ_pts the optional sub-part link points.
            RB_pts = new List<GH_Point>();
            SubJ_pts = new List<GH_Point>();

            filePath = DirectoryProject + @"\" + "Joint_Point_Coordinates_Standard.json";
            

            // Required file, and it must hold at least seven points, because indices 0 through 6
            // are read when the joint planes are built.
            using (StreamReader sr = new StreamReader(filePath))
            {
                string line;

                while (null != (line = sr.ReadLine()))
                {
                    GH_Point pt = new GH_Point();
                    pt.CastFrom(GH_Convert.ByteArrayToCommonObject<Rhino.Geometry.Point>(Convert.FromBase64String(line)));
                    RB_pts.Add(pt);
                }

            }


            filePath = DirectoryProject + @"\" + "SubPartLinks_Meshes.json";


            // The sub-part files are optional and are skipped when absent; reading them appends to
            // lists that exist only for model values from 17.
            if (File.Exists(filePath))
            {
                using (StreamReader sr = new StreamReader(filePath))
                {
                    string line;

                    while (null != (line = sr.ReadLine()))
                    {
                        GH_Mesh mesh = new GH_Mesh(GH_Convert.ByteArrayToCommonObject<Rhino.Geometry.Mesh>(Convert.FromBase64String(line)));
                        SubPartMeshList.Add(mesh);
                        _clippingBox.Union(mesh.Value.GetBoundingBox(true));
                    }
                }

            }

            filePath = DirectoryProject + @"\" + "SubPartLinks_Joint_Point_Coordinates_Standard.json";

            // For model values from 17, at least two points are needed, since indices 0 and 1
            // define the sub-part axis.
            if (File.Exists(filePath))
            {
                using (StreamReader sr = new StreamReader(filePath))
                {
                    string line;

                    while (null != (line = sr.ReadLine()))
                    {
                        GH_Point pt = new GH_Point();
                        pt.CastFrom(GH_Convert.ByteArrayToCommonObject<Rhino.Geometry.Point>(Convert.FromBase64String(line)));
                        SubJ_pts.Add(pt);
                    }
                }

            }

            filePath = DirectoryProject + @"\" + "SubPartLinks_Numbers_Standard.json";

            if (File.Exists(filePath))
            {
                using (StreamReader sr = new StreamReader(filePath))
                {
                    string line;

                    while (null != (line = sr.ReadLine()))
                    {
                        SubPartLinkJointNumber.Add(new GH_Integer(Convert.ToInt32(line)));
                    }
                }

            }


            // Joint Planes
            Plane p1 = new Plane(RB_pts[0].Value, Plane.WorldXY.XAxis, Plane.WorldXY.YAxis);
            // Plane(origin, x, y) takes its normal as x × y. p1 lies flat on world XY. For p2, p3
            // and p5, X × (−Z) gives a normal along world +Y.
            RobJPlsList.Add(new GH_Plane(p1));
            Plane p2 = new Plane(RB_pts[1].Value, Plane.WorldXY.XAxis, -1 * Plane.WorldXY.ZAxis);
            RobJPlsList.Add(new GH_Plane(p2));
            Plane p3 = new Plane(RB_pts[2].Value, Plane.WorldXY.XAxis, -1 * Plane.WorldXY.ZAxis);
            RobJPlsList.Add(new GH_Plane(p3));


            if ((int)_modelNr >= 17)
            {
                // The axis runs from the first to the second sub-joint point. For an axis along
                // (1,0,0), Y × X gives a plane Y axis of (0,0,−1), so the normal is +Y.
                Vector3d v_SubPart = new Vector3d(SubJ_pts[1].Value - SubJ_pts[0].Value);
                //J2.1
                Plane J2_1_Plane = new Plane(SubJ_pts[0].Value, v_SubPart, Vector3d.CrossProduct(Plane.WorldXY.YAxis, v_SubPart));
                Sub_JonintPlns_Standard.Add(new GH_Plane(J2_1_Plane));

                // J2.2

                v_SubPart.Reverse();
                // Reverse flipped the vector in place, so J2.2 sits at the second point with its X
                // axis pointing back toward the first; for the example axis its Y axis becomes
                // (0,0,1).
                Plane J2_2_Plane = new Plane(SubJ_pts[1].Value, v_SubPart, Vector3d.CrossProduct(Plane.WorldXY.YAxis, v_SubPart));
                Sub_JonintPlns_Standard.Add(new GH_Plane(J2_2_Plane));

            }

            // Joint Planes
            Plane p4 = new Plane(RB_pts[3].Value, -1 * Plane.WorldXY.ZAxis, Plane.WorldXY.YAxis);
            // For p4, p6 and p7, (−Z) × Y gives a normal along world +X. The order of additions
            // sets each plane's index in RobJPlsList.
            RobJPlsList.Add(new GH_Plane(p4));
            Plane p5 = new Plane(RB_pts[4].Value, Plane.WorldXY.XAxis, -1 * Plane.WorldXY.ZAxis);
            RobJPlsList.Add(new GH_Plane(p5));

            Plane p6 = new Plane(RB_pts[5].Value, -1 * Plane.WorldXY.ZAxis, Plane.WorldXY.YAxis);
            RobJPlsList.Add(new GH_Plane(p6));

            Plane p7 = new Plane(RB_pts[6].Value, -1 * Plane.WorldXY.ZAxis, Plane.WorldXY.YAxis);
            // p7 is added last, so it is the flange plane the constructor reads with Last().
            RobJPlsList.Add(new GH_Plane(p7));

            //load WR tree
            filePath = DirectoryProject + @"\" + "Sub_WorkRange_Lims_Standard.json";

            // Each line becomes its own branch {j}. For example, the third line "0.5,2" is stored
            // in branch {2} as the values 0.5 and 2.
            using (StreamReader sr = new StreamReader(filePath))
            {
                string line;
                int j = 0;
                while (null != (line = sr.ReadLine()))
                {
                    // Parsing uses the invariant culture, so '.' decimals read alike whatever the
                    // machine's culture.
                    List<double> dbs = line.Split(',').ToList().ConvertAll(a => Convert.ToDouble(a, CultureInfo.InvariantCulture));
                    RobWRsTree.AddRange(dbs, new GH_Path(j));
                    j++;
                }
            }
        }

        /// <summary>
        /// Shades the body, then the sub-parts, logos, tool and positioner, each with its own
        /// material.
        /// </summary>
        public override void DrawRobotSetupMeshes(IGH_PreviewArgs args)
        {
            if (RobotMeshList.Any())
                foreach (GH_Mesh mesh in RobotMeshList)
                    args.Display.DrawMeshShaded(mesh.Value, RobotMat);

            //draw special meshes
            if (SubPartMeshList != null)
                if (SubPartMeshList.Any())
                    foreach (GH_Mesh mesh in SubPartMeshList)
                        args.Display.DrawMeshShaded(mesh.Value, RobotMat);

            //draw Logos
            DisplayMaterial bATMat = new DisplayMaterial(Color.Black, 0.3);
            // Logos are always black at 0.3 transparency, whatever the robot colour.
            if (BATLogoMeshList.Any())
                foreach (GH_Mesh mesh in BATLogoMeshList)
                    args.Display.DrawMeshShaded(mesh.Value, bATMat);


            //Draw Tool
            DisplayMaterial toolMat = ToolData.ToolMat;
            // Tool meshes take their material from the tool data, not from the robot.
            if (ToolMeshes.Any())
                foreach (GH_Mesh item in ToolMeshes)
                    args.Display.DrawMeshShaded(item.Value, toolMat);

            // Draw Positioner?
            if (PositionerSetup != null)
                 PositionerSetup.DrawPositionerMeshes(args); 
        }
    }
}
