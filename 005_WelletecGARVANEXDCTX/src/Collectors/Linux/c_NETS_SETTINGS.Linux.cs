/*
 * Gathers network settings of a Linux host by running shell commands through bash and reading
 * their output with SingularParser, TableParser and DictionaryParser. Get hands the full
 * collection to NetworkInfoCollector and, even when that throws, returns a message stamped with
 * AgentId and HostName. GetLinuxNetSettings fills one NET_SETTINGS through a chain of independent
 * probes, each in its own try block. A failed probe therefore leaves only its own field at the
 * value set by Collector.SetDefault or an earlier step. GetLogonServer asks the joined realm for
 * its domain controller, with an environment fallback.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX.Collectors.Linux.ProcessParcers;
using Welletec.GARVANEX.Grpc;
using Google.Protobuf.WellKnownTypes;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.DCTX.Collectors.Linux
{
    /// <summary>
    /// Класс инициирующий процесс получения сетевых настроек сервера \ АРМ
    /// </summary>
    public static class c_NETS_SETTINGS
    {
        #region common

        private static AgentSettingsStorage agentSettings { get { return AgentSettingsService.AgentSettings; } }
        #endregion

        /// <summary>
        /// Полная информация о сетевых настройках
        /// </summary>
        internal static NETS_SETTINGS Get(ILoggerFactory loggerFactory)
        {
            ILogger? logger = loggerFactory.CreateLogger(typeof(c_NETS_SETTINGS).FullName);
            // Created before the try, so a failing collector still leaves an empty message to
            // stamp and return.
            NETS_SETTINGS netSettings = new NETS_SETTINGS();

            try
            {
                logger?.LogInformation("Запущен сбор информации о сетевых настройках.");
                CommonData.LogInfo("Запущен сбор информации о сетевых настройках.");

                // Replaces the empty message with the collector's result. On an exception the
                // empty one is kept and only the agent id and host name are filled in below.
                netSettings = NetworkInfoCollector.GetNetworkInfo(agentSettings.AgentId, logger);
            }
            catch (Exception ex)
            {
                CommonData.LogError("NETS_SETTINGS Get error:", ex);
                logger.LogException(ex);
            }
            finally
            {
                logger?.LogInformation("Завершен сбор информации о сетевых настройках.");
                CommonData.LogInfo("Завершен сбор информации о сетевых настройках.");
            }

            // Set after the try, so these two fields are filled whether or not collection
            // succeeded, overwriting whatever the collector put there.
            netSettings.AgentId = agentSettings.AgentId;
            netSettings.HostName = CommonData.Hostname;

            return netSettings;
        }

        public static NET_SETTINGS GetLinuxNetSettings(string agentId)
        {
            var net = new NET_SETTINGS { };

            // Fields whose probe fails or finds nothing keep what Collector.SetDefault set here.
            Collector.SetDefault(net, agentId);

            try
            {
                // One instance of each parser is reused for every probe; each WithProcessToParse
                // call sets the next command and separator before Parse runs it.
                SingularParser? singularParser = new SingularParser();
                TableParser? tableParser = new TableParser();
                DictionaryParser? dictionaryParser = new DictionaryParser();
                string? process = "bash";

                string? command = "-c \"ip -o -f inet addr show | awk '/scope global/ {print $4}' | grep -v '127.0.0.1'\"";
                string? separator = " ";

                try
                {
                    string[]? parts = ((SingularParser)singularParser
                        .WithProcessToParse(process, command, separator))
                        .Parse()
                        .Split('/');

                    net.PreferredIP = parts[0];
                    net.SubnetMask = parts[1];
                }
                catch (Exception ex)
                {
                    CommonData.LogError("GetLinuxNetSettings error:", ex);
                }

                // Only the first two nameserver lines are read. Each row splits into
                // ["nameserver", address], so token 1 is the address.
                command = "-c \"cat /etc/resolv.conf | grep 'nameserver ' | head -n2\"";

                try
                {
                    List<List<string>>? result = ((TableParser)tableParser
                        .WithProcessToParse(process, command, separator))
                        .Parse();

                    if (result.Count > 0)
                    {
                        net.DNSPrimaryServer = result[0][1];

                        if (result.Count > 1)
                            net.DNSSecondaryServer = result[1][1];
                    }
                }
                catch (Exception ex)
                {
                    CommonData.LogError("GetLinuxNetSettings error:", ex);
                }

                /* wins server = 192.168.13.179 */
                process = "bash";
                // Lines starting with '#' or ';' are dropped before matching, so only an active
                // "wins server" setting is found; splitting on '=' turns it into a key/value pair.
                command = "-c \"cat /etc/samba/smb.conf | grep '^[^#;]' | grep 'wins server'\"";
                separator = "=";

                try
                {
                    Dictionary<string, string> results = ((DictionaryParser)dictionaryParser
                        .WithProcessToParse(process, command, separator))
                        .Parse();

                    if (results.Count > 0)
                    {
                        net.WINSPrimaryServer = results["wins server"];
                    }
                    else
                    {
                        net.WINSPrimaryServer = "0.0.0.0";
                    }
                }
                catch (Exception ex)
                {
                    CommonData.LogError("GetLinuxNetSettings error:", ex);
                }

                try
                {
                    /* dhcp ip from journal */
                    command = "-c \"journalctl | grep -m1 DHCPACK\"";
                    separator = " ";

                    List<List<string>>? result = ((TableParser)tableParser
                        .WithProcessToParse(process, command, separator))
                        .Parse();

                    if (result.Count > 0)
                    {
                        net.DHCPServer = result[0].LastOrDefault();

                        if (!string.IsNullOrEmpty(net.DHCPServer))
                        {
                            net.DHCPEnabled = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonData.LogError("GetLinuxNetSettings error:", ex);
                }

                try
                {
                    // Lease times are not read from the system; they are fixed to the ends of the
                    // DateTime range.
                    net.DHCPLeaseObtained = DateTime.MinValue.ToUniversalTime().ToTimestamp();
                }
                catch (Exception ex)
                {
                    CommonData.LogError("GetLinuxNetSettings error:", ex);
                }

                try
                {
                    net.DHCPLeaseExpires = DateTime.MaxValue.ToUniversalTime().ToTimestamp();
                }
                catch (Exception ex)
                {
                    CommonData.LogError("GetLinuxNetSettings error:", ex);
                }

                command = "-c \"ip r | grep 'default' | grep -oP '(\\d+\\.){3}\\d+'\"";

                try
                {
                    net.DefaultGateway = ((SingularParser)singularParser
                        .WithProcessToParse(process, command, separator))
                        .Parse();
                }
                catch (Exception ex)
                {
                    CommonData.LogError("GetLinuxNetSettings error:", ex);
                }

                /* disable netbios */
                command = "-c \"cat /etc/samba/smb.conf | grep 'disable netbios'\""; /* disable netbios=yes */
                separator = "=";

                try
                {
                    Dictionary<string, string> results = ((DictionaryParser)dictionaryParser
                        .WithProcessToParse(process, command, separator))
                        .Parse();


                    if (results.Count > 0)
                    {
                        // NetBIOS over TCP/IP counts as enabled unless the value is exactly "yes";
                        // with no matching line the field keeps its earlier value.
                        net.NBToTCPIP = (results["disable netbios"] != "yes");
                    }
                }
                catch (Exception ex)
                {
                    CommonData.LogError("GetLinuxNetSettings error:", ex);
                }

                try
                {
                    // Stamped from default DateTime rather than the current clock.
                    net.ObtainedAt = default(DateTime).ToUniversalTime().ToTimestamp();
                }
                catch (Exception ex)
                {
                    CommonData.LogError("GetLinuxNetSettings error:", ex);
                }

                try
                {
                    net.LogonServer = "0.0.0.0";
                }
                catch (Exception ex)
                {
                    CommonData.LogError("GetLinuxNetSettings error:", ex);
                }

                // Each device line splits on ':' into field name and connection. nmcli shows "--"
                // for a device without a connection, so the first device that has one supplies
                // Description. If no device has one, First throws, and the field keeps its earlier
                // value.
                command = "-c \"nmcli device show | grep 'GENERAL.CONNECTION'\"";
                separator = ":";

                try
                {
                    List<List<string>>? result = ((TableParser)tableParser
                        .WithProcessToParse(process, command, separator))
                        .Parse();

                    if (result.Count > 0)
                    {
                        net.Description = result
                            .First(c => c[1] != "--")[1];
                    }
                }
                catch (Exception ex)
                {
                    CommonData.LogError("GetLinuxNetSettings error:", ex);
                }


                // Only the tokens of the first output row are walked as interface names, and the
                // loopback "lo" is skipped.
                command = "-c \"ls /sys/class/net\"";
                separator = " ";

                try
                {
                    List<List<string>>? result = ((TableParser)tableParser
                        .WithProcessToParse(process, command, separator))
                        .Parse();

                    if (result.Count > 0)
                    {
                        foreach (string unitName in result.First())
                        {
                            if (unitName != "lo")
                            {
                                // Each interface whose speed parses to a positive number
                                // overwrites net.Speed, so the last such interface in the list
                                // decides the value.
                                command = $"-c \"cat /sys/class/net/{unitName}/speed\"";
                                string speed = ((SingularParser)singularParser
                                    .WithProcessToParse(process, command, separator))
                                    .Parse();

                                if (speed.NoEmpty())
                                {
                                    //Nb: т.к "SingularParser" возвращает только 1-ю строку из вывода => при отсутствии/подключенности - значению присваивается "cat: /sys/class/net/eth1/speed: Invalid argument"
                                    ulong speedUloong = 0;

                                    if (ulong.TryParse(speed, out speedUloong) && speedUloong > 0)                                                      //Nb: по Мбит/c => перевести в Байт/с
                                    {
                                        // Mbit/s is converted to bits per second, as the Windows
                                        // collector stores it: for example, 1000 Mbit/s gives 1,000,000,000.
                                        speedUloong *= 1000000UL; //Nb: Может вернуть и 10 и 100 и 1000...(ну как пойдет)

                                        // Keeps Convert.ToInt64 from throwing OverflowException
                                        // for results above Int64.MaxValue.
                                        if (speedUloong <= Int64.MaxValue)
                                            net.Speed = Convert.ToInt64(speedUloong);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonData.LogError("GetLinuxNetSettings Speed error:", ex);
                }
            }
            catch (Exception ex)
            {
                CommonData.LogError("GetLinuxNetSettings error:", ex);
            }

            return net;
        }

        public static string GetLogonServer()
        {
            SingularParser? singularParser = new SingularParser();
            string? process = "bash";
            // Runs adcli against the first realm that realm list reports and extracts the text
            // after "domain-controller = ".
            string? command = "-c \"adcli info `realm list | head -n1` | grep -Po '(?<=domain-controller = ).*$'\"";

            try
            {
                string result = ((SingularParser)singularParser
                    .WithProcessToParse(process, command, " "))
                    .Parse();

                if (result.Empty())
                {
                    // Fallback when the realm query returns nothing. bash does not expand %...%
                    // forms, so when echo returns the literal unchanged, it is replaced by an
                    // empty string.
                    command = "-c \"echo -n %LOGONSERVER%\"";

                    result = ((SingularParser)singularParser
                        .WithProcessToParse(process, command, " "))
                        .Parse();

                    if (result == "%LOGONSERVER%")
                    {
                        result = "";
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                CommonData.LogError("GetLinuxNetSettings error:", ex);
            }

            // Reached only after an exception from either probe has been logged, so failures come
            // back as an empty string.
            return string.Empty;
        }

        public static long GetNetworkBandwith(string adapterName)
        {
            return 0L;
        }
    }
}
