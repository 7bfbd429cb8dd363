/*
 * Derives the base log file name from the running program. It also keeps one lazily created
 * instance that holds that name and a dated file name under Environment.LogsPath.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Tools.Log
{
    public class LogNameFactory
    {
        #region Fields

        private static LogNameFactory _instance;

        #endregion

        #region Constructors

        private LogNameFactory()
        {
            Name = GetLogName();
            // The date is taken once, when Instance is first read, and does not change afterwards.
            FileName = $"{Name}-{DateTime.Now:yyyyMMdd}.log";
            FilePath = Path.Combine(Environment.LogsPath, FileName);
        }

        #endregion

        #region Properties

        public string Name { get; private set; }

        public string FileName { get; private set; }

        public string FilePath { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Tries the entry assembly name first, then the executing assembly name, then the process
        /// name. If reading the process throws, the product name from Environment is used. A
        /// non-empty suffix is appended after a dash, so "Tool" with "srv" gives "Tool-srv".
        /// </summary>
        public static string GetLogName(string suffix = null)
        {
            var name = "";

            var assembly = Assembly.GetEntryAssembly();
            if (assembly != null)
            {
                name = assembly.GetName().Name;
            }

            if (string.IsNullOrEmpty(name))
            {
                name = Assembly.GetExecutingAssembly().GetName().Name;
                try
                {
                    if (string.IsNullOrEmpty(name))
                    {
                        name = Process.GetCurrentProcess().ProcessName;
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                    name = Environment.ProductName;
                }
            }

            return !string.IsNullOrEmpty(suffix)
                ? name + "-" + suffix
                : name ?? "";
        }

        #endregion

        #region Singleton

        public static LogNameFactory Instance => _instance ?? (_instance = new LogNameFactory());

        #endregion
    }
}
