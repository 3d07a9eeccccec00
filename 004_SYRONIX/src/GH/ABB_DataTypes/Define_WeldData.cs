/*
 * Builds a WeldData from a name, arc data, optional weave data and a weld-speed slider, and also
 * outputs the declaration text that WeldData writes. The constructor reads and decrypts the
 * license file and deserializes it. From that data it derives two flags: public if any Package
 * entry equals 2, and authorized if Authority is 0 or 1. Those flags, together with the expiry
 * state, decide both Exposure and whether SolveInstance produces anything. Each successful solve
 * adds the name to ToRegister and passes the component to the document's manager, which checks
 * variable names and stores program data. ClearData empties ToRegister before the next solution,
 * and an ObjectsDeleted handler drops the managed data when the component is deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using SYRONIX.ABB_DataTypes;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.Params;
using SYRONIX.Utils;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Runtime;
using Rhino.Geometry;
using SYRONIX.GH.GlobalComponentHelper;
using SYRONIX.GH.CustomUI.Containers;
using Grasshopper.Kernel.Attributes;

namespace SYRONIX.GH.ABB_DataTypes
{
    public class Define_WeldData : GH_Component, IGERTYCompManager
    {

        SYRONIXLicense License;
        GH_String LicenseKeyString;
        SYRONIXLicenseData_Json LicenseData;
        GH_Boolean LicenseActiveAsPublic;
        GH_Boolean LicenseActiveAsAuthorized;

        bool unique = true;
        public bool IsUnique
        {
            get { return unique; }
            set { unique = value; }
        }

        List<string> registered = new List<string>();
        public List<string> Registered
        {
            get { return registered; }
            set { registered = value; }
        }

        /// <summary>
        /// Has a getter only, so the same list object persists and is emptied in ClearData rather
        /// than replaced.
        /// </summary>
        List<string> toRegister = new List<string>();
        public List<string> ToRegister
        {
            get { return toRegister; }
        }

        /// <summary>
        /// Reassigned on every licensed solve from the current document. DocumentObjectsDeleted
        /// relies on it being set.
        /// </summary>
        SYRONIXCompManager Manager;

        List<Builtin_UI_Group> UI_Groups;


        public override Guid ComponentGuid => new Guid("30D2EA6A-E040-4A4D-8B0B-7176D9A26A85");

        public Define_WeldData() : base
        (
            "DefWeld", "DefWeld",
            "Define Weld parameters (Built-in machine process).",
            ComponentInfo.CATEGORY, ComponentInfo.SUBCATEGORY
        )
        {
            License = new SYRONIXLicense();
            LicenseKeyString = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            LicenseData = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(LicenseKeyString.Value);
            License.licenseAvailability(LicenseData);
            LicenseActiveAsPublic = new(false);
            LicenseActiveAsAuthorized = new(false);

            // Stops at the first entry equal to 2. For example, Package {1, 2, 3} sets false at
            // index 0, then true at index 1, and breaks. An empty Package leaves the flag false.
            for (int i = 0; i < LicenseData.Package.Length; i++)
            {
                if (LicenseData.Package[i] == 2)
                {
                    LicenseActiveAsPublic = new(true);
                    break;
                }
                else
                {
                    LicenseActiveAsPublic = new(false);
                    continue;
                }
            }

            if (LicenseData.Authority == 0 || LicenseData.Authority == 1)
            {
                LicenseActiveAsAuthorized = new(true);
            }
            else LicenseActiveAsAuthorized = new(false);
        }

        public override GH_Exposure Exposure
        {
            get
            {
                // An authorized license shows the component in the tertiary band. Otherwise it is
                // hidden unless the public flag is set.
                if (LicenseData.Authority == 0 || LicenseData.Authority == 1)
                {
                    return GH_Exposure.tertiary;
                }
                else if (!LicenseActiveAsPublic.Value)
                {
                    return GH_Exposure.hidden;
                }
                else
                {
                    return GH_Exposure.tertiary;
                }
            }
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.WeldDefinition;

        /// <summary>
        /// Clearing here keeps ToRegister limited to names from the current solution, one per
        /// SolveInstance call, instead of accumulating across recomputes.
        /// </summary>
        public override void ClearData()
        {
            base.ClearData();
            ToRegister.Clear();
        }

        public override void CreateAttributes()
        {
            UI_Groups = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group(
                    "General",
                    new List<UI_Element> 
                    {
                        new Builtin_Slider_UI("Weld Speed", 0, 15, 0, 1, true)
                    },
                    true)
            };
            m_attributes = new Builtin_UI_Attributes(this, UI_Groups);
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Weld Data Name", "Name", "Weld Data Name.", GH_ParamAccess.item, "WD Default");
            pManager.AddParameter(new Param_ABB_ArcData(), "Arc Data", "ArcData", "Arc Data.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_ABB_WeaveData(), "Weave Data", "WeaveData", "Weave Data.", GH_ParamAccess.item);
            // Only Weave Data is optional. Its GetData result is ignored below, so weaveData stays
            // null when nothing is wired.
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_WeldData(), "Weld Data", "WeldData", "IO Data.", GH_ParamAccess.item);
            pManager.AddTextParameter("ABB Type Declaration", "ABBType", "ABB RAPID type declaration for WeldData.", GH_ParamAccess.item);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Expiry is checked first, so an expired license outputs nothing even when both flags
            // are set.
            if(License.licAvailability == SYRONIXLicense.LicenseAvailability.Expired)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Your license for ObnoBexWeld has expired, please get a new one.");
                return;
            }
            else
            {
                if (LicenseActiveAsPublic.Value || LicenseActiveAsAuthorized.Value)
                {
                    string name = "";
                    ArcData arcData = null;
                    WeaveData weaveData = null;
                    // The name falls back to "WD Default", but Arc Data has no default. A missing
                    // Arc Data ends the solve before any output or registration.
                    if (!DA.GetData(0, ref name)) return;
                    if (!DA.GetData(1, ref arcData)) return;
                    DA.GetData(2, ref weaveData);

                    var sliderUI_Temp = UI_Groups[0].UIElements[0] as Builtin_Slider_UI;

                    var weldData = new WeldData(name, arcData, sliderUI_Temp.CurrentValue, weaveData);
                    var weldData_RAPIDType = weldData.Write_ABBType_Declaration();

                    DA.SetData(0, weldData);
                    DA.SetData(1, weldData_RAPIDType);
                    // The name is registered only after both outputs are set, so a solve that
                    // returned early adds nothing.
                    ToRegister.Add(name);

                    var doc = OnPingDocument();
                    Manager = SYRONIXDocManager.GetSYRONIXCompManager(doc);

                    Manager.CheckVariableNames_and_StoreProgramData(this);

                    if (doc != null)
                    {
                        // Removing before adding keeps exactly one subscription of this handler,
                        // however many times the component solves.
                        doc.ObjectsDeleted -= this.DocumentObjectsDeleted;
                        doc.ObjectsDeleted += this.DocumentObjectsDeleted;
                    }
                }
                else if (!LicenseActiveAsPublic.Value && !LicenseActiveAsAuthorized.Value)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No active FGPL-3 license was found for this machine / Hardware ID.");
                    return;
                }
            }
            
        }

        public void DocumentObjectsDeleted(object sender, GH_DocObjectEventArgs e)
        {
            // The event fires for any deletion in the document. Only deletions that include this
            // component clear its managed data.
            if (e.Objects.Contains(this))
            {
                Manager.DeleteManagedData(this);
            }
        }
    }

}
