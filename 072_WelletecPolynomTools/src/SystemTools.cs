/*
 * Static helpers that decide whether a host name, IP address, path or TCP port refers to this
 * machine or to network resources. Names are compared case-insensitively with the machine name. IP
 * checks use either a DNS lookup of the local host name or the unicast addresses of interfaces
 * that are up. Port checks read the active TCP listeners. The methods share no state, and
 * TestLocalIp builds on GetLocalIpAddress. Failures are handled differently per method: IsLocal
 * throws, GetHostName falls back to its input, and TestIp logs the error and returns false.
 */
namespace Welletec.Polynom.Tools
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Threading;
    using System.Threading.Tasks;
    using Welletec.Polynom.Common;
    #region Usings
    using System.Collections.Generic;
    using System.Linq;
    using Log;


    #endregion

    /// <summary>
    /// Набор утилит по работе с системой.
    /// </summary>
    public static class SystemTools
    {
        #region Public members

        /// <summary>
        /// Преобразовать сетевой путь к локальному.
        /// </summary>
        /// <param name="hostname">Имя сервера.</param>
        /// <param name="networkPath">Сетевой путь.</param>
        /// <returns>Локальный путь.</returns>
        public static string ConvertToLocalPath(string hostname, string networkPath)
        {
            // A path is converted only if it contains the prefix backslash-backslash, host,
            // backslash (compared upper-cased) and also contains a dollar sign. Example: hostname
            // "srv" and path "\\SRV\d$\data" pass both tests, the prefix is removed ignoring case
            // to give "d$\data", and the dollar becomes a colon, giving "d:\data".
            if (networkPath.ToUpper().Contains("\\\\" + hostname.ToUpper() + "\\") && networkPath.Contains("$"))
            {
                networkPath = networkPath
                    .Replace("\\\\" + hostname + "\\", string.Empty, StringComparison.InvariantCultureIgnoreCase)
                    .Replace('$', ':');
            }

            // Paths that do not match are returned unchanged. A null hostname or path fails at
            // ToUpper before this point.
            return networkPath;
        }

        /// <summary>
        /// Проверить является сервер локальным.
        /// </summary>
        /// <param name="hostname">Извлеченное имя целевоко сервера.</param>
        /// <returns>Результат проверки.</returns>
        public static bool IsLocal(string hostname)
        {
            if (string.IsNullOrEmpty(hostname))
            {
                // An empty string also raises ArgumentNullException, not only null.
                throw new ArgumentNullException(nameof(hostname));
            }

            // Only the machine name matches. "localhost" or an IP address returns false here,
            // unlike TestLocalHostname.
            return (hostname.Equals(System.Environment.MachineName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Определить, расположен ли файл в сетевой папке.
        /// </summary>
        /// <param name="path">Проверяемый адрес.</param>
        /// <returns>Признак расположения файла в сетевой папке.</returns>
        public static bool CheckNetworkPath(string path)
        {
            // A path starting with a slash or backslash is judged by the URI parser, so
            // "\\server\share" reports IsUnc as true.
            if (path.StartsWith("/") || path.StartsWith("\\"))
            {
                var uri = new Uri(path);
                return uri.IsUnc;
            }

            // Any other path is judged by the type of its root drive, so a path on a mapped
            // network drive letter gives true.
            var drive = new DriveInfo(Path.GetPathRoot(path));
            return drive.DriveType == DriveType.Network;
        }

        /// <summary>
        /// Получить список IP адресов.
        /// </summary>
        /// <returns>Список IP адресов.</returns>
        public static List<string> GetLocalIpAddress()
        {
            return Dns.GetHostEntry(Dns.GetHostName())
                      .AddressList.Union(new[] { IPAddress.Any })
                      .Where(ip => ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                      .Select(ip => ip.ToString())
                      .ToList();
        }

        /// <summary>
        /// Получить список IP адресов асинхронно.
        /// </summary>
        /// <param name="cancellationToken">Токен.</param>
        /// <returns>Список IP адресов.</returns>
        public static async Task<List<string>> GetLocalIpAddressAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var hostEntry = await Dns.GetHostEntryAsync(Dns.GetHostName());
            return hostEntry.AddressList
                            .Where(ip => ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            .Select(ip => ip.ToString())
                            .ToList();
        }

        /// <summary>
        /// Получить хост нейм.
        /// </summary>
        /// <param name="server">Входной текст.</param>
        /// <returns>Результат преобразования.</returns>
        public static string GetHostName(string server)
        {
            if (string.IsNullOrEmpty(server))
            {
                return string.Empty;
            }

            var tcpServer = server.Split(new[] { @"\" }, StringSplitOptions.RemoveEmptyEntries);

            var host = tcpServer.Length > 0 ? tcpServer[0].ToLower() : null;

            // Input made only of backslashes leaves no entries, so host is null and an empty
            // string is returned.
            if (string.IsNullOrEmpty(host))
            {
                return string.Empty;
            }

            try
            {
                IPAddress ip;
                // An IP address is reverse-resolved to its DNS name before it is shortened.
                if (IPAddress.TryParse(host, out ip))
                {
                    host = Dns.GetHostEntry(ip).HostName.ToLower();
                }

                // Only the first label of a dotted name is kept, so "srv.corp.local" gives "srv".
                var splitHostNames = host.Split('.');
                return splitHostNames.Length != 0 ? splitHostNames[0] : null;
            }
            catch
            {
                // If the reverse lookup fails, the lower-cased text is returned as it is, which
                // can be the IP string itself.
                return host;
            }
        }

        /// <summary>
        /// Проверка хостнейма на локальный.
        /// </summary>
        /// <param name="hostname">Хостнейм.</param>
        /// <returns>Результат проверки.</returns>
        public static bool TestLocalHostname(string hostname)
        {
            if (string.IsNullOrEmpty(hostname))
            {
                return false;
            }

            hostname = hostname.ToLower();

            // "localhost" counts as local in any letter case, because the name was lower-cased
            // first.
            if (hostname.Equals("localhost"))
            {
                return true;
            }

            var hostnameLocalMachine = System.Environment.MachineName.ToLower();
            return hostname.Equals(hostnameLocalMachine, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Проверить IP адрес на принадлежность текущей машине.
        /// </summary>
        /// <param name="ip">Проверяемый IP адрес.</param>
        /// <returns>Результат проверки.</returns>
        public static bool TestIp(string ip)
        {
            if (string.IsNullOrWhiteSpace(ip)) return false;

            IPAddress ipAddress;
            if (!IPAddress.TryParse(ip, out ipAddress))
            {
                return false;
            }

            if (Equals(ipAddress, IPAddress.Any))
            {
                return true;
            }

            try
            {
                var interfaces = NetworkInterface.GetAllNetworkInterfaces();

                foreach (var networkInterface in interfaces)
                {
                    // Interfaces that are down are skipped, so addresses assigned only to them do
                    // not count.
                    if (networkInterface.OperationalStatus == OperationalStatus.Up)
                    {
                        var unicastIpAddressInformationCollection = networkInterface.GetIPProperties().UnicastAddresses;
                        foreach (var unicastIpAddressInformation in unicastIpAddressInformationCollection)
                        {
                            if (unicastIpAddressInformation.Address.Equals(ipAddress))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors while enumerating interfaces are logged and treated as "not local".
                Logger.Current.Error(ex);
                return false;
            }

            return false;
        }

        /// <summary>
        /// ПРоверить используется ли порт для прослушивания.
        /// </summary>
        /// <param name="port">порт.</param>
        /// <returns>Используется ли.</returns>
        public static bool PortInUse(int port)
        {
            var ipEndPoints = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
            // A listener on any local address matches, including IPv6 listeners, because only the
            // port is compared.
            return ipEndPoints.Any(endPoint => endPoint.Port == port);
        }

        /// <summary>
        /// Проверить что IP и Port используются.
        /// </summary>
        /// <param name="address">IP.</param>
        /// <param name="port">port.</param>
        /// <returns>Используется ли.</returns>
        public static bool PortInUse(string address, int port)
        {
            var ipEndPoints = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
            return ipEndPoints.Any(endPoint => string.Equals(address, endPoint.Address.ToString()) && endPoint.Port == port);
        }

        /// <summary>
        /// Проверить IP на локальный.
        /// </summary>
        /// <param name="ip">IP.</param>
        /// <returns>Локальный ли.</returns>
        public static bool TestLocalIp(string ip)
        {
            IPAddress ipAddress;
            if (!IPAddress.TryParse(ip, out ipAddress))
            {
                return false;
            }

            var addrList = GetLocalIpAddress();
            addrList.Add("127.0.0.1");
            addrList.Add("localhost");
            // The comparison uses the parsed address's normalized text, not the raw input string.
            return addrList.Any(i => i == ipAddress.ToString());
        }

        #endregion
    }
}
