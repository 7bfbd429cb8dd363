/*
 * Shapes for the XML serializer describing a migration manifest: a Migration root holding
 * MajorMigration elements. Each of those has a Version attribute and MinorMigration children,
 * which carry a Name attribute and property entries.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welletec.Polynom.FastMigration.Contracts.Xml
{
    [XmlRoot("Migration")]
    public class MigrationXmlDto
    {
        [XmlElement("MajorMigration")]
        public List<MajorMigrationXmlDto> MajorMigrations { get; set; }
    }

    public class MajorMigrationXmlDto
    {
        [XmlAttribute]
        public string Version { get; set; }

        /// <summary>
        /// Lists marked with XmlElement are written as repeated elements, with no wrapping list
        /// element.
        /// </summary>
        [XmlElement("MinorMigration")]
        public List<MinorMigrationXmlDto> MinorMigrations { get; set; }
    }

    public class MinorMigrationXmlDto
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement("MinorMigrationProperty")]
        public List<MinorMigrationPropertyXmlDto> Properties { get; set; }
    }

    [XmlRoot("MinorMigrationProperty")]
    public class MinorMigrationPropertyXmlDto
    {
        /// <summary>
        /// Without XmlAttribute, Name and Value are serialized as child elements, unlike Name on
        /// MinorMigrationXmlDto.
        /// </summary>
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
