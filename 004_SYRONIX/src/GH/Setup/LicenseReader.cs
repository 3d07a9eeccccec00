/*
 * A Grasshopper component for reading stored licenses. At construction it reads the local license,
 * decrypts it and parses it as JSON. Its Authority value decides both ribbon visibility and
 * whether a solve does anything. A solve looks up a license by a name built from the user name and
 * optional key items, then decrypts and parses it. It outputs a readable summary together with the
 * still-encrypted text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.Json;
using Grasshopper.Kernel;
using SYRONIX.Utils;
using SYRONIX.Enum;
using Grasshopper.Kernel.Types;


namespace SYRONIX.GH.Setup
{
    public class LicenseReader : GH_Component
    {
        GH_String PlainTextLicense;

        SYRONIXLicenseData_Json syronixLicense;

        public LicenseReader() : base("License Reader", "License Reader", "License Reader", "00. SYRONIX", "0. Setup")
        {
            // This runs whenever the component is created. Deserialize throws if the decrypted
            // text is not valid JSON for this type, so creating the component fails in that case.
            PlainTextLicense = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            syronixLicense = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(PlainTextLicense.Value);
        }

        public override GH_Exposure Exposure
        {
            get 
            {
                // Only authority 0 shows the component in the ribbon; any other value hides it.
                if (syronixLicense.Authority == 0)
                {
                    return GH_Exposure.secondary;
                }
                else
                {
                    return GH_Exposure.hidden;
                }
            }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get 
            {
                return Properties.Resources.licInfo;
            }
        }
        public override Guid ComponentGuid => new Guid("d809ee65-37f9-4707-b9d2-b52b20228ff9");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Username", "Username", "Username", GH_ParamAccess.item);
            pManager.AddTextParameter("SYRONIXKey", "SYRONIXKey", "Dectyption Key", GH_ParamAccess.list);
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("License Infomation", "LicInfo", "LicInfo", GH_ParamAccess.list);
            pManager.AddTextParameter("Encrypted key", "Encrypt Txt", "Encrypted Key", GH_ParamAccess.item);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The same check is repeated at solve time, so a copy already on the canvas outputs
            // nothing without authority 0.
            if (syronixLicense.Authority != 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "License check does not have required authority level to read/write SYRONIX licenses");
                return;
            }

            GH_String UsrName = new GH_String();
            List<GH_String> SYRONIXKey = new List<GH_String>();
            SYRONIXLicense SYRONIXData = new SYRONIXLicense();
            // The user name is required, while the key list is optional.
            if (!DA.GetData("Username", ref UsrName)) return;
            DA.GetDataList(1, SYRONIXKey);

            string cypheredLic;
            string plainTextLicense;
            SYRONIXLicenseData_Json licJson;
            List<string> licReadout = new List<string>();

            // With no key items, the stored license is looked up by the user name alone. With key
            // items, the other branch indexes [0] and [1], so it needs at least two.
            if (SYRONIXKey.Count <= 0)
            {
                 cypheredLic = SYRONIXLicense.licenseRead(new GH_String(UsrName.Value));
                 plainTextLicense = SYRONIXLicense.SYRONIXDecrypt(cypheredLic);
                licJson = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(plainTextLicense);

                licReadout = SYRONIXData.licenseInfoJustShow(licJson);

                DA.SetDataList(0, licReadout);
                DA.SetData("Encrypted key", cypheredLic);
            }
            else
            {
                // With a key, the name passed to licenseRead is built from the user name, then the
                // second key item, "_", the first key item, and "_SYRONIX". The order of the key
                // items must match the order they were used when the name was stored.
                cypheredLic = SYRONIXLicense.licenseRead(new GH_String(string.Concat(UsrName.Value, SYRONIXKey[1].Value, "_", SYRONIXKey[0].Value, "_SYRONIX")));
                // For user "u" and keys ["a", "b"], the lookup name above is "ub_a_SYRONIX". From
                // here on the steps match the no-key branch, so both branches give outputs of the
                // same shape.
                plainTextLicense = SYRONIXLicense.SYRONIXDecrypt(cypheredLic);
                licJson = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(plainTextLicense);

                licReadout = SYRONIXData.licenseInfoJustShow(licJson);
                DA.SetDataList(0, licReadout);
                DA.SetData("Encrypted key", cypheredLic);
            }
        }

    }
}
