/*
 * A component with no inputs that outputs a schedule number and a procedure code chosen from a
 * dropdown on its face. License loading, the public and authorized flags, Exposure and the expiry
 * check follow the same rules as the other license-gated components. CreateAttributes builds the
 * dropdown from two paired label lists and wraps it in custom attributes. SolveInstance then reads
 * the dropdown's selections, so CreateAttributes must run before any solve. Any failure while
 * reading the selections turns into a warning, and no data is output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using SYRONIX.GH.CustomUI;
using SYRONIX.Utils;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Attributes;
using Rhino;

namespace SYRONIX.GH.ABB_DataTypes
{
    public class TPSWeldPrograms : GH_Component
    {
        SYRONIXLicense License;
        GH_String LicenseKeyString;
        SYRONIXLicenseData_Json LicenseData;
        GH_Boolean LicenseActiveAsPublic;
        GH_Boolean LicenseActiveAsAuthorized;

        TPS_XML_Dropdown_UI dropDown;

        /// <summary>
        /// Paired by index with TextRightList: each of the four labels goes with the text at the
        /// same position, and both lists are handed to the dropdown.
        /// </summary>
        List<string> TextLeftList = new List<string>() { "Arc", "LIFTarc_Start", "FastArc", "LIFTarc_Motion" };
        List<string> TextRightList = new List<string>() { "TPS500iSynchroStandardGMAW5_220ipmS_Original", "TPS500iSynchroStandardGMAW5_220ipmS_Original", "TPS500iSynchroLowHeatInputAluminum3_375ipmC_Original", "TPS500iSynchroStandardGMAW5_220ipmS_Original" };

        public override Guid ComponentGuid => new Guid("37D8B668-6D79-4B28-AEA6-F5D6480CB34A");

        public TPSWeldPrograms()
          : base("TPS/i WeldPrograms", "TPSWeldPrograms",
              "Outputs a list of TPS/i Welding Programs, with all available welding processes according to the FANUC Taught Program that is loaded.",
              ComponentInfo.CATEGORY, ComponentInfo.SUBCATEGORY)
        {
            License = new SYRONIXLicense();
            LicenseKeyString = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            LicenseData = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(LicenseKeyString.Value);
            License.licenseAvailability(LicenseData);
            LicenseActiveAsPublic = new(false);
            LicenseActiveAsAuthorized = new(false);

            // Public if any Package entry is 2. The loop breaks at the first match, and an empty
            // Package leaves the flag false.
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
                // An authorized license is always shown. Otherwise the component is hidden unless
                // the public flag is set.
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

        protected override System.Drawing.Bitmap Icon => Properties.Resources.FANUCWeldProgram;

        public override void CreateAttributes()
        {
            dropDown = new TPS_XML_Dropdown_UI(this, TextLeftList, TextRightList);
            m_attributes = new TPS_WeldProg_CustomAttributes(this, dropDown);
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("Schedule", "Sch",
              "The schedule of the welding sequence. Connect this to Ptr #1 from the CALL WELDSEQ action block of the native ArcTool.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Weld Procedure", "WP",
              "The welding procedure of the welding sequence.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if(License.licAvailability == SYRONIXLicense.LicenseAvailability.Expired)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Your license for ObnoBexWeld has expired, please get a new one.");
                return;
            }
            else
            {
                if (LicenseActiveAsPublic.Value || LicenseActiveAsAuthorized.Value)
                {
                    // Both outputs start at 0, so a procedure letter not matched below still
                    // yields procedure 0.
                    GH_Integer weldScheduleIndex = new(0);
                    GH_Integer weldProcedureIndex = new(0);
                    try
                    {
                        // A fourth selection ID of -1 is treated as no selection and sent to the
                        // warning path through the throw below.
                        if (dropDown.SelectionsID[3] != -1)
                        {
                            // Keeps only the digit characters of selection 2 and joins them. For
                            // example, "Sch 12" becomes "12", which gives 12, and "A1B2" also
                            // gives 12. Text with no digits leaves an empty string, which
                            // Convert.ToDecimal rejects with a FormatException caught below.
                            weldScheduleIndex = new((int)Convert.ToDecimal(new string(dropDown.Selections[2].ToCharArray().Where(char.IsDigit).ToArray())));
                            // Only the first character of selection 3 counts: S gives 0, P gives
                            // 1, C gives 7. An empty selection throws here and ends up in the
                            // catch.
                            switch (dropDown.Selections[3][0])
                            {
                                case 'S':
                                    weldProcedureIndex = new(0);
                                    break;
                                case 'P':
                                    weldProcedureIndex = new(1);
                                    break;
                                case 'C':
                                    weldProcedureIndex = new(7);
                                    break;
                            }
                        }
                        else
                        {
                            throw new Exception("WeldPrograms not available to display, please reload.");
                        }
                    }
                    catch(Exception e) 
                    {
                        // Both the thrown "not available" message and any parse or index failure
                        // surface as a warning, and neither output is set.
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, e.Message);
                        return;
                    }
                    DA.SetData(0, weldScheduleIndex);
                    DA.SetData(1, weldProcedureIndex);
                }
                else if (!LicenseActiveAsPublic.Value && !LicenseActiveAsAuthorized.Value)
                {
                    // Reached whenever neither license flag is set, since this condition negates
                    // the one above.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No active FGPL-3 license was found for this machine / Hardware ID.");
                    return;
                }
            }
                
        }
    }
}
