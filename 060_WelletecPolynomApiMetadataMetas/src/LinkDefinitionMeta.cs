/*
 * Describes a link definition: its source and destination roles, derived direction, filtering
 * flag, owning group, comparing-condition definitions and compatibility direction. It also covers
 * operations for statistics, moving between link-definition groups, creating comparing conditions
 * and handling overridden events. The constructor registers eight interface metas supplied by the
 * caller, then twelve members, and keeps each returned meta in a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Мета-описание определения связи</summary>
	public class LinkDefinitionMeta : ApiObjectMeta
	{
		/// <summary> Конструктор. </summary>
		public LinkDefinitionMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta, IntfConceptAppointerMeta intfConceptAppointerMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta) : base(objectType)
		{
			// The base constructor receives only the object type, so interface registration
			// happens here. The interfaces include IntfBaseGroupMemberMeta, which sits alongside
			// the OwnerGroup role registered below.
			RegisterInterface(intfDeleteableApiObjectMeta);
			RegisterInterface(intfCodeableApiObjectMeta);
			RegisterInterface(intfAbsoluteCodeableApiObjectMeta);
			RegisterInterface(intfBaseGroupMemberMeta);
			RegisterInterface(intfAbleToHaveNameMeta);
			RegisterInterface(intfAbleToHaveDescriptionMeta);
			RegisterInterface(intfConceptAppointerMeta);
			RegisterInterface(intfAbleToHaveIdMeta);
			Source = RegisterAttributeMeta("Source", MemberTypes.Role);
			Destination = RegisterAttributeMeta("Destination", MemberTypes.Role);
			// Direction is a derived attribute, while CompatibilityDirection further down is a
			// plain attribute; each is registered under its own name.
			Direction = RegisterAttributeMeta("Direction", MemberTypes.DerivedAttribute);
			UseForFiltering = RegisterAttributeMeta("UseForFiltering", MemberTypes.Attribute);
			OwnerGroup = RegisterAttributeMeta("OwnerGroup", MemberTypes.Role);
			ComparingConditionDefinitions = RegisterCollectionMeta("ComparingConditionDefinitions");
			// Statistic is registered as an operation, not an attribute, even though its name
			// reads like a value.
			Statistic = RegisterOperationMeta("Statistic");
			CompatibilityDirection = RegisterAttributeMeta("CompatibilityDirection", MemberTypes.Attribute);
			// The move operation and the comparing-condition creator are registered with
			// OperationOptions.Unsafe. The CanMove check and the remaining operations use the
			// overload without options.
			MoveToByDestinationLinkDefGroup = RegisterOperationMeta("MoveToByDestinationLinkDefGroup", OperationOptions.Unsafe);
			CanMoveToByDestinationLinkDefGroup = RegisterOperationMeta("CanMoveToByDestinationLinkDefGroup");
			CreateComparingConditionDefinitionByNameAndCodeAndIsMandatory = RegisterOperationMeta("CreateComparingConditionDefinitionByNameAndCodeAndIsMandatory", OperationOptions.Unsafe);
			// The name of the event-override operation lists two parameters after "By": a
			// publisher and an event.
			OnEventProcessingOverrideByPublisherAndEvent = RegisterOperationMeta("OnEventProcessingOverrideByPublisherAndEvent");
		}

		/// <summary>Исходный класс</summary>
		public AttributeMeta Source { get; }

		/// <summary>Целевой класс</summary>
		public AttributeMeta Destination { get; }

		/// <summary>Направление связи</summary>
		public AttributeMeta Direction { get; }

		/// <summary>Используется при фильтрации</summary>
		public AttributeMeta UseForFiltering { get; }

		/// <summary>Владелец определений связей</summary>
		public AttributeMeta OwnerGroup { get; }

		/// <summary>Используемое классифицирующее условие</summary>
		public CollectionMeta ComparingConditionDefinitions { get; }

		/// <summary>Статистика</summary>
		public OperationMeta Statistic { get; }

		/// <summary>Направление совместимости</summary>
		public AttributeMeta CompatibilityDirection { get; }

		/// <summary>Переместить в группу определений связей назначения. Небезопасное</summary>
		public OperationMeta MoveToByDestinationLinkDefGroup { get; }

		/// <summary>Можно переместить в группу определений связей назначения</summary>
		public OperationMeta CanMoveToByDestinationLinkDefGroup { get; }

		/// <summary>Создать определение классифицирующего условия по имени и коду и обязательности. Небезопасное</summary>
		public OperationMeta CreateComparingConditionDefinitionByNameAndCodeAndIsMandatory { get; }

		/// <summary>Обработка события при переопределении</summary>
		public OperationMeta OnEventProcessingOverrideByPublisherAndEvent { get; }
	}
}
