/*
 * Checks that a BrataLix capability is available only once marked supported, and that DHCP
 * detection agrees with the lease lifetime the Linux ip tool reports.
 */
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using BrataLix;
using Xunit;

public class CapabilitiesTests
{
    [Fact]
    public void OnlySupportedIsAvailable()
    {
        // A new capability starts as Unknown, and both Unknown and NotSupported read as
        // unavailable.
        var capability = new Capability<int>();
        Assert.Equal(SupportStatus.Unknown, capability.Supported);
        Assert.False(capability.IsAvailable);
        capability.Supported = SupportStatus.NotSupported;
        Assert.False(capability.IsAvailable);
        capability.Supported = SupportStatus.Supported;
        Assert.True(capability.IsAvailable);
    }

    [Fact]
    public void DhcpIsReadFromTheAdapterHoldingTheAddress()
    {
        // First throws if no adapter is up with a unicast address.
        NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
            .First(n => n.OperationalStatus == OperationalStatus.Up && n.GetIPProperties().UnicastAddresses.Count > 0);
        IPInterfaceProperties props = nic.GetIPProperties();
        string address = props.UnicastAddresses[0].Address.ToString();
        // An IPv4 address that a DHCP lease gave has the lease's lifetime; a static one is valid forever.
        ProcessStartInfo info = new ProcessStartInfo("ip", "-o -4 addr show dev " + nic.Name) { UseShellExecute = false, RedirectStandardOutput = true };
        bool expected;
        using (Process ip = Process.Start(info))
        {
            // Any line with a finite lifetime makes the expectation true.
            expected = ip.StandardOutput.ReadToEnd().Split('\n').Any(line => line.Contains("valid_lft") && !line.Contains("valid_lft forever"));
        }

        Assert.Equal(expected, NetworkHelpers.DetectDHCPEnabled(address));
        // An address reserved for documentation, which no adapter holds, must read as not DHCP.
        Assert.False(NetworkHelpers.DetectDHCPEnabled("203.0.113.254"));
    }
}
