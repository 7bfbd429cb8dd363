/*
 * Sets up and tears down the shared Logger for a service. Open reads log options from the ini
 * object, gathers a block of process facts, builds a size-limited rolling file appender with a tag
 * filter, then opens the Logger and writes a startup entry. Close only forwards to Logger.Close.
 */
using Welletec.Plm.Common.Log;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Welletec.Plm.Common.AppServer
{
    public static class ServiceLoggerExtensions
    {
        public static void Open(string filenamePrefix)
        {
            LoodsmanAppServerMainIni ini = new LoodsmanAppServerMainIni(null);
            // Logging is set up only when this option reads "1", which is also the default; any
            // other value leaves the Logger unopened.
            if (ini.GetLogOption("AppLogEnable", "1") == "1")
            {
                var serviceStartedInfo = GetServiceStartedInfo();
                // Tags.Startup is always added to the include list, matching the tag of the
                // startup entry written below.
                var allowedTags = ini.GetLogOption("AppLogIncludeTags", "trace.exception log") + " " + Tags.Startup;
                var prohibitedTags = ini.GetLogOption("AppLogExcludeTags", "");
                int sizeLimitMB;
                // A missing or non-numeric value falls back to 100, e.g. 100 MB gives 100 * 1024 *
                // 1024 = 104857600 bytes.
                if (!int.TryParse(ini.GetLogOption("AppLogSizeLimit", "100"), out sizeLimitMB))
                    sizeLimitMB = 100;
                var appender = new RollingFileAppender(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WELLETEC", "Loodsman"), filenamePrefix, sizeLimitMB * 1024 * 1024);
                Logger.Open(appender, new TagFilter(allowedTags, prohibitedTags), serviceStartedInfo);
                Logger.LogText(Tags.Startup, "service started", serviceStartedInfo);
            }
        }

        public static void Close()
        {
            Logger.Close();
        }

        private static string GetServiceStartedInfo()
        {
            try
            {
                Tuple<string, object>[] data = new[]
                {
                    Tuple.Create("host", (object)Environment.MachineName),
                    Tuple.Create("user", (object)Environment.UserDomainName),
                    Tuple.Create("pid", (object)Process.GetCurrentProcess().Id),
                    Tuple.Create("module", (object)Process.GetCurrentProcess().MainModule.FileName),
                    Tuple.Create("version", (object)Assembly.GetEntryAssembly().GetName().Version),
                    Tuple.Create("platform", (object)(Environment.Is64BitProcess ? "x64" : "x86")),
                    Tuple.Create("osVersion", (object)Environment.OSVersion),
                    Tuple.Create("processorCount", (object)Environment.ProcessorCount)
                };
                // Each pair becomes one "key=value" line, e.g. "pid=1234".
                return string.Join(Environment.NewLine, data.Select(x => $"{x.Item1}={x.Item2.ToString()}"));
            }
            catch (Exception ex)
            {
                // Any failure while collecting the facts, such as a null entry assembly, yields
                // only the exception message, so Open still proceeds.
                return ex.Message;
            }
        }
    }
}
