/*
 * Builds Serilog loggers that share one level policy. They write to a daily-rolling file sink,
 * with an optional colored console sink, and can be wrapped as Microsoft.Extensions.Logging
 * providers. CreateLogger writes to a file under LogsPath and optionally to the console.
 * CreateConsoleLogger writes only to the console.
 */
using Welletec.Polynom.Common;
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Serilog.Extensions.Logging;
using System;
using System.IO;

namespace Welletec.Polynom.Tools.Log
{
    public static class SerilogFactory
    {
        private static void LoggerLevel(this LoggerConfiguration configuration)
        {
            // Everything defaults to Error. The overrides apply by source context prefix, and the
            // longest matching prefix wins, so "Microsoft.Hosting.Lifetime" logs from Information
            // while other "Microsoft" sources log from Warning.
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
                .MinimumLevel.Override(Welletec.Polynom.Tools.Log.Logger.RootScopeName, LogEventLevel.Information);
        }

        private static void LoggerWriteToFile(this LoggerConfiguration configuration, string? logFileName = null)
        {
            if (string.IsNullOrEmpty(logFileName))
            {
                // An empty name falls back to the default log name.
                logFileName = LogNameFactory.GetLogName();
            }

            // The positional arguments mean the following. The sink passes every level, since
            // filtering happens in LoggerLevel. Each file is capped at 1073741824 bytes (1 GiB).
            // Writes are neither buffered nor shared between processes. A new file starts each
            // day, with a date stamp inserted before ".log".
            configuration.WriteTo.File(
                Path.Combine(Welletec.Polynom.Common.Environment.LogsPath, $"{logFileName}.log"),
                LogEventLevel.Verbose,
                "{Timestamp:yyyy.MM.dd HH:mm:ss} [{Level}] {SourceContext}{NewLine}{Message:lj}{NewLine}{Exception}{NewLine}",
                null,
                1073741824L,
                null,
                false,
                false,
                null,
                Serilog.RollingInterval.Day);
        }

        private static void LoggerWriteToConsole(this LoggerConfiguration configuration)
        {
            configuration.WriteTo
                .Console(
                    LogEventLevel.Verbose,
                    "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}",
                    null, null, null, SerilogThemes.Theme());
        }

        public static global::Serilog.ILogger CreateLogger(string? suffix = null, bool console = false)
        {
            LoggerConfiguration configuration = new LoggerConfiguration();
            LoggerLevel(configuration);
            // The trailing hyphen separates the log name from the daily date stamp. The name is
            // never empty here, so the fallback in LoggerWriteToFile does not apply.
            LoggerWriteToFile(configuration, LogNameFactory.GetLogName(suffix) + "-");
            if (console)
            {
                LoggerWriteToConsole(configuration);
            }

            return configuration.CreateLogger();
        }

        public static global::Serilog.ILogger CreateConsoleLogger()
        {
            LoggerConfiguration configuration = new LoggerConfiguration();
            LoggerLevel(configuration);
            // There is no file sink, so nothing from this logger reaches LogsPath.
            LoggerWriteToConsole(configuration);
            return configuration.CreateLogger();
        }

        public static ILoggerProvider CreateLoggerProvider(string? suffix = null, bool console = false)
        {
            // Each provider owns a newly built logger with its own file sink.
            return new SerilogLoggerProvider(CreateLogger(suffix, console));
        }

        public static ILoggerProvider CreateConsoleLoggerProvider()
        {
            return new SerilogLoggerProvider(CreateConsoleLogger());
        }
    }
}
