/*
 * XML description of an object space in the version 1 format: an Id, a name and a nested storage
 * element. Prepare copies the space name into its storage, and ServiceConfiguration.Prepare calls
 * it for every space.
 */
using System;
using System.Xml.Serialization;

using Welletec.Polynom.Tools.Config.Storage.Migration.V1.Service.Core.Storage;

namespace Welletec.Polynom.Tools.Config.Storage.Migration.V1.Service.Core
{
    [XmlRoot("objectSpace")]
    internal class ObjectSpaceConfiguration
    {
        /// <summary>
        /// Конструктор без параметров.
        /// </summary>
        public ObjectSpaceConfiguration()
        {
            Id = Guid.NewGuid();
            Storage = new StorageConfiguration();
        }

        /// <summary>
        /// Конструктор копирования.
        /// </summary>
        /// <param name="cfg"></param>
        public ObjectSpaceConfiguration(ObjectSpaceConfiguration cfg) : this()
        {
            // Chaining to this() first creates a fresh Id and storage, which the source's values
            // then replace. The storage is rebuilt through its own copy constructor.
            Id = cfg.Id;
            Name = cfg.Name;
            Storage = new StorageConfiguration(cfg.Storage);
        }

        [XmlAttribute("id")]
        public Guid Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlElement("storage")]
        public StorageConfiguration Storage { get; set; }

        public void Prepare()
        {
            Storage.Name = Name;
        }
    }
}
