/*
 * A Grasshopper component that outputs the physical address of the first network adapter in
 * enumeration order whose type is Ethernet, GigabitEthernet or FastEthernetFx.
 * PhysicalAddress.ToString returns the hex digits without separators. If no adapter matches, or
 * the enumeration throws, the output is an empty string.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;

using Grasshopper.Kernel;
using Rhino.Geometry;

using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.CustomUI;

namespace SYRONIX.GH.Setup
{
    /// <summary>
    /// SYRONIX - MAC Address
    /// Returns the MAC address of the first Ethernet adapter.
    /// </summary>
    public class GetMACAddress : GH_Component
    {
        #region initialization
        public GetMACAddress()
        : base("Get MAC Address",
              "MAC",
              "Get MAC Address",
              "SYRONIX",
              "Setup")
        { }
        #endregion

        #region UI Options

        #endregion

        #region setup
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.Sword;
        public override Guid ComponentGuid => new Guid("6178CAD4-FA11-4520-A1FC-BF553F60F384");
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) 
        {
            pManager.AddTextParameter("MAC", "MAC", "Return MAC address", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Holds the type of the adapter currently being checked; it is overwritten on every
            // pass of the loop.
            NetworkInterfaceType _type = default(NetworkInterfaceType);
            var mac = string.Empty;
            try
            {
                NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface adapter in nics)
                {
                    _type = adapter.NetworkInterfaceType;
                    if (_type == NetworkInterfaceType.Ethernet || _type == NetworkInterfaceType.GigabitEthernet || _type == NetworkInterfaceType.FastEthernetFx)
                    {
                        // Mac Address 
                        mac = adapter.GetPhysicalAddress().ToString();

                        // Stopping at the first match means later adapters are ignored, so the
                        // result depends on the order the system returns.
                        break;
                    }
                }
            }
            catch
            {
            }

            // If no adapter matched or an exception was swallowed, mac is still string.Empty and
            // that value is sent to the output.
            DA.SetData("MAC", mac);
        }
        #endregion
    }
}
