/*
 * Converts the storage configuration between IConfiguration and ConfigurationXml. ToXml turns each
 * storage into a StorageConfigurationXml, writes the Guid Id as text and encrypts any non-empty
 * password. FromXml creates a storage per XML item, restores or derives its Id, decrypts the
 * password and rebuilds AuthorizationInfo from the user, the password and the integrated-security
 * flag. A null Storages collection on either side yields an empty result, not an error.
 */
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;

namespace Welletec.Polynom.Api.Config.Store.Mapping.Xml
{
    /// <summary>
    /// Конвертер конфигурации в/из ConfigurationXml
    /// </summary>
    internal static class ConfigurationXmlConverter
    {
        /// <summary>
        /// Конвертер IConfiguration -> ConfigurationXml
        /// </summary>
        /// <param name="configuration">IConfiguration</param>
        /// <returns>ConfigurationXml</returns>
        public static ConfigurationXml ToXml(IConfiguration configuration)
        {
            var xmlConfig = new ConfigurationXml();

            if (configuration.Storages != null)
            {
                foreach (var s in configuration.Storages)
                {
                    var xmlStorage = new StorageConfigurationXml()
                                     {
                                         Id = s.Id.ToString(),
                                         Name = s.Name,
                                         ProviderType = s.ProviderType,
                                         DataSource = s.DataSource,
                                         InitialCatalog = s.InitialCatalog,
                                         SchemaName = s.SchemaName,
                                         IntegratedSecurity = s.AuthorizationInfo.IntegratedSecurity,
                                         UserId = s.AuthorizationInfo.UserName,
                                         Port = s.Port
                                     };

                    // An empty password stays null, so the password attribute is left out of the
                    // XML.
                    if (!string.IsNullOrEmpty(s.AuthorizationInfo.Password))
                        xmlStorage.Password = CryptographyTools.EncryptText(s.AuthorizationInfo.Password);

                    xmlConfig.Storages.Add(xmlStorage);
                }
            }

            return xmlConfig;
        }
        /// <summary>
        /// Конвертер ConfigurationXml -> IConfiguration
        /// </summary>
        /// <param name="xmlConfiguration">ConfigurationXml-объект конфигурации</param>
        /// <returns>IConfiguration-объект конфигурации</returns>
        public static IConfiguration FromXml(ConfigurationXml xmlConfiguration)
        {
            var configuration = new Configuration();

            if (xmlConfiguration.Storages != null)
            {
                foreach (var xmlStorage in xmlConfiguration.Storages)
                {
                    var storage = configuration.CreateStorage(xmlStorage.Name);

                    // With no id attribute, the Id is derived from a SHA-512 hash of Name, so the
                    // same name yields the same Id on every load, and two storages with the same
                    // name and no id get equal Ids. A malformed id makes Guid.Parse throw
                    // FormatException, which stops the whole load.
                    if (string.IsNullOrEmpty(xmlStorage.Id))
                        storage.Id = FastSha512.CalculateToGuid(xmlStorage.Name);
                    else
                        storage.Id = System.Guid.Parse(xmlStorage.Id);

                    storage.Name = xmlStorage.Name;
                    storage.ProviderType = xmlStorage.ProviderType;
                    storage.DataSource = xmlStorage.DataSource;
                    storage.Port = xmlStorage.Port;
                    storage.InitialCatalog = xmlStorage.InitialCatalog;
                    storage.SchemaName = xmlStorage.SchemaName;

                    var encryptedPassword = xmlStorage.Password;
                    // Only a non-empty value is decrypted. Otherwise the storage gets a null
                    // password.
                    var password = !string.IsNullOrEmpty(encryptedPassword)
                                       ? CryptographyTools.DecryptText(encryptedPassword)
                                       : null;

                    storage.AuthorizationInfo = AuthorizationInfo.Create(
                        xmlStorage.UserId,
                        password,
                        xmlStorage.IntegratedSecurity);
                }
            }

            return configuration;
        }
    }
}
