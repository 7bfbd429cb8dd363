/*
 * Converts between the storage configuration model and its XML form. ToXml copies each storage
 * field by field and encrypts a non-empty password. FromXml rebuilds the storages through
 * CreateStorage, derives an Id when one is missing and decrypts the password. ToXml leaves Version
 * at its constructor default, and FromXml does not read it.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Tools.Config.Storage.Model;

namespace Welletec.Polynom.Tools.Config.Storage.Mapping.Xml
{
    static class ConfigurationXmlConverter
    {
        public static ConfigurationXml ToXml(this IConfiguration configuration)
        {
            var xmlCfg = new ConfigurationXml();
            if (configuration.Storages != null)
            {
                foreach (var storage in configuration.Storages)
                {

                    // storage.AuthorizationInfo is dereferenced here without a null check, so each
                    // storage needs one.
                    var sc = new StorageConfigurationXml()
                    {
                        Id = storage.Id.ToString(),
                        Name = storage.Name,
                        ProviderType = storage.ProviderType,
                        DataSource = storage.DataSource,
                        Port = storage.Port,
                        InitialCatalog = storage.InitialCatalog,
                        SchemaName = storage.SchemaName,
                        IntegratedSecurity = storage.AuthorizationInfo.IntegratedSecurity,
                        UserId = storage.AuthorizationInfo.UserName,
                    };
                    // A null or empty password leaves Password null, and XmlSerializer then writes
                    // no password attribute.
                    if (!string.IsNullOrEmpty(storage.AuthorizationInfo.Password))
                    {
                        sc.Password = CryptographyTools.EncryptText(storage.AuthorizationInfo.Password);
                    }
                    xmlCfg.Storages.Add(sc);
                }
            }

            return xmlCfg;
        }

        public static IConfiguration FromXml(ConfigurationXml xmlConfiguration)
        {
            var cfg = new Model.Configuration();
            if (xmlConfiguration.Storages != null)
            {
                foreach (var storage in xmlConfiguration.Storages)
                {
                    var sc = cfg.CreateStorage(storage.Name);
                    // Without an id attribute, the Id is derived by hashing the Name with SHA-512
                    // into a Guid, so the same name yields the same Id on every load. An id that
                    // is present but malformed makes Guid.Parse throw FormatException.
                    if (string.IsNullOrEmpty(storage.Id))
                        sc.Id = FastSha512.CalculateToGuid(storage.Name);
                    else
                        sc.Id = System.Guid.Parse(storage.Id);

                    sc.Name = storage.Name;
                    sc.ProviderType = storage.ProviderType;
                    sc.DataSource = storage.DataSource;
                    sc.Port = storage.Port;
                    sc.InitialCatalog = storage.InitialCatalog;
                    sc.SchemaName = storage.SchemaName;
                    var encryptedPassword = storage.Password;
                    // Null is passed on instead of decrypting an empty value.
                    var decryptedPassword = !string.IsNullOrEmpty(encryptedPassword) ? CryptographyTools.DecryptText(encryptedPassword) : null;

                    var securityInfo = AuthorizationInfo.Create(storage.UserId, decryptedPassword, storage.IntegratedSecurity);
                    sc.AuthorizationInfo = securityInfo;
                }
            }

            return cfg;
        }
    }
}
