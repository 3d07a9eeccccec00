/*
 * Grasshopper component that outputs one De_ActUnit instruction, built from a unit name input and
 * the state of an Activate switch. CreateAttributes creates the switch that SolveInstance reads by
 * position, so attributes must exist before a solve.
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
    public class ABB_DeActUnit : GH_Component
    {
        /// <summary>
        /// Set in CreateAttributes. It holds one group whose only element is the Activate switch.
        /// </summary>
        private List<Builtin_UI_Group> UI_containers;
        
        public ABB_DeActUnit()
            : base(
                "DeActUnit",
                "DeActUnit",
                "Generate ABB DeActUnit Rapid Code.",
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
                return Properties.Resources.SYRONIX_RobDeActUnit;
            }
        }

        /// <summary>
        ///     Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("a98b037b-2e24-4d1f-a526-83fbb503364a"); }
        }
        
        /// <summary>
        /// The switch starts on, so a new component passes true to De_ActUnit until the user turns
        /// it off. The switch must stay the first element of the first group, because SolveInstance
        /// casts that element directly.
        /// </summary>
        public override void CreateAttributes()
        {
            UI_containers = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group
                    (
                        "Action",
                        new List<UI_Element>
                        {
                            new Builtin_Switch_UI( new List<string> {"Activate" }, new List<bool> {true} ),
                        },
                        true
                    )
            };
            m_attributes = new Builtin_UI_Attributes(this, UI_containers);
        }

        /// <summary>
        ///     Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Falls back to the default text unitName when nothing is connected.
            pManager.AddTextParameter("UnitName", "UName",
                "Name of the Unit", GH_ParamAccess.item, "unitName");
        }

        /// <summary>
        ///     Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_Instruction(), "UnitInstruction", "UIns",
                "Unit Instruction", GH_ParamAccess.item);
        }
        
        /// <summary>
        ///     This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(/* IN Params */ IGH_DataAccess DA)
        {
            var name = "";
            // The return value of GetData is not checked. If no value is delivered, name keeps its
            // initial value and the instruction is still built.
            DA.GetData(0, ref name);
            
            // A direct cast is used here, so any other element type at this position throws
            // instead of yielding null.
            var UI_Switch = (Builtin_Switch_UI)UI_containers[0].UIElements[0];
            var activate = new GH_Boolean(UI_Switch.Values[0]);

            // The switch state is passed as the second constructor argument, after the unit name.
            var ins = new De_ActUnit(name, activate.Value);
            DA.SetData(0, ins);
        }
    }
}
