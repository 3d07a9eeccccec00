/*
 * Grasshopper component with no inputs that turns three sliders on its face into a single AccSet
 * instruction on its only output. CreateAttributes builds the one UI group that holds the sliders
 * and installs the custom attributes. SolveInstance then reads the sliders back by position and
 * passes their current values to the instruction. uiGroups is assigned only in CreateAttributes,
 * so that must run before any solve.
 */
using System;
using System.Collections.Generic;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.Params;
using Grasshopper.Kernel;

namespace SYRONIX.GH.ABB_Instructions
{
    public class ABB_AccSet : GH_Component
    {
        /// <summary>
        /// Assigned in CreateAttributes, and the same list is handed to the attributes object, so
        /// SolveInstance reads the values the user set on the canvas.
        /// </summary>
        private List<Builtin_UI_Group> uiGroups;
        public ABB_AccSet() : base(Module.eh<string>(-993107642), Module.ek<string>(-1224949331), Module.eh<string>(2086987993), Module.el<string>(898341484), Module.el<string>(-1718787470))
        {

        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GERTYabb_AccSet;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid(Module.el<string>(-1493607694)); }
        }
        public override void CreateAttributes()
        {
            // Slider order is a contract with SolveInstance, which reads index 0 as acc, index 1
            // as ramp and index 2 as decel. Reordering or inserting sliders changes which value
            // reaches which AccSet argument.
            uiGroups = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group(Module.el<string>(55577396),  new List<UI_Element>
                {
                    new Builtin_Slider_UI(Module.el<string>(-882187483), 0, 100, 50, 0, true),
                    new Builtin_Slider_UI(Module.ej<string>(1055425415), 0, 100, 50, 0, true),
                    new Builtin_Slider_UI(Module.el<string>(205628077), 0, 100, 50, 0, true),
                }, true),
            };
            m_attributes = new Builtin_UI_Attributes(this, uiGroups);
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_Instruction(), Module.ej<string>(-1549181684), Module.el<string>(-2003863013), Module.ei<string>(2092980714), GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Builtin_Slider_UI acc = (Builtin_Slider_UI)uiGroups[0].UIElements[0];
            Builtin_Slider_UI ramp = (Builtin_Slider_UI)uiGroups[0].UIElements[1];
            Builtin_Slider_UI decel = (Builtin_Slider_UI)uiGroups[0].UIElements[2];
            SYRONIX.ABB_Instructions.AccSet value = new SYRONIX.ABB_Instructions.AccSet(acc.CurrentValue, ramp.CurrentValue, decel.CurrentValue);

            // Index 0 is the single output registered in RegisterOutputParams.
            DA.SetData(0, value);

        }

        

    }
}
