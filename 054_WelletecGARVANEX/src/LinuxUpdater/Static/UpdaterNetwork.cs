using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.LinuxUpdater.Static
{
    public static class UpdaterNetwork
    {
        static readonly string[] knownames = { "garvanex-monitor", "garvanex-monitor-00", "garvanex-monitor-01", "garvanex-monitor-02", "garvanex-monitor-03" };

        /// <summary>Поиск работающего монитора (порт 7180) по известным именам в домене хоста</summary>
        public static void SearchMonitor()
        {
            var domain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            foreach (var name in knownames)
            {
                var host = string.IsNullOrEmpty(domain) || domain == "(none)" ? name : name + "." + domain;
                try
                {
                    using var client = new TcpClient();
                    if (!client.ConnectAsync(host, 7180).Wait(2000)) continue;
                    Program.MonitorHost = host;
                    Program.WriteLog("Найден работающий монитор " + host, LogLevel.Information);
                    return;
                }
                catch { }
            }
            Program.WriteLog("Не найдено ни одного работающего монитора", LogLevel.Error);
        }
    }
}
