using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// A host that the monitor DNS name (MonitorAlias) resolves to; ItsMe marks this computer.
    /// </summary>
    public class MonitorPretender
    {
        public string DNSName { get; set; } = "";
        public string IPAddress { get; set; } = "";
        public bool ItsMe { get; set; }
    }

    /// <summary>
    /// Names and addresses of this computer and of the monitor host.
    /// </summary>
    public static class NetworkFunctions
    {
        /// <summary>The DNS name under which agents look for the monitor.</summary>
        public const string MonitorAlias = "garvanex-monitor";

        public static string GetHostName() => Dns.GetHostName();

        /// <summary>The domain of this computer, empty outside a domain.</summary>
        public static string GetDomainName()
        {
            try { return IPGlobalProperties.GetIPGlobalProperties().DomainName ?? ""; }
            catch { return ""; }
        }

        /// <summary>The full DNS name of this computer (host name with its domain).</summary>
        public static string GetFQDN()
        {
            string host = GetHostName();
            string domain = GetDomainName();
            if (!string.IsNullOrEmpty(domain) && !host.EndsWith("." + domain, StringComparison.OrdinalIgnoreCase))
                return host + "." + domain;
            try
            {
                string name = Dns.GetHostEntry(host).HostName;
                if (!string.IsNullOrEmpty(name)) return name;
            }
            catch { }
            return host;
        }

        /// <summary>The name the console registers as monitor: the full DNS name of this computer.</summary>
        public static string MyMonitorName() => GetFQDN();

        /// <summary>
        /// The IPv4 address of this computer, taken from the route to host:port when a host is
        /// given, else the first address of an active adapter; empty when none is found.
        /// </summary>
        public static string GetHostIPAddress(string host = "", int port = 0)
        {
            if (!string.IsNullOrEmpty(host))
            {
                try
                {
                    using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    socket.Connect(host, port > 0 ? port : 80);
                    if (socket.LocalEndPoint is IPEndPoint ep) return ep.Address.ToString();
                }
                catch { }
            }
            return LocalAddresses().FirstOrDefault(a => !IPAddress.IsLoopback(a))?.ToString()
                ?? LocalAddresses().FirstOrDefault()?.ToString() ?? "";
        }

        private static List<IPAddress> LocalAddresses()
        {
            try
            {
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Select(u => u.Address)
                    .Where(a => a.AddressFamily == AddressFamily.InterNetwork)
                    .ToList();
            }
            catch { return new List<IPAddress>(); }
        }

        /// <summary>
        /// Looks up the monitor alias in DNS. Gives the problems found (text, true for an error,
        /// false for a warning), notes on what was found, and every host the alias names.
        /// </summary>
        public static (List<(string text, bool error)> dnsErrors, List<(string text, bool error)> dnsWarnings, List<MonitorPretender> pretenders) CheckDNS()
        {
            var errors = new List<(string, bool)>();
            var warnings = new List<(string, bool)>();
            var pretenders = new List<MonitorPretender>();
            string domain = GetDomainName();
            string alias = string.IsNullOrEmpty(domain) ? MonitorAlias : MonitorAlias + "." + domain;
            IPAddress[] addresses;
            try
            {
                addresses = Dns.GetHostAddresses(alias).Where(a => a.AddressFamily == AddressFamily.InterNetwork).ToArray();
            }
            catch (Exception ex)
            {
                errors.Add(($"Имя {alias} не найдено в DNS: {ex.Message}", true));
                return (errors, warnings, pretenders);
            }
            if (addresses.Length > 1)
                warnings.Add(($"Имя {alias} указывает на несколько адресов ({addresses.Length})", false));
            var mine = LocalAddresses();
            foreach (var address in addresses)
            {
                string name = address.ToString();
                try { name = Dns.GetHostEntry(address).HostName; }
                catch { warnings.Add(($"Для адреса {address} нет обратной записи в DNS", false)); }
                pretenders.Add(new MonitorPretender
                {
                    DNSName = name,
                    IPAddress = address.ToString(),
                    ItsMe = IPAddress.IsLoopback(address) || mine.Any(m => m.Equals(address))
                });
            }
            return (errors, warnings, pretenders);
        }

        /// <summary>
        /// Checks a new monitor host name: gives its DNS name when it resolves, else an empty
        /// string (the error is logged).
        /// </summary>
        public static string SetMonitorHost(string? monitor, ILogger? logger)
        {
            if (string.IsNullOrWhiteSpace(monitor))
            {
                CommonData.LogError(logger, "SetMonitorHost: имя монитора не задано");
                return "";
            }
            monitor = monitor.Trim();
            try
            {
                Dns.GetHostAddresses(monitor);
                return monitor;
            }
            catch (Exception ex)
            {
                CommonData.LogError(logger, $"SetMonitorHost: имя {monitor} не найдено: {ex.Message}");
                return "";
            }
        }

        /// <summary>
        /// The monitor host when its Proto.Remote port (7180) answers, else an empty string; the failure is logged
        /// only when logging is true.
        /// </summary>
        public static string GetMonitorHost(ILogger? logger, bool logging, string monitorHost)
        {
            try
            {
                using var client = new System.Net.Sockets.TcpClient();
                if (client.ConnectAsync(monitorHost, 7180).Wait(TimeSpan.FromSeconds(3)) && client.Connected)
                    return monitorHost;
            }
            catch (Exception ex)
            {
                if (logging) CommonData.LogError(logger, $"GetMonitorHost: монитор {monitorHost} недоступен: {ex.Message}");
            }
            return "";
        }
    }
}
