using System.Xml.Serialization;
using Welletec.Polynom.Common.Helpers;
using PE = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Tools.Config.Service.Mapping.Xml
{
    /// <summary>
    /// The registry of known services. The local entry is never written; every registry gets it
    /// anew.
    /// </summary>
    [Serializable]
    [XmlRoot("serviceRegistry")]
    public class ServiceRegistryXml
    {
        public ServiceRegistryXml()
        {
            Version = PE.ConfigVersion.ToString();
            Services = new List<ServiceConnectionXml>();
        }

        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlArray("services"), XmlArrayItem("service")]
        public List<ServiceConnectionXml> Services { get; set; }
    }

    internal static class ServiceRegistryXmlConverter
    {
        public static ServiceRegistryXml ToXml(this IServiceRegistry registry)
        {
            var xml = new ServiceRegistryXml();
            foreach (var service in registry ?? Enumerable.Empty<IServiceConnection>())
            {
                if (service.Id == ServiceRegistry.LocalId || service.Id == Guid.Empty)
                    continue;
                xml.Services.Add(service.ToXml());
            }
            return xml;
        }

        public static IServiceRegistry FromXml(ServiceRegistryXml xml)
        {
            var registry = new ServiceRegistry();
            foreach (var service in xml.Services ?? new List<ServiceConnectionXml>())
            {
                var connection = registry.Create(service.Id);
                connection.Name = service.Name;
                connection.DisplayName = service.DisplayName;
                connection.Address = service.Address;
                connection.Port = service.Port;
                connection.ConnectionTimeout = service.ConnectionTimeout;
            }
            return registry;
        }
    }

    internal static class ServiceRegistryXmlRepository
    {
        public static ServiceRegistryXml Read(string fileName)
            => new XmlObjectRepository<ServiceRegistryXml>().Read(fileName);

        public static void Write(ServiceRegistryXml registry, string fileName)
            => new XmlObjectRepository<ServiceRegistryXml>().Write(registry, fileName);
    }
}
