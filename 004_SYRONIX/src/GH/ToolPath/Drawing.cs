/*
 * Builds one plane at each vertex of a polyline made from the input curve, oriented from a base
 * plane and optionally tilted toward the normal of a Brep or mesh given as orientation geometry.
 * SolveInstance reads the three inputs and the built-in slider values, converts the curve, then
 * picks a plane-building loop by geometry type and outputs the resulting list. The same planes are
 * appended to draw_planes, which BeforeSolveInstance empties at the start of each solution and
 * DrawViewportWires renders at the Z offset slider size. CreateAttributes must run before any
 * solve, because SolveInstance reads the slider group by position.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;
using System;
using System.Collections.Generic;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;
using SYRONIX.GH.ToolPathHelper;

namespace SYRONIX.GH.ToolPath
{
    /// <summary>
    /// The class representing the Grasshopper SYRONIX.GH plugin component.
    /// Plane graph generator.
    /// </summary>
    public class Drawing : GH_Component
    {
        /// <summary>
        /// Preview cache holding the planes from every SolveInstance run in the current solution,
        /// so the viewport shows all of them together.
        /// </summary>
        List<GH_Plane> draw_planes;

        // Holds the UI components
        List<Builtin_UI_Group> builtin_ui_groups;

        #region Drawing preview constants

        // Drawing preview
        public double normalSize = 0.0;
        #endregion

        #region Static Constants

        /// <summary>
        /// Initializes a new instance of the <see cref="SYRONIX.GH.ToolPath.Drawing"/> class.
        /// </summary>
        public Drawing()
          : base(
            "ToolPath Plane (GC)",  // Name
            "ToolPath Plane (GC)",  // Nickname
            "Builds a Plane on each Point from the Input Curve. Can tilt and modify based on the Orientation Geometry.", // Description
            "SYRONIX", // Category
            "ToolPath") // Subcategory
        {
            // Created here so BeforeSolveInstance and DrawViewportWires never meet a null list,
            // even before the first solve.
            draw_planes = new List<GH_Plane>();
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ToolPath_Plane_Extended_24x24;
            }
        }
        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so changing it
        /// breaks existing files that use the component.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("3946da0a-fd54-4b18-8cf2-8af806b2edec"); }
        }

        public override void CreateAttributes()
        {
            // SolveInstance fetches these sliders by index 0 to 4 in exactly this order, so
            // inserting or reordering entries changes which value drives which setting.
            builtin_ui_groups = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group("Plane settings", 
                        new List<UI_Element> {
                            new Builtin_Slider_UI("Scale plane", 0.01, 0.5, 0.1, 2),
                            new Builtin_Slider_UI("Plane tilt", 0.0, 10.0, 0.0, 1),
                            new Builtin_Slider_UI("Orientation geometry plane weight (%)", 0.0, 100.0, 100.0, 1),
                            new Builtin_Slider_UI("Preview plane orientation size", 0.0, 1.0, 0.0, 3),
                            new Builtin_Slider_UI("Z offset", 2.0, 10.0, 2.0, 1)
                        },
                        true
                    )
            };
            m_attributes = new Builtin_UI_Attributes(this, builtin_ui_groups);
        }
        #endregion

        #region Parameter Management
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Sort Path or Geodesic Curve", "Sort Path or Geodesic Curve", "Flow Path computed by the mesh geodesic computation from Point Origins (required).", GH_ParamAccess.item);
            // When nothing is connected the base plane is WorldXY; its X and Y axes give every
            // output plane its starting orientation.
            pManager.AddPlaneParameter("Base Plane", "Base Plane", "Base plane for the Point Normal orientation (optional).", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddGeometryParameter("Orientation Geometry", "Orientation Geometry", "Orientation Geometry. Brep, (TO DO: Mesh) Surface.", GH_ParamAccess.item);
            // Only the orientation geometry may be left empty; without it SolveInstance falls
            // through to untilted planes.
            pManager[2].Optional = true;
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPlaneParameter("Output Plane", "Output Plane", "Output Plane per each point from the Input Flow Path.", GH_ParamAccess.list);
        }
        #endregion

        /// <summary>
        /// With item access SolveInstance may run once per input item, so clearing once per
        /// solution lets the preview gather planes from every run.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            this.draw_planes.Clear();
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Polyline srcCrv;
            Plane iPlane = default(Plane);
            Curve flowPath = null;
            GeometryBase geoOri = null;

            // Sliders are taken positionally from the group built in CreateAttributes, not by
            // their labels.
            var builtin_slider_tilt = this.builtin_ui_groups[0].UIElements[1] as Builtin_Slider_UI;
            var builtin_slider_ori_weight = this.builtin_ui_groups[0].UIElements[2] as Builtin_Slider_UI;
            var builtin_slider_plane_scale = this.builtin_ui_groups[0].UIElements[0] as Builtin_Slider_UI;
            var builtin_slider_orientation_size = this.builtin_ui_groups[0].UIElements[3] as Builtin_Slider_UI;


            // For OFFSET element, custom UI element is used.
            var builtin_slider_z_offset = this.builtin_ui_groups[0].UIElements[4] as Builtin_Slider_UI;
             
            DA.GetData(0, ref flowPath);
            DA.GetData(1, ref iPlane);
            DA.GetData(2, ref geoOri);

            List<GH_Plane> dPls = new List<GH_Plane>();
            // In this Curve.ToPolyline overload the arguments are segment counts, max angle, chord
            // ratio, aspect ratio, tolerance, min and max edge length, and keepStartPoint, so the
            // scale, tilt and weight sliders arrive as the last three numeric limits and the start
            // point is kept.
            var pts = flowPath.ToPolyline(
                 0,
                 0,
                 0,
                 0.0,
                 0.0,
                 builtin_slider_plane_scale.CurrentValue,
                 builtin_slider_tilt.CurrentValue,
                 builtin_slider_ori_weight.CurrentValue,
                 true
            );
            // Unpacks the vertex list that every branch below walks, one output plane per vertex.
            pts.TryGetPolyline(out srcCrv);
            // The orientation size slider, from 0 to 1, becomes the tilt weight: 0 leaves planes
            // parallel to the base plane and 1 turns them fully onto the surface normal.
            var ampli = builtin_slider_orientation_size.CurrentValue;

            // Brep and Mesh inputs tilt the planes; any other geometry type, or no geometry at
            // all, gives untilted planes at the vertices.
            switch (geoOri)
            {
                case Brep _:
                    Tilting_Plane_on_Brep((Brep)geoOri, srcCrv, iPlane, ampli, ref dPls);
                    break;
                case Mesh _:
                    Tilting_Plane_on_Mesh((Mesh)geoOri, srcCrv, iPlane, ampli, ref dPls);
                    break;
                default:
                    JustCurve(ref dPls, srcCrv, iPlane); //only with pts
                    break;
            }

            DA.SetDataList(0, dPls);
            this.draw_planes.AddRange(dPls);
            // The Z offset only sets the preview size for the plane drawing and does not change
            // the output planes.
            this.normalSize = builtin_slider_z_offset.CurrentValue;
        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (this.Hidden) return;
            if (this.Locked) return;
            if (this.draw_planes.Count == 0) return;

            #region Draw Planes
            SYRONIXCustomPreview.SetTargetPlanesPreview(this.draw_planes, args, this.normalSize, selected: this.Attributes.Selected);
            #endregion
        }

        /// <summary>
        /// Moves the base plane's axes onto each vertex, so every plane keeps the base orientation
        /// and only its origin changes.
        /// </summary>
        public void JustCurve(ref List<GH_Plane> targetPls, Polyline pts, Plane iPlane)
        {
            for (int ptI = 0; ptI < pts.Count; ptI++)
            {
                targetPls.Add(
                    new GH_Plane(
                        new Plane(
                            pts[ptI],
                            iPlane.XAxis,
                            iPlane.YAxis
                        )
                    )
                );
            }
        }

        /// <summary>
        /// Tilts each plane toward a blend of the surface normal at the closest surface point and
        /// the base normal, weighted by ampli; with ampli 0 or less the plane keeps the base axes.
        /// </summary>
        public void ReadSurface(Surface geoSurf, Polyline polyPts, Plane basePlane, double ampli, ref List<GH_Plane> targetPls)
        {
            for (int ptI = 0; ptI < polyPts.Count; ptI++)
            {
                var oPlane = new Plane(
                        polyPts[ptI],
                        basePlane.XAxis,
                        basePlane.YAxis
                    );
                if (ampli > 0)
                {
                    geoSurf.ClosestPoint(polyPts[ptI], out double u, out double v);
                    var srfVc = geoSurf.NormalAt(u, v);
                    var crvVc = basePlane.Normal;
                    // Example: srfVc (1,0,0), crvVc (0,0,1) and ampli 0.5 give (0.5,0,0.5), so the
                    // plane is rotated 45 degrees toward the surface normal.
                    var rotVc = srfVc * ampli + crvVc * (1 - ampli);
                    // Equal vectors would give a zero cross product and no usable rotation axis,
                    // so that case is skipped.
                    if (crvVc != rotVc)
                    {
                        var rotAx = Vector3d.CrossProduct(crvVc, rotVc);
                        var pln0 = new Plane(polyPts[ptI], rotAx);
                        // The angle is measured in a plane whose normal is the rotation axis, so
                        // it is the turn from the base normal to the blended vector about that
                        // axis.
                        var rotAn = Vector3d.VectorAngle(crvVc, rotVc, pln0);
                        oPlane.Rotate(rotAn, rotAx);
                    }
                }
                targetPls.Add(
                    new GH_Plane(
                        oPlane
                    )
                );
            }
        }

        /// <summary>
        /// Same blend as ReadSurface but on a mesh, searching within a distance of 1 and without
        /// the ampli guard; at ampli 0 the blended vector equals the base normal and the rotation
        /// is skipped.
        /// </summary>
        public void ReadMesh(Mesh geoMesh, Polyline polyPts, Plane basePlane, double ampli, ref List<GH_Plane> targetPls)
        {
            for (int ptI = 0; ptI < polyPts.Count; ptI++)
            {
                var oPlane = new Plane(
                        polyPts[ptI],
                        basePlane.XAxis,
                        basePlane.YAxis
                    );
                var geoPtC = geoMesh.ClosestMeshPoint(polyPts[ptI], 1);
                var srfVc = geoMesh.NormalAt(geoPtC);
                var crvVc = basePlane.Normal;
                var rotVc = srfVc * ampli + crvVc * (1 - ampli);
                if (crvVc != rotVc)
                {
                    var rotAx = Vector3d.CrossProduct(crvVc, rotVc);
                    var pln0 = new Plane(polyPts[ptI], rotAx);
                    var rotAn = Vector3d.VectorAngle(crvVc, rotVc, pln0);
                    oPlane.Rotate(rotAn, rotAx);
                }
                targetPls.Add(
                    new GH_Plane(
                        oPlane
                    )
                );
            }
        }

        /// <summary>
        /// For each vertex, rotates the plane's Z axis toward the Brep normal at the closest point
        /// by tilting_weight times the angle between them; a weight of 0 leaves the plane on the
        /// base axes.
        /// </summary>
        public void Tilting_Plane_on_Brep(Brep geoBrep, Polyline polyPts, Plane basePlane, double tilting_weight, ref List<GH_Plane> targetPls)
        {
            for (int ptI = 0; ptI < polyPts.Count; ptI++)
            {
                var oPlane = new Plane(
                        polyPts[ptI],
                        basePlane.XAxis,
                        basePlane.YAxis
                    );
                if (tilting_weight > 0)
                {
                    //brepIndex, uv, point, normal
                    geoBrep.ClosestPoint(polyPts[ptI], out Point3d closestPoint, out ComponentIndex comp_I, out double closeU, out double closeV, 1.0, out Vector3d outNormal);
                    // When the closest point falls on an edge, the normal is taken from the first
                    // face next to that edge, evaluated at the closest point.
                    if (comp_I.ComponentIndexType == ComponentIndexType.BrepEdge)
                    {
                        var srfF = geoBrep.Faces[geoBrep.Edges[comp_I.Index].AdjacentFaces()[0]];
                        srfF.ClosestPoint(closestPoint, out double u, out double v);
                        outNormal = srfF.NormalAt(u, v);
                    }

                    var crvVc = oPlane.ZAxis;
                    var rotVc = outNormal;
                    // A zero cross product means the Z axis is already parallel or antiparallel to
                    // the normal, so the plane is left unrotated.
                    var rotAx = Vector3d.CrossProduct(crvVc, rotVc);
                    if (!rotAx.IsZero)
                    {
                        // Example: a normal 60 degrees away from the plane's Z axis with weight
                        // 0.5 gives a 30 degree turn about an axis through the plane origin.
                        var rotAn = Vector3d.VectorAngle(crvVc, rotVc) * tilting_weight;
                        oPlane.Rotate(rotAn, rotAx);
                    }
                }
                targetPls.Add(
                    new GH_Plane(
                        oPlane
                    )
                );
            }
        }

        /// <summary>
        /// Mesh version of the Brep tilt, using the closest mesh point within a distance of 1.
        /// </summary>
        public void Tilting_Plane_on_Mesh(Mesh geoMesh, Polyline polyPts, Plane basePlane, double tilting_weight, ref List<GH_Plane> targetPls)
        {
            for (int ptI = 0; ptI < polyPts.Count; ptI++)
            {
                var oPlane = new Plane(
                        polyPts[ptI],
                        basePlane.XAxis,
                        basePlane.YAxis
                    );
                if (tilting_weight > 0)
                {
                    var geoPtC = geoMesh.ClosestMeshPoint(polyPts[ptI], 1);
                    // If no mesh point is found, the plane's own Z axis is used instead, which
                    // gives a zero cross product and so no rotation.
                    var srfVc = geoPtC != null ? geoMesh.NormalAt(geoPtC) : oPlane.ZAxis;
                    var crvVc = oPlane.ZAxis;
                    var rotVc = srfVc;
                    var rotAx = Vector3d.CrossProduct(crvVc, rotVc);
                    if (!rotAx.IsZero)
                    {
                        var rotAn = Vector3d.VectorAngle(crvVc, rotVc) * tilting_weight;
                        oPlane.Rotate(rotAn, rotAx);
                    }
                }
                targetPls.Add(
                    new GH_Plane(
                        oPlane
                    )
                );
            }
        }
    }
}
