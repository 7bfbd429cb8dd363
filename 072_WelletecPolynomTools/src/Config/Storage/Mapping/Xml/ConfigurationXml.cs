/*
 * Root object of the XML configuration file. It holds a version attribute, defaulting to 3.2.0,
 * and a storages element with one connection element per storage.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Tools.Config.Storage.Model;
using Welletec.Polynom.Tools.Resources;
using System;

namespace Welletec.Polynom.Tools.Config.Storage.Mapping.Xml
{
    [XmlRoot("configuration")]
    public class ConfigurationXml
    {
        public ConfigurationXml()
        {
            // XmlSerializer calls this constructor before reading, so a file without a version
            // attribute or a storages element keeps these values.
            Version = "3.2.0";
            Storages = new List<StorageConfigurationXml>();
        }

        [XmlAttribute("version")]
        public string Version { get; set; }

        /// <summary>
        /// Список хранилищ.
        /// </summary>
        [XmlArray("storages")]
        [XmlArrayItem("connection")]
        public List<StorageConfigurationXml> Storages { get; set; }
    }
}
