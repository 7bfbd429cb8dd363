using System;
using System.Xml.Serialization;
using Welletec.Polynom.Common;
using Welletec.Polynom.Tools.Config;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Api.Config.Service.Mapping.Xml
{
    /// <summary>
    /// Запись о подключении к сервису
    /// </summary>
    [Serializable]
    [XmlRoot("service")]
    public class ServiceConnectionXml
    {
        #region Construction

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public ServiceConnectionXml()
        {
            // Version is taken from the environment at construction. The converter's ToXml relies
            // on this because it never sets Version.
            Version = Environment.ConfigVersion.ToString();
            Id = Guid.Empty;
            DisplayName = string.Empty;
            Address = string.Empty;
            Port = string.Empty;
        }

        /// <summary>
        /// Конструктор по записи сервиса из реестра
        /// </summary>
        /// <param name="other">Запись сервиса из реестра</param>
        public ServiceConnectionXml(IServiceConnection other)
        {
            // Copies only version, id, display name, address and port. Name and ConnectionTimeout
            // keep their defaults.
            Version = other.Version;
            Id = other.Id;
            DisplayName = other.DisplayName;
            Address = other.Address;
            Port = other.Port;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Версия конфигурации
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

        /// <summary>
        /// Id (для идентификации сервиса в рамках инсталляции)
        /// </summary>
        [XmlAttribute("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Является ли соединение с сервером соединением по умолчанию
        /// </summary>
        public bool IsDefault { get; }

        /// <summary>
        /// Является ли соединение с сервером корректным
        /// </summary>
        public bool IsValid { get; }

        /// <summary>
        /// Имя сервиса
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Отображаемое имя
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Адрес сервера
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Порт
        /// </summary>
        public string Port { get; set; }

        /// <summary>
        /// Таймаут вызова
        /// </summary>
        public int ConnectionTimeout { get; set; }

        #endregion
    }
}
