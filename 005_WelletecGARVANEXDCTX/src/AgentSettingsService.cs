/*
 * Holds the process-wide agent settings object and builds the address of the monitor actor. Start
 * is meant to be called first with a ready storage. A read of AgentSettings before that builds a
 * fallback from the executing assembly's version and logs an error, and that fallback then stays
 * cached. AgentId and IPAddress go through the property, so they share that fallback. MonitorPID
 * reads the field directly.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Proto;
using System;
using System.Reflection;

namespace Welletec.GARVANEX.DCTX;

public static class AgentSettingsService
{
    static AgentSettingsStorage? agentSettings = null;
    public static event EventHandler AgentSettingsNotify;

    public static void Start(AgentSettingsStorage _agentSettings)
    {
        agentSettings = _agentSettings;
        CommonData.LogInfo($"Создан AgentSettingsService: agentId {agentSettings.AgentId} Version {agentSettings.VersionGARVANEX} MonitorHost {agentSettings.MonitorHost}");
    }

    public static string AgentId => AgentSettings.AgentId;

    public static string IPAddress => AgentSettings.IPAddress;

    public static AgentSettingsStorage AgentSettings
    {
        get
        {
            if (agentSettings is null)
            {
                // чтобы не менять в классе AgentSettingsStorage фабрику логгеров
                CommonData.AppVersion = Assembly.GetExecutingAssembly().GetName().Version;
                ILogger logger = CommonData.AppLogger ?? new NullLoggerFactory().CreateLogger<AgentSettingsTwoStorage>();
                agentSettings = new AgentSettingsTwoStorage(logger, CommonData.AppVersion!).VersionStorage;
                CommonData.LogError($"!!!! Обращение к AgentSettingsService ДО его старта!!!!: agentId {agentSettings.AgentId} Version {agentSettings.VersionGARVANEX} MonitorHost {agentSettings.MonitorHost}");
            }
            return agentSettings;
        }
        private set
        {
            agentSettings = value;
            AgentSettingsNotify?.Invoke(agentSettings, EventArgs.Empty);
        }
    }

    public const string DefaultMonitorDispatcher = "$1/MonitorMessageDispatherM";

    public static string CurrentMonitorDispatcher = DefaultMonitorDispatcher;

    public static PID MonitorPID(string dispatcher)
    {
        // Reads the field rather than the property, so Start or an earlier AgentSettings read must
        // have filled it first. Port 7180 is the same port the storage resolves IPAddress against.
        return PID.FromAddress(agentSettings.MonitorHost + ":7180", dispatcher);
    }
}
