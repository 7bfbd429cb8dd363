/*
 * Converts between the in-memory service registry and its XML form. ToXml writes every entry
 * except the local-server one and any with an empty Id. FromXml starts from a new ServiceRegistry,
 * whose constructor already adds the local entry, and appends one connection per XML item.
 */
using System;
using System.Linq;
using Welletec.Polynom.Api.Config.Service;
using Welletec.Polynom.Tools.Config;

namespace Welletec.Polynom.Api.Config.Service.Mapping.Xml
{
    /// <summary>
    /// Конвертер конфигурации в/из ServiceRegistryXml
    /// </summary>
    internal static class ServiceRegistryXmlConverter
    {
        /// <summary>
        /// Конвертер IServiceRegistry -> ServiceRegistryXml
        /// </summary>
        /// <param name="registry">IServiceRegistry-объект реестра сервисов</param>
        /// <returns>ServiceRegistryXml-объект конфигурации списка подключений к сервисам</returns>
        public static ServiceRegistryXml ToXml(IServiceRegistry registry)
        {
            var xmlConfig = new ServiceRegistryXml();
            // A null registry gives an XML object with only the version and an empty list.
            var services = registry?.ToList();
            if (services != null && services.Count > 0)
            {
                foreach (var service in services)
                {
                    // The ServiceRegistry constructor re-creates the local entry on load, so
                    // writing it here would make it appear twice after a round trip.
                    if (service.Id == ServiceRegistry.LocalId || service.Id == Guid.Empty)
                        continue;
                    var xmlService = new ServiceConnectionXml(service);
                    xmlConfig.Services.Add(xmlService);
                }
            }
            return xmlConfig;
        }

        /// <summary>
        /// Конвертер ServiceRegistryXml -> IServiceRegistry
        /// </summary>
        /// <param name="xmlServiceRegistry">ServiceRegistryXml-объект конфигурации списка подключений к сервисам</param>
        /// <returns>IServiceRegistry-объект реестра сервисов</returns>
        public static IServiceRegistry FromXml(ServiceRegistryXml xmlServiceRegistry)
        {
            var registry = new ServiceRegistry();
            if (xmlServiceRegistry.Services == null)
                return registry;
            foreach (var xmlService in xmlServiceRegistry.Services)
            {
                // Create adds the connection to registry.Services. Only DisplayName, Address and
                // Port are then copied from the XML item.
                var service = registry.Create(xmlService.Id);
                service.DisplayName = xmlService.DisplayName;
                service.Address = xmlService.Address;
                service.Port = xmlService.Port;
            }

            return registry;
        }
    }
}
