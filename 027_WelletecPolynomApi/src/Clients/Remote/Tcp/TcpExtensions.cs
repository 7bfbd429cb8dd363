/*
 * Turns a host string into the IPv4 address to use. A literal IP is returned as is; any other name
 * is resolved by DNS.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Welletec.Polynom.Api.Clients.Remote.Tcp
{
    public static class TcpExtensions
    {
        private static IPAddress GetValidIpAddress(string address, IPAddress defaultAddress)
        {
            if (IPAddress.TryParse(address, out var ipAddress))
            {
                return ipAddress;
            }

            var serviceIpHostEntry = Dns.GetHostEntry(address);
            var localIpHostEntry = Dns.GetHostEntry(string.Empty);
            // If the name resolves to this machine's own host name, the supplied default is used:
            // Any for a service, Loopback for a client. Otherwise the first IPv4 address is taken.
            // If there is none, ArgumentException is thrown.
            ipAddress = serviceIpHostEntry.HostName == localIpHostEntry.HostName 
                ? defaultAddress 
                : serviceIpHostEntry.AddressList.FirstOrDefault(t => t.AddressFamily == AddressFamily.InterNetwork);
            if (ipAddress != null)
            {
                return ipAddress;
            }
            throw new ArgumentException($"Не удалось определить доступный IPv4 адрес для \"{address}\".");
        }

        public static IPAddress GetValidServiceIpAddress(string address)
        {
            return GetValidIpAddress(address, IPAddress.Any);
        }

        public static IPAddress GetValidClientIpAddress(string address)
        {
            return GetValidIpAddress(address, IPAddress.Loopback);
        }
    }
}
