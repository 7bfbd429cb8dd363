using System.Xml.Serialization;
using Welletec.Polynom.Common.Helpers;
using PE = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Tools.Config.Service.Mapping.Xml
{
    /// <summary>
    /// The service configuration file. Passwords are stored encrypted.
    /// </summary>
    [XmlRoot("serviceConfiguration")]
    public class ServiceConfigurationXml
    {
        public ServiceConfigurationXml()
        {
            Version = PE.ConfigVersion.ToString();
            Name = PE.DefaultServiceDisplayName;
            ServiceName = PE.DefaultServiceName;
            DisplayName = "NO-NAME";
            IntegratedSecurity = true;
            Address = string.Empty;
            Port = string.Empty;
            ConnectionTimeout = 30;
            IntegratedSecurityWeb = true;
            ExternalAuthorizationQueues = new List<string>();
        }

        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlAttribute("id")]
        public Guid Id { get; set; }

        public string DisplayName { get; set; }

        public string Name { get; set; }

        public string ServiceName { get; set; }

        public string Address { get; set; }

        public string Port { get; set; }

        public int ConnectionTimeout { get; set; }

        public bool IntegratedSecurity { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool IntegratedSecurityWeb { get; set; }

        public string UserNameWeb { get; set; }

        public string PasswordWeb { get; set; }

        public bool NeedToShare { get; set; }

        [XmlArray("externalAuthorizationQueues"), XmlArrayItem("queue")]
        public List<string> ExternalAuthorizationQueues { get; set; }
    }

    internal static class ServiceConfigurationXmlConverter
    {
        public static ServiceConfigurationXml ToXml(this IServiceConfiguration configuration)
        {
            var xmlConfig = new ServiceConfigurationXml
            {
                Id = configuration.Id,
                Name = configuration.Name,
                ServiceName = configuration.ServiceName,
                DisplayName = configuration.DisplayName,
                Address = configuration.Address,
                Port = configuration.Port,
                ConnectionTimeout = configuration.ConnectionTimeout,
                IntegratedSecurity = configuration.AuthorizationInfo.IntegratedSecurity,
                UserName = configuration.AuthorizationInfo.UserName,
                IntegratedSecurityWeb = configuration.AuthorizationInfoWeb.IntegratedSecurity,
                UserNameWeb = configuration.AuthorizationInfoWeb.UserName,
                NeedToShare = configuration.NeedToShare,
                ExternalAuthorizationQueues = configuration.ExternalAuthorizationQueues?.ToList() ?? new List<string>()
            };
            // A password is written (encrypted) only when there is one.
            if (!string.IsNullOrEmpty(configuration.AuthorizationInfo.Password))
                xmlConfig.Password = CryptographyTools.EncryptText(configuration.AuthorizationInfo.Password);
            if (!string.IsNullOrEmpty(configuration.AuthorizationInfoWeb.Password))
                xmlConfig.PasswordWeb = CryptographyTools.EncryptText(configuration.AuthorizationInfoWeb.Password);
            return xmlConfig;
        }

        public static IServiceConfiguration FromXml(ServiceConfigurationXml xmlConfiguration)
        {
            var configuration = new ServiceConfiguration
            {
                Id = xmlConfiguration.Id,
                Address = xmlConfiguration.Address,
                Port = xmlConfiguration.Port,
                ConnectionTimeout = xmlConfiguration.ConnectionTimeout,
                NeedToShare = xmlConfiguration.NeedToShare,
                DisplayName = xmlConfiguration.DisplayName,
                ExternalAuthorizationQueues = xmlConfiguration.ExternalAuthorizationQueues ?? new List<string>()
            };
            if (!string.IsNullOrEmpty(xmlConfiguration.Name))
                configuration.Name = xmlConfiguration.Name;
            if (!string.IsNullOrEmpty(xmlConfiguration.ServiceName))
                configuration.ServiceName = xmlConfiguration.ServiceName;
            configuration.AuthorizationInfo = xmlConfiguration.IntegratedSecurity && xmlConfiguration.UserName == "LocalSystem"
                ? AuthorizationInfo.CreateNetworkServiceSecurity()
                : AuthorizationInfo.Create(xmlConfiguration.UserName,
                Decrypt(xmlConfiguration.Password), xmlConfiguration.IntegratedSecurity);
            configuration.AuthorizationInfoWeb = xmlConfiguration.IntegratedSecurityWeb && xmlConfiguration.UserNameWeb == "LocalSystem"
                ? AuthorizationInfo.CreateNetworkServiceSecurity()
                : AuthorizationInfo.Create(xmlConfiguration.UserNameWeb,
                Decrypt(xmlConfiguration.PasswordWeb), xmlConfiguration.IntegratedSecurityWeb);
            return configuration;
        }

        private static string Decrypt(string encrypted)
            => !string.IsNullOrEmpty(encrypted) ? CryptographyTools.DecryptText(encrypted) : null;
    }

    internal static class ServiceConfigurationXmlRepository
    {
        public static ServiceConfigurationXml Read(string fileName)
            => new XmlObjectRepository<ServiceConfigurationXml>().Read(fileName);

        public static ServiceConfigurationXml Read(Stream stream)
            => new XmlObjectRepository<ServiceConfigurationXml>().Read(stream);

        public static void Write(ServiceConfigurationXml configuration, string fileName)
            => new XmlObjectRepository<ServiceConfigurationXml>().Write(configuration, fileName);

        public static void Write(ServiceConfigurationXml configuration, Stream stream)
            => new XmlObjectRepository<ServiceConfigurationXml>().Write(configuration, stream);
    }
}
