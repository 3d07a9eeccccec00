/*
 * Builds an ABB positioner object for Grasshopper from a name, a rotating plane, an optional
 * workbench and the controls drawn on the component, then previews or bakes its meshes.
 * CreateAttributes builds a dropdown, a colour swatch, a switch and two sliders. SolveInstance
 * reads these back by fixed group and element index, turns the two slider angles into the two
 * joint axes, and replaces Positioner_Conduit with a new instance. The preview, clipping box and
 * bake members all read that one field, so they show the latest solve, or the constructor's
 * default instance before any solve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Rhino;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.DocObjects;

using SYRONIX.GH.Goos;
using SYRONIX.GH.ToolPathHelper;
using SYRONIX.GH.Params;
using SYRONIX.Enum;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.Component.Industrial;
using static SYRONIX.GH.Component.Industrial.SYRONIX_Robot_Base;

namespace SYRONIX.GH.Robots.ABB
{
    public class ABB_IRBPA_Positioner : GH_Component
    {
        /// <summary>
        /// Holds the positioner from the latest solve; the preview, clipping box and bake members
        /// all read it.
        /// </summary>
        private Positioner Positioner_Conduit;

        private List<string> ModelNoKeys = new List<string>() {
            "Model No."
        };

        /// <summary>
        /// One option list per dropdown key, filled with the enum's member names in the order
        /// System.Enum.GetValues returns them.
        /// </summary>
        private List<List<string>> ModelNoValues = new List<List<string>>()
        {
            System.Enum.GetValues(typeof(ABBPositioners_ModelNo)).Cast<ABBPositioners_ModelNo>().ToList().ConvertAll(X => X.ToString())
        };

        public ABB_IRBPA_Positioner()
            : base("ABB IRB PA Positioner", "ABB IRB PA Positioner",
                "Definition for ABB PA(M) Positioner.",
                "Work_" + ModuleTitle, "Robot")
        {
            // Gives ClippingBox and the preview methods an object to read before the first solve
            // has run.
            Positioner_Conduit = new ABB_IRBP_Positioner();
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        public override Guid ComponentGuid => new Guid("{436bbe46-1525-4ac1-a6e4-3debd4599284}");
        protected override System.Drawing.Bitmap Icon => Properties.Resources.ABB_IRBP_Positioner;

        #region UI Related Components
        private List<Builtin_UI_Group> UI_Controls;

        public override void CreateAttributes()
        {
            // SolveInstance reads these controls by position (group 0: model dropdown, colour
            // swatch; group 1: switch, JA1 slider, JA2 slider), so reordering them here changes
            // what each read returns.
            UI_Controls = new List<Builtin_UI_Group>()
            {
                new Builtin_UI_Group("Settings",new List<UI_Element>()
                {
                  new Builtin_Dropdown_UI(this,ModelNoKeys, new List<int>(){6},ModelNoValues,ModelNoKeys[0], true),
                  new Builtin_ColourSwatch_UI(this,new List<string>(){ "Workbench Colour" }, new List<System.Drawing.Color>(){ System.Drawing.Color.FromArgb(175, 255, 255, 255) }, "ColorPicker"),
                },true),

                new Builtin_UI_Group("JA1 & JA2",new List<UI_Element>()
                {
                  new Builtin_Switch_UI(new List<string>() { "Clockwise Positive" },new List<bool>() { true }),
                  new Builtin_Slider_UI("JA1 (deg)", -180,180,0, 1, true),
                  new Builtin_Slider_UI("JA2 (deg)", -90,90,0, 1, true),
                },true),
            };

            m_attributes = new Builtin_UI_Attributes(this, UI_Controls);
        }
        #endregion

        #region Register Inputs and Outputs
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Positioner Name", "Name", "Name this positioner. If left empty, it will assume it's the default value of" + Environment.NewLine + " 'EAX_f_sys_pos'.", GH_ParamAccess.item, "EAX_f_sys_pos");
            pManager.AddPlaneParameter("Positioner Rotating Plane", "Rot. Plane", "Rotating Center and Orientation of the positioner." + Environment.NewLine + "This plane by default is at the centre of the work platform surface," + Environment.NewLine + "with Y axis pointing towards where the joint A6 is at." + Environment.NewLine + "Slightly change is fine, DO NOT change the plane drastically," + Environment.NewLine + "do it in a composite component instead if you intend to.", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddParameter(new Param_SYRONIX_WorkBench(), "Workbench", "Workbench", "Workbench to set the positioner at.", GH_ParamAccess.item);
            // Only the workbench can be left unconnected; name and plane have defaults.
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_SYRONIX_Positioner(), "Positioner Instance", "Positioner Instance", "IRBP Positioner instance representing the positioner", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Joint A1 Positioner Plane", "Pos. A1 Pl.", "Joint A1 Rotator Plane of the 1st joint of positioner.", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Joint A2 Positioner Plane", "Pos. A2 Pl.", "Joint A2 Rotator Plane of the 2nd joint of positioner.", GH_ParamAccess.item);
        }
        #endregion

        #region SolveInstance
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_String positioner_name = new GH_String();

            GH_Plane RotPlane = new GH_Plane();

            // If either read fails, the method returns early and sets none of the three outputs.
            if (!DA.GetData(0, ref positioner_name)) return;
            if (!DA.GetData(1, ref RotPlane)) return;

            //Process Dynamic UI Data
            Builtin_Dropdown_UI Modeldrpdwn = UI_Controls[0].UIElements[0] as Builtin_Dropdown_UI;
            // The selected index is cast straight to the enum, so it names the chosen member only
            // while the enum values run 0, 1, 2 and so on in the listed order.
            ABBPositioners_ModelNo PosModel = (ABBPositioners_ModelNo)Modeldrpdwn.SelectionsID[0];

            Builtin_ColourSwatch_UI Wbench_colorswatch = UI_Controls[0].UIElements[1] as Builtin_ColourSwatch_UI;
            GH_Colour wbench_Color = new GH_Colour(Wbench_colorswatch.Colours[0]);
            // Alpha is turned into transparency, where 0 is opaque: the default alpha of 175 gives
            // (255 - 175) / 255 ≈ 0.31, and alpha 0 gives 1.0.
            GH_Number wbench_Transparency = new GH_Number((255- wbench_Color.Value.A)/255.0);

            Builtin_Switch_UI switch_ui1 = UI_Controls[1].UIElements[0] as Builtin_Switch_UI;
            GH_Boolean clockwisePositive = new GH_Boolean(switch_ui1.Values[0]);

            Builtin_Slider_UI ja1_slider = UI_Controls[1].UIElements[1] as Builtin_Slider_UI;
            double ja1_val = ja1_slider.CurrentValue;

            Builtin_Slider_UI ja2_slider = UI_Controls[1].UIElements[2] as Builtin_Slider_UI;
            double ja2_val = ja2_slider.CurrentValue;

            //Construct Rotating Positioner
            Vector3d RotAxisForJointA1 = RotPlane.Value.YAxis;
            // Rotate takes radians and turns by the right-hand rule about the plane's Z axis. For
            // example, JA1 = 90 turns the plane's Y axis onto its −X axis.
            RotAxisForJointA1.Rotate(ja1_val * Math.PI / 180, RotPlane.Value.ZAxis);

            Vector3d RotAxisForJointA2 = RotPlane.Value.ZAxis;
            // Turning about −X rather than +X flips the direction of tilt: JA2 = 90 turns the
            // plane's Z axis onto its +Y axis.
            RotAxisForJointA2.Rotate(ja2_val * Math.PI / 180, -1 * RotPlane.Value.XAxis);

            Positioner_Conduit = new ABB_IRBP_Positioner(positioner_name.Value, RotPlane, PosModel, RotAxisForJointA1, RotAxisForJointA2, clockwisePositive.Value);

            WorkBench temp = new WorkBench();
            // The workbench is attached only when one is connected; otherwise the new positioner
            // keeps whatever state its constructor set.
            if (DA.GetData(2, ref temp))
            {
                Positioner_Conduit.SetWorkBench(temp);
            }
            // Transparency is capped at 0.9, so even alpha 0 leaves the mesh faintly visible.
            Positioner_Conduit.PositionerMat = new DisplayMaterial(wbench_Color.Value, Math.Min(0.9, wbench_Transparency.Value));

            // Output 0 is addressed by its registered name; outputs 1 and 2 take entries 1 and 2
            // of the positioner's joint plane list.
            DA.SetData("Positioner Instance", Positioner_Conduit);
            DA.SetData(1, Positioner_Conduit.PositionerJPls_List[1]); //Jpl1, rotplane
            DA.SetData(2, Positioner_Conduit.PositionerJPls_List[2]); //Jpl2
        }
        #endregion

        #region Component Preview Methods
        public override BoundingBox ClippingBox
        {
            get
            {
                return Positioner_Conduit.ClippingBox;
            }
        }

        /// <summary>
        /// The base method is not called, so the component draws no default wire preview.
        /// </summary>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
        }

        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            if (Hidden == true) return;

            if (Locked == true) return;

            // Meshes are drawn only while the component is selected on the canvas.
            if (this.Attributes.Selected == true)
            {
                Positioner_Conduit.DrawPositionerMeshes(args);
            }
        }

        public override void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids)
        {
            if (this.IsBakeCapable)
            {
                var currLayer = doc.Layers.CurrentLayer;
                // Every baked mesh goes onto the document's current layer, overriding any layer
                // already set in att.
                att.LayerIndex = currLayer.Index;

                foreach (GH_Mesh a in Positioner_Conduit.PositionerMesh_List)
                {
                    doc.Objects.AddMesh(a.Value, att);
                }
            }
        }
        #endregion
    }
}
