using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Welletec.Polynom.Common.VerInfo
{
    /// <summary>
    /// Содержит методы расширения для Assembly с целью получения информации о версии библиотеки
    /// </summary>
    public static class VersionInfoExtensions
    {
        /// <summary>
        /// Возвращает путь первоначальной точки входа приложения
        /// </summary>
        /// <param name="assembly">Сборка для получения информации</param>
        /// <returns>Путь первоначальной точки входа приложения</returns>
        public static string GetExecutingPath(this Assembly assembly)
        {
            var location = assembly.Location;
            if (!string.IsNullOrEmpty(location))
            {
                return location;
            }
            // Single-file or in-memory assemblies have an empty Location, so the path is rebuilt
            // from the base directory and the module name.
            return Path.Combine(AppContext.BaseDirectory, assembly.ManifestModule.Name);
        }

        /// <summary>
        /// Возвращает версию сборки
        /// </summary>
        /// <param name="assembly">Сборка для получения информации</param>
        /// <param name="count">Количество частей версии</param>
        /// <returns>Строка, являющаяся версией сборки.</returns>
        public static string GetShortFileVersionInfo(this Assembly assembly, int count = 2)
        {
            var attribute = assembly.GetCustomAttribute<AssemblyFileVersionAttribute>();
            // В атрибуте AssemblyFileVersionAttribute указывается краткое написание версии
            if (attribute != null)
            {
                var versions = attribute.Version.Split('.');
                // Only a four-part attribute version is trimmed; any other shape falls back to the
                // file's version resource.
                if (versions.Length == 4)
                {
                    string version;
                    switch (count)
                    {
                        case 2:
                            version = versions[0] + '.' + versions[1];
                            break;
                        case 3:
                            version = versions[0] + '.' + versions[1] + '.' + versions[2];
                            break;
                        // Any count other than 2 or 3, including 1 or 0, yields all four parts.
                        default:
                            version = versions[0] + '.' + versions[1] + '.' + versions[2] + '.' + versions[3];
                            break;
                    }
                    return version;
                }
            }
            // If there is no file at the resolved path, GetVersionInfo throws.
            var versionInfo = FileVersionInfo.GetVersionInfo(assembly.GetExecutingPath());
            string result;
            switch (count)
            {
                case 2:
                    result = versionInfo.FileMajorPart + "." + versionInfo.FileMinorPart;
                    break;
                case 3:
                    result = versionInfo.FileMajorPart + "." + versionInfo.FileMinorPart + "." + versionInfo.FileBuildPart;
                    break;
                default:
                    result = versionInfo.FileMajorPart + "." + versionInfo.FileMinorPart + "." + versionInfo.FileBuildPart + "." + versionInfo.FilePrivatePart;
                    break;
            }
            return result;
        }
    }
}
