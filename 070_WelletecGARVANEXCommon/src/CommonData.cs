/*
 * Holds process-wide static state for the monitor: the logger factory and loggers, the service
 * provider, environment mode, paths, network identity, ports and version data, all assigned by
 * other code and read from anywhere. The lowercased environment mode string drives every logging
 * helper here: console echo happens only in development, information messages reach a logger only
 * in development or staging, and warnings and errors go to a logger whenever one is set. The ban
 * flag, its message and the BannNotify event let the version comparison mark this monitor as
 * banned and tell subscribers; in production the flag always reads false. Type initialization
 * registers legacy code pages and switches console output to UTF-8. SoftEnabled keeps a lazily
 * filled list of named modules.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Welletec.GARVANEX.Common
{
    public static class CommonData
    {
        /// <summary>
        /// Used only by CreateLogger here; until it is assigned, CreateLogger returns null.
        /// </summary>
        public static ILoggerFactory LoggerFactory;
        /// <summary>
        /// Default target of every static log helper and the fallback when an extension helper
        /// receives a null logger; while it is null, messages only reach the console, and only in
        /// development.
        /// </summary>
        public static ILogger AppLogger;

        public static ILogger AccessLogger;

        /// <summary>
        /// Read by GetService; while it is null, GetService returns null for every type.
        /// </summary>
        public static IServiceProvider ServiceProvider;
        /// <summary>
        /// The setter lowercases the value so that the substring tests below ignore case; assigning
        /// null throws a NullReferenceException from ToLower.
        /// </summary>
        public static string EnvironmentMode
        {
            get => environmentMode;
            set
            {
                environmentMode = value.ToLower();
            }
        }

        public static bool UseDefaultConfig { get; set; }
        public static string ConfigJson { get; set; }
        public static int LocalPort { get; set; }
        public static (List<(string, bool)>, List<(string, bool)>, List<MonitorPretender>) CheckDNS { get; set; }

        public static bool VersionUp511 { get; set; }

        /// <summary>
        /// These are substring tests on the lowercased mode, so "Development" sets Development and
        /// "Staging" sets Staging; the default "production" makes Production true.
        /// </summary>
        public static bool Development => environmentMode.Contains("develop");
        public static bool Staging => environmentMode.Contains("stag");
        public static bool Production => environmentMode.Contains("product");
        /// <summary>
        /// This initializer runs before the static constructor, so the process starts in production
        /// mode until EnvironmentMode is assigned.
        /// </summary>
        private static string environmentMode { get; set; } = "production";

        // Ban

        private static bool banned = false;

        public static bool Banned
        {
            get
            {
                // In production the stored flag is ignored, so the monitor never reads as banned
                // there, even after a true assignment.
                if (Production) return false;
                return banned;
            }
            set
            {
                // The setter acts only on a change, so repeating the same value neither raises
                // BannNotify again nor logs again.
                if (banned != value)
                {
                    // A ban is dropped silently while BannMessage.Empty() is true; clearing the
                    // ban with false is never blocked by this check.
                    if (value && BannMessage.Empty()) return;
                    banned = value;
                    // Subscribers receive the new bool as the sender, and they are notified before
                    // the error lines are written.
                    BannNotify?.Invoke(value, EventArgs.Empty);
                    if (banned)
                    {
                        LogError("🤬!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!🤬");
                        LogError("🤬!!!!! Работа монитора запрещена:" + BannMessage);
                        LogError("🤬!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!🤬");
                    }
                }
            }
        }

        public static string ConfigPath { get; set; } = string.Empty;

        public static string RootPath { get; set; } = "";
        public static string WebRootPath { get; set; } = "";

        public static string TempPath { get; set; } = string.Empty;

        public static string ServerName { get; set; } = string.Empty;

        /// <summary>
        /// IsUnix and IsLinux both test for Linux and are fixed once at type initialization, so on
        /// macOS both are false.
        /// </summary>
        public static bool IsUnix { get; } = RuntimeInformation.IsOSPlatform(OSPlatform.Linux);

        public static bool IsLinux { get; } = OperatingSystem.IsLinux();
        public static bool TestMode { get; set; } = false;

        public static bool CheckAgentAvailBeforeTask { get; set; } = false;

        public static bool DBDevelopment { get; set; } = false;

        public static AppHostAddress AppAddress { get; set; } = null;

        public static string IPAddress { get; set; } = string.Empty;

        public static string Hostname { get; set; } = string.Empty;

        public static string AppName { get; set; } = string.Empty;
        /// <summary>
        /// Server <- This monitor
        /// </summary>
        public static string MyDNSName { get; set; } = NetworkFunctions.GetFQDN();

        public static int ProtoPort { get; set; } = 0;
        /// <summary>Port of the agent's Proto.Remote endpoint.</summary>
        public static int AgentPort { get; set; } = 7181;

        public static string ProtoActorVersion { get; set; } = string.Empty;

        /// <summary>
        /// Reads AppLogger on every access, so a later reassignment of AppLogger is reflected here.
        /// </summary>
        public static ILogger ProtoLogger => AppLogger;

        #region Eventem

        /// <summary>
        /// Raised by every LogErrorPlus overload after logging, with the message string as the
        /// sender.
        /// </summary>
        public static event EventHandler ErrorNotify;

        public static event EventHandler BannNotify;

        public static event EventHandler StartedNotify;

        /// <summary>
        /// This property is write-only and stores nothing: assigning true raises StartedNotify with
        /// true as the sender, and assigning false does nothing.
        /// </summary>
        public static bool Started
        {
            set {
                if (value)
                    StartedNotify?.Invoke(value, EventArgs.Empty);
            }
        }

        public static bool VersionMonitorService { get; set; }

        public static string BannMessage { get; set; } = string.Empty;

        #endregion Eventem

        #region CompareVersion

        /// <summary>
        /// With compareSameMajor set, a mismatch counts only when the major versions are equal. For
        /// example, app 5.1 against console 5.2 bans, while 5.1 against 6.0 does not. With
        /// compareSameMajor cleared, any difference in major or minor version bans. Build and
        /// revision numbers are never compared. A null version is ignored, and every exception is
        /// swallowed.
        /// </summary>
        public static void CompareMonitorConsoleVersion(Version version, bool compareSameMajor = true)
        {
            try
            {
                if (version != null)
                {
                    var versionNotCompare = false;
                    if (compareSameMajor)
                    {
                        if (AppVersion.Major == version.Major)
                            versionNotCompare = AppVersion.Minor != version.Minor;
                    }
                    else
                        versionNotCompare = AppVersion.Major != version.Major || AppVersion.Minor != version.Minor;
 

                    if (versionNotCompare)
                    {
                        // BannMessage is assigned before Banned because the Banned setter drops a
                        // true value while BannMessage.Empty() is true.
                        BannMessage = $"Несоответствие версий монитора и консоли, запущенных на этом ПК:  {AppVersion} vs {version}";
                        Banned = true;
                        LogError(BannMessage);
                    }
                }
            }
            catch { }
        }

        #endregion CompareVersion

        /// <summary>
        /// Registry used by SoftEnabled, filled one name at a time on the first query for each
        /// name.
        /// </summary>
        private static List<SoftModule> softModules = new List<SoftModule>();

        #region init & output

        /// <summary>
        /// Registering CodePagesEncodingProvider lets Encoding.GetEncoding resolve the console and
        /// OEM code pages that .NET does not include by default. A failure here is only logged as a
        /// warning.
        /// </summary>
        static CommonData()
        {
            try
            {
                System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
                var cp = Console.OutputEncoding.CodePage;
                LogInfo("Current console code page: " + System.Text.Encoding.GetEncoding(cp).EncodingName);
                var cultureEncoding = System.Text.Encoding.GetEncoding(System.Globalization.CultureInfo.CurrentCulture.TextInfo.OEMCodePage);
                LogInfo("Current culture encoding: " + cultureEncoding.EncodingName);
            }
            catch(Exception ex)
            {
                LogWarning("CommonData.ctor error " + ex.Message);
            }
            try
            {
                // Console output is switched to UTF-8 after the encoding diagnostics run; if this
                // fails, the error is ignored.
                Console.OutputEncoding = System.Text.Encoding.UTF8;
            }
            catch { }
        }

        public static Version AppVersion { get; set; } = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version ?? new Version("5.1.1.1");
        /// <summary>
        /// Each read builds a new VersionInfo from the current AppVersion.
        /// </summary>
        public static VersionInfo AppVersionInfo => new VersionInfo(AppVersion);

        public static Version BoundaryVersion { get; } = new Version(5, 1, 0, 51);
        public static List<string> PreStartedMessages { get; set; } = new List<string>();

        /// <summary>
        /// The first query for a name registers a SoftModule, and later queries return that
        /// module's stored Enabled value. The required argument takes effect only on that first
        /// call.
        /// </summary>
        public static bool SoftEnabled(string name, bool required = false)
        {
            var soft = softModules.Find(m => m.Name == name);
            if (soft != null) 
               return soft.Enabled;

            // A new module starts with Enabled false because the constructor leaves it at its
            // default, so the first call for any name returns false.
            soft = new SoftModule(name, required);
            if(name == "smbclient")  // Не задействован скачивание через smbclient
                soft.Enabled = false;
            softModules.Add(soft);
            return soft.Enabled;

        }

        public static bool Demo { get; set; } = false;

        /// <summary>
        /// Returns null while LoggerFactory is unset.
        /// </summary>
        public static ILogger CreateLogger<T>()
        {
            return LoggerFactory?.CreateLogger<T>();
        }


        public static bool NewKey { get; set; } 

        /// <summary>
        /// In development, every level is echoed to the console. Information is sent to AppLogger
        /// only in development or staging, while Warning, Error and Critical are always sent.
        /// Trace, Debug and None are never sent to the logger.
        /// </summary>
        public static void ConsoleInfo(string s, LogLevel level = LogLevel.Information)
        {
            if (Development)
            {
                Console.WriteLine($"{level.ToString()}  {DateTime.Now:HH:mm:ss:ffff}>> " + s);
            }
            if(level == LogLevel.Information)
            {
                if(Development || Staging)
                    AppLogger?.LogInformation(s);
            }
            else if(level == LogLevel.Warning)
                AppLogger?.LogWarning(s);
            else if (level == LogLevel.Error)
                AppLogger?.LogError(s);
            else if(level == LogLevel.Critical)
                AppLogger?.LogCritical(s);

        }

        /// <summary>
        /// Writes to the console only in development and never reaches a logger.
        /// </summary>
        public static void LogTrace(string info)
        {
            if (Development)
            {
                Console.WriteLine("TRACe  " + DateTime.Now.ToString("HH:mm:ss") + ">> " + info);
            }

        }

        /// <summary>
        /// In development this writes to the console and to AppLogger, in staging only to
        /// AppLogger, and in production it writes nothing.
        /// </summary>
        public static void LogInfo(string info)
        {
            if (Development)
            {
                Console.WriteLine("INFA " + DateTime.Now.ToString("HH:mm:ss") + ">> " + info);
                AppLogger?.LogInformation(info);
            }
            else
            if(Staging)
                AppLogger?.LogInformation(info);
        }

        /// <summary>
        /// Same routing as the static LogInfo, but it prefers the given logger and falls back to
        /// AppLogger when that logger is null.
        /// </summary>
        public static void LogInfo(this ILogger logger, string info)
        {
            if (Development)
            {
                Console.WriteLine("INFA " + DateTime.Now.ToString("HH:mm:ss") + ">> " + info);
                (logger ?? AppLogger)?.LogInformation(info);
            }
            else
            if (Staging)
                (logger ?? AppLogger)?.LogInformation(info);
        }

        public static void LogWarning(string info)
        {
            if (Development)
                Console.WriteLine("WARN " + DateTime.Now.ToString("HH:mm:ss") + ">> " + info);
            // The explicit LoggerExtensions call goes straight to the logging library and so
            // cannot bind to this class's own LogWarning(ILogger, string) extension.
            if (AppLogger != null) LoggerExtensions.LogWarning(AppLogger, info);
        }

        public static void LogWarning(this ILogger logger, string info)
        {
            if (Development)
                Console.WriteLine("WARN " + DateTime.Now.ToString("HH:mm:ss") + ">> " + info);
            var target = logger ?? AppLogger;
            if (target != null) LoggerExtensions.LogWarning(target, info);
        }
        /// <summary>
        /// Errors reach AppLogger in every environment; the console copy appears only in
        /// development.
        /// </summary>
        public static void LogError(string info)
        {
            if (Development)
                Console.WriteLine("ERROR " + DateTime.Now.ToString("HH:mm:ss") + ">> " + info);
            if (AppLogger != null) LoggerExtensions.LogError(AppLogger, info);
        }

        public static void LogError(this ILogger logger, string info)
        {
            if(Development)
                Console.WriteLine("ERROR " + DateTime.Now.ToString("HH:mm:ss") + ">> " + info);
            var target = logger ?? AppLogger;
            if (target != null) LoggerExtensions.LogError(target, info);
        }

        /// <summary>
        /// The exception is appended as ": ", a newline, its message, a newline and its stack
        /// trace; with a null exception only the info text and a trailing space are logged.
        /// </summary>
        public static void LogError(this ILogger logger, string info, Exception ex)
        {
            if (Development)
                Console.WriteLine($"INFO  {DateTime.Now:HH:mm:ss}>> {info} {(ex != null ? ": \n" + ex.Message + "\n" + ex.StackTrace : "")}");
            var target = logger ?? AppLogger;
            if (target != null) LoggerExtensions.LogError(target, info + " "+ (ex != null ? ": \n" + ex.Message + "\n" + ex.StackTrace : ""));
        }

        /// <summary>
        /// For a null exception, an empty string is still sent to AppLogger.
        /// </summary>
        public static void LogException(Exception ex)
        {
            if (Development)
                Console.WriteLine("ERROR  " + DateTime.Now.ToString("HH:mm:ss") + ">> " + (ex != null ? ": \n" + ex.Message + "\n" + ex.StackTrace : ""));
            if (AppLogger != null) LoggerExtensions.LogError(AppLogger, (ex != null ? ": \n" + ex.Message + "\n" + ex.StackTrace : "") ?? "");
        }

        public static void LogError(string info, Exception ex)
        {
            if (Development)
                Console.WriteLine($"ERROR  {DateTime.Now:HH:mm:ss}>> {info} {(ex != null ? ": \n" + ex.Message + "\n" + ex.StackTrace : "")}");
            if (AppLogger != null) LoggerExtensions.LogError(AppLogger, info + " " + (ex != null ? ": \n" + ex.Message + "\n" + ex.StackTrace : ""));
        }

        /// <summary>
        /// ErrorNotify is raised even when AppLogger is null, so subscribers see the error whether
        /// or not it was logged.
        /// </summary>
        public static void LogErrorPlus(string info, Exception ex)
        {
            if (Development)
                Console.WriteLine($"ERROR  {DateTime.Now:HH:mm:ss}>> {info} {(ex != null ? ": \n" + ex.Message + "\n" + ex.StackTrace : "")}");
            if (AppLogger != null) LoggerExtensions.LogError(AppLogger, info + " " + (ex != null ? ": \n" + ex.Message + "\n" + ex.StackTrace : ""));
            ErrorNotify?.Invoke(info, EventArgs.Empty);
        }

        public static void LogErrorPlus(this ILogger logger, string info, Exception ex)
        {
            if (Development)
                Console.WriteLine($"ERROR  {DateTime.Now:HH:mm:ss}>> {info} {(ex != null ? ": \n" + ex.Message + "\n" + ex.StackTrace : "")}");
            var target = logger ?? AppLogger;
            if (target != null) LoggerExtensions.LogError(target, info + " " + (ex != null ? ": \n" + ex.Message + "\n" + ex.StackTrace : ""));
            ErrorNotify?.Invoke(info, EventArgs.Empty);
        }

        public static void LogErrorPlus(string info)
        {
            if (Development)
                Console.WriteLine("ERROR " + DateTime.Now.ToString("HH:mm:ss") + ">> " + info);
            if (AppLogger != null) LoggerExtensions.LogError(AppLogger, info);
            ErrorNotify?.Invoke(info, EventArgs.Empty);
        }

        public static void LogErrorPlus(this ILogger logger, string info)
        {
            if (Development)
                Console.WriteLine("ERROR " + DateTime.Now.ToString("HH:mm:ss") + ">> " + info);
            var target = logger ?? AppLogger;
            if (target != null) LoggerExtensions.LogError(target, info);
            ErrorNotify?.Invoke(info, EventArgs.Empty);
        }

        /// <summary>
        /// Returns null when ServiceProvider is unset or the type is not registered; an exception
        /// during resolution is logged and also yields null.
        /// </summary>
        public static T GetService<T>() where T: class
        {
            try
            {
 
                return ServiceProvider?.GetService<T>();
            }
            catch (Exception ex)
            {
                AppLogger?.LogError(ex, "Ошибка получения сервиса {Type}", typeof(T).Name);
                return null;
            }
        }
        #endregion init & output


    }
    /// <summary>
    /// Enabled and Defined both default to false; nothing here sets Defined.
    /// </summary>
    public class SoftModule
    {
        public string Name { get; set; } = "";
        public bool Enabled { get; set; }
        public bool Required { get; set; }
        public bool Defined { get; set; }
        public SoftModule(string name, bool required)
        {
            Name = name;
            Required = required;
        }

    }
}
