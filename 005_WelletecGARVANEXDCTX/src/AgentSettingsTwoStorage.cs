/*
 * Pairs a common settings storage with a versioned one and reconciles the two once, at
 * construction. AgentId is read from the common storage and written to both. MonitorHost and
 * VersionGARVANEX go to the versioned storage only.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using System;

namespace Welletec.GARVANEX.DCTX;

public class AgentSettingsTwoStorage
{
    public readonly AgentSettingsStorage CommonStorage;

    /// <summary>
    /// Открывает доступ к AppVersion, в общем хранилище она не установлена
    /// </summary>
    public readonly AgentSettingsStorage VersionStorage;

    public Version AppVersion => VersionStorage.AppVersion;

    public string AgentId
    {
        get
        {
            return CommonStorage.AgentId;
        }
        set
        {
            CommonStorage.AgentId = value;
            VersionStorage.AgentId = value;
        }
    }

    public string MonitorHost
    {
        get
        {
            return VersionStorage.MonitorHost;
        }
        set
        {
            VersionStorage.MonitorHost = value;
        }
    }

    public string VersionGARVANEX
    {
        get
        {
            return VersionStorage.VersionGARVANEX;
        }
        set
        {
            VersionStorage.VersionGARVANEX = value;
        }
    }

    public AgentSettingsTwoStorage(ILogger logger, Version version)
    {
        CommonStorage = new AgentSettingsStorage(logger);
        VersionStorage = new AgentSettingsStorage(logger, version, CommonStorage);
        string commonAgentId = CommonStorage.JustGet("AgentId");
        string versionAgentId = VersionStorage.JustGet("AgentId");
        // Example: an empty common id with versioned id X copies X to the common file. Two set but
        // different ids clear the versioned value, so its next AgentId read takes the common id.
        if (commonAgentId.Empty() && versionAgentId.NoEmpty())
        {
            CommonStorage.AgentId = versionAgentId;
        }
        else if (commonAgentId.NoEmpty() && versionAgentId.NoEmpty() && versionAgentId != commonAgentId)
        {
            VersionStorage.JustSet("AgentId", string.Empty);
        }

        Version commonVersionGARVANEX = new Version(CommonStorage.JustGet("VersionGARVANEX").NoEmpty("5.1.1.1"));
        if (version > commonVersionGARVANEX)
        {
            CommonStorage.VersionGARVANEX = version.ToString();
            string versionMonitorHost = VersionStorage.JustGet("MonitorHost");
            string commonMonitorHost = CommonStorage.JustGet("MonitorHost");
            if (versionMonitorHost != commonMonitorHost)
            {
                if (commonMonitorHost.Empty() ||
                    (!versionMonitorHost.Empty() &&
                      versionMonitorHost != "127.0.0.1" &&
                      versionMonitorHost != "localhost"))
                {
                    CommonStorage.MonitorHost = versionMonitorHost;
                }
            }
        }

        // MonitorHost is read before IPAddress in this string, so the IP is already resolved if it
        // was still empty.
        CommonData.LogWarning($"Старт агента {AgentId} v.{AppVersion} Монитор {VersionStorage.MonitorHost} IP {VersionStorage.IPAddress} Файл конфигурации: {VersionStorage.ConfigPath}");
    }
}
