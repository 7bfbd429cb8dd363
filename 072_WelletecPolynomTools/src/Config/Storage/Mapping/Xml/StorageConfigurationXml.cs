/*
 * XML form of one storage connection. Every property maps to an attribute of the connection
 * element, and Password holds the encrypted text produced by ConfigurationXmlConverter.
 */
using System.Xml.Serialization;

namespace Welletec.Polynom.Tools.Config.Storage.Mapping.Xml
{
    /// <summary>
    /// Описание конфигурации хранилища.
    /// </summary>
    [XmlRoot("connection")]
    public class StorageConfigurationXml
    {
        /// <summary>
        /// Конструктор без параметров.
        /// </summary>
        public StorageConfigurationXml()
        {
            // XmlSerializer builds objects with this constructor, so a connection element without
            // an integratedSecurity attribute reads as true.
            IntegratedSecurity = true;
        }

        /// <summary>
        /// Конструктор копирования.
        /// </summary>
        /// <param name="cfg"></param>
        public StorageConfigurationXml(StorageConfigurationXml cfg)
        {
            // This constructor does not call the parameterless one. With a null source only
            // ProviderType is set, to the name of the SqlServer member of DbmsTypes.
            if (cfg != null)
            {
                Id = cfg.Id;
                Name = cfg.Name;
                ProviderType = cfg.ProviderType;
                DataSource = cfg.DataSource;
                Port = cfg.Port;
                InitialCatalog = cfg.InitialCatalog;
                SchemaName = cfg.SchemaName;
                IntegratedSecurity = cfg.IntegratedSecurity;
                Password = cfg.Password;
                UserId = cfg.UserId;
            }
            else
                ProviderType = Common.DbmsTypes.SqlServer.ToString();
        }

        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("providerType")]
        public string ProviderType { get; set; }

        [XmlAttribute("dataSource")]
        public string DataSource { get; set; }

        /// <summary>
        /// This is an int attribute, so a missing port reads as 0 and a non-numeric value fails
        /// deserialization.
        /// </summary>
        [XmlAttribute("port")]
        public int Port { get; set; }

        [XmlAttribute("initialCatalog")]
        public string InitialCatalog { get; set; }

        [XmlAttribute("schemaName")]
        public string SchemaName { get; set; }

        [XmlAttribute("integratedSecurity")]
        public bool IntegratedSecurity { get; set; }

        [XmlAttribute("userId")]
        public string UserId { get; set; }

        [XmlAttribute("password")]
        public string Password { get; set; }
    }
}
