using System.Net;
using System.Text;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Tools.Config.Service;
using Welletec.Polynom.Tools.Config.Service.Mapping.Xml;

namespace Welletec.Polynom.Tools.Config.Factory
{
    /// <summary>
    /// Reads and creates the service configuration (the service's own settings file).
    /// </summary>
    public static class ServiceConfigurationFactory
    {
        public static string FileName => global::Welletec.Polynom.Common.Environment.ServiceConfigurationFileName;

        public static bool Exists() => File.Exists(FileName);

        /// <summary>
        /// A new configuration named after this host; its Id is derived from the host's preferred
        /// local address (10.* or 192.* first), or random when the host has none.
        /// </summary>
        public static IServiceConfiguration Create()
        {
            var configuration = new ServiceConfiguration { DisplayName = Dns.GetHostName() };
            var addresses = SystemTools.GetLocalIpAddress();
            addresses.Sort();
            var address = addresses.FirstOrDefault(t => t != null && (t.Split('.')[0] == "10" || t.Split('.')[0] == "192"))
                          ?? addresses.FirstOrDefault();
            configuration.Id = address != null ? FastMd5.CalculateToGuid(Encoding.ASCII.GetBytes(address)) : Guid.NewGuid();
            return configuration;
        }

        public static IServiceConfiguration Copy(IServiceConfiguration configuration) => new ServiceConfiguration(configuration);

        /// <summary>
        /// Never returns null: a missing or unreadable file gives a new configuration.
        /// </summary>
        public static IServiceConfiguration EnsureGet()
        {
            try
            {
                return Exists() ? Get(FileName) ?? Create() : Create();
            }
            catch (InvalidOperationException)
            {
                return Create();
            }
        }

        public static IServiceConfiguration Get(string path)
            => ServiceConfigurationXmlConverter.FromXml(ServiceConfigurationXmlRepository.Read(path));

        public static IServiceConfiguration Get(byte[] configurationData)
        {
            using var stream = new MemoryStream(configurationData);
            return ServiceConfigurationXmlConverter.FromXml(ServiceConfigurationXmlRepository.Read(stream));
        }
    }
}
