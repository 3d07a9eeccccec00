/*
 * Produces one WaitTime instruction with no inputs at all: the wait length comes from a slider and
 * a flag from a one-entry switch, both placed in Groups by CreateAttributes. SolveInstance reads
 * those two controls by position and sets the single output item, so the switch must stay at
 * element 0 and the slider at element 1.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using SYRONIX.GH.ABB_Types;
using System.Drawing;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.Goos;
using SYRONIX.GH.Params;
using SYRONIX.ABB_Instructions;
using SYRONIX.GH.CustomUI.Containers;

namespace SYRONIX.GH.ABB_Instructions
{
    public class ABB_WaitTime : GH_Component
    {
        public ABB_WaitTime()
          : base("WaitTime", "WaitTime", "Generate a waiting time instruction. The robot stand still and idle for the given amount of time.", CategoryName.Name(), SubCategoryName.Cat7())
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.roboClock;

        public override Guid ComponentGuid => new Guid("585073FA-F0CE-4F6D-B763-6865FDE681CF");

        /// <summary>
        /// Only CreateAttributes fills this; SolveInstance casts its entries by position, so a
        /// change in control order breaks those casts.
        /// </summary>
        List<Builtin_UI_Group> Groups;

        public override void CreateAttributes()
        {
            Groups = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group("WaitTime settings", new List<UI_Element>
                {
                    new Builtin_Switch_UI(new List<string>{"UseRawNumber" }, new List<bool>{true }),
                    new Builtin_Slider_UI("WaitSeconds", 0, 10, 5, 1)
                }, true)
            };
            m_attributes = new Builtin_UI_Attributes(this, Groups);
        }

        /// <summary>
        /// No inputs are registered; every value comes from the component's own controls.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_Instruction(), "AI", "ABB_Instruction", "Robot instruction in ABB syntax.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Builtin_Switch_UI sw_UI = (Builtin_Switch_UI)Groups[0].UIElements[0];
            Builtin_Slider_UI sl_UI = (Builtin_Slider_UI)Groups[0].UIElements[1];

            // The slider's CurrentValue becomes the wait seconds and the switch's first value is
            // passed through unchanged as the flag.
            WaitTime instruction = new WaitTime(sl_UI.CurrentValue, sw_UI.Values[0]);

            DA.SetData(0, instruction);
        }
    }
}
