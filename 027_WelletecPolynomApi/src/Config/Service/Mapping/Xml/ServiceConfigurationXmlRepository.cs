using System.IO;
using Welletec.Polynom.Common.Helpers;

namespace Welletec.Polynom.Api.Config.Service.Mapping.Xml
{
    /// <summary>
    /// Репозиторий для работы с конфигурацией сервиса
    /// </summary>
    internal static class ServiceConfigurationXmlRepository
    {
        /// <summary>
        /// Чтение конфигурации настроек сервиса
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <returns>Конфигурация сервиса</returns>
        public static ServiceConfigurationXml Read(string fileName)
        {
            // No file-existence check here, unlike the storage and registry repositories. A
            // missing file surfaces as whatever the reader throws.
            return new XmlObjectRepository<ServiceConfigurationXml>().Read(fileName) as ServiceConfigurationXml;
        }

        /// <summary>
        /// Запись конфигурации настроек сервиса
        /// </summary>
        /// <param name="configuration">Конфигурация схемы для работы с сервером</param>
        /// <param name="fileName">Имя файла</param>
        public static void Write(ServiceConfigurationXml configuration, string fileName)
        {
            new XmlObjectRepository<ServiceConfigurationXml>().Write(configuration, fileName);
        }

        /// <summary>
        /// Запись конфигурации настроек сервиса
        /// </summary>
        /// <param name="configuration">Конфигурация схемы для работы с сервером</param>
        /// <param name="stream">Поток для записи конфигурации настроек</param>
        public static void Write(ServiceConfigurationXml configuration, Stream stream)
        {
            new XmlObjectRepository<ServiceConfigurationXml>().Write(configuration, stream);
        }

        /// <summary>
        /// Чтение конфигурации настроек сервиса
        /// </summary>
        /// <param name="memoryStream">Поток</param>
        /// <returns>Конфигурация сервиса</returns>
        public static ServiceConfigurationXml Read(MemoryStream memoryStream)
        {
            // The cast with "as" yields null if the repository returns another type.
            return new XmlObjectRepository<ServiceConfigurationXml>().Read(memoryStream) as ServiceConfigurationXml;
        }
    }
}
