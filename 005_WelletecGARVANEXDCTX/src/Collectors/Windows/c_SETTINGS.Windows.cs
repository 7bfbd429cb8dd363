using System.Management;
using System.Net.NetworkInformation;
using Google.Protobuf.WellKnownTypes;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.DCTX.Collectors.Windows
{
    /// <summary>WMI helpers shared by the Windows collectors.</summary>
    internal static class Wmi
    {
        public static IEnumerable<ManagementBaseObject> Query(string wql)
        {
            using var searcher = new ManagementObjectSearcher(wql);
            foreach (var o in searcher.Get()) yield return o;
        }
        public static T Get<T>(this ManagementBaseObject o, string name, T def = default!)
        {
            try { var v = o[name]; return v is null ? def : (T)Convert.ChangeType(v, typeof(T)); } catch { return def; }
        }
        public static Timestamp Time(string? dmtf, DateTime def) =>
            Timestamp.FromDateTime((string.IsNullOrEmpty(dmtf) ? def : ManagementDateTimeConverter.ToDateTime(dmtf)).ToUniversalTime());
    }

    /// <summary>System settings from Win32_OperatingSystem, Win32_ComputerSystem, Win32_Processor and the registry.</summary>
    static class c_SYS_SETTINGS
    {
        public static SYS_SETTINGS Get(ILoggerFactory loggerFactory)
        {
            ILogger log = loggerFactory.CreateLogger(typeof(c_SYS_SETTINGS).FullName!);
            var result = new SYS_SETTINGS();
            Collector.SetDefault(result, AgentSettingsService.AgentId);
            result.HostName = CommonData.Hostname;
            try
            {
                foreach (var os in Wmi.Query("SELECT Caption, Version, OSArchitecture, Locale, DataExecutionPrevention_SupportPolicy FROM Win32_OperatingSystem"))
                {
                    result.OSName = os.Get("Caption", "");
                    result.OSVersion = os.Get("Version", "");
                    result.Is64BitOS = os.Get("OSArchitecture", "").Contains("64");
                    result.SystemLocale = os.Get("Locale", "");
                    result.DepPolicy = os.Get("DataExecutionPrevention_SupportPolicy", 0);
                }
                foreach (var cs in Wmi.Query("SELECT DomainRole, TotalPhysicalMemory, UserName FROM Win32_ComputerSystem"))
                {
                    result.OSConfiguration = cs.Get("DomainRole", (int)DominRole.Undefined);
                    result.TotalPhysicalMemory = cs.Get<ulong>("TotalPhysicalMemory");
                    result.LastLogonUser = cs.Get("UserName", "");
                }
                foreach (var cpu in Wmi.Query("SELECT NumberOfCores, MaxClockSpeed FROM Win32_Processor"))
                {
                    result.ProcessorCount++;
                    result.ProcessorsCoreCount += cpu.Get<uint>("NumberOfCores");
                    result.ProcessorFrequency = cpu.Get<uint>("MaxClockSpeed");
                }
                var drive = new DriveInfo(Path.GetPathRoot(Environment.SystemDirectory)!);
                result.SystemDriveLetter = drive.Name;
                result.SystemDriveFreeSpace = drive.AvailableFreeSpace;
                result.PlannedDriveForInstallLetter = drive.Name;
                result.PlannedDriveForInstallFreeSpace = drive.AvailableFreeSpace;
                result.IsUacEnabled = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System", "EnableLUA", 0) is int lua && lua != 0;
                result.DotNetVersion = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", "Version", "")?.ToString() ?? "";
                result.Environment = System.Environment.GetEnvironmentVariable("PATH") ?? "";
            }
            catch (Exception ex) { log.LogException(ex); }
            Collector.LogSettings(result);
            return result;
        }
    }

    /// <summary>Network settings from Win32_NetworkAdapterConfiguration.</summary>
    static class c_NET_SETTINGS
    {
        public static NETS_SETTINGS Get(ILoggerFactory loggerFactory) => NetworkInfoCollector.GetNetworkInfo(AgentSettingsService.AgentId, loggerFactory.CreateLogger(typeof(c_NET_SETTINGS).FullName!));

        public static NETS_SETTINGS GetAllWindowsNetConfigurations(string agentId)
        {
            var result = new NETS_SETTINGS { AgentId = agentId, HostName = CommonData.Hostname };
            foreach (var a in Wmi.Query("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = TRUE"))
            {
                var net = new NET_SETTINGS();
                Collector.SetDefault(net, agentId);
                net.Description = a.Get("Description", "");
                net.MAC = a.Get("MACAddress", "");
                net.PreferredIP = (a["IPAddress"] as string[])?.FirstOrDefault() ?? "";
                net.SubnetMask = (a["IPSubnet"] as string[])?.FirstOrDefault() ?? "";
                net.DefaultGateway = (a["DefaultIPGateway"] as string[])?.FirstOrDefault() ?? "";
                net.DHCPEnabled = a.Get("DHCPEnabled", false);
                net.DHCPServer = a.Get("DHCPServer", "");
                net.DHCPLeaseObtained = Wmi.Time(a.Get<string?>("DHCPLeaseObtained", null), DateTime.MinValue);
                net.DHCPLeaseExpires = Wmi.Time(a.Get<string?>("DHCPLeaseExpires", null), DateTime.MaxValue);
                var dns = a["DNSServerSearchOrder"] as string[];
                net.DNSPrimaryServer = dns?.ElementAtOrDefault(0) ?? "";
                net.DNSSecondaryServer = dns?.ElementAtOrDefault(1) ?? "";
                net.WINSPrimaryServer = a.Get("WINSPrimaryServer", "");
                net.NBToTCPIP = a.Get("TcpipNetbiosOptions", 0) != 2;
                net.BandWith = GetNetworkBandwith(net.Description);
                net.LogonServer = GetLogonServer();
                net.ObtainedAt = Timestamp.FromDateTime(DateTime.UtcNow);
                result.Items.Add(net);
            }
            return result;
        }

        public static long GetNetworkBandwith(string adapterName) =>
            NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.Description == adapterName)?.Speed ?? 0L;

        public static string GetLogonServer() => (Environment.GetEnvironmentVariable("LOGONSERVER") ?? "").TrimStart('\\');
    }

    /// <summary>Video adapters from Win32_VideoController.</summary>
    static class c_VIDEO_SETTINGS
    {
        public static VIDEOS_SETTINGS Get(ILoggerFactory loggerFactory)
        {
            ILogger log = loggerFactory.CreateLogger(typeof(c_VIDEO_SETTINGS).FullName!);
            var result = new VIDEOS_SETTINGS { AgentId = AgentSettingsService.AgentId, HostName = CommonData.Hostname };
            try
            {
                foreach (var v in Wmi.Query("SELECT * FROM Win32_VideoController"))
                {
                    var s = new VIDEO_SETTINGS();
                    Collector.SetDefault(s, result.AgentId);
                    s.Name = v.Get("Name", "");
                    s.Caption = v.Get("Caption", "");
                    s.DeviceID = v.Get("DeviceID", "");
                    s.AdapterCompatibility = v.Get("AdapterCompatibility", "");
                    s.AdapterDACType = v.Get("AdapterDACType", "");
                    s.AdapterRAM = v.Get<long>("AdapterRAM");
                    s.Availability = v.Get("Availability", 0);
                    s.ConfigManagerErrorCode = v.Get("ConfigManagerErrorCode", 0);
                    s.CurrentHorizontalResolution = v.Get("CurrentHorizontalResolution", 0);
                    s.CurrentVerticalResolution = v.Get("CurrentVerticalResolution", 0);
                    s.DriverDate = Wmi.Time(v.Get<string?>("DriverDate", null), new DateTime());
                    s.DriverVersion = v.Get("DriverVersion", "");
                    s.InstalledDisplayDrivers = v.Get("InstalledDisplayDrivers", "");
                    s.VideoArchitecture = v.Get("VideoArchitecture", 0);
                    s.VideoMemoryType = v.Get("VideoMemoryType", 0);
                    s.ObtainedAt = Timestamp.FromDateTime(DateTime.UtcNow);
                    result.Items.Add(s);
                }
            }
            catch (Exception ex) { log.LogException(ex); }
            Collector.LogSettings(result);
            return result;
        }
    }

    static class c_USER_SETTINGS
    {
        public static UserSettings Get()
        {
            var result = UserSettings.GetForWindows();
            Collector.LogSettings(result);
            return result;
        }
    }
}
