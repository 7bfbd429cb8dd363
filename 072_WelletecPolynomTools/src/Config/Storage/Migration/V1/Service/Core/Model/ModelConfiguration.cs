/*
 * XML description of a model in the version 1 service configuration, identified by Id and Name.
 * FileName appends .xml to the name, so a null Name gives just ".xml".
 */
using System;
using System.Xml.Serialization;

namespace Welletec.Polynom.Tools.Config.Storage.Migration.V1.Service.Core.Model
{
    [XmlRoot("model")]
    internal class ModelConfiguration
    {
        public ModelConfiguration() { }

        public ModelConfiguration(ModelConfiguration cfg)
        {
            Id = cfg.Id;
            Name = cfg.Name;
        }

        /// <summary>
        /// Имя файла модели.
        /// </summary>
        [XmlIgnore]
        public string FileName
        {
            get { return Name + ".xml"; }
        }

        [XmlAttribute("id")]
        public Guid Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }
}
