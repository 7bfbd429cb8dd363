using System;
using System.Xml.Serialization;
using Welletec.Polynom.Common;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Api.Config.Service.Mapping.Xml
{
    /// <summary>
    /// XML-конфигурация сервиса
    /// </summary>
    [XmlRoot("serviceConfiguration")]
    public class ServiceConfigurationXml
    {
        #region Conctruction

        /// <summary>
        /// Создание объекта
        /// </summary>
        public ServiceConfigurationXml()
        {
            // Defaults used when elements are missing from the file. Id stays Guid.Empty.
            Version = Environment.ConfigVersion.ToString();
            Name = Environment.DefaultServiceDisplayName;
            ServiceName = "PolynomMdmApiSvc";
            DisplayName = "NO-NAME";
            // Integrated security is assumed when the file does not say otherwise.
            IntegratedSecurity = true;
            Address = string.Empty;
            Port = string.Empty;
            ConnectionTimeout = 30;
            NeedToShare = false;
        }

        /// <summary>
        /// Создание объекта
        /// </summary>
        /// <param name="other">XML-конфигурация сервиса</param>
        public ServiceConfigurationXml(ServiceConfigurationXml other)
        {
            // A null argument throws. Password is copied in its stored, encrypted form.
            Id = other.Id;
            Version = other.Version;
            Address = other.Address;
            Port = other.Port;
            Name = other.Name;
            ServiceName = other.ServiceName;
            DisplayName = other.DisplayName;
            ConnectionTimeout = other.ConnectionTimeout;
            IntegratedSecurity = other.IntegratedSecurity;
            UserName = other.UserName;
            Password = other.Password;
            NeedToShare = other.NeedToShare;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Версия конфигурации
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

        /// <summary>
        /// Id
        /// </summary>
        [XmlAttribute("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Заголовок
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Имя
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Имя сервиса
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Адрес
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

        /// <summary>
        /// Использование интегрированной аутентификации
        /// </summary>
        public bool IntegratedSecurity { get; set; }

        /// <summary>
        /// Имя пользователя
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Пароль
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Признак, что конфигурацию можно распространить на другую станцию
        /// </summary>
        public bool NeedToShare { get; set; }

        #endregion
    }
}
