/*
 * Gathers the network configuration for an agent into a NETS_SETTINGS message and logs it before
 * returning. On Windows it returns the adapter configurations read by Windows.c_NET_SETTINGS
 * directly. On other systems it walks the .NET NetworkInterface list and builds one NET_SETTINGS
 * per interface from addresses, gateways, DHCP, DNS and WINS servers, MAC and speed. When that
 * list is empty, it uses a single entry built by the Linux collector instead. A step string
 * records the current stage, so an exception names where it happened, and the items gathered
 * before it are still returned.
 */
using System;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

using Google.Protobuf.WellKnownTypes;

using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.DCTX.Collectors
{
    public static class NetworkInfoCollector
    {
        /// <summary>
        /// Never throws for collection failures. The result always carries the agent id and
        /// whatever items were gathered, possibly none.
        /// </summary>
        public static NETS_SETTINGS GetNetworkInfo(string agentId, ILogger logger)
        {
            var result = new NETS_SETTINGS();
            bool windowsOS = OperatingSystem.IsWindows();

            if (windowsOS)
            {
                result = Welletec.GARVANEX.DCTX.Collectors.Windows.c_NET_SETTINGS.GetAllWindowsNetConfigurations(agentId);
                Collector.LogSettings(result);
                return result;
            }

            // The agent id is set on the container here and also on each item through SetDefault.
            result.AgentId = agentId;
            NETS_SETTINGS? wmiNetConfigurations = null;

            if (windowsOS)
            {
                wmiNetConfigurations = Welletec.GARVANEX.DCTX.Collectors.Windows.c_NET_SETTINGS.GetAllWindowsNetConfigurations(agentId);
            }

            // Updated before each risky stage. The catch block reports its last value.
            string step = "start";
            try
            {
                NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

                // On non-Windows systems, an empty or missing interface list falls back to a
                // single Linux-derived entry rather than an empty result.
                if (networkInterfaces == null || (networkInterfaces != null && networkInterfaces.Length == 0))
                {
                    if (!windowsOS)
                    {
                        CommonData.LogWarning("Attention NetworkInfoCollector: Class NetworkInterface did not return anything !!!");
                        result.Items.Add(Welletec.GARVANEX.DCTX.Collectors.Linux.c_NETS_SETTINGS.GetLinuxNetSettings(agentId));
                    }
                }
                else
                {
                    // Every interface name is logged up front, so the log lists them even if
                    // processing one of them throws later.
                    foreach (var NI in networkInterfaces)
                    {
                        CommonData.LogInfo($"Found NetworkInterface {NI.Name}");
                    }

                    step = "before networkInterfaces cycle";

                    foreach (NetworkInterface networkInterface in networkInterfaces)
                    {
                        step = "start into networkInterfaces cycle";

                        NET_SETTINGS? wmi = null;
                        if (windowsOS)
                        {
                            var name = CommonFunc.InterfaceNick(networkInterface.Description);
                            wmi = wmiNetConfigurations.Items.ToList()
                                .Find(wmi => CommonFunc.InterfaceNick(wmi.Description) == name);
                        }

                        // Defaults are applied first, so any value not found below stays empty,
                        // zero or at the default lease dates.
                        var net = new NET_SETTINGS();
                        Collector.SetDefault(net, agentId);

                        string name1 = networkInterface.Name;
                        var iProp = networkInterface.GetIPProperties();

                        net.Description = networkInterface.Description;
                        // Stores the integer value of the OperationalStatus enum.
                        net.Status = (int)networkInterface.OperationalStatus;

                        step = "into networkInterfaces " + net.Description + " cycle: get iProp.UnicastAddresses";
                        foreach (UnicastIPAddressInformation ip in iProp.UnicastAddresses)
                        {
                            if (ip.Address.AddressFamily == AddressFamily.InterNetwork &&
                                networkInterface.Supports(NetworkInterfaceComponent.IPv4) &&
                                CommonFunc.IsIPv4Address(ip.Address.ToString()))
                            {
                                net.PreferredIP = ip.Address.ToString();
                                net.SubnetMask = ip.IPv4Mask.ToString();
                            }
                        }

                        if (net.PreferredIP != "127.0.0.1")
                        {
                            step = "into networkInterfaces " + net.Description + " cycle: get iProp.GatewayAddresses";
                            // With several gateways, only the last one is kept.
                            foreach (GatewayIPAddressInformation addr in iProp.GatewayAddresses)
                            {
                                net.DefaultGateway = addr.Address.ToString();
                            }

                            step = "into networkInterfaces " + net.Description + " cycle: get iProp.DhcpServerAddresses";
                            // With several DHCP servers, only the last one is kept. Off Windows,
                            // DHCPEnabled is derived from whether this left DHCPServer non-empty.
                            foreach (IPAddress dhcpserv in iProp.DhcpServerAddresses)
                            {
                                net.DHCPServer = dhcpserv.ToString();
                            }

                            step = "into networkInterfaces " + net.Description + " cycle: get DHCPEnabled";
                            if (windowsOS)
                            {
                                var ipv4prop = iProp.GetIPv4Properties();
                                net.DHCPEnabled = ipv4prop.IsDhcpEnabled;
                                if (wmi != null)
                                {
                                    net.DHCPLeaseObtained = wmi.DHCPLeaseObtained;
                                    net.DHCPLeaseExpires = wmi.DHCPLeaseExpires;
                                }
                            }
                            else
                                net.DHCPEnabled = !net.DHCPServer.Empty();

                            step = "into networkInterfaces " + net.Description + " cycle: get iProp.DnsAddresses";
                            // Only IPv4 servers are used. The first fills DNSPrimaryServer and
                            // each later one overwrites DNSSecondaryServer, so with three servers
                            // the third becomes secondary. A reverse lookup appends the host name
                            // in parentheses, and if it fails the bare address is kept. Each
                            // lookup is a network call that can delay collection.
                            foreach (IPAddress dns in iProp.DnsAddresses)
                            {
                                if (dns.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    string dnsServer = $"{dns}";
                                    try
                                    {
                                        IPHostEntry hostEntry = Dns.GetHostEntry(dns);
                                        dnsServer += $" ({hostEntry.HostName})";
                                    }
                                    catch { };
                                    if (net.DNSPrimaryServer.Empty())
                                        net.DNSPrimaryServer = dnsServer;
                                    else
                                        net.DNSSecondaryServer = dnsServer;
                                }
                            }

                            step = "into networkInterfaces " + net.Description + " cycle: get iProp.WinsServersAddresses";
                            // With several WINS servers, only the last one is kept.
                            foreach (IPAddress wins in iProp.WinsServersAddresses)
                            {
                                net.WINSPrimaryServer = wins.ToString();
                            }

                            step = "into networkInterfaces " + net.Description + " cycle: get NBToTCPIP, MAC, Speed";
                            // NBToTCPIP is filled from the interface's IsDnsEnabled flag.
                            net.NBToTCPIP = iProp.IsDnsEnabled;
                            // Records the UTC time at which this interface was read.
                            net.ObtainedAt = Timestamp.FromDateTime(DateTime.Now.ToUniversalTime());
                            // PhysicalAddress.ToString gives the bytes as hex digits with no
                            // separators.
                            net.MAC = $"{networkInterface.GetPhysicalAddress().ToString()}";
                            // NetworkInterface.Speed is reported in bits per second.
                            net.Speed = networkInterface.Speed;

                            step = "into networkInterfaces " + net.Description + " cycle: get LogonServer, BandWith";
                            if (windowsOS)
                            {
                                net.BandWith = Windows.c_NET_SETTINGS.GetNetworkBandwith(networkInterface.Description);
                                net.LogonServer = Welletec.GARVANEX.DCTX.Collectors.Windows.c_NET_SETTINGS.GetLogonServer();
                            }
                            else
                            {
                                // Off Windows, the logon server and bandwidth come from the Linux
                                // collector, with bandwidth looked up by the interface
                                // description.
                                net.LogonServer = Linux.c_NETS_SETTINGS.GetLogonServer();
                                net.BandWith = Linux.c_NETS_SETTINGS.GetNetworkBandwith(networkInterface.Description);
                            }

                            step = "into networkInterfaces " + net.Description + " cycle: before to result added";
                            result.Items.Add(net);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is written both to the common log, with the step, and to the supplied
                // logger. The items added before the failure are kept.
                CommonData.LogError($"GetNetworkInfo error (step {step})", ex);
                logger.LogException(ex);
            }
            // Reached on every non-Windows path, including after an exception, so the result is
            // always logged.
            Collector.LogSettings(result);
            return result;
        }

    }
}
