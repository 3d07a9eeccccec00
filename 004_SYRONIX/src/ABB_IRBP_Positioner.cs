/*
 * Builds an ABB IRBP positioner from files on disk and draws it in the Grasshopper preview. The
 * constructor sets the placement plane and empty lists, then Load reads base64 meshes and frame
 * points from a folder chosen by maker and model number. Load moves every item from world XY onto
 * the placement plane and grows the clipping box. The frame points become joint planes, and
 * indices 1 and 2 are exposed as the arm and plate planes. The solver is built last, and
 * SetWorkBench later places a workbench onto the same placement plane.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;

using SYRONIX.Enum;
using SYRONIX.Utils;

namespace SYRONIX
{
    public class ABB_IRBP_Positioner : Positioner
    {
        internal ABBPositioners_ModelNo model_no;
        public Boolean Enable_Arm { get; set; }
        public Grasshopper.Kernel.Types.GH_Plane ArmPlane
        {
            // Needs at least two frame points in Frame.txt, otherwise this indexer throws.
            get { return PositionerJPls_List[1]; }
        }
        public Grasshopper.Kernel.Types.GH_Plane PlatePlane
        {
            // Needs at least three frame points; this plane's normal is along world Z before the
            // move.
            get { return PositionerJPls_List[2]; }
        }
        public Rhino.Geometry.Vector3d ApproachingDirection { get; set; }
        public Rhino.Geometry.Vector3d TiltingTCPDirection { get; set; }
        public ABB_IRBP_Positioner()
        {
        }
        
        public ABB_IRBP_Positioner(string _name, GH_Plane _InitPlane, ABBPositioners_ModelNo _modelNo, Rhino.Geometry.Vector3d _ApproachingDirection, Rhino.Geometry.Vector3d _TiltingTCpDirection, bool _Enable_arm)
        {
            this.maker = Robot_Manufacturer.ABB;
            this.model_no = _modelNo;
            // These lists must exist before Load, which appends to them.
            this.PositionerMesh_List = new List<GH_Mesh>();
            this.PositionerJPls_List = new List<GH_Plane>();
            // Load maps every loaded item onto this plane, so it is set before Load runs.
            this.PositionerFCPl = new GH_Plane(_InitPlane);
            this.Workbench = new WorkBench();
            this.BATLogoMeshList = new List<GH_Mesh>();
            this.BATLogoNumber = new List<GH_Integer>();
            this.Enable_Arm = _Enable_arm;
            this.Name = _name;
            this.ApproachingDirection = _ApproachingDirection;
            this.TiltingTCPDirection = _TiltingTCpDirection;
            this._clippingBox = new BoundingBox();

            // Runs after maker, model_no and PositionerFCPl are set, since it builds its folder
            // path and transform from them; a missing file throws out of the constructor.
            this.Load();
            // Created after Load; the solver keeps a reference to this same PositionerJPls_List.
            this.Positioner_solver = new IRBP_Positioner_Solver(this);
        }

        public override bool IsValid
        {
            get
            {
                return true;
            }
        }

        public override void SetWorkBench(WorkBench _workbench)
        {
            this.Workbench = new WorkBench(_workbench);
            // Maps the workbench from its own base plane onto the placement plane; the clipping
            // box only grows, so repeated calls keep earlier workbench extents.
            var xf = Transform.PlaneToPlane(_workbench.WorkbenchBasePl.Value, this.PositionerFCPl.Value);
            this.Workbench.Transform(xf);
            this._clippingBox.Union(this.Workbench.ClippingBox);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Load()
        {
            // Folder is SYRONIXDir\Positioner\ABB\ followed by the enum's integer value, not its
            // name.
            string LoadPath = SYRONIXDirectory.SYRONIXDir() + @"\Positioner\" + this.maker.ToString() + @"\" + ((int)this.model_no).ToString();

            // File geometry is stored relative to world XY; for example, a point at (0,0,100)
            // lands 100 units from the placement plane's origin along its normal.
            Transform Move = Transform.PlaneToPlane(Plane.WorldXY, this.PositionerFCPl.Value);

            {
                string fileName = LoadPath + @"\PositionerMesh.txt";
                using (var reader = new System.IO.StreamReader(fileName))
                {
                    string item;
                    while ((item = reader.ReadLine()) != null)
                    {
                        // Each line is one base64 serialized mesh; a malformed line throws and
                        // stops the load.
                        var byteArray = Convert.FromBase64String(item);
                        var m = new GH_Mesh(GH_Convert.ByteArrayToCommonObject<Mesh>(byteArray));
                        m.Transform(Move);
                        // Meshes from PositionerMesh.txt go into BATLogoMeshList and are drawn
                        // with the black logo material.
                        BATLogoMeshList.Add(m);
                        this._clippingBox.Union(m.Value.GetBoundingBox(true));
                    }
                }
            }
            {
                string fileName = LoadPath + @"\PositionerLogoNo.txt";
                using (var reader = new System.IO.StreamReader(fileName))
                {
                    string item;
                    while ((item = reader.ReadLine()) != null)
                    {
                        BATLogoNumber.Add(new GH_Integer(Convert.ToInt32(item)));
                    }
                }
            }
            {
                string fileName = LoadPath + @"\JointMeshModel.txt";
                using (var reader = new System.IO.StreamReader(fileName))
                {
                    string item;
                    while ((item = reader.ReadLine()) != null)
                    {
                        var byteArray = Convert.FromBase64String(item);

                        var m = new GH_Mesh(GH_Convert.ByteArrayToCommonObject<Mesh>(byteArray));
                        m.Transform(Move);
                        // Meshes from JointMeshModel.txt form PositionerMesh_List, drawn with
                        // PositionerMat.
                        PositionerMesh_List.Add(m);
                        this._clippingBox.Union(m.Value.GetBoundingBox(true));
                    }
                }
            }
            {
                string fileName = LoadPath + @"\Frame.txt";
                var Pnts = new List<GH_Point>();
                using (var reader = new System.IO.StreamReader(fileName))
                {
                    string item;
                    while ((item = reader.ReadLine()) != null)
                    {
                        GH_Point _pnts = new GH_Point();
                        // Points are read in file order, so a point's list position fixes its
                        // joint index.
                        var Gooflag = _pnts.CastFrom(GH_Convert.ByteArrayToCommonObject<Rhino.Geometry.Point>(Convert.FromBase64String(item)));

                        Pnts.Add(_pnts);
                    }
                }
                for (int i = 0; i < Pnts.Count; i++)
                {
                    GH_Plane Pl_from_rebble;
                    // Index 1 gets X along world Z and Y along world Y, giving a normal along
                    // negative world X; every other index uses negated world X and Y, whose normal
                    // is world Z.
                    switch (i)
                    {
                        case 1:
                            Pl_from_rebble = new GH_Plane(new Plane(Pnts[i].Value, Plane.WorldXY.ZAxis, Plane.WorldXY.YAxis));
                            break;
                        case 2:
                            Pl_from_rebble = new GH_Plane(new Plane(Pnts[i].Value, -1 * Plane.WorldXY.XAxis, -1 * Plane.WorldXY.YAxis));
                            break;
                        case 3:
                            Pl_from_rebble = new GH_Plane(new Plane(Pnts[i].Value, -1 * Plane.WorldXY.XAxis, -1 * Plane.WorldXY.YAxis));
                            break;
                        default:
                            Pl_from_rebble = new GH_Plane(new Plane(Pnts[i].Value, -1 * Plane.WorldXY.XAxis, -1 * Plane.WorldXY.YAxis));
                            break;
                    }
                    // Planes use the same transform as the meshes, so joint planes stay aligned
                    // with the geometry.
                    Pl_from_rebble.Transform(Move);
                    PositionerJPls_List.Add(Pl_from_rebble);
                }
            }
        }

        public override void DrawPositionerMeshes(IGH_PreviewArgs args)
        {
            var logoMat = new DisplayMaterial(Color.Black, 0.3);

            if (BATLogoMeshList.Any())
            {
                foreach (var item in BATLogoMeshList)
                {
                    args.Display.DrawMeshShaded(item.Value, logoMat);
                }
            }

            if (PositionerMesh_List.Any())
            {
                foreach (var item in PositionerMesh_List)
                {
                    args.Display.DrawMeshShaded(item.Value, this.PositionerMat);
                }
            }

            // The constructor always sets a workbench, so this only skips drawing if one is later
            // set to null.
            if(Workbench != null)
                this.Workbench.DrawWorkBenchMesh(args);
        }
    }
}
