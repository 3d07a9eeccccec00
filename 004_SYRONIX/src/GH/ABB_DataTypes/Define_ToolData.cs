/*
 * Grasshopper component that assembles a tool-data object from a name, visual meshes, mounting and
 * TCP frames, weight, centre of gravity and inertia, and previews it in the viewport.
 * SolveInstance reads the inputs, builds load data and then the tool data, outputs it wrapped in a
 * goo, and keeps the meshes, swatch colour, a transparency value, their bounding box and the TCP
 * plane in fields. The drawing overrides use those fields only while the component is selected,
 * and ClearData resets them before each new solution.
 */
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SYRONIX.GH.Goos;
using SYRONIX.GH.Params;
using SYRONIX.GH.ToolPathHelper;

namespace SYRONIX.GH.ABB_DataTypes
{
    public class Define_ToolData : GH_Component
    {

        #region Constructors, Destructors and Bake (Boiler-plate code)

        public Define_ToolData() : base("Define Tool Data", "Define ToolData", "Defines a tool data object. Tools data represents some physical characteristics like its weight, center of gravity and payload inertia. This component also allows you to add graphical representaions such as a 3D cad mesh or similar. ", "SYRONIX_ABB", "Tools & Work Objects")
        {
            
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        public override Guid ComponentGuid { get { return new Guid("3fdb7930-d2d6-407a-a580-7a51b1b3854c"); } }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.dfi_toolRAPID;
            }
        }

        #endregion

        #region Builtin_UI (Custom UI implementation)

        /// <summary>
        /// Built in CreateAttributes; SolveInstance reads the colour swatch as the first element of
        /// the first group, so reordering this layout breaks that cast.
        /// </summary>
        private System.Collections.Generic.List<Builtin_UI_Group> LayoutList;

        public override void CreateAttributes()
        {
            LayoutList = new List<Builtin_UI_Group>()
            {
                new Builtin_UI_Group("Tool Graphics", new List<UI_Element>()
                    {
                        new Builtin_ColourSwatch_UI(this, new List<string>() { "Colour" }, new List<Color>(){Color.FromArgb(255, 78, 179, 204)}, "") 
                    }, true)
            };

            m_attributes = new Builtin_UI_Attributes(this, LayoutList);
        }

        #endregion

