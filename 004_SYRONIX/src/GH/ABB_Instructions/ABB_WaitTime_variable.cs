/*
 * Produces one WaitTime instruction from a wired number of seconds instead of a slider. A
 * one-entry switch built in CreateAttributes supplies the flag passed with it, and SolveInstance
 * reads that switch by position before reading the input. The input has a default of 0, so an
 * unconnected component still yields a zero-second wait.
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
    public class ABB_WaitTime_variable : GH_Component
    {
        /// <summary>
        /// Shares the display name WaitTime with the slider-based component; its nickname, icon and
        /// Guid tell them apart.
        /// </summary>
        public ABB_WaitTime_variable()
          : base("WaitTime", "WaitTime_Variable", "Generate a waiting time instruction. The robot stand still and idle for the given amount of time.", CategoryName.Name(), SubCategoryName.Cat7())
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.roboClock_variable;

        public override Guid ComponentGuid => new Guid("fa14a353-a297-4112-9b0d-fedd361b2358");

        List<Builtin_UI_Group> Groups;
        public override void CreateAttributes()
        {
            Groups = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group("WaitTime settings", new List<UI_Element>
                {
                    new Builtin_Switch_UI(new List<string>{"UseRawNumber" }, new List<bool>{true })
                }, true)
            };
            m_attributes = new Builtin_UI_Attributes(this, Groups);
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The default 0 becomes persistent data, so GetData succeeds even with nothing
            // connected.
            pManager.AddNumberParameter("Seconds", "Seconds", "Seconds to wait as a number.", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_Instruction(), "ABB_Instruction", "ABB_Instruction", "Robot instruction in ABB syntax.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // NaN is only a placeholder; it is never passed on, because a failed GetData returns
            // before WaitTime is built.
            double seconds = Double.NaN;

            Builtin_Switch_UI sw_UI = (Builtin_Switch_UI)Groups[0].UIElements[0];

            if (!DA.GetData(0, ref seconds)) { return; }
            // An input of 2.5 with the switch on produces WaitTime(2.5, true).
            WaitTime instruction = new WaitTime(seconds, sw_UI.Values[0]);

            DA.SetData(0, instruction);
        }
    }
}
