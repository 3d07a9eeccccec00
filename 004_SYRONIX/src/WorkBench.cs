/*
 * Holds a workbench for preview: its meshes, a base plane and an FC plane, optional object meshes
 * placed on it, one display material per mesh group, and a bounding box grown to cover both
 * groups. Transform moves all of these together, and DrawWorkBenchMesh shades the two mesh groups
 * in a Grasshopper preview. The copy constructor builds new lists, wrappers and materials, so
 * transforming a copy leaves the source lists and planes untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;

namespace SYRONIX
{
    public class WorkBench
    {
        /// <summary>
        /// Only grown by Union in GetBoundingBox or moved by Transform; nothing here shrinks it, so
        /// meshes that are later replaced stay inside the box.
        /// </summary>
        private BoundingBox clippingBox;

        public List<GH_Mesh> WorkBenchMeshes { get; set; }
        public List<GH_Mesh> ObjsMeshes { get; set; }
        public GH_Plane WorkbenchBasePl { get; set; }
        public GH_Plane WorkbenchFCPl { get; set; }

        public DisplayMaterial WorkbenchMat { get; set; }
        public DisplayMaterial ObjsMat { get; set; }

        /// <summary>
        /// BoundingBox is a struct, so the getter hands out a copy and changing that copy does not
        /// affect the stored box.
        /// </summary>
        public BoundingBox ClippingBox
        {
            get { return clippingBox; }
            set { clippingBox = value; }
        }


        // Constructor
        public WorkBench()
        {
            this.WorkBenchMeshes = new List<GH_Mesh>();
            this.ObjsMeshes = new List<GH_Mesh>();
            this.WorkbenchBasePl = new GH_Plane ();
            this.WorkbenchFCPl = new GH_Plane();
            this.WorkbenchMat = new DisplayMaterial();
            this.ObjsMat = new DisplayMaterial();
            this.clippingBox = new BoundingBox();
        }

        // Constructor with parameters
        public WorkBench(List<GH_Mesh> meshes, GH_Plane basePlane, GH_Plane fcPlane, GH_Colour colour, GH_Number transparency)
        {
            this.WorkBenchMeshes = meshes;

            this.WorkbenchBasePl = basePlane;
            this.WorkbenchFCPl = fcPlane;

            // The transparency is (255 - alpha) / 255 from CreateWorkbench, capped at 0.9 so the
            // workbench never draws fully transparent; an input of 1 becomes 0.9.
            this.WorkbenchMat = new DisplayMaterial(colour.Value, Math.Min(0.9, transparency.Value));

            this.ObjsMeshes = new List<GH_Mesh>();
            this.ObjsMat = new DisplayMaterial();

            this.clippingBox = new BoundingBox();

            // ObjsMeshes is still empty at this point, so the box covers only the workbench meshes
            // until objects are set.
            GetBoundingBox();
        }

        // Copy Constructor
        public WorkBench(WorkBench a)
        {
            // ConvertAll builds a new list of new GH_Mesh wrappers rather than sharing the source
            // list.
            this.WorkBenchMeshes = a.WorkBenchMeshes.ConvertAll(x => new GH_Mesh(x));
            this.WorkbenchBasePl = new GH_Plane(a.WorkbenchBasePl);
            this.WorkbenchFCPl = new GH_Plane(a.WorkbenchFCPl);
            this.WorkbenchMat = new DisplayMaterial(a.WorkbenchMat);
            this.ObjsMeshes = a.ObjsMeshes.ConvertAll(x => new GH_Mesh(x));
            this.ObjsMat = new DisplayMaterial(a.ObjsMat);
            // Assigning the struct copies the box value.
            this.clippingBox = a.ClippingBox;
        }

        /// <summary>
        /// Adds each mesh's accurate box to the current box instead of starting over, so calling it
        /// twice gives the same box as calling it once.
        /// </summary>
        public void GetBoundingBox()
        {
            foreach (var i in WorkBenchMeshes)
            {
                clippingBox.Union (i.Value.GetBoundingBox(true));
            }
            foreach (var i in ObjsMeshes)
            {
                clippingBox.Union(i.Value.GetBoundingBox(true));
            }
        }

        public void Transform(Transform tr)
        {
            foreach (var i in WorkBenchMeshes)
            {
                i.Transform(tr);
            }
            foreach (var i in ObjsMeshes)
            {
                i.Transform(tr);
            }

            // The box is transformed as an axis-aligned box, so after a rotation it can be looser
            // than a box measured from the moved meshes.
            clippingBox.Transform(tr);
            WorkbenchBasePl.Transform(tr);
            WorkbenchFCPl.Transform(tr);
        }

        public void SetObjs_on_Workbench(List<GH_Mesh> _objsMeshes, GH_Colour _objsColour, GH_Number _objsTransparency)
        {
            // The list is kept by reference, not copied; the clipping box takes the objects in.
            ObjsMeshes = _objsMeshes;
            GetBoundingBox();
            // Same 0.9 transparency cap as the workbench material.
            ObjsMat = new DisplayMaterial(_objsColour.Value, Math.Min(0.9, _objsTransparency.Value));
        }

        // Others

        public void DrawWorkBenchMesh(IGH_PreviewArgs args)
        {
            // Workbench meshes are drawn first with WorkbenchMat, then object meshes with ObjsMat,
            // so each group keeps its own colour and transparency.
            if (WorkBenchMeshes.Any())
            {
                foreach (var i in WorkBenchMeshes)
                {
                    args.Display.DrawMeshShaded(i.Value, WorkbenchMat);
                }
            }

            if (ObjsMeshes.Any())
            {
                foreach (var i in ObjsMeshes)
                {
                    args.Display.DrawMeshShaded(i.Value, ObjsMat);
                }
            }
        }
    }
}
