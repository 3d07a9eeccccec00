/*
 * Capability holds a three-state support status, and its generic subclass adds a min/max range;
 * separately, a helper asks WMI whether the adapter holding a given IP address uses DHCP.
 */
using System.Linq;
using System.Management;

namespace BrataLix
{
    public class Capability
    {
        public Capability()
        {
            Supported = SupportStatus.Unknown;
        } 
        public virtual SupportStatus Supported { get; set; }
        /// <summary>
        /// Unknown and NotSupported both count as unavailable.
        /// </summary>
        public virtual bool IsAvailable => Supported == SupportStatus.Supported;
    }

    public class Capability<T> : Capability where T : struct
    {
        public Capability() { }
        public virtual T MinValue { get; set; }
        public virtual T MaxValue { get; set; }
    }

    public static class NetworkHelpers
    {
        public static bool DetectDHCPEnabled(string networkIPAddress)
        {
            bool result = false;
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();

            foreach (ManagementObject mo in moc)
            {
                // Every adapter is checked, so if several IP-enabled adapters hold the address,
                // the last one's DHCP flag wins; with no match the result stays false.
                if ((bool)mo["ipEnabled"] && ((string[])mo["IPAddress"]).Contains(networkIPAddress))
                {
                    result = (bool)mo["DHCPEnabled"];
                }
            }

            return result;
        }
    }    
}
