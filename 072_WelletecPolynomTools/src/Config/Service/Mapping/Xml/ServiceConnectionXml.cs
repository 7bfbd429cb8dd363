using System.Xml.Serialization;
using Welletec.Polynom.Common.Helpers;
using PE = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Tools.Config.Service.Mapping.Xml
{
    /// <summary>
    /// One connection to a service: the client's connection file, or an entry of the registry.
    /// </summary>
    [Serializable]
    [XmlRoot("service")]
    public class ServiceConnectionXml
    {
        public ServiceConnectionXml()
        {
            Version = PE.ConfigVersion.ToString();
            DisplayName = string.Empty;
            Address = string.Empty;
            Port = string.Empty;
        }

        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlAttribute("id")]
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string Address { get; set; }

        public string Port { get; set; }

        public int ConnectionTimeout { get; set; }
    }

    internal static class ServiceConnectionXmlConverter
    {
        public static ServiceConnectionXml ToXml(this IServiceConnection connection)
            => new ServiceConnectionXml
            {
                Id = connection.Id,
                Name = connection.Name,
                DisplayName = connection.DisplayName,
                Address = connection.Address,
                Port = connection.Port,
                ConnectionTimeout = connection.ConnectionTimeout
            };

        public static IServiceConnection FromXml(ServiceConnectionXml xml)
            => new ServiceConnection(xml.Id, xml.DisplayName, xml.Name, xml.Address, xml.Port, xml.ConnectionTimeout);
    }

    internal static class ServiceConnectionXmlRepository
    {
        public static ServiceConnectionXml Read(string fileName)
            => new XmlObjectRepository<ServiceConnectionXml>().Read(fileName);

        public static void Write(ServiceConnectionXml connection, string fileName)
            => new XmlObjectRepository<ServiceConnectionXml>().Write(connection, fileName);
    }
}
