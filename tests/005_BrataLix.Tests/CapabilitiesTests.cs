using System.Linq;
using System.Net.NetworkInformation;
using BrataLix;
using Xunit;

public class CapabilitiesTests
{
    [Fact]
    public void OnlySupportedIsAvailable()
    {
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
        NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
            .First(n => n.OperationalStatus == OperationalStatus.Up && n.GetIPProperties().UnicastAddresses.Count > 0);
        IPInterfaceProperties props = nic.GetIPProperties();
        string address = props.UnicastAddresses[0].Address.ToString();
        bool expected;
        try { expected = props.GetIPv4Properties()?.IsDhcpEnabled ?? false; } catch (System.Exception) { expected = false; }

        Assert.Equal(expected, NetworkHelpers.DetectDHCPEnabled(address));
        Assert.False(NetworkHelpers.DetectDHCPEnabled("203.0.113.254"));
    }
}
