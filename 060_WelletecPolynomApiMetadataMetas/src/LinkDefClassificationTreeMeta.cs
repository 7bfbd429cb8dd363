/*
 * Describes a TreeMeta classification of link definitions that adds a view-options attribute and a
 * multiplicity-display attribute. Both are registered as plain attributes in the constructor and
 * exposed as get-only properties.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Мета-описание классификации с определениями связей</summary>
	public class LinkDefClassificationTreeMeta : TreeMeta
	{
		/// <summary> Конструктор. </summary>
		public LinkDefClassificationTreeMeta(ObjectType objectType) : base(objectType)
		{
			Options = RegisterAttributeMeta("Options", MemberTypes.Attribute);
			ShowMultiplicities = RegisterAttributeMeta("ShowMultiplicities", MemberTypes.Attribute);
		}

		/// <summary>Настройки представления</summary>
		public AttributeMeta Options { get; }

		/// <summary>Показывать мультиплицитности</summary>
		public AttributeMeta ShowMultiplicities { get; }
	}
}
