/*
 * Grasshopper component that connects to an ABB controller by its ID and outputs its I/O signals,
 * optionally filtered by system type and by unit names. The constructor reads the license once and
 * derives two flags: licRestrict, set when any license package equals 4, and authRestrict, set
 * when Authority equals 0. Those flags decide both whether the component is shown in the ribbon
 * and whether SolveInstance searches. With neither flag set, the solve reports that a full license
 * is required. The filter checklist built in CreateAttributes is read on each solve, and its
 * indices are converted to the numeric codes passed to GetIOSystem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Text.Json;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using SYRONIX.Utils;
using SYRONIX.Enum;
using SYRONIX.GH.Params;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using GH_IO.Serialization;

namespace SYRONIX.GH.Controller
{
    public class SearchingIOSystem : GH_Component
    {
        SYRONIXLicense lic = new SYRONIXLicense();
        GH_String licCode;
        SYRONIXLicenseData_Json licResult;
        /// <summary>
        /// Set once in the constructor; either this flag or authRestrict being true lets the search
        /// run.
        /// </summary>
        GH_Boolean licRestrict;
        GH_Boolean authRestrict;
        List<Builtin_UI_Group> groupList;
        /// <summary>
        /// Checklist labels are the IOFilterType enum values as strings, in declaration order, so a
        /// checked index matches an enum position.
        /// </summary>
        List<string> iOFilterType = System.Enum.GetValues(typeof(IOFilterType)).Cast<IOFilterType>().ToList().ConvertAll(c => c.ToString());
        public SearchingIOSystem() : base($"Search IO System", $"IOSys", $"Searching I/O system from controller", $"Builtin", $"ABB Robotics") 
        {
            licCode = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead (new GH_String( SYRONIXDirectory.SYRONIXLicDir() ) ) ) );
            licResult = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(licCode.Value);
            lic.licenseAvailability(licResult);
            licRestrict = new GH_Boolean(false);
            authRestrict = new GH_Boolean(false);

            // The loop stops at the first package equal to 4; an empty Package array leaves
            // licRestrict false, as initialised above.
            for (int i = 0; i < licResult.Package.Length; i++)
            {
                if((int)(licResult.Package[i]) == 4)
                {
                    licRestrict = new GH_Boolean(true);
                    break;
                }
                else 
                {
                    licRestrict = new GH_Boolean(false);
                }
            }
            
            if((int)licResult.Authority == 0) authRestrict = new GH_Boolean(true);
            else authRestrict = new GH_Boolean(false);


        }
        public override void CreateAttributes()
        {
            groupList = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group("Filter Type", new List<UI_Element> 
                {
                    new Builtin_CheckList_UI(this, "Filter signals by system types", new List<int>() {0} ,iOFilterType, "Default: no filter is applied" )
                },true)
            };
            m_attributes = new Builtin_UI_Attributes(this, groupList);
        }
        /// <summary>
        /// Shows the component in the tertiary group when Authority is 0 or licRestrict is set, and
        /// hides it otherwise, matching the condition SolveInstance checks before searching.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                if((int)(licResult.Authority) == 0) { return GH_Exposure.tertiary; }

                if(!licRestrict.Value) { return GH_Exposure.hidden; }

                return GH_Exposure.tertiary;
            }
        }
        public override Guid ComponentGuid => new Guid("{a92b4335-84b3-4bf3-826c-26613284fe63}");
        protected override System.Drawing.Bitmap Icon => Properties.Resources.AD_IOSys_v2;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Run", "Run", "Run to refresh", GH_ParamAccess.item);
            pManager.AddTextParameter("ID", "ID", "ID", GH_ParamAccess.item);
            pManager.AddTextParameter("Unit", "Unit", "(Optional input) Search for specific unit signals", GH_ParamAccess.list);

            // Only Unit is optional; a missing Run or ID ends the solve early.
            pManager[2].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Signal", "Signal", "IO signals from controller", GH_ParamAccess.tree);
            pManager.AddTextParameter("Matched Signal", "Matched Signal", "Final filtered signals based on input \"Unit\", if None found, it will show all signals", GH_ParamAccess.tree);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if(lic.licAvailability == SYRONIXLicense.LicenseAvailability.Available)
            {
                // license restriction
                if(licRestrict.Value || authRestrict.Value)
                {
                    // filter selection
                    Builtin_CheckList_UI checkListOption = groupList[0].UIElements[0] as Builtin_CheckList_UI;
                    // The keys of SelectionsDic are the checked checklist indices; with nothing
                    // checked the array is empty and no filter codes are passed on.
                    int[] selectedFilterOptions = checkListOption.SelectionsDic.Keys.ToArray();

                    // declaration
                    GH_Boolean run = new GH_Boolean();
                    GH_Guid controllerID = new GH_Guid();
                    GH_Structure<GH_String> iOSystem;
                    GH_Structure<GH_String> matchedIO;
                    List<GH_String> UnitNames = new List<GH_String>();

                    // input
                    for (int i = 0; i < selectedFilterOptions.Length; i++)
                    {
                        // Converts each checked index to its filter code: 0 becomes 1, 1 becomes
                        // 2, 2 becomes 4, 3 becomes 8, 4 becomes 16, 5 becomes 32 and 6 becomes
                        // 128. Checking items 1 and 3, for example, gives {2, 8}. Indices outside
                        // 0 to 6 pass through unchanged.
                        if(selectedFilterOptions[i] == 0) selectedFilterOptions[i] = 1;
                        else if (selectedFilterOptions[i] == 1) selectedFilterOptions[i] = 2;
                        else if (selectedFilterOptions[i] == 2) selectedFilterOptions[i] = 4;
                        else if (selectedFilterOptions[i] == 3) selectedFilterOptions[i] = 8;
                        else if (selectedFilterOptions[i] == 4) selectedFilterOptions[i] = 16;
                        else if (selectedFilterOptions[i] == 5) selectedFilterOptions[i] = 32;
                        else if (selectedFilterOptions[i] == 6) selectedFilterOptions[i] = 128;
                    }
                    // Nothing is queried or output unless Run is true and an ID arrives on the
                    // next input.
                    if (!DA.GetData<GH_Boolean>("Run", ref run) || !run.Value) return;
                    // The ID is read as a GH_Guid and passed to the ABBController constructor to
                    // choose the controller to connect to.
                    if (!DA.GetData<GH_Guid>("ID", ref controllerID)) return;
                    // The return value is ignored, so with no Unit input UnitNames stays an empty
                    // list.
                    DA.GetDataList<GH_String>(2, UnitNames);

                    ABBController abbController = new ABBController(controllerID);
                    // The controller is connected before any signal query is made on it.
                    abbController.connectController();
                    
                    // refreshing list
                    iOSystem = abbController.GetIOSystem(selectedFilterOptions);

                    // UnitNames is created non-null above, so this branch runs on every search,
                    // including with an empty unit list.
                    if(UnitNames != null)
                    {
                        // finding specific signals
                        matchedIO = abbController.signalsInUnit(UnitNames);
                        DA.SetDataTree(1, matchedIO);
                    }

                    DA.SetDataTree(0, iOSystem);
                }
                else
                {
                    // Neither flag set means the license gives no access to this search.
                    if(!licRestrict.Value && !authRestrict.Value)
                    {
                        this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Full license required!");
                    }
                }

            }
            else
            {
                // Any availability other than Available, including Expired, ends the solve here
                // with an error.
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Unauthenticated license!");
                return;
            }
        }
    } 
}
