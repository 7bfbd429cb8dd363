/*
 * XML root for storage connection settings: a configuration element with a version attribute and a
 * storages array whose items are connection elements.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Welletec.Polynom.Common.Helpers;

namespace Welletec.Polynom.Api.Config.Store.Mapping.Xml
{
    /// <summary>
    /// Конфигурация
    /// </summary>
    [XmlRoot("configuration")]
    public class ConfigurationXml
    {
        #region Construction

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public ConfigurationXml()
        {
            // A fixed version string. Unlike the service XML types, it is not taken from
            // Environment.ConfigVersion. A version attribute in the file overwrites it.
            Version = "3.2.0";
            // Non-null so ConfigurationXmlConverter.ToXml can add items directly.
            Storages = new List<StorageConfigurationXml>();
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Версия конфигурации
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

        /// <summary>
        /// Список подключений
        /// </summary>
        [XmlArray("storages"), XmlArrayItem("connection")]
        public List<StorageConfigurationXml> Storages { get; set; }

        #endregion
    }
}
