using System;
using System.IO;
using Welletec.Polynom.Api.Resources;
using Welletec.Polynom.Common.Helpers;

namespace Welletec.Polynom.Api.Config.Store.Mapping.Xml
{
    /// <summary>
    /// Репозиторий для работы с конфигурацией
    /// </summary>
    internal static class ConfigurationXmlRepository
    {
        /// <summary>
        /// Чтение конфигурации настроек соединения
        /// </summary>
        /// <param name="memoryStream">Поток</param>
        /// <returns>Конфигурация схемы для работы с хранилищем</returns>
        public static ConfigurationXml Read(MemoryStream memoryStream)
        {
            // The cast with "as" returns null rather than throwing if the repository yields
            // another type.
            return new XmlObjectRepository<ConfigurationXml>().Read(memoryStream) as ConfigurationXml;
        }

        /// <summary>
        /// Чтение конфигурации настроек соединения
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <returns>Конфигурация схемы для работы с хранилищем</returns>
        public static ConfigurationXml Read(string fileName)
        {
            // Null and empty names are both reported as ArgumentNullException.
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException(nameof(fileName));

            // Checked up front so a missing file gives the localized message instead of an IO
            // exception from the reader.
            if (!File.Exists(fileName))
                throw new Exception(string.Format(ErrorStrings.ConfigurationFileNotFound, fileName));

            return new XmlObjectRepository<ConfigurationXml>().Read(fileName) as ConfigurationXml;
        }
        /// <summary>
        /// Запись конфигурации настроек соединения
        /// </summary>
        /// <param name="configuration">Конфигурация схемы для работы с хранилищем</param>
        /// <param name="fileName">Имя файла</param>
        public static void Write(ConfigurationXml configuration, string fileName)
        {
            // Same rule as Read: null or empty names are rejected before any file is touched.
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException(nameof(fileName));

            new XmlObjectRepository<ConfigurationXml>().Write(configuration, fileName);
        }

        /// <summary>
        /// Запись конфигурации настроек соединения
        /// </summary>
        /// <param name="configuration">Конфигурация схемы для работы с хранилищем</param>
        /// <param name="fileName">Поток</param>
        public static void Write(ConfigurationXml configuration, Stream fileName)
        {
            new XmlObjectRepository<ConfigurationXml>().Write(configuration, fileName);
        }
    }
}
