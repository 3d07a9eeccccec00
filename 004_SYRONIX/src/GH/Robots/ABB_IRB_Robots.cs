/*
 * A Grasshopper component that builds an ABB robot setup from a base plane, optional tool data and
 * an optional positioner. It outputs the robot, its joint planes, its flange plane and its TCP
 * plane. The robot model and a mesh colour come from a custom dropdown and a colour swatch created
 * in CreateAttributes, and SolveInstance reads both widgets back by position. The robot field is
 * replaced on every solve and is shared with ClippingBox and the viewport drawing overrides.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;
using SYRONIX.Enum;
using SYRONIX.ABB_DataTypes;
using SYRONIX.Utils;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using Grasshopper.Kernel.Types;
using SYRONIX.GH.Params;
using SYRONIX.GH.Goos;

namespace SYRONIX.GH.Robots
{
    public class ABB_IRB_Robots : GH_Component
    {
        Robot robot;
        List<Builtin_UI_Group> builtin_UI_Groups;
        /// <summary>
        /// This single key is both the dropdown's label and its initial selection.
        /// </summary>
        List<String> robotTypeKeys = new List<string> { "IRB 1520-IDB ARC Setup" };

        /// <summary>
        /// There is one inner list per dropdown, holding every ABBRobots_ModelNo name in
        /// declaration order. The selected index is cast straight back to the enum, so a list
        /// position must equal its enum value.
        /// </summary>
        List<List<String>> robotAvailableArm = new List<List<string>>
            {
                System.Enum.GetValues(typeof(ABBRobots_ModelNo)).Cast<ABBRobots_ModelNo>().ToList().ConvertAll(a => a.ToString())
            };


        public ABB_IRB_Robots() : base("ABB_IRB_Robot", "ABB_IRB_Robot", "ABB All-in-one Robot Setup", "00. SYRONIX", "2. ARC Robots")
        {
            // Seeded so ClippingBox has a robot before the first solve.
            robot = new ABBRobot();
        }

        public override void CreateAttributes()
        {
            // SolveInstance reads UIElements[0] as the dropdown and UIElements[1] as the swatch,
            // so the order of these elements must not change.
            builtin_UI_Groups = new List<Builtin_UI_Group>
            {
            new Builtin_UI_Group("Robot Type Setup", new List<UI_Element>
            {
                new Builtin_Dropdown_UI(this, robotTypeKeys, new List<int>{ 14 }, robotAvailableArm, robotTypeKeys[0], true, PopupInfo),
                new Builtin_ColourSwatch_UI(this, new List<string> { "Faceness" }, new List<Color> { Color.FromArgb(175, 255, 255, 255) } ,""),
            }, true)
            };
            m_attributes = new Builtin_UI_Attributes(this, builtin_UI_Groups);
        }

        /// <summary>
        /// Runs when the dropdown selection changes. It renames the component after the chosen
        /// model and re-solves so the robot is rebuilt with it.
        /// </summary>
        public void PopupInfo(Object sender, EventArgs e)
        {
            Builtin_Dropdown_UI dropdown = sender as Builtin_Dropdown_UI;
            ABBRobots_ModelNo id = (ABBRobots_ModelNo)dropdown.SelectionsID[0];
            Name = id.ToString();
            ExpireSolution(true);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;


        public override Guid ComponentGuid => new Guid("70832098-93bf-43bd-9e26-fe8044b876fa");

        protected override System.Drawing.Bitmap Icon
        {
            get 
            { 
                
                return Properties.Resources.IRB1520_IDB;
            }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Base Plane", "Base Plane", "Robot Base Plane", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddParameter(new Param_ABB_ToolData(), "Tool Data", "Tool Data", "Tool Data", GH_ParamAccess.item);
            pManager.AddParameter(new Param_SYRONIX_Positioner(), "Positioner Acceleration", "Positioner Acceleration", "Positioner Acceleration", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_SYRONIX_Robot(), "Robot", "Robot", "Robot", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Current Robot Planes", "Robot Joint Planes", "Robot Joint Planes", GH_ParamAccess.list);
            pManager.AddPlaneParameter("Flange Plane", "Flange Plane", "Flange Plane", GH_ParamAccess.item);
            pManager.AddPlaneParameter("TCP Plane", "TCP Plane", "TCP Plane", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Plane basePlane = new GH_Plane();
            // The base plane defaults to WorldXY, so this return only happens when the input holds
            // no usable plane.
            if (!DA.GetData(0, ref basePlane)) return;
            
            var robotType = builtin_UI_Groups[0].UIElements[0] as Builtin_Dropdown_UI;
            ABBRobots_ModelNo id = (ABBRobots_ModelNo)robotType.SelectionsID[0];

            var roboColour = builtin_UI_Groups[0].UIElements[1] as Builtin_ColourSwatch_UI;
            GH_Colour aColour = new GH_Colour(roboColour.Colours[0]);
            // Transparency is the inverse of the swatch alpha scaled to 0–1. For the default alpha
            // of 175 it is (255 − 175) / 255 ≈ 0.314.
            GH_Number transparent = new GH_Number((byte.MaxValue - (aColour.Value.A)) / 255d);

            SYRONIX.ABB_DataTypes.ToolData toolData = new SYRONIX.ABB_DataTypes.ToolData();
            // Tool data is optional, so the default ToolData stays in place when nothing is
            // connected.
            DA.GetData(1, ref toolData);
            robot = new ABBRobot(basePlane, SYRONIX.Enum.Robot_Manufacturer.ABB, id, aColour, transparent, toolData);
            
            Positioner pos_Accel = null;
            // The positioner setup is applied only when a value arrives on the optional input.
            if (DA.GetData(2, ref pos_Accel)) robot.SetPoisionerSetUp( pos_Accel);

            DA.SetData("Robot", new GH_SYRONIX_Robot(robot));
            DA.SetDataList("Current Robot Planes", robot.RobJPlsList);
            // The flange is taken as the last joint plane, which requires RobJPlsList to be
            // non-empty.
            DA.SetData("Flange Plane", robot.RobJPlsList[robot.RobJPlsList.Count - 1]);
            DA.SetData("TCP Plane", robot.TCP_On_RobotFlange);

        }

        /// <summary>
        /// The clipping box comes from the robot of the most recent solve, empty before the first.
        /// </summary>
        public override BoundingBox ClippingBox
        {
            get
            {
                return robot.ClippingBox;
            }
        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (Hidden) return;
            if (Locked) return;
            // Wires are drawn only for the selected component, matching the mesh preview rule
            // below.
            if (Attributes.Selected)
            {
                base.DrawViewportWires(args);
            }
        }

        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            
            if (Hidden) return;
            if (Locked) return;
            // The robot meshes are drawn only while the component is selected, so previews of
            // unselected setups stay out of the viewport; before a solve builds a robot there are
            // none.
            if (Attributes.Selected && robot.RobotMeshList != null)
            {
                robot.DrawRobotSetupMeshes(args);
            }
        }

        public override Boolean IsBakeCapable => true;

        public override Boolean IsPreviewCapable => true;
    }
}
