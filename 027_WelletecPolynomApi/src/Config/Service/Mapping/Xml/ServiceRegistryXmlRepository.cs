using System;
using System.IO;
using Welletec.Polynom.Api.Resources;
using Welletec.Polynom.Common.Helpers;

namespace Welletec.Polynom.Api.Config.Service.Mapping.Xml
{
    /// <summary>
    /// Репозиторий для работы с конфигурацией реестра сервисов Polynom.Mdm
    /// </summary>
    internal static class ServiceRegistryXmlRepository
    {
        /// <summary>
        /// Чтение конфигурации реестра сервисов
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <returns>Конфигурация реестра сервисов</returns>
        public static ServiceRegistryXml Read(string fileName)
        {
            // Null or empty names are rejected before touching the file system.
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException(nameof(fileName));

            // A missing file is reported with the localized not-found message.
            if (!File.Exists(fileName))
                throw new Exception(string.Format(ErrorStrings.ConfigurationFileNotFound, fileName));

            return new XmlObjectRepository<ServiceRegistryXml>().Read(fileName) as ServiceRegistryXml;
        }

        /// <summary>
        /// Запись конфигурации реестра сервисов
        /// </summary>
        /// <param name="configuration">Конфигурация реестра сервисов</param>
        /// <param name="fileName">Имя файла</param>
        public static void Write(ServiceRegistryXml configuration, string fileName)
        {
            // Null or empty names are rejected before the write.
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException(nameof(fileName));

            new XmlObjectRepository<ServiceRegistryXml>().Write(configuration, fileName);
        }
    }
}
