/*
 * Grasshopper component that, when its Run input is true, scans for ABB controllers of the type
 * picked in a dropdown. It outputs their information as a tree and their selection IDs as a list.
 * The constructor reads and decrypts the license file once and records its availability, and
 * SolveInstance stops with an error when that availability is Expired. CreateAttributes builds the
 * dropdown group that SolveInstance later reads back through groupList, so the attributes must
 * exist before the first solve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Text.Json;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using SYRONIX.Utils;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using GH_IO.Serialization;

namespace SYRONIX.GH.Controller
{
    public class ScanABBController : GH_Component
    {
        /// <summary>
        /// Its licAvailability is set once in the constructor and checked at the start of every
        /// solve.
        /// </summary>
        SYRONIXLicense lic = new SYRONIXLicense();
        GH_String licCode;
        SYRONIXLicenseData_Json licResult;
        List<Builtin_UI_Group> groupList;

        /// <summary>
        /// Labels handed to the single dropdown; the first entry is also passed as the dropdown's
        /// last argument.
        /// </summary>
        List<string> controllerList = new List<string>() { "VC" };
        /// <summary>
        /// One inner list of options per dropdown, filled from the ControllerType enum names in
        /// declaration order.
        /// </summary>
        List<List<string>> controllerPairs = new List<List<string>>()
        {System.Enum.GetNames(typeof(SYRONIXController.ControllerType)).ToList()
        };

        public ScanABBController() : base($"Scan Controller", $"ScanCtrler", $"ScanCtrler", $"Builtin", $"ABB Robotics") 
        {
            // Reads the license file from the license directory, decrypts it and parses the JSON
            // into licResult; a file that cannot be parsed makes the deserializer throw from the
            // constructor.
            licCode = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead (new GH_String(SYRONIXDirectory.SYRONIXLicDir() ) ) ) );
            licResult = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(licCode.Value);
            lic.licenseAvailability(licResult); 
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        public override Guid ComponentGuid => new Guid($"{{5fdc35da-5bb3-4153-9b14-e1e3c03a0fd4}}");
        protected override System.Drawing.Bitmap Icon => Properties.Resources.AD_ScanController_v2;
        public override void CreateAttributes()
        {
            groupList = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group("Controller Setting", new List<UI_Element> 
                {
                    new Builtin_Dropdown_UI(this, controllerList, new List<int>() {1}, controllerPairs, controllerList[0])
                },true)
            };
            // groupList is kept in a field because SolveInstance reads the dropdown back from
            // groupList[0].UIElements[0].
            m_attributes = new Builtin_UI_Attributes(this, groupList);
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Run", "Run", "Run to refresh", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Information", "Info", "ABB controller information", GH_ParamAccess.tree);
            pManager.AddTextParameter("Selection ID", "ID", "Selection ID", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (lic.licAvailability == SYRONIXLicense.LicenseAvailability.Expired){this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Expired license!"); return;}

            // declaration
            GH_Boolean scan = new GH_Boolean();
            ABBController abbController = new ABBController();
            Builtin_Dropdown_UI controllerOption0 = groupList[0].UIElements[0] as Builtin_Dropdown_UI;
            // SelectionsID[0] holds the chosen option as an integer, which is compared below
            // against ControllerType values cast to int.
            GH_Integer productionOption0 = new GH_Integer(controllerOption0.SelectionsID[0]);

            // input
            if (!DA.GetData<GH_Boolean>("Run", ref scan) || !scan.Value) return;

            // Only Real and Virtual are matched; any other selected value skips scanning but still
            // sets the outputs from the unscanned controller object.
            try
            {
                // A scan is triggered only when the Run input is true.
                if (productionOption0.Value == (int)(SYRONIXController.ControllerType.Real)) { abbController.scanningController(SYRONIXController.ControllerType.Real); }
                else if (productionOption0.Value == (int)(SYRONIXController.ControllerType.Virtual)) { abbController.scanningController(SYRONIXController.ControllerType.Virtual); }
                
                // output
                DA.SetDataTree(0, abbController.systemInfo_ghStr);
                DA.SetDataList(1, abbController.systemID_list);
            }
            catch (Exception err) { this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"{err.Message}"); }
            finally
            {
                // The remark is added on every run that reaches the try, whether the scan
                // succeeded or threw; runs where Run is false or missing return earlier and add no
                // remark.
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, $"(Remark) Scanning ABB controllers");
            }
        }
    }
}
