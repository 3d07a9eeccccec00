/*
 * Builds a Grasshopper component that turns a tree of robot targets, plus one seam data and one
 * weld data item, into a tree of Arc instructions with one Arc per target and the input branch
 * paths kept. The constructor reads and parses license data, and the Exposure getter uses it to
 * decide whether the component appears. CreateAttributes builds a dropdown and a switch that
 * SolveInstance later reads by position, so attributes must exist before a solve. The dropdowns
 * choose arc type, speed and zone. The two switches give the first or last target of each branch a
 * -1 zone and the verbatim text \Conc, instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.Json;
using SYRONIX.ABB_DataTypes;
using SYRONIX.ABB_Instructions;
using SYRONIX.Enum;
using SYRONIX.Utils;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.Goos;
using SYRONIX.GH.Params;

namespace SYRONIX.GH.ABB_Instructions
{
    public class ABB_ArcMove : GH_Component
    {
        /// <summary>
        /// License state, decrypted license text and its parsed form. All three are filled once in
        /// the constructor, and jsonLicenData is read again on every Exposure query.
        /// </summary>
        private SYRONIXLicense       syronix_License;
        private GH_String          gH_String;
        private SYRONIXLicenseData_Json jsonLicenData;
        
        /// <summary>
        /// Created in CreateAttributes and read by SolveInstance and HasDropdownNull, so it stays
        /// null until attributes are created.
        /// </summary>
        private List<Builtin_UI_Group> UI_containers;
        
        /// <summary>
        /// The first entry titles the UI group. The whole list is passed to the dropdown together
        /// with _uiParams.
        /// </summary>
        List<string> _UI_GpName = new List<string>
        {
            "ABB Instruction: Arc Move",
            "Arc",
            "Verbatim"
        };
        
        /// <summary>
        /// Option lists by dropdown index: 0 holds arc type names in enum order, and SolveInstance
        /// casts the selected index straight to ArcType. Index 1 holds speed names and index 2 zone
        /// names; their selected indices are used on PredefinedSpeedValues and
        /// PredefinedZoneValues.
        /// </summary>
        List<List<string>> _uiParams = new List<List<string>>
        {
            System.Enum.GetValues(typeof(ArcType)).Cast<ArcType>().ToList().ConvertAll(s => s.ToString()),
            SpeedData.PredefinedSpeedDataNames.ToList(),
            ZoneData.PredefinedZoneDataNames.ToList()
        };

        /// <summary>
        ///     Initializes a new instance of the ABB_ArcMove class.
        /// </summary>
        public ABB_ArcMove()
            : base(
                "ArcMove",
                "ArcMove",
                "Generate ABB ArcMove Rapid Code.",
                "ABB Instructions",
                "Motion"
            )
        {
            // Reads the license file from the license directory, decrypts it and deserializes the
            // JSON. If the text is not valid JSON, Deserialize throws and the component cannot be
            // constructed.
            syronix_License = new SYRONIXLicense();
            gH_String = new GH_String( SYRONIXLicense.SYRONIXDecrypt( SYRONIXLicense.licenseRead( new GH_String( SYRONIXDirectory.SYRONIXLicDir() ) ) ) );
            jsonLicenData = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>( gH_String.Value );
            syronix_License.licenseAvailability(jsonLicenData);
        }

        /// <summary>
        /// Authority 0 or 1 always gives primary. Otherwise the component is primary only when
        /// Package contains 2, and hidden if it does not. For example, Authority 3 with Package
        /// [1,2] gives primary, and with [1] gives hidden.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                var availableLic = new GH_Boolean(false);
                foreach (var num in jsonLicenData.Package)
                {
                    if (num != 2) continue;
                    availableLic = new GH_Boolean(true);
                }
                switch (jsonLicenData.Authority)
                {
                    case 0:
                    case 1:
                        return GH_Exposure.primary;
                }

                if (!availableLic.Value)
                    return GH_Exposure.hidden;
                return GH_Exposure.primary;
            }
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.SYRONIX_RobArcMove;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("4f8f6cdb-5c08-414b-8632-b0b52b4b02ec"); }
        }
        
        /// <summary>
        /// SolveInstance fetches the dropdown at index 0 and the switch at index 1 of this group,
        /// so that order must be kept. Both switches start on.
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
                                new List<string> {"FromIsJointTarget", "ToIsJointTarget" },
                                new List<bool> {true, true}
                            )
                        },
                        true
                    )
            };
            m_attributes = new Builtin_UI_Attributes(this, UI_containers );
        }

        /// <summary>
        ///     Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Tree access keeps the branch structure, which SolveInstance copies to the output.
            pManager.AddParameter(new Param_ABB_RobTarget(), "AbsTargets", "Targets",
                "Robot RobTarget Instruction", GH_ParamAccess.tree);
            // Item access: the same seam and weld values are shared by every Arc produced in a
            // solve.
            pManager.AddParameter(new Param_ABB_SeamData(), "SeamData", "SData", "Seam Data", GH_ParamAccess.item);
            pManager.AddParameter(new Param_ABB_WeldData(), "WeldData", "WData", "Weld Data", GH_ParamAccess.item);
        }

        /// <summary>
        ///     Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_Instruction(), "ArcMove", "AMove",
                "ArcMove Instruction Data Tree", GH_ParamAccess.tree);
        }
        
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<GH_ABB_RobTarget> rtGoos;
            // Missing targets, seam or weld data end the solve with no output set.
            if (!DA.GetDataTree(0, out rtGoos)) return;
            SeamData seam = null;
            if (!DA.GetData(1, ref seam)) return;
            WeldData weld = null;
            if (!DA.GetData(2, ref weld)) return;
            // A dropdown with selection index -1 would break the list lookups below, so the solve
            // stops with a warning.
            if (HasDropdownNull())
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Inputs cannot be null");
                return;
            }
            
            var arcTypeDropdown = UI_containers[0].UIElements[0] as Builtin_Dropdown_UI;
            var fromIsJointSwitch = UI_containers[0].UIElements[1] as Builtin_Switch_UI;
            // Values[0] is FromIsJointTarget and Values[1] is ToIsJointTarget; both come from the
            // one switch element.
            var fromIsJoint = new GH_Boolean(fromIsJointSwitch.Values[0]);
            var toIsJoint = new GH_Boolean(fromIsJointSwitch.Values[1]);
            // Speed is chosen once per solve from the second dropdown and shared by all Arcs.
            var speed = new SpeedData(SpeedData.PredefinedSpeedValues[arcTypeDropdown.SelectionsID[1]]);
            var ins = new DataTree<Arc>();
            for (int i = 0; i < rtGoos.PathCount; i++)
            {
                var moveBranchList = new List<Arc>();
                for (int j = 0; j < rtGoos.get_DataList(i).Count; j++)
                {
                    var verbatim = "";
                    // The default zone comes from the third dropdown and is rebuilt for each
                    // target, so an override on one target does not leak into the next.
                    var zoneData = new ZoneData(
                        ZoneData.PredefinedZoneValues[arcTypeDropdown.SelectionsID[2]]);
                    // Example: a branch of 4 targets with both switches on gives zone -1 and
                    // \Conc, at j=0 and j=3, while j=1 and j=2 keep the dropdown zone. In a
                    // one-target branch, j is both first and last, so either switch alone applies
                    // the override.
                    if (j == 0 && fromIsJoint.Value)
                    {
                        zoneData = new ZoneData(-1);
                        verbatim = "\\Conc,";
                    }
                    else if (j == rtGoos.get_DataList(i).Count - 1 && toIsJoint.Value)
                    {
                        zoneData = new ZoneData(-1);
                        verbatim = "\\Conc,";
                    }
                    
                    var rt = new Arc(
                        rtGoos.get_DataList(i)[j].Value,
                        (ArcType)arcTypeDropdown.SelectionsID[0],
                        speed,
                        zoneData,
                        seam,
                        weld,
                        verbatim
                    );
                    moveBranchList.Add(rt);
                }
                // Each branch is stored under its input path, so output paths line up with input
                // paths.
                ins.AddRange(moveBranchList, rtGoos.Paths[i]);
            }
            DA.SetDataTree(0, ins);
        }

        /// <summary>
        /// Walks every dropdown in every group and returns true at the first -1 selection index. It
        /// returns false when none is found, including when there are no dropdowns.
        /// </summary>
        private bool HasDropdownNull()
        {
            var nullsExist = new GH_Boolean(false);
            foreach (var groups in UI_containers)
            {
                foreach (var uiEle in groups.UIElements)
                {
                    if (!(uiEle is Builtin_Dropdown_UI dropdown)) continue;
                    if (dropdown.SelectionsID.Contains(-1))
                    {
                        nullsExist = new GH_Boolean(true);
                        return nullsExist.Value;
                    }
                }
            }
            return nullsExist.Value;
        }
    }
}
