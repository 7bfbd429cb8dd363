/*
 * Fallback logger that writes each message, with a level prefix, to System.Diagnostics.Trace and
 * the console. It also holds the process-wide Current logger. The static constructor tries to make
 * Current a DotNetLogger. If that throws, Current becomes a plain Logger, the exception is
 * reported through it, and its message is appended to a dated LoggerError file. Subclasses
 * override the virtual methods, so callers go through Current without knowing which kind they got.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Microsoft.Extensions.Logging;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Tools.Log
{
    public class Logger
    {
        /// <summary>
        /// Category name for the root logger, and the key of an Information override in
        /// SerilogFactory.
        /// </summary>
        public static string RootScopeName;

        static Logger()
        {
            // Must be set before DotNetLogger is built, since its constructor creates the root
            // logger under this name.
            RootScopeName = "RootScope";

            try
            {
                Current = new DotNetLogger();
            }
            catch (Exception ex)
            {
                Current = new Logger();
                // Current is now the plain Logger, so the exception goes to Trace and the console.
                Current.Error(ex);

                // A failure to write the error file is reported to Trace and the console only,
                // so that it does not escape the static constructor.
                try
                {
                    WriteMessageLog(ex.Message);
                }
                catch (Exception writeEx)
                {
                    Current.Error(writeEx);
                }
            }
        }

        /// <summary>
        /// Internal, so instances and subclasses can be created only inside this assembly; other
        /// code reaches the logger through Current.
        /// </summary>
        internal Logger()
        {
        }

        public static Logger Current { get; private set; }

        /// <summary>
        /// Appends to LoggerError-yyyyMMdd.log under Environment.LogsPath, since the writer opens
        /// with append set to true, and creates the folder first. Each entry is a timestamp line
        /// followed by the message, with null written as an empty line.
        /// </summary>
        private static void WriteMessageLog(string message)
        {
            string logName = $"LoggerError-{DateTime.Now:yyyyMMdd}.log";

            if (!Directory.Exists(Environment.LogsPath))
            {
                Directory.CreateDirectory(Environment.LogsPath);
            }

            using (StreamWriter writer = new StreamWriter(Path.Combine(Environment.LogsPath, logName), true))
            {
                writer.WriteLine($"[{DateTime.Now}] ${typeof(Logger).Namespace}");
                writer.WriteLine(message ?? "");
            }
        }

        public virtual ILogger<T> GetLogger<T>()
        {
            // Each call builds a new factory with only a console provider, so loggers from here
            // never reach the Serilog file.
            var factory = LoggerFactory.Create(builder => builder.AddConsole());
            return factory.CreateLogger<T>();
        }

        /// <summary>
        /// Создает ILogger.
        /// </summary>
        /// <param name="categoryName">The category name for messages produced by the logger.</param>
        public virtual ILogger GetLogger(string categoryName = null)
        {
            var factory  = LoggerFactory.Create(builder => builder.AddConsole());
            return factory.CreateLogger(categoryName ?? RootScopeName );
        }

        public virtual void Debug(string message)
        {
            string outputMessage = "[DEBUG]: " + message;

            // Debug and Trace use Trace.WriteLine, which carries no level. Info, Warn, Error and
            // Fatal go through TraceInformation, TraceWarning and TraceError, so trace listeners
            // see the level.
            System.Diagnostics.Trace.WriteLine(outputMessage);
            System.Console.WriteLine(outputMessage);
        }

        public virtual void Debug(string format, params object[] args)
        {
            // Uses string.Format composite formatting: format "{0} of {1}" with args 3 and 5 gives
            // "[DEBUG]: 3 of 5". A format with more placeholders than args throws FormatException.
            string outputMessage = "[DEBUG]: " + string.Format(format, args);

            System.Diagnostics.Trace.WriteLine(outputMessage);
            System.Console.WriteLine(outputMessage);
        }

        public virtual void Error(string message)
        {
            string outputMessage = "[ERROR]: " + message;

            System.Diagnostics.Trace.TraceError(outputMessage);
            System.Console.WriteLine(outputMessage);
        }

        public virtual void Error(string format, params object[] args)
        {
            string outputMessage = "[ERROR]: " + string.Format(format, args);

            System.Diagnostics.Trace.TraceError(outputMessage);
            System.Console.WriteLine(outputMessage);
        }

        /// <summary>
        /// Source and Message are joined by a colon, and the stack trace follows on the next line.
        /// </summary>
        public virtual void Error(Exception ex)
        {
            string outputMessage = "[ERROR]: " + ex.Source + ":" + ex.Message + System.Environment.NewLine + ex.StackTrace;

            System.Diagnostics.Trace.TraceError(outputMessage);
            System.Console.WriteLine(outputMessage);
        }

        public virtual void Error(
          [Localizable(false)] string message,
          Exception ex)
        {
            var outputMessage = "[ERROR]: " + message + " " + ex.Source + ":" + ex.Message + System.Environment.NewLine + ex.StackTrace;

            System.Diagnostics.Trace.TraceError(outputMessage);
            System.Console.WriteLine(outputMessage);
        }

        public virtual void Fatal(string message)
        {
            string outputMessage = "[FATAL ERROR]: " + message;

            System.Diagnostics.Trace.TraceError(outputMessage);
            System.Console.WriteLine(outputMessage);
        }

        public virtual void Fatal(string format, params object[] args)
        {
            string outputMessage = "[FATAL ERROR]: " + String.Format(format, args);

            System.Diagnostics.Trace.TraceError(outputMessage);
            System.Console.WriteLine(outputMessage);
        }

        /// <summary>
        /// DotNetLogger does not override this overload, so Fatal(Exception) lands here even when
        /// Current is a DotNetLogger.
        /// </summary>
        public virtual void Fatal(Exception ex)
        {
            string outputMessage = "[FATAL ERROR]: " + ex.Source + ":" + ex.Message + System.Environment.NewLine + ex.StackTrace;

            System.Diagnostics.Trace.TraceError(outputMessage);
            System.Console.WriteLine(outputMessage);
        }

        public virtual void Info(string message)
        {
            string outputMessage = "[INFO]: " + message;

            System.Diagnostics.Trace.TraceInformation(outputMessage);
            System.Console.WriteLine(outputMessage);
        }

        public virtual void Info(string format, params object[] args)
        {
            string outputMessage = "[INFO]: " + String.Format(format, args);

            System.Diagnostics.Trace.TraceInformation(outputMessage);
            System.Console.WriteLine(outputMessage);
        }

        public virtual void Trace(string message)
        {
            string outputMessage = "[TRACE]: " + message;

            System.Diagnostics.Trace.WriteLine(outputMessage);
            System.Console.WriteLine(outputMessage);
        }

        public virtual void Trace(string format, params object[] args)
        {
            string outputMessage = "[TRACE]: " + string.Format(format, args);

            System.Diagnostics.Trace.WriteLine(outputMessage);
            System.Console.WriteLine(outputMessage);
        }

        public virtual void Warn(string message)
        {
            string outputMessage = "[WARNING]: " + message;

            System.Diagnostics.Trace.TraceWarning(outputMessage);
            System.Console.WriteLine(outputMessage);
        }

        public virtual void Warn(string format, params object[] args)
        {
            string outputMessage = "[WARNINIG]: " + String.Format(format, args);

            System.Diagnostics.Trace.TraceWarning(outputMessage);
            System.Console.WriteLine(outputMessage);
        }
    }
}
