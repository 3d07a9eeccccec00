/*
 * A Grasshopper component that queries WMI for Win32_USBHub devices and returns two index-aligned
 * lists. The ProductID output holds each full DeviceID. The VendorID output holds the third
 * backslash-separated segment of the same ID.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.CustomUI;
using SYRONIX.Utils;

using System.Management;

namespace SYRONIX.GH.Setup
{
    /// <summary>
    /// USB Hub IDs
    /// Returns the device IDs of the USB hubs and the last part of each ID
    /// </summary>
    public class GetUSBIDs : GH_Component
    {
        SYRONIXLicense license;

        #region initialization
        public GetUSBIDs()
        : base("Get USB IDs",
              "USB IDs",
              "USB IDs",
              "SYRONIX",
              "Setup")
        {
            license = new SYRONIXLicense();

        }
        #endregion

        #region UI Options

        #endregion

        #region setup
        public override Guid ComponentGuid => new Guid("88286921-4118-479C-9DF9-87A2F387EF8A");
        protected override Bitmap Icon => Properties.Resources.Usb;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("ProductID", "PID", "Vendor ID", GH_ParamAccess.list);
            pManager.AddTextParameter("VendorID", "VID", "VID", GH_ParamAccess.list);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<GH_String> deviceList = new List<GH_String>();

            List<GH_String> PIDList = new List<GH_String>();

            // The WMI query through System.Management works only on Windows; every returned hub
            // adds one entry to each list.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from Win32_USBHub");
            foreach (ManagementObject device in searcher.Get())
            {
                var a = device.Properties["DeviceID"];

                deviceList.Add(new GH_String($"{a.Value.ToString()}"));
                // This reads the same DeviceID property again, so both lists come from one value
                // for each device.
                var p0 = device.Properties["DeviceID"];

                var p1 = p0.Value.ToString();
                // For example, "USB\ROOT_HUB30\4&1A&0&0" splits into three parts, and P2[2] is
                // "4&1A&0&0". An ID with fewer than three segments throws
                // IndexOutOfRangeException, and nothing here catches it.
                string[] P2 = p1.Split('\\');
                PIDList.Add(new GH_String($"{P2[2]}"));

            }

            // The full IDs go to the first output and the trailing segments to the second, in the
            // same order.
            DA.SetDataList("ProductID", deviceList);
            DA.SetDataList("VendorID", PIDList);
        }
        #endregion
    }
}
