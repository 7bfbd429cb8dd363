using System.Xml.Serialization;
using Welletec.Polynom.Common;

namespace Welletec.Polynom.Api.Config.Store.Mapping.Xml
{
    /// <summary>
    /// Настройка подключений хранилища
    /// </summary>
    [XmlRoot("connection")]
    public class StorageConfigurationXml
    {
        #region Construction

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public StorageConfigurationXml()
        {
            // Integrated security is the default. A connection element without the attribute
            // therefore deserializes as integrated.
            this.IntegratedSecurity = true;
        }

        /// <summary>
        /// Конструктор для клонирования конфигурации
        /// </summary>
        /// <param name="cfg">Конфигурация для копирования данных</param>
        public StorageConfigurationXml(StorageConfigurationXml cfg)
        {
            // Copy constructor. For a null source IntegratedSecurity stays false here because
            // this constructor does not chain to the default one.
            if (cfg != null)
            {
                Id = cfg.Id;
                Name = cfg.Name;
                SchemaName = cfg.SchemaName;
                IntegratedSecurity = cfg.IntegratedSecurity;
                ProviderType = cfg.ProviderType;
                DataSource = cfg.DataSource;
                Port = cfg.Port;
                InitialCatalog = cfg.InitialCatalog;
                // Password is copied as stored. In XML objects it holds the encrypted text.
                Password = cfg.Password;
                UserId = cfg.UserId;
                return;
            }
            // A null source gives a provider type of DbmsTypes.None's name, with every other
            // member at its default.
            ProviderType = DbmsTypes.None.ToString();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Id
        /// </summary>
        [XmlAttribute("id")]
        public string Id { get; set; }

        /// <summary>
        /// Имя
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Имя провайдера
        /// </summary>
        [XmlAttribute("providerType")]
        public string ProviderType { get; set; }

        /// <summary>
        /// Источник данных
        /// </summary>
        [XmlAttribute("dataSource")]
        public string DataSource { get; set; }

        /// <summary>
        /// Порт
        /// </summary>
        [XmlAttribute("port")]
        public int Port { get; set; }

        /// <summary>
        /// Исходный каталог (база данных)
        /// </summary>
        [XmlAttribute("initialCatalog")]
        public string InitialCatalog { get; set; }

        /// <summary>
        /// Схема
        /// </summary>
        [XmlAttribute("schemaName")]
        public string SchemaName { get; set; }

        /// <summary>
        /// Использование интегрированной аутентификации
        /// </summary>
        [XmlAttribute("integratedSecurity")]
        public bool IntegratedSecurity { get; set; }

        /// <summary>
        /// Имя пользователя
        /// </summary>
        [XmlAttribute("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// Пароль пользователя
        /// </summary>
        [XmlAttribute("password")]
        public string Password { get; set; }

        #endregion
    }
}
