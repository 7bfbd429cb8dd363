using System.Xml.Serialization;
using Welletec.Polynom.Tools.User;

namespace Welletec.Polynom.Tools.Config.Storage.Migration.V2
{
    /// <summary>
    /// The service element of a version 2 configuration file: the storages it served.
    /// </summary>
    public class ServiceConfigurationV2
    {
        [XmlArray("storages")]
        [XmlArrayItem("storage")]
        public List<StorageConfigurationV2> Storages { get; set; } = new();
    }

    /// <summary>
    /// One storage of a version 2 configuration file.
    /// </summary>
    public class StorageConfigurationV2
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("dbmsType")]
        public string DbmsType { get; set; }

        [XmlAttribute("server")]
        public string Server { get; set; }

        [XmlAttribute("database")]
        public string Database { get; set; }

        [XmlElement("userAccount")]
        public UserAccount UserAccount { get; set; }
    }
}