        #region Inputs and Outputs

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "Name", "(Optional) name of the ABB_DataTypes.ToolData object. If empty, the name defaults to robtarget. When using the \'Load Program To ABB .Exe\' compoent, it is reccomended to keep this blank so unique names are auto-generated as duplicates are not allowed.", GH_ParamAccess.item);
            pManager.AddMeshParameter("Visual Mesh", "Visual Mesh", "A list holding a mesh representing the visual geometry of our tool. ", GH_ParamAccess.list);
            pManager.AddPlaneParameter("Robot mounting frame", "Robot mounting frame", "The mounting frame of the robot. If left empty, the world orgin plane is used instead.", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddPlaneParameter("Tool Centre Point frame of tool", "TCP frame of tool", "The location and orientation of the tool frame form the mounting frame of the robot. ", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weight", "Weight", "The loaded tool weight. (KG)", GH_ParamAccess.item, 0.0);
            pManager.AddGenericParameter("Centre Of Gravity", "Centre of Gravity", "Defines the center of gravity for the shared load, relative to the mounting flange. If no value is supplied, the mounting flange frame is used. ", GH_ParamAccess.item);

            pManager.AddGenericParameter("Inertia", "Inertia", "(Optional) A grasshopper structure relating to ab ABB_DataTypes.Inertia object. You can use the \'Define Inertia\' component to generate this.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_ToolData(), "ABB_DataTypes.ToolData", "ABB_DataTypes.ToolData", "A ABB_DataTypes.ToolData Object representing the physical attributes and graphical representaiton of a tool, like its weight, center of gravity and a 3D mesh.", GH_ParamAccess.item);
        }

        #endregion

        #region Solution


        public override void ClearData()
        {
            base.ClearData();
            // Reset to Empty so the unions in SolveInstance start from nothing rather than from an
            // earlier solution's box.
            _previewBox = BoundingBox.Empty;

            if (previewMesh != null) previewMesh.Clear();
            _tcpPreviewPlanes = new GH_Plane();
        }

        private GH_Colour previewColour = new GH_Colour();
        private GH_Number previewAlpha = new GH_Number();
        /// <summary>
        /// Filled by GetDataList in SolveInstance, handed to the ToolData constructor, and drawn in
        /// DrawViewportMeshes.
        /// </summary>
        private System.Collections.Generic.List<GH_Mesh> previewMesh = new List<GH_Mesh>();
        private BoundingBox _previewBox = new BoundingBox();
        private GH_Plane _tcpPreviewPlanes = new GH_Plane();
        
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = null;
            // The mounting frame falls back to Plane.WorldXY through the input's default, while
            // the tool frame input has no default.
            Rhino.Geometry.Plane mountingFrame; mountingFrame = new Plane();
            GH_Point cogFrame = new GH_Point();
            GH_Point inertia = new GH_Point();
            // Starts at NaN, but the Weight input defaults to 0.0, so an unconnected weight
            // arrives as 0.
            GH_Number loadWeight = new GH_Number(double.NaN);
            Rhino.Geometry.Plane toolFrame; toolFrame = new Plane();

            // Each read that finds no data returns at once, leaving the output empty and the
            // preview fields as ClearData left them.
            if (!DA.GetData(0, ref name)) return;
            if (!DA.GetDataList(1, this.previewMesh)) return;
            if (!DA.GetData(2, ref mountingFrame)) return;
            if (!DA.GetData(3, ref toolFrame)) return;
            if (!DA.GetData(4, ref loadWeight)) return;
            if (!DA.GetData(5, ref cogFrame)) return;
            if (!DA.GetData(6, ref inertia)) return;

            Builtin_ColourSwatch_UI UI = (Builtin_ColourSwatch_UI)LayoutList[0].UIElements[0];
            previewColour = new GH_Colour(UI.Colours[0]);
            // Converts swatch alpha into a transparency between 0 and 1: alpha 255 gives 0
            // (opaque), alpha 51 gives 204/255 = 0.8, and alpha 0 gives 1.
            previewAlpha = new GH_Number((255 - previewColour.Value.A) / 255.0);

            // The weight, centre-of-gravity point and inertia point are combined into the load
            // data that is passed to ToolData.
            SYRONIX.ABB_DataTypes.LoadData abbLoadData = new SYRONIX.ABB_DataTypes.LoadData(loadWeight.Value, cogFrame.Value, inertia.Value);
            SYRONIX.ABB_DataTypes.ToolData toolData = new SYRONIX.ABB_DataTypes.ToolData(name, true, mountingFrame, toolFrame, abbLoadData, this.previewMesh, previewColour, previewAlpha);

            // Grows the preview box to cover every mesh so that ClippingBox keeps them inside the
            // viewport clipping range.
            foreach (var mesh in this.previewMesh)
            {
                this._previewBox.Union(mesh.Value.GetBoundingBox(true));
            }

            DA.SetData(0, new GH_ABB_ToolData(toolData));

            // Stored after the output is set; DrawViewportWires draws this plane.
            _tcpPreviewPlanes = new GH_Plane(toolFrame);
        }

        public override BoundingBox ClippingBox
        {
            get
            {
                // Adds the mesh box to the default box so Rhino does not clip the tool preview.
                return Rhino.Geometry.BoundingBox.Union(base.ClippingBox, _previewBox);
            }
        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            base.DrawViewportWires(args);


            // Nothing extra is drawn for hidden or locked components; the base call above runs
            // regardless.
            if (Hidden) return;
            if (Locked) return;

            if (Attributes.Selected)
            {

                // The TCP plane shows only while the component is selected.
                SYRONIXCustomPreview.SetTargetPlanesPreview(new List<GH_Plane> { this._tcpPreviewPlanes },
                    args,
                    5.0);
                return;
            }

        }

        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            if (Hidden) return;
            if (Locked) return;

            if (Attributes.Selected)
            {
                // Transparency is capped at 0.9 so even a fully transparent swatch leaves the mesh
                // faintly visible; for example, 1.0 becomes 0.9.
                DisplayMaterial material = new DisplayMaterial(previewColour.Value, Math.Min(0.9, previewAlpha.Value));

                if (previewMesh != null)
                {
                    foreach (var mesh in previewMesh)
                    {
                        args.Display.DrawMeshShaded(mesh.Value, material);
                    }
                }

                return;
            }
        }
        #endregion

        #region Others / Custom Additions

        /// <summary>
        /// Both flags are true, so Grasshopper offers bake and preview for this component.
        /// </summary>
        public override bool IsBakeCapable { get { return true; } }
        public override bool IsPreviewCapable { get { return true; } }

        #endregion
    }
}
