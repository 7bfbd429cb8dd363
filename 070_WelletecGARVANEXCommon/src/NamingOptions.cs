/*
 * Picks the NLog configuration file for the running platform and environment mode. It looks next
 * to the executing assembly unless a folder is given. It falls back from an OS-and-mode name to an
 * OS-only name and then to plain NLog.config, logging each fallback to the console. A private
 * helper rewrites single-digit path segments in a given file to a major version number.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Основные настройки для проекта
    /// </summary>
    public static class NamingOptions
    {
        public static string GetShortOSName()
        {
            // Any platform not listed below, such as Win32S or Xbox, falls to the default branch
            // and is treated as Windows.
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT:
                    return "Windows";
                case PlatformID.Unix:
                    return "Linux";
                case PlatformID.MacOSX:
                    return "MacOS";

                default:
                    return "Windows";
            }
        }

        public static string GetExecutionPath()
        {
            // Returns the folder of the assembly that holds this class, not the current working
            // directory.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
        /// <summary>
        /// Имя файла конфигурации NLog в одной папке с исполняемой программой.
        /// </summary>
        /// <param name="exePath">Полное имя папки, где расположен файл</param>
        /// <returns>Полное имя файла конфигурации</returns>
        public static string GetNLogConfigFileName(string envMode = "", string exePath = "", Version? appVersion = null)
        {
            if (exePath.Empty())
                exePath = GetExecutionPath();

            // The suffix is added only when envMode passes the LikeAs check against "Production".
            var updateEnvMode = envMode.LikeAs("Production", false) ? ".Production" : "";

            // For example, on Linux in Production this tries NLog.Linux.Production.config first.
            var nlogname = Path.Combine(exePath, $"NLog.{GetShortOSName()}{updateEnvMode}.config");

            if (!File.Exists(nlogname))
            {
                var nlognameShort = Path.Combine(exePath, $"NLog.{GetShortOSName()}.config");
                Console.WriteLine($"GetNLogConfigFileName: file not found {nlogname} => use {nlognameShort}");
                nlogname = nlognameShort;
            }


            // The final fallback is returned even when NLog.config also does not exist.
            if (!File.Exists(nlogname))
            {
                var nlognameShort = Path.Combine(exePath, $"NLog.config");
                Console.WriteLine($"GetNLogConfigFileName: file not found {nlogname} => use {nlognameShort}");
                nlogname = nlognameShort;
            }

            Console.WriteLine($"GetNLogConfigFileName: nlogname = {nlogname}" + (envMode.Empty() ? "" : $" envMode: {envMode}"));

            return nlogname;
        }

        async static private void UpdateConfigVersion(string filePath, int versionMajor)
        {
            bool updated = false;
            string newNLogConfigText = "";
            try
            {
                using (var reader = new StreamReader(filePath))
                {
                    string configtext = await reader.ReadToEndAsync();
                    if (!configtext.Empty())
                    {

                        // Matches only one digit between slashes, so with versionMajor 5 "/3/"
                        // becomes "/5/" while "/12/" is left unchanged.
                        newNLogConfigText = Regex.Replace(configtext, @"/\d/", $"/{versionMajor}/");
                        updated = configtext != newNLogConfigText;
                    }
                }
                // The file is rewritten only when the replacement changed the text.
                if (updated)
                {
                    await Task.Delay(500);
                    try
                    {
                        using (StreamWriter sw = new StreamWriter(filePath, false))
                        {
                            await sw.WriteLineAsync(newNLogConfigText);
                        }
                    }
                    catch { }
                }
            }
            catch
            {
            }
        }
    }
}
