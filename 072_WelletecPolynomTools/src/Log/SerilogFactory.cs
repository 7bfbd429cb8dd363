/*
 * Builds Serilog loggers and Microsoft.Extensions.Logging providers that share one set of level
 * rules. Each gets a daily rolling file under Environment.LogsPath and, optionally, a coloured
 * console sink.
 */
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Serilog.Extensions.Logging;
using System.IO;
using Welletec.Polynom.Common;

namespace Welletec.Polynom.Tools.Log
{
    public static class SerilogFactory
    {
        private static void LoggerLevel(this LoggerConfiguration configuration)
        {
            // The default minimum is Error. Each override applies to its category and those below
            // it, and the longest match wins. So "Microsoft.Hosting.Lifetime" passes Information,
            // other "Microsoft.*" categories pass Warning, and "Microsoft.AspNetCore.Routing"
            // passes only Error.
            configuration
                .MinimumLevel.Error()
                .MinimumLevel.Override("Microsoft", LogEventLevel.Warning)
                .MinimumLevel.Override("Microsoft.Hosting.Lifetime", LogEventLevel.Information)
                .MinimumLevel.Override("Microsoft.EntityFrameworkCore", LogEventLevel.Error)
                .MinimumLevel.Override("Microsoft.AspNetCore", LogEventLevel.Error)
                .MinimumLevel.Override("Microsoft.AspNetCore.SignalR", LogEventLevel.Error)
                .MinimumLevel.Override("Microsoft.AspNetCore.Http.Connections", LogEventLevel.Error)
                .MinimumLevel.Override("Welletec.Polynom.AppServer", LogEventLevel.Information)
                .MinimumLevel.Override("Welletec.Polynom.Web", LogEventLevel.Error)
                .MinimumLevel.Override(Logger.RootScopeName, LogEventLevel.Information);
        }

        private static void LoggerWriteToFile(this LoggerConfiguration configuration, string logFileName = null)
        {
            if (string.IsNullOrEmpty(logFileName))
            {
                logFileName = LogNameFactory.GetLogName();
            }

            // With RollingInterval.Day, Serilog puts the date as yyyyMMdd before the extension and
            // starts a new file each day.
            configuration.WriteTo.File(
                path: Path.Combine(Environment.LogsPath, logFileName + ".log"),
                outputTemplate: "{Timestamp:yyyy.MM.dd HH:mm:ss} [{Level}] {SourceContext}{NewLine}{Message:lj}{NewLine}{Exception}{NewLine}",
                rollingInterval: RollingInterval.Day
            );
        }

        private static void LoggerWriteToConsole(this LoggerConfiguration configuration)
        {
            configuration.WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}", theme: SerilogThemes.Theme());
        }

        public static Serilog.ILogger CreateLogger(string suffix = null, bool console = false)
        {
            var configuration = new LoggerConfiguration();

            configuration.LoggerLevel();
            // The trailing dash separates name and date: "Tool" with suffix "srv" becomes
            // "Tool-srv-.log", which is written as "Tool-srv-yyyyMMdd.log".
            configuration.LoggerWriteToFile(LogNameFactory.GetLogName(suffix) + "-");

            if (console)
            {
                configuration.LoggerWriteToConsole();
            }

            return configuration.CreateLogger();
        }

        public static Serilog.ILogger CreateConsoleLogger()
        {
            var configuration = new LoggerConfiguration();

            configuration.LoggerLevel();
            configuration.LoggerWriteToConsole();

            return configuration.CreateLogger();
        }

        /// <summary>
        /// Wraps a freshly built Serilog logger, so each call creates its own file sink.
        /// </summary>
        public static ILoggerProvider CreateLoggerProvider(string suffix = null, bool console = false)
        {
            return new SerilogLoggerProvider(CreateLogger(suffix, console));
        }

        public static ILoggerProvider CreateConsoleLoggerProvider()
        {
            return new SerilogLoggerProvider(CreateConsoleLogger());
        }
    }
}
