/*
 * Defines the base collector contract for gathering system, network, video, installed-product and
 * user settings, together with static helpers shared by all collectors. The SetDefault overloads
 * reset protobuf settings messages to empty strings, zeros and fixed dates so that values not
 * found later stay predictable. The LogSettings overloads turn the collected messages into one
 * multi-line log entry each, and LogInstanceProperties dumps WMI object properties.
 * Collector_Linux and Collector_Windows implement each getter by calling the matching static
 * collector for their platform, passing along the logger factory they received at construction.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;

using Google.Protobuf.WellKnownTypes;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

using System;
using System.Management;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.DCTX.Collectors
{
    /// <summary>
    /// Its static members can be called without an instance, as NetworkInfoCollector does, while
    /// the abstract getters require a platform subclass.
    /// </summary>
    public abstract class Collector
    {
        /// <summary>
        /// Only the listed fields are overwritten, so Description, DefaultGateway,
        /// DNSSecondaryServer, LogonServer, DHCPEnabled, NBToTCPIP and ObtainedAt keep whatever the
        /// message already held. The lease dates get the widest range DateTime allows, converted to
        /// UTC first because Timestamp.FromDateTime accepts only UTC-kind values.
        /// </summary>
        public static void SetDefault(NET_SETTINGS s, string agentId)
        {
            s.AgentId = agentId;
            s.Status = 0;
            s.PreferredIP = "";
            s.SubnetMask = "";
            s.DHCPServer = "";
            s.DNSPrimaryServer = "";
            s.WINSPrimaryServer = "";
            s.BandWith = 0;
            s.Speed = 0;
            s.MAC = "";
            s.DHCPLeaseObtained = Timestamp.FromDateTime(DateTime.MinValue.ToUniversalTime());
            s.DHCPLeaseExpires = Timestamp.FromDateTime(DateTime.MaxValue.ToUniversalTime());
        }
        /// <summary>
        /// new DateTime() equals DateTime.MinValue, so DriverDate ends up at the same lower bound
        /// used for DHCPLeaseObtained.
        /// </summary>
        public static void SetDefault(VIDEO_SETTINGS s, string agentId)
        {
            s.AgentId = agentId;
            s.Name = "";
            s.AdapterCompatibility = "";
            s.AdapterDACType = "";
            s.AdapterRAM = 0;
            s.Availability = 0;
            s.ConfigManagerErrorCode = 0;
            s.Caption = "";
            s.CurrentHorizontalResolution = 0;
            s.CurrentVerticalResolution = 0;
            s.DeviceID = "";
            s.DriverVersion = "";
            s.InstalledDisplayDrivers = "";
            s.VideoArchitecture = 0;
            s.VideoMemoryType = 0;

            s.DriverDate = Timestamp.FromDateTime(new DateTime().ToUniversalTime()); ;
        }
        /// <summary>
        /// Resets every system field listed here to an empty string, zero or false before a
        /// collector fills in what it finds.
        /// </summary>
        public static void SetDefault(SYS_SETTINGS s, string agentId)
        {
            s.AgentId = agentId;
            s.OSName = "";
            s.OSVersion = "";
            s.Is64BitOS = false;
            s.OSConfiguration = 0;
            s.SystemLocale = "";
            s.Environment = "";
            s.DepPolicy = 0;
            s.IsUacEnabled = false;
            s.ProcessorCount = 0;
            s.ProcessorsCoreCount = 0;
            s.TotalPhysicalMemory = 0;
            s.ProcessorFrequency = 0;
            s.SystemDriveLetter = "";
            s.IsSystemDriveSSD = false;
            s.SystemDriveFreeSpace = 0;
            s.PlannedDriveForInstallLetter = "";
            s.PlannedDriveForInstallFreeSpace = 0;
            s.DotNetVersion = "";
            s.AspNetCoreVersions = "";
            s.NetCoreVersions = "";
            s.WindowsDesktopVersions = "";
            s.LastLogonUser = "";
            s.LinuxPacket = 0;
        }
        /// <summary>
        /// When there are no items, nothing is logged. Otherwise each adapter gets its own block of
        /// lines, and the whole report goes out as a single info-level entry.
        /// </summary>
        public static void LogSettings(NETS_SETTINGS netSettings)
        {
            if (netSettings.Items.Count > 0)
            {
                string str = "\n-------------------------- Информация о сетевых настройках --------------------------";
                str += "\n-------------------------------------------------------------------------------------";
                foreach (var item in netSettings.Items)
                {
                    str += $"\nDescription: {item.Description}";
                    str += $"\nDNSPrimaryServer: {item.DNSPrimaryServer}  DNSSecondaryServer: {item.DNSSecondaryServer}";
                    str += $"\nWINSPrimaryServer: {item.WINSPrimaryServer}";
                    str += $"\nSpeed: {item.Speed}  BandWith: {item.BandWith}";
                    str += $"\nIP: {item.PreferredIP}  SubnetMask {item.SubnetMask}  MACAddess: {item.MAC}  DefaultGateway: {item.DefaultGateway}";
                    str += $"\nDHCPServer: {item.DHCPServer}  DHCPEnabled: {item.DHCPEnabled}";
                    str += $"\nLogonServer: {item.LogonServer} ";
                    str += $"\nNetBIOS через TCP/IP: {item.NBToTCPIP}";
                    str += $"\nDHCPLeaseObtained: {item.DHCPLeaseObtained}  DHCPLeaseExpires: {item.DHCPLeaseExpires}";
                    str += "\n";
                }
                str += "\n-------------------------------------------------------------------------------------";
                CommonData.LogInfo(str);
            }
        }
        /// <summary>
        /// This is always logged, even when nothing was collected, and at warning level rather than
        /// info. LinuxPacket is added only when running on Linux.
        /// </summary>
        public static void LogSettings(SYS_SETTINGS s)
        {
            string str = "\n--------------------------- Информация о системных настройках --------------------------";
            str += "\n----------------------------------------------------------------------------------------------";
            str += $"\nAgentId: {s.AgentId}";
            str += $"\nOSName: {s.OSName}  OSVersion: {s.OSVersion}  Is64BitOS: {s.Is64BitOS}  OSConfiguration: {s.OSConfiguration}";
            str += $"\nSystemLocale: {s.SystemLocale}";
            str += $"\nDepPolicy: {s.DepPolicy}  IsUacEnabled: {s.IsUacEnabled}";
            str += $"\nProcessorCount: {s.ProcessorCount}  ProcessorsCoreCount: {s.ProcessorsCoreCount}  ProcessorFrequency: {s.ProcessorFrequency}";
            str += $"\nTotalPhysicalMemory: {s.TotalPhysicalMemory}";
            str += $"\nSystemDriveLetter: {s.SystemDriveLetter}  IsSystemDriveSSD: {s.IsSystemDriveSSD} SystemDriveFreeSpace: {s.SystemDriveFreeSpace}";
            str += $"\nPlannedDriveForInstallLetter: {s.PlannedDriveForInstallLetter}  PlannedDriveForInstallFreeSpace: {s.PlannedDriveForInstallFreeSpace}";
            str += $"\nDotNetVersion: {s.DotNetVersion}  AspNetCoreVersions: {s.AspNetCoreVersions}  NetCoreVersions: {s.NetCoreVersions}";
            str += $"\nWindowsDesktopVersions: {s.WindowsDesktopVersions}";
            str += $"\nLastLogonUser: {s.LastLogonUser}";
            if (OperatingSystem.IsLinux())
                str += $"LinuxPacket: {s.LinuxPacket}";
            str += "\n--------------------------------------------------------------------------------------------";
            CommonData.LogWarning(str);
        }
        /// <summary>
        /// Like the network report, this logs nothing for an empty list, but it writes at warning
        /// level.
        /// </summary>
        public static void LogSettings(VIDEOS_SETTINGS videoSettings)
        {
            if (videoSettings.Items.Count > 0)
            {
                string str = "\n---------------------------- Информация о видео-настройках --------------------------";
                str += "\n-------------------------------------------------------------------------------------";
                foreach (var item in videoSettings.Items)
                {
                    str += $"\nCaption: {item.Caption}  Name: {item.Name}  DeviceID: {item.DeviceID}";
                    str += $"\nAdapterDACType: {item.AdapterDACType}";
                    str += $"\nAdapterCompatibility: {item.AdapterCompatibility}";
                    str += $"\nAdapterRAM: {item.AdapterRAM}  Availability: {item.Availability} ";
                    str += $"\nCurrentHorizontalResolution: {item.CurrentHorizontalResolution}  CurrentVerticalResolution: {item.CurrentVerticalResolution}";
                    str += $"\nDriverVersion: {item.DriverVersion}  InstalledDisplayDrivers: {item.InstalledDisplayDrivers}";
                    str += $"\nVideoArchitecture: {item.VideoArchitecture}  VideoMemoryType: {item.VideoMemoryType}";
                    str += "\n";
                }
                str += "\n-------------------------------------------------------------------------------------";
                CommonData.LogWarning(str);
            }
        }
        /// <summary>
        /// The body is whatever UserSettings.ToString() produces, framed by separator lines.
        /// </summary>
        public static void LogSettings(UserSettings userSettings)
        {
            string str = "\n-------------------- Информация о пользователе (служба агента) ----------------------";
            str += "\n-------------------------------------------------------------------------------------\n";
            str += userSettings.ToString();
            str += "\n-------------------------------------------------------------------------------------";
            CommonData.LogWarning(str);
        }
        /// <summary>
        /// Looks up every instance of the named WMI class through System.Management and writes one
        /// info entry per instance listing each property's name and value. The using blocks dispose
        /// both the class object and the instance collection once enumeration ends.
        /// </summary>
        public static void LogInstanceProperties(string className)
        {
            using (var myObject = new ManagementClass(className))
            {
                using (var properties = myObject.GetInstances())
                {
                    foreach (ManagementObject obj in properties)
                    {
                        string s = "";
                        s += $"\n\n----------------->> {className}: ";
                        foreach (PropertyData p in obj.Properties)
                        {
                            s += $"\n{p.Name}({p.GetType().Name}) = {p.Value}";
                        }
                        s += "\n";
                        CommonData.LogInfo(s);
                    }
                }
            }
        }
        /// <summary>
        /// Formats a property collection the caller already holds in the same layout as the
        /// overload above, with the caption as the header.
        /// </summary>
        public static void LogInstanceProperties(PropertyDataCollection props, string caption)
        {
            string s = "";
            s += $"\n\n----------------->> {caption}: ";
            foreach (PropertyData p in props)
            {
                s += $"\n{p.Name}({p.GetType().Name}) = {p.Value}";
            }
            s += "\n";
            CommonData.LogInfo(s);
        }

        /// <summary>
        /// Each getter returns a freshly collected message; how it is gathered depends on the
        /// subclass.
        /// </summary>
        public abstract SYS_SETTINGS GetSYS_SETTINGS();
        public abstract NETS_SETTINGS GetNET_SETTINGS();
        public abstract VIDEOS_SETTINGS GetVIDEOS_SETTINGS();
        /// <summary>
        /// The token is an optional nullable CancellationToken, passed unchanged to the platform
        /// collector.
        /// </summary>
        public abstract Task<INSTALLED_PRODUCTS> GetINSTALLED_PRODUCTS(CancellationToken? ct = default);
        public abstract UserSettings GetUserSettings();
    }
    /// <summary>
    /// Every getter forwards to the static collector of the same data kind in the Linux namespace.
    /// </summary>
    public class Collector_Linux : Collector
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// This is a read-only property, so every access returns the current
        /// AgentSettingsService.AgentSettings rather than a copy taken at construction.
        /// </summary>
        private AgentSettingsStorage _agentSettings => AgentSettingsService.AgentSettings;

        public Collector_Linux(ILoggerFactory loggerFactory, IConfiguration configuration)
        {
            _loggerFactory = loggerFactory;
            _configuration = configuration;
        }
        /// <summary>
        /// Awaits the Linux collector and returns its result. Any exception it throws surfaces
        /// through the returned task.
        /// </summary>
        public override async Task<INSTALLED_PRODUCTS> GetINSTALLED_PRODUCTS(CancellationToken? ct = default)
        {
            return await Linux.c_INSTALLED_PRODUCTS.Get(_loggerFactory, ct);
        }
        public override NETS_SETTINGS GetNET_SETTINGS()
        {
            return Linux.c_NETS_SETTINGS.Get(_loggerFactory);
        }
        public override SYS_SETTINGS GetSYS_SETTINGS()
        {
            return Linux.c_SYS_SETTINGS.Get(_loggerFactory);
        }
        public override VIDEOS_SETTINGS GetVIDEOS_SETTINGS()
        {
            return Linux.c_VIDEOS_SETTINGS.Get(_loggerFactory);
        }
        public override UserSettings GetUserSettings()
        {
            // The user-settings collector takes no logger factory.
            return Linux.c_USER_SETTINGS.Get();
        }
    }
    /// <summary>
    /// Every getter forwards to the static collector of the same data kind in the Windows
    /// namespace.
    /// </summary>
    public class Collector_Windows : Collector
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Same live read of AgentSettingsService.AgentSettings as in the Linux collector.
        /// </summary>
        private AgentSettingsStorage _agentSettings => AgentSettingsService.AgentSettings;

        public Collector_Windows(ILoggerFactory loggerFactory, IConfiguration configuration)
        {
            _loggerFactory = loggerFactory;
            _configuration = configuration;
        }
        public override SYS_SETTINGS GetSYS_SETTINGS()
        {
            return Windows.c_SYS_SETTINGS.Get(_loggerFactory);
        }
        public override NETS_SETTINGS GetNET_SETTINGS()
        {
            return Windows.c_NET_SETTINGS.Get(_loggerFactory);
        }
        public override VIDEOS_SETTINGS GetVIDEOS_SETTINGS()
        {
            return Windows.c_VIDEO_SETTINGS.Get(_loggerFactory);
        }
        /// <summary>
        /// Returns the Windows collector's task directly, without awaiting it here, so this method
        /// adds no async state machine.
        /// </summary>
        public override Task<INSTALLED_PRODUCTS> GetINSTALLED_PRODUCTS(CancellationToken? ct = default)
        {
            return Windows.c_INSTALLED_PRODUCTS.Get(_loggerFactory, ct);
        }
        public override UserSettings GetUserSettings()
        {
            return Windows.c_USER_SETTINGS.Get();
        }
    }
}
