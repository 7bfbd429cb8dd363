/*
 * Finds a reachable monitor by combining a fixed list of host names with this machine's DNS
 * domain. It tries a TCP connection to port 7180 on each name in list order. GetDomainName works
 * out the domain from the IP global properties. GetMonitorHost returns the first name that accepts
 * a connection, or an empty string. SearchMonitor stores the result in Program.MonitorHost and
 * leaves the previous value in place when nothing is found. GetHostName builds this machine's full
 * lowercase name.
 */
using Welletec.GARVANEX.Updater_4_8;
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Welletec.GARVANEX.Updater._4._8.Actors.Static
{
    public static class UpdaterNetwork
    {
        /// <summary>
        /// The order of this list decides which monitor wins when several are reachable.
        /// </summary>
        static string[] knownames = new string[] {
                    "garvanex-monitor",
                    "garvanex-monitor-00",
                    "garvanex-monitor-01",
                    "garvanex-monitor-02",
                    "garvanex-monitor-03",
                    "garvanex-monitor-0",
                    "garvanex-monitor-1",
                    "garvanex-monitor-2",
                    "garvanex-monitor-3"
            };
        public static string GetDomainName()
        {
            string domainName = "";
            var ipProp = IPGlobalProperties.GetIPGlobalProperties();

            if (ipProp is not null)
            {
                Program.Logger.Info("(GetDomainName) DomainName: " + ipProp?.DomainName + ", HostName: " + ipProp?.HostName);
                // When no domain is set, the domain is taken from the host name without its first
                // label. For example, "pc1.corp.local" gives "corp.local". A host name without a
                // dot, such as "pc1", is returned unchanged, because "pc1." is not found in it.
                if (ipProp.DomainName.Equals("(none)"))
                {
                    domainName = ipProp.HostName.Replace(ipProp.HostName.Split('.')[0] + ".", "");
                }
                else
                {
                    domainName = ipProp.DomainName;
                }
            }
            else
            {
                Program.Logger.Info(">> GetIPGlobalProperties вернул Null!");
            }

            return domainName;
        }

        public static void SearchMonitor()
        {
            var hostName = GetMonitorHost();
            // Program.MonitorHost is only overwritten with a non-empty result.
            if (!string.IsNullOrEmpty(hostName))
                Program.MonitorHost = hostName;
            else
                Program.Logger.Error("Не найдено ни одного работающего монитора");
        }

        public static string GetMonitorHost()
        {
            Program.Logger.Info("Начинаем поиск мониторов");
            var mHostname = "";
            var domainName = GetDomainName();
            Program.Logger.Info("DomainName: " + domainName);
            // A new socket is used for each name and disposed at the end of each iteration. The
            // loop stops at the first name that accepts a connection.
            foreach (var hostName in knownames)
            {
                using Socket socket = new(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    Program.Logger.Info("Connect " + hostName + "." + domainName + ":7180....");
                    socket.Connect(hostName + "." + domainName, 7180);
                    socket.Disconnect(false); // true - разрешить повторное подключение (переиспользовать сокет для другого удалённого обработчика), но время открыто м.б. больше, чем 1 мин
                    mHostname = hostName + "." + domainName;
                    Program.Logger.Info("Найден работающий монитор " + mHostname);
                    break;
                }
                catch (SocketException e)
                {

                    // Only timeouts are logged, as a host that exists but cannot be reached. Other
                    // socket errors, such as a name that does not resolve, move silently to the
                    // next name.
                    if (e.SocketErrorCode == SocketError.TimedOut)
                    {
                        Program.Logger.Error("Найден хост Монитора " + hostName + "." + domainName + ", но соединение установить невозможно" + "\r\n" + e.Message);
                    }
                    continue;
                }
                catch (Exception ex)
                {
                    Program.Logger.Error(ex.ToString());
                    continue;
                }
            }

            return mHostname;
        }

        public static string GetHostName()
        {
            // The host name and domain are lowercased and joined with a dot. A missing domain
            // reported as "(none)" is removed, so "PC1" with "(none)" gives "pc1".
            return (System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().HostName.ToLower() + "." +
                System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName.ToLower()).Replace(".(none)", "");
        }

    }
}
