/*
 * Decides whether the installed agent is older than an announced update and, if so, asks the
 * parent actor to load the package. NewVersion stores the offer in fields. The actor then either
 * requests the version from the agent actor with a 15-second receive timeout, or posts
 * AgentNotInstall to itself when no agent service is found. A timeout or AgentNotInstall falls
 * back to the version in the agent's JSON config and sends it to itself as an AGENT_MESSAGE reply.
 * Both routes therefore end in the same comparison, and only a strictly older version triggers
 * TellLoadFile.
 */
using Proto;
using Microsoft.Extensions.Logging;

using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.LinuxUpdater.Static;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Net.Sockets;

namespace Welletec.GARVANEX.LinuxUpdater.Actors
{
    /// <summary>
    /// Marker message with no data, sent to self when no agent service is found.
    /// </summary>
    public class AgentNotInstall
    {

    }

    public class VersionComparer : IActor
    {
        /// <summary>
        /// These fields hold the latest NewVersion offer. A reply is compared against and forwarded
        /// with them, so a newer offer arriving before the reply replaces them.
        /// </summary>
        Version _newVersion = new Version();
        string _fileName = String.Empty;
        long _fileSize = 0;
        bool _isfWinRepo = false;
        /// <summary>
        /// Agent dispatcher PID, built on Started and null until then.
        /// </summary>
        PID _agent = null;

        public VersionComparer()
        {
        }

