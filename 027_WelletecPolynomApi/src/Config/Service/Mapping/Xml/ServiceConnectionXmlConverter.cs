using Welletec.Polynom.Tools.Config;
namespace Welletec.Polynom.Api.Config.Service.Mapping.Xml
{
    /// <summary>
    /// Конвертер конфигурации в/из ServiceConnectionXml
    /// </summary>
    internal static class ServiceConnectionXmlConverter
    {
        /// <summary>
        /// Конвертер IServiceConnection -> ServiceConnectionXml
        /// </summary>
        /// <param name="configuration">IServiceConnection-объект конфигурации подключения к сервису</param>
        /// <returns>ServiceConnectionXml-объект конфигурации подключения к сервису</returns>
        public static ServiceConnectionXml ToXml(IServiceConnection configuration)
        {
            // Version is not mapped and keeps the current environment default. IsDefault and
            // IsValid are read-only and are not carried over.
            return new ServiceConnectionXml
            {
                Id = configuration.Id,
                Name = configuration.Name,
                DisplayName = configuration.DisplayName,
                Address = configuration.Address,
                Port = configuration.Port,
                ConnectionTimeout = configuration.ConnectionTimeout
            };
        }

        /// <summary>
        /// Конвертер ServiceConnectionXml -> IServiceConnection
        /// </summary>
        /// <param name="xmlConfiguration">ServiceConnectionXml-объект конфигурации подключения к сервису</param>
        /// <returns>IServiceConnection-объект конфигурации подключения к сервису</returns>
        public static IServiceConnection FromXml(ServiceConnectionXml xmlConfiguration)
        {
            // Version is not read back from the XML.
            return new ServiceConnection
            {
                Id = xmlConfiguration.Id,
                Name = xmlConfiguration.Name,
                DisplayName = xmlConfiguration.DisplayName,
                Address = xmlConfiguration.Address,
                Port = xmlConfiguration.Port,
                ConnectionTimeout = xmlConfiguration.ConnectionTimeout
            };
        }
    }
}
