/*
 * A component with no inputs that outputs one integer taken from the second selection of a
 * dropdown on its face. The license file is read and decrypted in the constructor, and the same
 * public and authorized flags as the sibling components control both Exposure and whether
 * SolveInstance outputs anything. CreateAttributes builds the dropdown from two paired label lists
 * and wraps it in custom attributes. SolveInstance reads from that dropdown, so it depends on
 * CreateAttributes having run. Any failure while parsing the selection turns into a warning with
 * no output.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using SYRONIX.GH.CustomUI;
using SYRONIX.Utils;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Grasshopper.Kernel.Attributes;

namespace SYRONIX.GH.ABB_DataTypes
{
    public class TPSiWeldPrograms : GH_Component
    {
        SYRONIXLicense License;
        GH_String LicenseKeyString;
        SYRONIXLicenseData_Json LicenseData;
        GH_Boolean LicenseActiveAsPublic;
        GH_Boolean LicenseActiveAsAuthorized;

        TPSi_XML_Dropdown_UI dropDown;
        /// <summary>
        /// Paired by index with TextRightList, two labels and two texts, both handed to the
        /// dropdown.
        /// </summary>
        List<string> TextLeftList = new List<string>() { "Arc", "LIFTarc" };
        List<string> TextRightList = new List<string>() { "TPSiCustom2tool", "TPSiCustom2tool" };

        public override Guid ComponentGuid => new Guid("94845132-C0BE-4F10-855E-27ACB2F36E60");

        public TPSiWeldPrograms()
          : base("TPSiWeldPrograms", "TPSiWeldPrograms",
              "Outputs a List of TPSiWelding Programs. Insert at R275 +T1 IRC5+EIO_HW Parameter path: EIO/IO_Devices/EIO_nordic_sem_5/RAPID_INT_001_BroadcastBLE",
              ComponentInfo.CATEGORY, ComponentInfo.SUBCATEGORY)
        {
            License = new SYRONIXLicense();
            LicenseKeyString = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            LicenseData = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(LicenseKeyString.Value);
            License.licenseAvailability(LicenseData);
            LicenseActiveAsPublic = new(false);
            LicenseActiveAsAuthorized = new(false);

            // Stops at the first Package entry equal to 2. Every earlier non-matching entry leaves
            // the flag false, and so does an empty Package.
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

            // Authority 0 or 1 counts as authorized whatever the Package contents are.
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
                // Authorized licenses always show the component. Other licenses hide it unless the
                // public flag is set.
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

        protected override System.Drawing.Bitmap Icon => Properties.Resources.WeldProgram;

        public override void CreateAttributes()
        {
            dropDown = new TPSi_XML_Dropdown_UI(this, TextLeftList, TextRightList);
            m_attributes = new TPSi_WeldProg_CustomAttributes(this, dropDown);
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("WeldProgram Index", "Index",
              "The index of the WeldProgram Identifier.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Expiry is tested before either flag, so an expired license blocks output even for
            // authorized data.
            if(License.licAvailability == SYRONIXLicense.LicenseAvailability.Expired)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Your license for ObnoBexWeld has expired, please get a new one.");
                return;
            }
            else
            {
                if (LicenseActiveAsPublic.Value || LicenseActiveAsAuthorized.Value)
                {
                    // Stays 0 when the second selection is null, so an empty selection still
                    // outputs 0 rather than warning.
                    GH_Integer weldProgramIndex = new(0);
                    try
                    {
                        // Parses the whole selection as a decimal with the current culture, then
                        // casts, which truncates toward zero. For example, "3" gives 3 and "3.7"
                        // gives 3. Non-numeric text throws a FormatException.
                        if(dropDown.Selections[1] != null) weldProgramIndex = new GH_Integer((int)Convert.ToDecimal(dropDown.Selections[1]));
                    }
                    catch
                    {
                        // The bare catch covers both parse errors and failures while indexing
                        // Selections. It warns and sets no output.
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "WeldPrograms not available to display, please reload.");
                        return;
                    }
                    DA.SetData(0, weldProgramIndex);
                }
                else if (!LicenseActiveAsPublic.Value && !LicenseActiveAsAuthorized.Value)
                {
                    // Taken whenever neither license flag is set, since this test negates the one
                    // above.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No active FGPL-3 license was found for this machine / Hardware ID.");
                    return;
                }
            }
            

        }
    }
}
