/*
 * Describes a link object that acts as a property-owner scope and has a name. It holds roles for
 * its source item and its link definition end, collections of linked items and linked instances,
 * and one lookup operation. The caller supplies the interface metas, which are registered before
 * the members.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Мета-описание класса связи</summary>
	public class LinkMeta : ApiObjectMeta
	{
		/// <summary> Конструктор. </summary>
		public LinkMeta(ObjectType objectType, IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta) : base(objectType)
		{
			RegisterInterface(intfPropertyOwnerScopeMeta);
			RegisterInterface(intfAbleToHaveNameMeta);
			SourceLinkedItem = RegisterAttributeMeta("SourceLinkedItem", MemberTypes.Role);
			LinkDefinitionEnd = RegisterAttributeMeta("LinkDefinitionEnd", MemberTypes.Role);
			LinkedItems = RegisterCollectionMeta("LinkedItems");
			LinkedInstances = RegisterCollectionMeta("LinkedInstances");
			// GetLinkInstanceByLinkable is the only operation in this class and is registered
			// without OperationOptions.
			GetLinkInstanceByLinkable = RegisterOperationMeta("GetLinkInstanceByLinkable");
		}

		/// <summary>Мета-объект-источник</summary>
		public AttributeMeta SourceLinkedItem { get; }

		/// <summary>Мета-определение связи</summary>
		public AttributeMeta LinkDefinitionEnd { get; }

		/// <summary>Связанные мета-объекты</summary>
		public CollectionMeta LinkedItems { get; }

		/// <summary>Объекты связи</summary>
		public CollectionMeta LinkedInstances { get; }

		/// <summary>Получить объект связи</summary>
		public OperationMeta GetLinkInstanceByLinkable { get; }
	}
}
