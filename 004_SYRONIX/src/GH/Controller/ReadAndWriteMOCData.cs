/*
 * A Grasshopper component that first checks the decrypted license. If it allows, the component
 * connects to the controller chosen by ID and reads a list of text values with ReadMOC. It turns
 * those values into two planes and a list of text lines. License state is set once in the
 * constructor, and both Exposure and SolveInstance read those cached fields instead of reading the
 * license again. During a solve the values are first parsed into points and quaternions. Only
 * after that are they rewritten with bracket and comma prefixes, because the prefixed strings
 * would no longer parse as numbers.
 */
using SYRONIX.Utils;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System.Drawing;
using System;
using System.Globalization;
using System.Text.Json;

namespace SYRONIX.GH.Controller
{
    public class ReadAndWriteMOCData : GH_Component
    {
        /// <summary>
        /// These five fields are filled once by the constructor and are never updated later, so a
        /// changed license file is only seen by a newly created component.
        /// </summary>
        SYRONIXLicense license;
        GH_String licenseContent;
        SYRONIXLicenseData_Json licenseData;
        GH_Boolean deviceIsAttached;
        GH_Boolean deviceIsCommercial;
        public ReadAndWriteMOCData() : base("ReadAndWriteMOCData", "ReadAndWriteMOCData", "ReadAndWriteMOCData", "Cpntroller", "Packages")
        {
            license = new SYRONIXLicense();
            // The license file is read and decrypted, and the result goes to
            // JsonSerializer.Deserialize, which throws on text that is not valid JSON, so the
            // component cannot be constructed then.
            licenseContent = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            licenseData = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(licenseContent.Value);
            license.licenseAvailability(licenseData);
            deviceIsAttached = new GH_Boolean(false);
            deviceIsCommercial = new GH_Boolean(false);
            // deviceIsAttached ends true if any Package entry equals 4, and the loop stops at the
            // first match; for example Package {1, 4, 2} gives true at index 1, while an empty
            // array leaves it false.
            for (int i = 0; i < licenseData.Package.Length; i++)
            {
                if (licenseData.Package[i] == 4)
                {
                    deviceIsAttached = new GH_Boolean(true);
                    break;
                }
                else
                {
                    deviceIsAttached = new GH_Boolean(false);
                }
            }
            // Authority 0 alone sets the commercial flag.
            if (licenseData.Authority == 0) deviceIsCommercial = new GH_Boolean(true);
            else deviceIsCommercial = new GH_Boolean(false);
        }
        public override GH_Exposure Exposure
        {
            get
            {
                // With Authority 0 the component is shown as secondary; otherwise it is hidden
                // unless a Package entry equaled 4.
                if (licenseData.Authority == 0)
                {
                    return GH_Exposure.secondary;
                }
                else
                {
                    if (deviceIsAttached.Value == false)
                    {
                        return GH_Exposure.hidden;
                    }
                    else
                    {
                        return GH_Exposure.secondary;
                    }
                }
            }
        }
        public override Guid ComponentGuid => new Guid("{e3dd6234-41dd-428b-85e5-3f90a3fccd3d}");
        protected override Bitmap Icon
        {
            get { return Properties.Resources.ReadAndWriteMOCData; }
        }


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // This input is registered as text but read in SolveInstance into a GH_Guid, so the
            // value must convert to a GUID for GetData to succeed.
            pManager.AddTextParameter("ControllerID", "ControllerID", "ControllerID", GH_ParamAccess.item);
        }


        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Output 0 is set by index in SolveInstance, so this registration must stay first.
            pManager.AddTextParameter("Robtarget_Text", "Robtarget_Text", "Robtarget_Text", GH_ParamAccess.list);
            pManager.AddPlaneParameter("TCPPlane", "TCPPlane", "TCPPlane", GH_ParamAccess.item);
            pManager.AddPlaneParameter("DateumPlane", "DateumPlane", "DateumPlane", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (license.licAvailability == SYRONIXLicense.LicenseAvailability.Available)
            {
                // Either flag unlocks the solve; the else-if below is the exact complement of this
                // test, so it catches every remaining case.
                if (deviceIsAttached.Value == true || deviceIsCommercial.Value == true)
                {
                    GH_Guid controllerId = new GH_Guid();
                    // If no ID arrives, the solve ends with no outputs and no message.
                    if (!DA.GetData("ControllerID", ref controllerId)) return;
                    ABBController abbController = new ABBController(controllerId);
                    abbController.connectController();
                    GH_String[] mocData = abbController.ReadMOC();
                    // The pure quaternions (0,1,0,0) and (0,0,1,0) hold the world X and Y axes;
                    // conjugating them by a rotation below yields the rotated axes, which are read
                    // back through Vector.
                    Quaternion qTCPP = new Quaternion(0, 1, 0, 0);
                    Quaternion qTCPP_vec3 = new Quaternion(0, 0, 1, 0);
                    Quaternion qDP = new Quaternion(0, 1,0, 0);
                    Quaternion qDP_vec3 = new Quaternion(0, 0, 1, 0);
                    // The reading is treated as position x, y, z at indices 0 to 2, orientation at
                    // 3 to 6, datum origin at 7 to 9 and datum orientation at 10 to 13. ReadMOC
                    // must return at least 14 entries. Parsing uses the invariant culture and throws
                    // on any text that does not parse as a number.
                    Quaternion Rot_TCPP = new Quaternion(double.Parse(mocData[3].Value, CultureInfo.InvariantCulture), double.Parse(mocData[4].Value, CultureInfo.InvariantCulture), double.Parse(mocData[5].Value, CultureInfo.InvariantCulture), double.Parse(mocData[6].Value, CultureInfo.InvariantCulture));
                    Quaternion Rot_DP = new Quaternion(double.Parse(mocData[10].Value, CultureInfo.InvariantCulture), double.Parse(mocData[11].Value, CultureInfo.InvariantCulture), double.Parse(mocData[12].Value, CultureInfo.InvariantCulture), double.Parse(mocData[13].Value, CultureInfo.InvariantCulture));
                    // Each q * v * conjugate(q) rotates v. For example, Rot = (0.7071, 0, 0,
                    // 0.7071), a 90 degree turn about Z, maps X (1,0,0) to (0,1,0) and Y to
                    // (-1,0,0). The result is scaled by the squared length of Rot.
                    qTCPP = Rot_TCPP * qTCPP * Rot_TCPP.Conjugate;
                    qTCPP_vec3 = Rot_TCPP * qTCPP_vec3 * Rot_TCPP.Conjugate;
                    qDP = Rot_DP * qDP * Rot_DP.Conjugate;
                    qDP_vec3 = Rot_DP * qDP_vec3 * Rot_DP.Conjugate;
                    Point3d TCPP_origin = new Point3d(Double.Parse(mocData[0].Value, CultureInfo.InvariantCulture), Double.Parse(mocData[1].Value, CultureInfo.InvariantCulture), Double.Parse(mocData[2].Value, CultureInfo.InvariantCulture));
                    Point3d DP_origin = new Point3d(Double.Parse(mocData[7].Value, CultureInfo.InvariantCulture), Double.Parse(mocData[8].Value, CultureInfo.InvariantCulture), Double.Parse(mocData[9].Value, CultureInfo.InvariantCulture));
                    // The plane takes the rotated X as its X direction and the rotated Y as its Y
                    // direction.
                    Plane TCPP = new Plane(TCPP_origin,qTCPP.Vector, qTCPP_vec3.Vector);
                    Plane DP = new Plane(DP_origin, qDP.Vector, qDP_vec3.Vector);
                    // This rewriting must come after all the parsing above. Joined in order, the
                    // 14 entries read movel [[x, y, z], [q1, q2, q3, q4], [ox, oy, oz], [d1, d2,
                    // d3, d4, and any entries past index 13 pass through unchanged.
                    mocData[0] = new GH_String("movel [[" + mocData[0].Value);
                    mocData[1] = new GH_String(", " + mocData[1].Value);
                    mocData[2] = new GH_String(", " + mocData[2].Value);
                    mocData[3] = new GH_String("], [" + mocData[3].Value);
                    mocData[4] = new GH_String(", " + mocData[4].Value);
                    mocData[5] = new GH_String(", " + mocData[5].Value);
                    mocData[6] = new GH_String(", " + mocData[6].Value);
                    mocData[7] = new GH_String("], [" + mocData[7].Value);
                    mocData[8] = new GH_String(", " + mocData[8].Value);
                    mocData[9] = new GH_String(", " + mocData[9].Value);
                    mocData[10] = new GH_String("], [" + mocData[10].Value);
                    mocData[11] = new GH_String(", " + mocData[11].Value);
                    mocData[12] = new GH_String(", " + mocData[12].Value);
                    mocData[13] = new GH_String(", " + mocData[13].Value);
                    // The text list is sent to its output by index, and the two planes are sent by
                    // name.
                    DA.SetDataList(0, mocData);
                    DA.SetData("TCPPlane", TCPP);
                    DA.SetData("DateumPlane", DP);
                }
                else if(deviceIsAttached.Value == false && deviceIsCommercial.Value == false)
                {
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Device is not attached, please get an Ethernet device");
                }
            }
            else
            {
                // This is reached when the constructor's license check did not set the state to
                // Available.
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "License is not valid, please contact sales@vendor.example");
            }
        }
    }
}
