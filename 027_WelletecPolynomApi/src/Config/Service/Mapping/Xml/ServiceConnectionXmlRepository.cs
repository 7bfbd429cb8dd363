using System.IO;
using Welletec.Polynom.Common.Helpers;

namespace Welletec.Polynom.Api.Config.Service.Mapping.Xml
{
    /// <summary>
    /// Репозиторий для работы с конфигурацией подключения к сервису
    /// </summary>
    internal static class ServiceConnectionXmlRepository
    {
        /// <summary>
        /// Чтение конфигурации настроек подключения к сервису
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <returns>Конфигурация схемы для работы с сервером</returns>
        public static ServiceConnectionXml Read(string fileName)
        {
            // No existence or argument check. Failures come from the repository itself.
            return new XmlObjectRepository<ServiceConnectionXml>().Read(fileName) as ServiceConnectionXml;
        }

        /// <summary>
        /// Запись конфигурации настроек подключения к сервису
        /// </summary>
        /// <param name="configuration">Конфигурация схемы для работы с сервером</param>
        /// <param name="fileName">Имя файла</param>
        public static void Write(ServiceConnectionXml configuration, string fileName)
        {
            new XmlObjectRepository<ServiceConnectionXml>().Write(configuration, fileName);
        }

        /// <summary>
        /// Запись конфигурации настроек подключения к сервису
        /// </summary>
        /// <param name="configuration">Конфигурация схемы для работы с сервером</param>
        /// <param name="stream">Поток для записи конфигурации настроек</param>
        public static void Write(ServiceConnectionXml configuration, Stream stream)
        {
            new XmlObjectRepository<ServiceConnectionXml>().Write(configuration, stream);
        }
            
        /// <summary>
        /// Чтение конфигурации настроек подключения к сервису
        /// </summary>
        /// <param name="memoryStream">Поток</param>
        /// <returns>Конфигурация схемы для работы с сервером</returns>
        public static ServiceConnectionXml Read(MemoryStream memoryStream)
        {
            // The cast with "as" yields null if the repository returns another type.
            return new XmlObjectRepository<ServiceConnectionXml>().Read(memoryStream) as ServiceConnectionXml;
        }
    }
}
