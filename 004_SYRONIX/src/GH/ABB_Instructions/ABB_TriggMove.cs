/*
 * Turns a tree of robot targets and one TriggData into a tree of TriggMove instructions, one per
 * target, keeping each target's branch path. The move type, speed and zone come from a single
 * three-part dropdown that CreateAttributes builds into Groups, and SolveInstance reads that
 * dropdown back by position, so CreateAttributes must have run first. CheckFlags stops the solve
 * with a warning while any dropdown part has no selection. The same speed, zone and TriggData
 * objects go into every instruction of one solve.
 */
using SYRONIX.ABB_DataTypes;
using SYRONIX.Enum;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.Goos;
using SYRONIX.GH.Params;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SYRONIX.GH.ABB_Instructions
{
    public class ABB_TriggMove : GH_Component
    {
        public ABB_TriggMove()
          : base("Trigg Move", "Trigg Move", "Adds a trigged move with action TriggData, toolspeed and zone conditions to the robot path.", CategoryName.Name(), SubCategoryName.Cat7())
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.triggmove_build;

        public override Guid ComponentGuid => new Guid("B911A9F0-1434-4340-ABD9-28E61F44E623");

        /// <summary>
        /// Filled only by CreateAttributes; SolveInstance and CheckFlags read it and expect the
        /// dropdown at group 0, element 0.
        /// </summary>
        List<Builtin_UI_Group> Groups;

        /// <summary>
        /// Names and item lists pair by position, and that position is the index SolveInstance uses
        /// in SelectionsID: 0 for move type, 1 for speed, 2 for zone.
        /// </summary>
        readonly List<string> UIElementNames = new List<string>() { "TriggMoveTypes", "Predefined SpeedData Values", "Predefined ZoneData Values" };
        /// <summary>
        /// Each speed or zone name's list position must match its entry in PredefinedSpeedValues or
        /// PredefinedZoneValues, because only the selected index is carried over.
        /// </summary>
        readonly List<List<string>> UIElementItmes = new List<List<string>>()
        {
            System.Enum.GetValues(typeof(TriggMoveType)).Cast<TriggMoveType>().ToList().ConvertAll(x => x.ToString()),
            SpeedData.PredefinedSpeedDataNames.ToList(),
            ZoneData.PredefinedZoneDataNames.ToList()
        };

        public override void CreateAttributes()
        {
            Groups = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group("TriggMove settings", new List<UI_Element>
                {
                    new Builtin_Dropdown_UI(this, UIElementNames, UIElementNames, UIElementItmes)
                }, true)
            };
            m_attributes = new Builtin_UI_Attributes(this, Groups);
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_RobTarget(), "Target position and orientation", "Tp", "Target position of the instruction without external axis.", GH_ParamAccess.tree);
            pManager.AddParameter(new Param_ABB_TriggData(), "TriggData", "Td", "Used to define trigg actions during the robot move.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_Instruction(), "ABB_Instruction", "AI", "Robot instruction in ABB syntax.", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<GH_ABB_RobTarget> TargetList;
            // Reads the whole tree at once because the parameter is registered with tree access,
            // so one solve handles every branch.
            if (!DA.GetDataTree(0, out TargetList)) { return; }
            TriggData Tdata = null;
            if (!DA.GetData(1, ref Tdata)) { return; }

            // A selection index of -1 means a dropdown part has nothing chosen; looking it up in
            // the predefined arrays below would fail, so the solve ends here with a warning.
            if (CheckFlags()) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Empty Data or wrong input type connected!"); return; };

            Builtin_Dropdown_UI dropDownUI = Groups[0].UIElements[0] as Builtin_Dropdown_UI;
            SpeedData predefSpeedData = new SpeedData(SpeedData.PredefinedSpeedValues[dropDownUI.SelectionsID[1]]);
            ZoneData predefZoneData = new ZoneData(ZoneData.PredefinedZoneValues[dropDownUI.SelectionsID[2]]);

            DataTree<SYRONIX.ABB_Instructions.TriggMove> InstructionList = new DataTree<SYRONIX.ABB_Instructions.TriggMove>();

            for (int i = 0; i < TargetList.PathCount; i++)
            {
                // The selection index is cast straight to TriggMoveType, so the enum's values must
                // equal the item positions in the list built from Enum.GetValues. For example,
                // branch {0;0} with 3 targets and branch {0;1} with 2 targets give 5 instructions
                // placed in those same two branches.
                IEnumerable<SYRONIX.ABB_Instructions.TriggMove> tM = TargetList.get_DataList(i).Select(x => new SYRONIX.ABB_Instructions.TriggMove(x.Value,
                             (TriggMoveType)dropDownUI.SelectionsID[0], predefSpeedData, Tdata, predefZoneData));
                InstructionList.AddRange(tM, TargetList.Paths[i]);
            }
            DA.SetDataTree(0, InstructionList);
        }

        private bool CheckFlags()
        {
            // Returns true as soon as any dropdown in any group holds a -1 selection, and false if
            // none does, including when Groups has no dropdowns.
            bool flags = false;
            foreach (Builtin_UI_Group group in Groups)
                foreach (UI_Element el in group.UIElements)
                    if (el is Builtin_Dropdown_UI element1)
                        if (element1.SelectionsID.Contains(-1))
                        {
                            flags = true;
                            return flags;
                        }
            return flags;
        }
    }
}
