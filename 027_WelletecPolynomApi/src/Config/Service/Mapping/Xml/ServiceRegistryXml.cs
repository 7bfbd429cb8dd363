/*
 * XML root for the list of service connections: a serviceRegistry element with a version attribute
 * and a services array of service items.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Welletec.Polynom.Common;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Api.Config.Service.Mapping.Xml
{
    /// <summary>
    /// Реестр серверов
    /// </summary>
    [Serializable]
    [XmlRoot("serviceRegistry")]
    public class ServiceRegistryXml
    {
        #region Construction

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public ServiceRegistryXml()
        {
            // Stamped with the current config version at construction. A version attribute read
            // from XML overwrites it.
            Version = Environment.ConfigVersion.ToString();
            // Starts non-null so ServiceRegistryXmlConverter.ToXml can add entries without a
            // check.
            Services = new List<ServiceConnectionXml>();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Версия конфигурации
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

        /// <summary>
        /// Список сервисов
        /// </summary>
        [XmlArray("services"), XmlArrayItem("service")]
        public List<ServiceConnectionXml> Services { get; set; }

        #endregion
    }
}
