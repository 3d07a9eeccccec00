// Stand-in for WMI (System.Management), which Windows serves and Mono does not implement.
// It answers the two classes the product queries from this machine's own state:
// Win32_NetworkAdapterConfiguration from System.Net.NetworkInformation, its DHCPEnabled from the
// addresses that `ip -o -4 addr` shows, and Win32_USBHub from what Linux exposes under /sys, or nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace System.Management
{
    public class PropertyData
    {
        internal PropertyData(object value) { Value = value; }
        public object Value { get; }
    }

    public class PropertyDataCollection
    {
        private readonly Dictionary<string, object> values;
        internal PropertyDataCollection(Dictionary<string, object> values) { this.values = values; }
        public PropertyData this[string name]
        {
            get
            {
                if (!values.TryGetValue(name, out object value)) throw new ManagementException("Not found");
                return new PropertyData(value);
            }
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }

    public class ManagementObject
    {
        internal ManagementObject(Dictionary<string, object> values) { Properties = new PropertyDataCollection(values); }
        public PropertyDataCollection Properties { get; }
        public object this[string propertyName] => Properties[propertyName].Value;
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> items;
        internal ManagementObjectCollection(List<ManagementObject> items) { this.items = items; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class ManagementClass
    {
        private readonly string className;
        /// <summary>
        /// The whole path is taken as the class name, so a namespace-qualified path such as
        /// "root\cimv2:Win32_USBHub" ends in "Invalid class". System.Management accepts such paths.
        /// </summary>
        public ManagementClass(string path) { className = path; }
        public ManagementObjectCollection GetInstances() => Wmi.Query(className);
    }

    public class ManagementObjectSearcher
    {
        private readonly string className;
        public ManagementObjectSearcher(string queryString)
        {
            // "Select * From <class>": the class is the word after FROM.
            string[] words = queryString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Only the word after FROM is used, so a WHERE clause is ignored and every row is
            // returned. WMI would filter the instances by it.
            int from = Array.FindIndex(words, w => w.Equals("from", StringComparison.OrdinalIgnoreCase));
            className = from >= 0 && from + 1 < words.Length ? words[from + 1] : "";
        }
        public ManagementObjectCollection Get() => Wmi.Query(className);
    }

    internal static class Wmi
    {
        internal static ManagementObjectCollection Query(string className)
        {
            IEnumerable<Dictionary<string, object>> rows;
            switch (className.ToLowerInvariant())
            {
                case "win32_networkadapterconfiguration": rows = Adapters(); break;
                case "win32_usbhub": rows = UsbDevices(); break;
                default: throw new ManagementException("Invalid class " + className);
            }
            return new ManagementObjectCollection(rows.Select(r => new ManagementObject(r)).ToList());
        }

        /// <summary>
        /// Rows hold only the properties the two queries below set. Any other name throws "Not
        /// found" from the indexer, even where the real WMI class defines that property.
        /// </summary>
        private static Dictionary<string, object> Row() => new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The interfaces holding an IPv4 address that Linux marks dynamic, as it marks an
        /// address a DHCP lease gave; none when ip cannot be run.</summary>
        private static string[] DhcpInterfaces()
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("ip", "-o -4 addr show") { UseShellExecute = false, RedirectStandardOutput = true };
                using (Process ip = Process.Start(info))
                {
                    // One address a line: "<index>: <interface> inet <address>/<prefix> ... [dynamic] ..."
                    return ip.StandardOutput.ReadToEnd().Split('\n').Select(line => line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                        .Where(words => words.Contains("dynamic")).Select(words => words[1]).ToArray();
                }
            }
            catch (Exception) { return new string[0]; }
        }

        private static IEnumerable<Dictionary<string, object>> Adapters()
        {
            string[] dhcp = DhcpInterfaces();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                IPInterfaceProperties props = nic.GetIPProperties();
                string[] addresses = props.UnicastAddresses.Select(a => a.Address.ToString()).ToArray();
                Dictionary<string, object> row = Row();
                row["IPEnabled"] = nic.OperationalStatus == OperationalStatus.Up && addresses.Length > 0;
                row["IPAddress"] = addresses.Length > 0 ? addresses : null;
                row["DHCPEnabled"] = dhcp.Contains(nic.Name);
                yield return row;
            }
        }

        private static string ReadTrimmed(string path) => File.Exists(path) ? File.ReadAllText(path).Trim() : null;

        private static IEnumerable<Dictionary<string, object>> UsbDevices()
        {
            if (!Directory.Exists("/sys/bus/usb/devices")) yield break;
            foreach (string dir in Directory.GetDirectories("/sys/bus/usb/devices"))
            {
                string vendor = ReadTrimmed(Path.Combine(dir, "idVendor"));
                string product = ReadTrimmed(Path.Combine(dir, "idProduct"));
                if (vendor == null || product == null) continue;
                string serial = ReadTrimmed(Path.Combine(dir, "serial")) ?? Path.GetFileName(dir);
                Dictionary<string, object> row = Row();
                row["DeviceID"] = $"USB\\VID_{vendor.ToUpperInvariant()}&PID_{product.ToUpperInvariant()}\\{serial}";
                yield return row;
            }
        }
    }
}
