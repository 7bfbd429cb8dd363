/*
 * Describes a link instance object that owns properties and property values, has an id and can be
 * deleted. The constructor registers those four interface metas, which the caller supplies. It
 * then registers four Role members naming the source link, the destination link and the source and
 * destination linkable items.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Мета-описание объекта указателя связи</summary>
	public class LinkInstanceMeta : ApiObjectMeta
	{
		/// <summary> Конструктор. </summary>
		public LinkInstanceMeta(ObjectType objectType, IntfPropertyOwnerMeta intfPropertyOwnerMeta, IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta) : base(objectType)
		{
			RegisterInterface(intfPropertyOwnerMeta);
			RegisterInterface(intfPropertyValueOwnerMeta);
			RegisterInterface(intfAbleToHaveIdMeta);
			RegisterInterface(intfDeleteableApiObjectMeta);
			// Each side is described twice: once by its link (SourceLink, DestinationLink) and
			// once by its linkable item.
			SourceLink = RegisterAttributeMeta("SourceLink", MemberTypes.Role);
			DestinationLink = RegisterAttributeMeta("DestinationLink", MemberTypes.Role);
			SourceLinkableItem = RegisterAttributeMeta("SourceLinkableItem", MemberTypes.Role);
			DestinationLinkableItem = RegisterAttributeMeta("DestinationLinkableItem", MemberTypes.Role);
		}

		/// <summary>Связь источника</summary>
		public AttributeMeta SourceLink { get; }

		/// <summary>Связь назначения</summary>
		public AttributeMeta DestinationLink { get; }

		/// <summary>Исходный объект</summary>
		public AttributeMeta SourceLinkableItem { get; }

		/// <summary>Конечный объект</summary>
		public AttributeMeta DestinationLinkableItem { get; }
	}
}
