/*
 * Converts a service configuration between its runtime form and its XML-serializable form. ToXml
 * flattens AuthorizationInfo into the IntegratedSecurity, UserName and Password fields and
 * encrypts the password. FromXml starts from the ServiceConfiguration defaults, decrypts the
 * password and rebuilds AuthorizationInfo through AuthorizationInfo.Create. The two methods form a
 * pair around the XML repository, so a Password written by ToXml is read back by FromXml as
 * ciphertext.
 */
using System.IO;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;

namespace Welletec.Polynom.Api.Config.Service.Mapping.Xml
{
    /// <summary>
    /// Конвертер конфигурации в/из ServiceConfigurationXml
    /// </summary>
    internal static class ServiceConfigurationXmlConverter
    {
        /// <summary>
        /// Конвертер IServiceConfiguration -> ServiceConfigurationXml
        /// </summary>
        /// <param name="configuration">IServiceConfiguration-объект конфигурации сервиса</param>
        /// <returns>ServiceConfigurationXml-объект конфигурации сервиса</returns>
        public static ServiceConfigurationXml ToXml(IServiceConfiguration configuration)
        {
            // The object initializer runs the default constructor first, so Version gets the
            // current Environment.ConfigVersion and is not taken from the source.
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
                                NeedToShare = configuration.NeedToShare,
                            };

            // A null or empty password leaves Password null, so no encrypted empty string is
            // written.
            if (!string.IsNullOrEmpty(configuration.AuthorizationInfo.Password))
                xmlConfig.Password = CryptographyTools.EncryptText(configuration.AuthorizationInfo.Password);
                    
            return xmlConfig;
        }

        /// <summary>
        /// Конвертер ServiceConfigurationXml -> IServiceConfiguration
        /// </summary>
        /// <param name="xmlConfiguration">ServiceConfigurationXml-объект конфигурации сервиса</param>
        /// <returns>IServiceConfiguration-объект конфигурации сервиса</returns>
        public static IServiceConfiguration FromXml(ServiceConfigurationXml xmlConfiguration)
        {
            // The ServiceConfiguration defaults, such as ServiceName "PolynomMdmApiSvc", stay in
            // place for any field that the checks below skip.
            var configuration = new ServiceConfiguration
            {
                Id = xmlConfiguration.Id,
                Address = xmlConfiguration.Address,
                Port = xmlConfiguration.Port,
                ConnectionTimeout = xmlConfiguration.ConnectionTimeout,
                NeedToShare = xmlConfiguration.NeedToShare
            };

            // A null or empty Name keeps the constructor default instead of blanking it.
            // ServiceName below follows the same rule.
            if (!string.IsNullOrEmpty(xmlConfiguration.Name))
                configuration.Name = xmlConfiguration.Name;

            if (!string.IsNullOrEmpty(xmlConfiguration.ServiceName))
                configuration.ServiceName = xmlConfiguration.ServiceName;

            // DisplayName is copied unconditionally, so a null in the XML replaces the "NO-NAME"
            // default.
            configuration.DisplayName = xmlConfiguration.DisplayName;

            var encryptedPassword = xmlConfiguration.Password;
            // Only a non-empty value is decrypted. Otherwise null is passed on as the password.
            var password = !string.IsNullOrEmpty(encryptedPassword)
                ? CryptographyTools.DecryptText(encryptedPassword)
                : null;

            // Replaces the network-service security that the ServiceConfiguration constructor set.
            configuration.AuthorizationInfo =
                AuthorizationInfo.Create(xmlConfiguration.UserName, password, xmlConfiguration.IntegratedSecurity);

            return configuration;
        }
    }
}
