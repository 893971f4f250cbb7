/*
 * Returns the hardware address of the first network interface that is up and not loopback, as hex
 * digits. Returns null when there is no such interface.
 */
using System.Linq;
using System.Net.NetworkInformation;

public class MacFinder
{
	public static string GetMacAddress()
	{
		NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
			n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
		return nic == null ? null : nic.GetPhysicalAddress().ToString();
	}
}
