/*
 * Grasshopper component with no inputs that outputs one PathAccLim instruction built only from its
 * UI. The UI has an Acceleration and a Deaccleration switch plus minimum and maximum sliders.
 * SolveInstance reads these elements by position from the group built in CreateAttributes, so
 * their order there must stay fixed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SYRONIX.ABB_Instructions;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.Params;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.ABB_Instructions
{
    public class ABB_PathAccLim : GH_Component
    {
        /// <summary>
        /// Created in CreateAttributes and read in SolveInstance, so it is null until attributes
        /// exist.
        /// </summary>
        private List<Builtin_UI_Group> UI_containers;
        
        public ABB_PathAccLim()
            : base(
                "PathAccLim",
                "PathAccLim",
                "Generate ABB PathAccLim Rapid Code.",
                "ABB Instructions",
                "Params"
            )
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.SYRONIX_RobPathAccLim;
            }
        }

        /// <summary>
        ///     Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("119eba2d-adfb-4d28-82c8-62fce5b8701c"); }
        }
        
        public override void CreateAttributes()
        {
            // Both switches start off. Both sliders span 0 to 1 and start at 0.5, with the double
            // cast keeping 50 / 100 from being integer division. The element order here, switch
            // first and then minimum and maximum, is the order SolveInstance casts.
            UI_containers = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group
                    (
                        "Limits",
                        new List<UI_Element>
                        {
                            new Builtin_Switch_UI( new List<string> {"Acceleration", "Deaccleration"}, new List<bool> {false, false} ),
                            new Builtin_Slider_UI("Minimum Value", 0,1, (double) 50 / 100 , 1),
                            new Builtin_Slider_UI("Maximum Value", 0,1, (double) 50 / 100 , 1)
                        },
                        true
                    )
            };
            m_attributes = new Builtin_UI_Attributes(this, UI_containers );
        }
        
        /// <summary>
        /// No inputs are registered, so each solve depends only on UI state.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        }


        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_Instruction(), "AccLim", "AL",
                "Acc Lim Instruction", GH_ParamAccess.item);
        }
        
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Values[0] is the Acceleration switch and Values[1] the Deaccleration switch.
            var UI_Switch = (Builtin_Switch_UI)UI_containers[0].UIElements[0];
            var acceleration = new GH_Boolean(UI_Switch.Values[0]);
            var decceleration = new GH_Boolean(UI_Switch.Values[1]);
            var min = (Builtin_Slider_UI)UI_containers[0].UIElements[1];
            var max = (Builtin_Slider_UI)UI_containers[0].UIElements[2];                  
            // Arguments go in order: acceleration flag, deceleration flag, minimum slider value
            // and maximum slider value.
            var ins = new PathAccLim(acceleration.Value, decceleration.Value, min.CurrentValue, max.CurrentValue);
            DA.SetData(0, ins);
        }
        
    }
}
