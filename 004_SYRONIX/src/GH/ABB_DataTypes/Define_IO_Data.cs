/*
 * Builds one IO_Data value from two wired inputs and from controls drawn on the component itself.
 * CreateAttributes creates a single UI group holding a two-state switch and two sliders, and
 * installs it as the component's attributes. SolveInstance then reads those controls by position
 * and combines them with the inputs. Because UI_Groups is only assigned in CreateAttributes, the
 * attributes must exist before a solve runs. The variable-parameter interface is implemented only
 * to refuse every change to the parameter lists.
 */
using SYRONIX.ABB_DataTypes;
using SYRONIX.GH.Params;
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using Grasshopper.Kernel.Attributes;

namespace SYRONIX.GH.ABB_DataTypes
{
    public class Define_IO_Data : GH_Component, IGH_VariableParameterComponent
    {

        /// <summary>
        /// Shared by CreateAttributes and SolveInstance. SolveInstance reads group 0 and its
        /// elements 0, 1 and 2 by position, so reordering the list changes which control feeds
        /// which IO_Data argument.
        /// </summary>
        List<Builtin_UI_Group> UI_Groups;

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        public Define_IO_Data() : base
        (
            "Define IO_Data", "DefIOData",
            "Define IO_Data parameters (ABB Digital IO and Analog IO)",
            ComponentInfo.CATEGORY, ComponentInfo.SUBCATEGORY
        )
        {

        }

        protected override Bitmap Icon => Properties.Resources.IO_Data;

        public override Guid ComponentGuid => new Guid("93FDDC32-2C0E-4C87-98CB-72C3EBABEB45");

        public override void CreateAttributes()
        {
            UI_Groups = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group(
                    "Digital IO",
                    new List<UI_Element>
                    {
                        new Builtin_Switch_UI(new List<string>{"Digital Output I/O 1", "Digital Output I/O 2"}, new List<bool>{true, false}, ""),
                        new Builtin_Slider_UI("Digital Output Pin I/O (ID)", 0, 10, 5, 1, true),
                        new Builtin_Slider_UI("Analog Output Pin I/O (ID)", 0, 5, 2.5, 1)
                    },
                    true)
            };
            m_attributes = new Builtin_UI_Attributes(this, UI_Groups);
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Tool Name", "Name", "Tool Name (VariableName).", GH_ParamAccess.item);
            // With a default of false, this input still yields a value when nothing is wired, so
            // its GetData below succeeds.
            pManager.AddBooleanParameter("I/O Active", "Active", "I/O Active.", GH_ParamAccess.item, false);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_IO_Data(), "IO Data", "IOData", "IO Data.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = null;
            bool status = false;
            
            // The name has no default, so an unwired name ends the solve with no output.
            if (!DA.GetData(0, ref name)) return;
            if (!DA.GetData(1, ref status)) return;

            var digitalSwitchUI_Temp = UI_Groups[0].UIElements[0] as Builtin_Switch_UI;
            bool io1 = digitalSwitchUI_Temp.Values[0];
            bool io2 = digitalSwitchUI_Temp.Values[1];

            var sliderUI_Temp_Dig = UI_Groups[0].UIElements[1] as Builtin_Slider_UI;
            var sliderUI_Temp_An = UI_Groups[0].UIElements[2] as Builtin_Slider_UI;

            // Arguments go in the order io1, digital slider value, io2, analog slider value, name,
            // status. Convert.ToInt32 maps true to 1 and false to 0.
            var ioData = new IO_Data(io1, sliderUI_Temp_Dig.CurrentValue, io2, sliderUI_Temp_An.CurrentValue, name, Convert.ToInt32(status));

            DA.SetData(0, ioData);
        }
        /// <summary>
        /// Returning false here and in CanRemoveParameter keeps the user from adding or removing
        /// parameters. CreateParameter and DestroyParameter follow the same refusal.
        /// </summary>
        bool IGH_VariableParameterComponent.CanInsertParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        bool IGH_VariableParameterComponent.CanRemoveParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        IGH_Param IGH_VariableParameterComponent.CreateParameter(GH_ParameterSide side, int index)
        {
            return null;
        }

        bool IGH_VariableParameterComponent.DestroyParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        void IGH_VariableParameterComponent.VariableParameterMaintenance()
        {

        }
    }
}
