/*
 * Grasshopper component that turns a tree of robot targets into a tree of Move instructions, one
 * per target, with each target's branch path kept. Dropdowns built in CreateAttributes set the
 * move type, speed and zone for all targets. The Axis Move switch forces MoveJ and the Concurrency
 * switch forces a -1 zone, but only at the first and last target of each branch. SolveInstance
 * reads the UI elements by position, so their order in CreateAttributes must stay fixed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SYRONIX.ABB_DataTypes;
using SYRONIX.ABB_Instructions;
using SYRONIX.Enum;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.Goos;
using SYRONIX.GH.Params;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

namespace SYRONIX.GH.ABB_Instructions
{
    public class ABB_Move : GH_Component
    {
        private List<Builtin_UI_Group> UI_containers;
        
        /// <summary>
        /// The first entry titles the UI group. The whole list is handed to the dropdown together
        /// with _uiParams.
        /// </summary>
        List<string> _UI_GpName = new List<string>
        {
            "ABB Instruction: Axis Move",
            "MoveType",
            "Verbatim"
        };
        
        /// <summary>
        /// Options by dropdown index: 0 holds MoveType names in enum order, and the selected index
        /// is cast straight to MoveType. Index 1 holds speed names and index 2 zone names, matched
        /// by index into PredefinedSpeedValues and PredefinedZoneValues.
        /// </summary>
        List<List<string>> _uiParams = new List<List<string>>
        {
            System.Enum.GetValues(typeof(MoveType)).Cast<MoveType>().ToList().ConvertAll(s => s.ToString()),
            SpeedData.PredefinedSpeedDataNames.ToList(),
            ZoneData.PredefinedZoneDataNames.ToList()
        };

        /// <summary>
        ///     Initializes a new instance of the ABB_Move class.
        /// </summary>
        public ABB_Move()
            : base(
                "Move",
                "Move",
                "Generate ABB Move Rapid Code.",
                "ABB Instructions",
                "Motion"
            )
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.SYRONIX_RobMove;

            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("19497ecc-2d9e-40a4-a8d2-b2c924400a1d"); }
        }

        /// <summary>
        /// Positions matter: the dropdown is at 0, the Axis Move switch at 1 and the Concurrency
        /// switch at 2. Both switches start off, so by default every target uses the dropdown
        /// values.
        /// </summary>
        public override void CreateAttributes()
        {
            UI_containers = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group
                    (
                        _UI_GpName[0],
                        new List<UI_Element>
                        {
                            new Builtin_Dropdown_UI(
                                this,
                                _UI_GpName,
                                _UI_GpName,
                                _uiParams
                            ),
                            new Builtin_Switch_UI(
                                new List<string> {"Axis Move" },
                                new List<bool> {false}
                            ),
                            new Builtin_Switch_UI(
                                new List<string> {"Concurrency"},
                                new List<bool> {false}
                            )
                        },
                        true
                    ),
            };
            m_attributes = new Builtin_UI_Attributes(this, UI_containers);
        }

        /// <summary>
        ///     Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Tree access keeps branches, which become the output branches.
            pManager.AddParameter(new Param_ABB_RobTarget(), "Targets", "AT",
                "Robot AbsTarget Instruction", GH_ParamAccess.tree);
        }

        /// <summary>
        ///     Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_Instruction(), "AxisMove", "Move",
                "Axis Move Instruction", GH_ParamAccess.tree);       
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<GH_ABB_RobTarget> rtGoos;
            if (!DA.GetDataTree(0, out rtGoos)) return;
            
            // A -1 selection index in any dropdown would break the lookups below, so the solve
            // stops with a warning.
            if (HasDropdownNull())
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Inputs cannot be null");
                return;
            }
            
            var moveTypeDropdown = UI_containers[0].UIElements[0] as Builtin_Dropdown_UI;
            var moveTypeSwitch = UI_containers[0].UIElements[1] as Builtin_Switch_UI;
            var concurrentSwitch = UI_containers[0].UIElements[2] as Builtin_Switch_UI;
            // Speed is chosen once per solve and shared by every Move.
            var speed = new SpeedData(SpeedData.PredefinedSpeedValues[moveTypeDropdown.SelectionsID[1]]);
            var ins = new DataTree<Move>();
            for (int i = 0; i < rtGoos.PathCount; i++)
            {
                for (int j = 0; j < rtGoos.get_DataList(i).Count; j++)
                {
                    // Move type and zone are reset for each target, so an end-target override does
                    // not carry into the middle targets.
                    MoveType moveType = (MoveType)moveTypeDropdown.SelectionsID[0];
                    var zoneData = new ZoneData(
                        ZoneData.PredefinedZoneValues[moveTypeDropdown.SelectionsID[2]]);

                    // Example: a branch of three targets with both switches on gives MoveJ with
                    // zone -1 at j=0 and j=2, while j=1 keeps the dropdown move type and zone. A
                    // one-target branch counts as both first and last.
                    if (j == 0 || j == rtGoos.get_DataList(i).Count - 1)
                    {
                        if (moveTypeSwitch.Values[0])
                            moveType = MoveType.MoveJ;
                        if (concurrentSwitch.Values[0])
                            zoneData = new ZoneData(-1);
                    }
                    var rt = new Move(
                        rtGoos.get_DataList(i)[j].Value,
                        moveType,
                        speed,
                        zoneData
                    );
                    // Each Move is appended under its input branch path, so output branches line
                    // up with input branches.
                    ins.Add(rt, rtGoos.Paths[i]);
                }
            }
            DA.SetDataTree(0, ins);
        }

        /// <summary>
        /// Returns true at the first dropdown whose selection indices contain -1, and false
        /// otherwise.
        /// </summary>
        private bool HasDropdownNull()
        {
            var nullsExist = false;
            foreach (var containers in UI_containers)
            {
                foreach (var uiEle in containers.UIElements)
                {
                    if (!(uiEle is Builtin_Dropdown_UI dropdown)) continue;
                    if (dropdown.SelectionsID.Contains(-1))
                    {
                        nullsExist = (true);
                        return nullsExist;
                    }
                }
            }
            return nullsExist;
        }
    }
}
