/*
 * A Grasshopper component with no inputs that reads the license file from the SYRONIX license
 * path, decrypts it and parses it as JSON. It then runs the availability check and outputs the
 * list built by licenseCompose. An exception from any of these steps is caught and shown as an
 * error, and the output stays empty.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text.Json;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.CustomUI;
using SYRONIX.Utils;

namespace SYRONIX.GH.Setup
{
    /// <summary>
    /// SYRONIX - License Check
    /// Reads and decrypts the license file, checks it and outputs its contents.
    /// </summary>
    public class GERTYGHLicense : GH_Component
    {
        #region initialization
        public GERTYGHLicense()
        : base("SYRONIX License",
              "License Check",
              "License Check",
              "SYRONIX",
              "Setup")
        { }
        #endregion

        #region UI Options

        #endregion

        #region setup
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.Key;
        public override Guid ComponentGuid => new Guid("1D94DCD3-2A95-4C4F-AA13-9EEC87F8A1BE");
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("License StringPath", "LS", "License string path, if null, license file does not exist", GH_ParamAccess.list); 
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

            // An instance is needed because licenseAvailability and licenseCompose are called on
            // an object, while reading and decrypting are static calls.
            SYRONIXLicense licensecheck = new SYRONIXLicense();
            try
            {
                // The nested calls run from the inside out: get the license path, read that file,
                // then decrypt its contents.
                GH_String DecryptedLicense = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
                // The decrypted text must be JSON matching SYRONIXLicenseData_Json; malformed text
                // throws and is reported as an error.
                SYRONIXLicenseData_Json EdnnJSON = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(DecryptedLicense.Value);
                

                // This runs before licenseCompose, and any return value is ignored. It can
                // therefore stop the output only by throwing.
                licensecheck.licenseAvailability(EdnnJSON);
                var Tr = licensecheck.licenseCompose(EdnnJSON);
                DA.SetDataList(0, Tr);
            }catch (Exception e)
            {
                // Errors from reading, decrypting, parsing or checking all end here as one error
                // message, and no output is set.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message);
            }
        }
        #endregion
    }
}