        public Task ReceiveAsync(IContext context)
        {
            switch(context.Message)
            {
                case Started:
                    _agent = PID.FromAddress("127.0.0.1:7181", "$1/AgentMessageDispather");
                    break;
                case NewVersion msg:
                    _newVersion = msg.Version;
                    _fileName = msg.FileName;
                    _fileSize = msg.FileSize;
                    _isfWinRepo = msg.IsWinRepository;
                    
                    Program.WriteLog($"Последняя версия доступная для загрузки: {_newVersion}", LogLevel.Information);
                    Program.WriteLog($"Спрашиваем версию у агента ..", LogLevel.Information);

                    //! Спрашиваем версию у агента
                    AGENT_MESSAGE message = new AGENT_MESSAGE
                    {
                        IsRequest = true,
                        MessageType = "version",
                        Message = String.Empty,
                    };

                    var agentIsInstalled = CheckAgentInstalled();

                    // With no agent installed, the request is skipped and the config fallback runs
                    // at once instead of after 15000 ms.
                    if (agentIsInstalled)
                    {
                        context.Request(_agent, message, context.Self);
                        context.SetReceiveTimeout(TimeSpan.FromMilliseconds(15000));
                    }
                    else
                    {
                        context.Send(context.Self, new AgentNotInstall());
                    }

                    break;
                case ReceiveTimeout or AgentNotInstall:
                    if(context.Message.GetType() == typeof(AgentNotInstall))
                        Program.WriteLog($"Агент не установлен.", LogLevel.Information);
                    else
                        Program.WriteLog($"Агент не отвечает ..", LogLevel.Information);
                    context.CancelReceiveTimeout();

                    //! Ищем версию в конфиге
                    var version = GetAgentVersionFromConfig();

                    //! Отказ модуля агента
                    var message1 = new AGENT_MESSAGE
                    {
                        IsRequest = false,
                        MessageType = "version",
                        Message = version.ToString()
                    };

                    // The config version travels as a non-request "version" reply to self. A
                    // missing agent yields 0.0, which is below any offer above 0.0, so the package
                    // is then requested.
                    context.Send(context.Self, message1);
                    break;
                case AGENT_MESSAGE msg:
                    // The reply cancels the timeout, so a late ReceiveTimeout cannot also start
                    // the fallback.
                    context.CancelReceiveTimeout();

                    // Only replies are evaluated; requests are ignored.
                    if (msg.IsRequest) break;

                    switch (msg.MessageType.ToLower())
                    {
                        case "version":
                            var currentVersion = new Version(msg.Message);
                            // Versions compare component by component. For example, 1.4.2 <
                            // 1.10.0, so an agent at 1.4.2 is updated; an equal or newer version
                            // is only logged.
                            if (currentVersion < _newVersion)
                            {
                                Program.WriteLog($"Агент нужно обновить с версии {currentVersion} до новой версии {_newVersion}", LogLevel.Information);
                                context.Send(context.Parent, new TellLoadFile { FileName = _fileName, FileSize = _fileSize, IsWinRepository = _isfWinRepo });
                            }
                            else
                            {
                                Program.WriteLog($"Агент не нуждается в обновлении {currentVersion} до новой версии {_newVersion}\n\r", LogLevel.Information);
                            }
                            break;
                        default: break;
                    }
                    break;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns 0.0 when the service is not installed, the config is missing or unreadable, the
        /// AgentSettings key is absent, or deserialization fails.
        /// </summary>
        Version GetAgentVersionFromConfig()
        {
            Program.WriteLog("Проверяем наличие установленного агента.", LogLevel.Information);
            var installed = CheckAgentInstalled();
      
            if (installed)
                Program.WriteLog("Служба агента установлена.", LogLevel.Information);
            else
            {
                Program.WriteLog("Служба агента не установлена.", LogLevel.Information);
                return new Version();
            }

            var fileName = CommonConfigPath();
            Program.WriteLog("Пытаемся получить версию из файла конфигурации.", LogLevel.Information);
            JsonObject? json = GetJsonFromFile(fileName);

            AgentSettings? settings = null;

            if (json != null)
            {
                var key = "AgentSettings";
                try
                {
                    if (json.TryGetPropertyValue(key, out var result))
                    {
                        // The node is re-serialized and then deserialized with default options,
                        // which are case-sensitive, so JSON property names must match exactly.
                        settings = JsonSerializer.Deserialize<AgentSettings>(result?.ToString() ?? "");
                        Program.WriteLog($"Установленная версия агента: {settings?.Version}", LogLevel.Information);
                    }
                }
                catch (Exception ex)
                {
                    Program.WriteLog(ex.ToString(), LogLevel.Information);
                    settings = new AgentSettings();
                }

            }
            return settings?.Version ?? new Version();
        }

        /// <summary>
        /// A missing file or any read or parse error gives null.
        /// </summary>
        JsonObject? GetJsonFromFile(string fileName)
        {
            Program.WriteLog($"Чтение конфигурации Агента из файла {fileName}...", LogLevel.Information);

            if (!File.Exists(fileName))
            {
                Program.WriteLog($"Файл {fileName} не найден.", LogLevel.Information);
                return null;
            }

            JsonObject? json;
            try
            {
                var info = new FileInfo(fileName);
                var fullName = info.FullName;
                json = JsonSerializer.Deserialize<JsonObject>(File.ReadAllText(fullName));
            }
            catch (Exception ex)
            {
                Program.WriteLog(ex.ToString(), LogLevel.Information);
                return null;
            }
            Program.WriteLog("Чтение завершено.", LogLevel.Information);

            return json;
        }

        /// <summary>
        /// Uses WinExecuter on Windows and the service file check on Unix. Other platforms, or an
        /// exception, count as not installed.
        /// </summary>
        bool CheckAgentInstalled()
        {
            try
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    return WinExecuter.CheckAgentServiceInstalled();

                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    return LinuxExecuter.CheckAgentInstalledByServiceFile(Program.Logger);
            }
            catch (Exception ex)
            {
                Program.WriteLog($"Ошибка при проверке установленного агента:\n" + ex.Message, LogLevel.Information);
            }
            return false;
        }

        /// <summary>
        /// Linux uses lowercase segments and other systems capitalised ones, both under the common
        /// config directory.
        /// </summary>
        public static string CommonConfigPath()
        {
            if (OperatingSystem.IsLinux())
                return GetProductConfigPath(new[] { "garvanex", "agent", "agent.json" });
            else
                return GetProductConfigPath(new[] { "GARVANEX", "Agent", "agent.json" });
        }

        /// <summary>
        /// The base is a fixed folder under /etc on Unix or under CommonApplicationData on Windows,
        /// and empty elsewhere. Non-empty parts get the base prepended and are combined, for
        /// example garvanex/agent/agent.json under that /etc folder.
        /// </summary>
        public static string GetProductConfigPath(string[] parts)
        {
            var OSPlatform = Environment.OSVersion.Platform;

            var commonConfigDir = string.Empty;

            switch (OSPlatform)
            {
                case PlatformID.Unix:
                    commonConfigDir = Path.Combine("/etc", "welletec");
                    break;
                case PlatformID.Win32NT:
                    commonConfigDir = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WELLETEC");
                    break;
            }

            if (parts.Length > 0)
            {
                parts = CommonFunc.AppendToStart(ref parts, commonConfigDir);
                commonConfigDir = Path.Combine(parts);
            }

            return commonConfigDir;
        }
    }

    /// <summary>
    /// The agent config section; the version check reads only VersionGARVANEX.
    /// </summary>
    public class AgentSettings
    {
        [JsonIgnore]
        public Version Version
        {
            // An empty or unparseable VersionGARVANEX yields 0.0 instead of throwing.
            get => Version.TryParse(VersionGARVANEX, out var version) ? version : new Version();
        }

        public string VersionGARVANEX { get; set; } = string.Empty;
        public string AgentId { get; set; } = string.Empty;
        public string MonitorHost { get; set; } = string.Empty;
    }
}
