/*
 * Builds default data, settings and log locations from the machine's shared application-data
 * folder, the running process name and the current working directory. The constructor computes all
 * three values once. VarPath and EtcPath get the same folder and keep setters, so JSON can
 * override them under their mapped keys. LogPath has only a getter and keeps the computed value.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Configuration
{
    public record ApplicationConfiguration
    {
        public ApplicationConfiguration()
        {
            var commonData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            var baseDataPath = Path.Combine(commonData, "Welletec", "Loodsman");
            var servicePath = Path.Combine(baseDataPath, "FileArchiveService");
            // The local date, formatted year-month-day, prefixes the log folder, so an instance
            // built on a later day logs to a new folder.
            var today = System.DateTime.Now.ToString("yyyy-MM-dd");

            using (var process = Process.GetCurrentProcess())
            {
                var componentName = process.ProcessName;
                var instanceName = new DirectoryInfo(Directory.GetCurrentDirectory()).Name;
                // Example: directory "svc.a" and process "Host.Exe" give "svc-a-Host-Exe".
                var exeName = (instanceName + "-" + componentName).Replace(".", "-");
                var version = typeof(Program).Assembly.GetName().Version;
                // Windows nests logs under the common data folder in a versioned subfolder. Other
                // platforms use a fixed /var/log tree. Both end in date_exeName.
                var logPath = RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                    ? Path.Combine(
                        System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "WELLETEC",
                        "LOODSMAN", "Logs", "FileArchiveService",
                        $"FileArchiveService {version.Major}.{version.Minor}.{version.Build}", $"{today}_{exeName}")
                    : Path.Combine("/var/log/welletec/loodsman/file-archive-service",
                        $"file-archive-service-{version.Major}.{version.Minor}.{version.Build}", $"{today}_{exeName}");

                this.VarPath = servicePath;
                this.EtcPath = servicePath;
                this.LogPath = logPath;
            }
        }
        public const string ParameterDataCatalogPath = "varPath";

        [JsonPropertyName(ParameterDataCatalogPath)]
        public string VarPath { get; set; }

        public const string ParameterSettingsCatalogPath = "etcPath";

        [JsonPropertyName(ParameterSettingsCatalogPath)]
        public string EtcPath { get; set; }

        public const string ParameterLogsCatalogPath = "logPath";

        public string LogPath { get; }
    }
}
