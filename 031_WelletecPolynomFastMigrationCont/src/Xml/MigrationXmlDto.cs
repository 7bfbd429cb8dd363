using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welletec.Polynom.FastMigration.Contracts.Xml
{
	/// <summary>
	/// DTO файла "Migration.xml" строящихся сборок
	/// </summary>
	[XmlRootAttribute("Migration")]
	public class MigrationXmlDto
	{
		/// <summary>
		/// Список мажорных миграций
		/// </summary>
		[XmlElement("MajorMigration")]
		public List<MajorMigrationXmlDto> MajorMigrations { get; set; }
	}

	/// <summary>
	/// DTO мажорной миграции в файле "Migration.xml"
	/// </summary>
	public class MajorMigrationXmlDto
	{
		/// <summary>
		/// Версия
		/// </summary>
		[XmlAttribute]
		public string Version { get; set; }

		/// <summary>
		/// Версия платформы .NET
		/// </summary>
		[XmlAttribute]
		public string DotNet { get; set; }

		/// <summary>
		/// No wrapping element: each MinorMigration sits directly inside MajorMigration, in
		/// document order. Its MinorMigrationProperty children carry Name and Value as child
		/// elements, not attributes.
		/// </summary>
		[XmlElement("MinorMigration")]
		public List<MinorMigrationXmlDto> MinorMigrations { get; set; }
	}

	/// <summary>
	/// DTO минорной миграции в файле "Migration.xml"
	/// </summary>
	public class MinorMigrationXmlDto
	{
		/// <summary>
		/// Имя
		/// </summary>
		[XmlAttribute]
		public string Name { get; set; }

		/// <summary>
		/// Свойства документа
		/// </summary>
		[XmlElement("MinorMigrationProperty")]
		public List<MinorMigrationPropertyXmlDto> Properties { get; set; }
	}

	/// <summary>
	/// DTO свойства документа в файле "Migration.xml"
	/// </summary>
	[XmlRootAttribute("MinorMigrationProperty")]
	public class MinorMigrationPropertyXmlDto
	{
		/// <summary>
		/// Имя
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Значение
		/// </summary>
		public string Value { get; set; }
	}
}
