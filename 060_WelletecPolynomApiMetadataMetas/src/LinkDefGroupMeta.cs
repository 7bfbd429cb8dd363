using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Мета-описание группы определений связей</summary>
	public class LinkDefGroupMeta : BaseGroupMeta
	{
		/// <summary> Конструктор. </summary>
		public LinkDefGroupMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfLinkDefGroupOwnerMeta intfLinkDefGroupOwnerMeta, IntfBaseGroupOwnerMeta intfBaseGroupOwnerMeta, IntfLocateableApiObjectMeta intfLocateableApiObjectMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) : base(objectType, intfLocateableApiObjectMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
		{
			// Group interfaces are registered before members, so they come first in the
			// registration order.
			RegisterInterface(intfDeleteableApiObjectMeta);
			RegisterInterface(intfLinkDefGroupOwnerMeta);
			RegisterInterface(intfBaseGroupOwnerMeta);

			// A role pointing to the enclosing group; the same create-group operation is also
			// offered by the catalog.
			ParentGroup = RegisterAttributeMeta("ParentGroup", MemberTypes.Role);
			LinkDefinitions = RegisterCollectionMeta("LinkDefinitions");
			CreateLinkDefGroupByNameAndIdAndStorageType = RegisterOperationMeta("CreateLinkDefGroupByNameAndIdAndStorageType");
			// The operation name lists its arguments in order: both names, both multiplicities,
			// id, storage type, then both end ids.
			CreateLinkDefinitionBySourceNameAndDestinationNameAndSourceMultiplicityAndDestinationMultiplicityAndIdAndStorageTypeAndSourceEndIdAndDestinationEndId = RegisterOperationMeta("CreateLinkDefinitionBySourceNameAndDestinationNameAndSourceMultiplicityAndDestinationMultiplicityAndIdAndStorageTypeAndSourceEndIdAndDestinationEndId");
			// Only the move is unsafe; the CanMove check is registered without the option and can
			// run first.
			MoveToByDestinationGroupOwner = RegisterOperationMeta("MoveToByDestinationGroupOwner", OperationOptions.Unsafe);
			CanMoveToByDestinationGroupOwner = RegisterOperationMeta("CanMoveToByDestinationGroupOwner");
		}

		/// <summary>Группа</summary>
		public AttributeMeta ParentGroup { get; }

		/// <summary>Определения</summary>
		public CollectionMeta LinkDefinitions { get; }

		/// <summary> Создать группу определений связей по имени и идентификатору и типу хранимых объектов </summary>
		public OperationMeta CreateLinkDefGroupByNameAndIdAndStorageType { get; }

		/// <summary> Создать определение связи по имени источника и имени назначения и мультиплицитности источника и мультиплицитности назначения и идентификатору и типу хранимых объектов и конечному идентификатору источника и конечному идентификатору назначения </summary>
		public OperationMeta CreateLinkDefinitionBySourceNameAndDestinationNameAndSourceMultiplicityAndDestinationMultiplicityAndIdAndStorageTypeAndSourceEndIdAndDestinationEndId { get; }

		/// <summary>Переместить в группу владельца назначения. Небезопасное</summary>
		public OperationMeta MoveToByDestinationGroupOwner { get; }

		/// <summary>Можно переместить в группу владельца назначения</summary>
		public OperationMeta CanMoveToByDestinationGroupOwner { get; }
	}
}
