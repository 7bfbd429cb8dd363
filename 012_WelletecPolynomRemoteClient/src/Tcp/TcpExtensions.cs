using System.Net;
using System.Net.Sockets;

namespace Welletec.Polynom.Remote.Client.Tcp;

public static class TcpExtensions
{
	/// <summary>
	/// An IP address is taken as is; a host name resolves to its first IPv4 address, and the
	/// local host's own name to defaultAddress.
	/// </summary>
	private static IPAddress GetValidIpAddress(string address, IPAddress defaultAddress)
	{
		if (IPAddress.TryParse(address, out var ipAddress))
			return ipAddress;
		var serviceIpHostEntry = Dns.GetHostEntry(address);
		var localIpHostEntry = Dns.GetHostEntry(string.Empty);
		ipAddress = serviceIpHostEntry.HostName == localIpHostEntry.HostName
			? defaultAddress
			: serviceIpHostEntry.AddressList.FirstOrDefault(t => t.AddressFamily == AddressFamily.InterNetwork);
		return ipAddress ?? throw new ArgumentException($"Не удалось определить доступный IPv4 адрес для \"{address}\".");
	}

	public static IPAddress GetValidServiceIpAddress(string address)
	{
		return GetValidIpAddress(address, IPAddress.Any);
	}
}
