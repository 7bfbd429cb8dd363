using System.Diagnostics;
using System.Reflection;

namespace Welletec.Polynom.Common
{
    /// <summary>
    /// Paths, file names and switches of the Polynom platform. The paths are settable so a host
    /// (or a test) can point them elsewhere; by default the data lives under the user's local
    /// application data folder.
    /// </summary>
    public static class Environment
    {
        public const string CompanyName = "Welletec";
        public const string ProjectName = "Polynom";
        public const string ProductName = "Polynom";

        public const string DefaultServiceName = "PolynomService";
        public const string DefaultServiceDisplayName = "Polynom Service";
        public const string DefaultWebServiceName = "PolynomWebService";
        public const string DefaultWebServiceDisplayName = "Polynom Web Service";

        /// <summary>Display name of the local (in-process) service entry.</summary>
        public const string LocalServer = "Local server";

        /// <summary>Version written into the service configuration files.</summary>
        public static Version ConfigVersion { get; } = new Version(3, 2, 0);

        /// <summary>Storage version this build works with: the build version's first three parts, which a
        /// fast migration writes into the storage.</summary>
        public static Version StorageVersion { get; } = new Version(new Version(BuildVersion).ToString(3));

        public static string BuildVersion => typeof(Environment).Assembly.GetName().Version?.ToString() ?? "1.0.0.0";

        private static string _dataPath;

        public static string DataPath
        {
            get => _dataPath ??= Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData,
                System.Environment.SpecialFolderOption.Create), CompanyName, ProjectName);
            set => _dataPath = value;
        }

        public static string ServerPath { get; set; } = AppContext.BaseDirectory;

        public static string ComponentLibraryForLibraryModePath => ServerPath;

        public static string MigrationPath => Path.Combine(ServerPath, "Migration");

        public static string LogsPath => Path.Combine(DataPath, "Logs");

        public static string FilesPath => Path.Combine(DataPath, "Files");

        public static string TempDirectory => Path.Combine(Path.GetTempPath(), CompanyName, ProjectName);

        public static string StorageConfigurationFileName => Path.Combine(DataPath, "Storages.xml");

        public static string ServiceConfigurationFileName => Path.Combine(DataPath, "Service.xml");

        public static string ServiceConnectionFileName => Path.Combine(DataPath, "ServiceConnection.xml");

        /// <summary>The client's connection file is the service connection file.</summary>
        public static string ClientConnectionFileName => ServiceConnectionFileName;

        public static string PolynomAppServicesFileName => Path.Combine(DataPath, "AppServices.xml");

        /// <summary>True when Polynom runs inside a host process as a library, not as its own service.</summary>
        public static bool PolynomIsLibrary { get; set; }

        /// <summary>Whether object changes are written to the change log.</summary>
        public static bool NeedLogChanges { get; set; }

        public static bool ProfileLog { get; set; }

        /// <summary>Pause in milliseconds between the remote client's polls; 0 means none.</summary>
        public static int SleepDuration { get; set; }

        private static string _processName;

        public static string ProcessName
        {
            get => _processName ??= Process.GetCurrentProcess().ProcessName;
            set => _processName = value;
        }

        public static bool Is64Bit => System.Environment.Is64BitProcess;

        public static bool IsWindows => OperatingSystem.IsWindows();

        private static readonly Dictionary<string, string> RuntimeOptions = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Options given on the command line as key=value pairs.
        /// </summary>
        public static IReadOnlyDictionary<string, string> GetRuntimeOptions()
        {
            lock (RuntimeOptions)
            {
                if (RuntimeOptions.Count == 0)
                {
                    foreach (var arg in System.Environment.GetCommandLineArgs().Skip(1))
                    {
                        var index = arg.IndexOf('=');
                        if (index > 0)
                            RuntimeOptions[arg.Substring(0, index).TrimStart('-', '/')] = arg.Substring(index + 1);
                    }
                }
                return new Dictionary<string, string>(RuntimeOptions, StringComparer.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Returns the path; with create set, the directory is created when absent.
        /// </summary>
        public static string EnsureDirectory(string path, bool create)
        {
            if (create && !Directory.Exists(path))
                Directory.CreateDirectory(path);
            return path;
        }
    }
}
