/*
 * Routes the Logger API into Microsoft.Extensions.Logging, backed by a Serilog provider. The
 * constructor gets the provider from SerilogFactory, wraps it in a LoggerFactory and takes one
 * root ILogger under RootScopeName. Every level overload writes through that root logger.
 * GetLogger hands out further loggers from the same factory, so they share the provider and its
 * file. Each write sits in try/catch and any exception goes to the console, so a logging failure
 * does not reach the caller.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Tools.Log
{
    public class DotNetLogger : Logger
    {
        /// <summary>
        /// Root logger with category RootScopeName. With the levels set in SerilogFactory, that
        /// category passes Information and above, so Trace and Debug calls through it are filtered
        /// out.
        /// </summary>
        public ILogger Logger { get; }

        /// <summary>
        /// Public so that HostBuilderLogger can add this same provider to a host's logging builder.
        /// </summary>
        public ILoggerProvider Provider { get; set; }
        public ILoggerFactory Factory { get; set; }

        public DotNetLogger(string suffix = null)
        {
            Logger = CreateRootLogger(suffix);
        }

        private ILogger CreateRootLogger(string suffix = null)
        {
            // The suffix becomes part of the log file name that SerilogFactory builds.
            Provider = SerilogFactory.CreateLoggerProvider(suffix);

            Factory = LoggerFactory.Create(builder =>
            {
                builder.AddProvider(Provider);
            });

            return Factory.CreateLogger(RootScopeName);
        }
        public override ILogger<T> GetLogger<T>()
        {
            // Loggers from here use the type's full name as category. Unless that name matches an
            // override prefix in SerilogFactory, only Error and above are written.
            return Factory.CreateLogger<T>();
        }

        public override ILogger GetLogger(string categoryName = null)
        {
            return Factory.CreateLogger(categoryName ?? RootScopeName);
        }

        public override void Trace(string message)
        {
            try
            {
                // The text goes in as the argument of a fixed "{Message}" template, so braces
                // inside it are not parsed as placeholders. Unlike the other single-message
                // overloads, null or empty text is not skipped here.
                Logger.LogTrace("{Message}", message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public override void Trace(string format, params object[] args)
        {
            try
            {
                // format is used as a message template, and its placeholders are filled from args
                // by position; this differs from the string.Format call in the base Logger.
                Logger.LogTrace(format, args);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public override void Debug(string message)
        {
            try
            {
                // Null or empty messages are dropped without a log entry.
                if (string.IsNullOrEmpty(message)) return;

                Logger.LogDebug("{Message}", message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public override void Debug(string format, params object[] args)
        {
            try
            {
                Logger.LogDebug(format, args);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public override void Info(string message)
        {
            try
            {
                if (string.IsNullOrEmpty(message)) return;

                Logger.LogInformation("{Message}", message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public override void Info(string format, params object[] args)
        {
            try
            {
                Logger.LogInformation(format, args);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public override void Warn(string message)
        {
            try
            {
                if (string.IsNullOrEmpty(message)) return;

                Logger.LogWarning("{Message}", message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public override void Warn(string format, params object[] args)
        {
            try
            {
                Logger.LogWarning(format, args);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public override void Error(string message)
        {
            try
            {
                if (string.IsNullOrEmpty(message)) return;

                Logger.LogError("{Message}", message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public override void Error(string format, params object[] args)
        {
            try
            {
                Logger.LogError(format, args);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public override void Error(Exception ex)
        {
            try
            {
                // Passing the exception object lets Serilog render it, stack trace included, in
                // the {Exception} slot of the file template.
                Logger.LogError(ex, "{Message}", ex.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public override void Error([Localizable(false)] string message, Exception ex)
        {
            try
            {
                // The exception object is not passed here, so only its Source and Message reach
                // the Error entry.
                Logger.LogError("{Message} {ExSource}:{ExMessage}{NewLine}", message, ex.Source, ex.Message, Environment.NewLine);
                // The stack trace goes out at Trace level, which the RootScope minimum of
                // Information in SerilogFactory filters out.
                Logger.LogTrace("{ExStackTrace}", ex.StackTrace);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Fatal(Exception) has no override in this class, so on a DotNetLogger it still writes to
        /// Trace and the console through the base Logger.
        /// </summary>
        public override void Fatal(string message)
        {
            try
            {
                if (string.IsNullOrEmpty(message)) return;

                Logger.LogCritical("{Message}", message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public override void Fatal(string format, params object[] args)
        {
            try
            {
                Logger.LogCritical(format, args);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
