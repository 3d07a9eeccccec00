/*
 * Abstract base for a positioner that holds its meshes, joint planes, placement plane, workbench
 * and solver. Subclasses must load geometry, place a workbench and draw. ABB_IRBP_Positioner fills
 * these lists in Load and grows the protected _clippingBox, which ClippingBox exposes read-only.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;

using SYRONIX.Enum;
using SYRONIX.Utils;

namespace SYRONIX
{
    public abstract class Positioner
    {
        ///<Summary>
        /// Properties of Positioner Group driving robot subband software axis
        /// </Summary>
        public String Name { get; set; }
        public Robot_Manufacturer maker { get; set; }
        public GH_String ModelNo { get; set; }
        public List<GH_Mesh> PositionerMesh_List { get; set; }
        public List<GH_Mesh> BATLogoMeshList { get; set; }
        public List<GH_Integer> BATLogoNumber { get; set; }
        /// <summary>
        /// Filled in frame-file order, so index picks the joint; PositionerSolver keeps this same
        /// list instance.
        /// </summary>
        public List<GH_Plane> PositionerJPls_List { get; set; }
        public GH_Plane PositionerFCPl { get; set; }
        public GH_Plane ObjBasePl { get; set; }
        public DisplayMaterial PositionerMat { get; set; }
        public abstract void Load();
        public abstract void SetWorkBench(WorkBench _workbench);
        public abstract void DrawPositionerMeshes(IGH_PreviewArgs args);
        public PositionerSolver Positioner_solver { get; set; }
        public BoundingBox ClippingBox { get { return _clippingBox; } }
        public WorkBench Workbench { get; set; }
        protected BoundingBox _clippingBox;
        public abstract bool IsValid { get; }
    }

}
