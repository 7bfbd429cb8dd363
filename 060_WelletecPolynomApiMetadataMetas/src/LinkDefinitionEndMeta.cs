/*
 * Describes one end of a link definition: its names, multiplicity, owning definition, scopes,
 * opposite end and created links, plus the operations that create, delete and check links, link
 * instances and scopes from this end. The constructor first registers six interface metas supplied
 * by the caller. It then registers thirteen attributes and collections and sixteen operations,
 * storing each returned meta in a get-only property. None of these operations is registered with
 * OperationOptions.Unsafe.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Мета-описание индивидуального определения связи</summary>
	public class LinkDefinitionEndMeta : ApiObjectMeta
	{
		/// <summary> Конструктор. </summary>
		public LinkDefinitionEndMeta(ObjectType objectType, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta) : base(objectType)
		{
			// The base constructor receives only the object type, so this constructor registers
			// all six interface metas passed in.
			RegisterInterface(intfCodeableApiObjectMeta);
			RegisterInterface(intfAbsoluteCodeableApiObjectMeta);
			RegisterInterface(intfAbleToHaveChangeableNameMeta);
			RegisterInterface(intfAbleToHaveNameMeta);
			RegisterInterface(intfAbleToHaveDescriptionMeta);
			RegisterInterface(intfAbleToHaveIdMeta);

			// FullName, ShortName and Aggregate are DerivedAttribute members. Multiplicity,
			// RefersAs and JoinPointsCount are plain attributes, and IsMultiple combines Attribute
			// with Undefined.
			FullName = RegisterAttributeMeta("FullName", MemberTypes.DerivedAttribute);
			ShortName = RegisterAttributeMeta("ShortName", MemberTypes.DerivedAttribute);
			Multiplicity = RegisterAttributeMeta("Multiplicity", MemberTypes.Attribute);
			IsMultiple = RegisterAttributeMeta("IsMultiple", MemberTypes.Attribute | MemberTypes.Undefined);
			// Definition, OtherEnd, ComplexConditionForScopesRestriction and FinalScope are
			// registered as Role members, while Scopes and Links are registered as collections.
			Definition = RegisterAttributeMeta("Definition", MemberTypes.Role);
			Scopes = RegisterCollectionMeta("Scopes");
			OtherEnd = RegisterAttributeMeta("OtherEnd", MemberTypes.Role);
			Links = RegisterCollectionMeta("Links");
			Aggregate = RegisterAttributeMeta("Aggregate", MemberTypes.DerivedAttribute);
			RefersAs = RegisterAttributeMeta("RefersAs", MemberTypes.Attribute);
			JoinPointsCount = RegisterAttributeMeta("JoinPointsCount", MemberTypes.Attribute);
			ComplexConditionForScopesRestriction = RegisterAttributeMeta("ComplexConditionForScopesRestriction", MemberTypes.Role);
			FinalScope = RegisterAttributeMeta("FinalScope", MemberTypes.Role);
			// Each operation name lists its parameters after "By", joined by "And". Names that
			// differ only by a trailing plural, such as ThisEndLinkableItem and
			// ThisEndLinkableItems, are registered as separate operations.
			ContainsByConcept = RegisterOperationMeta("ContainsByConcept");
			CreateLinkByOtherEndLinkableItemAndThisEndLinkableItem = RegisterOperationMeta("CreateLinkByOtherEndLinkableItemAndThisEndLinkableItem");
			CreateLinkByOtherEndLinkableItemAndThisEndLinkableItems = RegisterOperationMeta("CreateLinkByOtherEndLinkableItemAndThisEndLinkableItems");
			// Deletion comes in two forms: a single-link operation that takes an item from each
			// end, and a bulk DeleteLinks operation that takes only the other end's item.
			DeleteLinkByOtherEndLinkableItemAndThisEndLinkableItem = RegisterOperationMeta("DeleteLinkByOtherEndLinkableItemAndThisEndLinkableItem");
			DeleteLinksByOtherEndLinkableItem = RegisterOperationMeta("DeleteLinksByOtherEndLinkableItem");
			// GetLinkByLinkableItem takes a single linkable item, whereas the create and delete
			// operations take one item from each end.
			GetLinkByLinkableItem = RegisterOperationMeta("GetLinkByLinkableItem");
			// Scope operations come as check-and-act pairs: CanAddScopeByLinkScope and
			// CanRemoveScopeByLinkScope are registered alongside AddScopeByLinkScope and
			// RemoveScopeByLinkScope.
			CanAddScopeByLinkScope = RegisterOperationMeta("CanAddScopeByLinkScope");
			CanRemoveScopeByLinkScope = RegisterOperationMeta("CanRemoveScopeByLinkScope");
			AddScopeByLinkScope = RegisterOperationMeta("AddScopeByLinkScope");
			RemoveScopeByLinkScope = RegisterOperationMeta("RemoveScopeByLinkScope");
			// The link-instance operations mirror the link operations above. They include Can
			// checks for single and multiple creation, two create operations and two delete
			// operations, each registered under its own name.
			CanCreateLinkInstanceByOtherEndLinkableItemAndThisEndLinkableItem = RegisterOperationMeta("CanCreateLinkInstanceByOtherEndLinkableItemAndThisEndLinkableItem");
			CanCreateLinkInstancesByOtherEndLinkableItemAndThisEndLinkableItems = RegisterOperationMeta("CanCreateLinkInstancesByOtherEndLinkableItemAndThisEndLinkableItems");
			CreateLinkInstanceByOtherEndLinkableItemAndThisEndLinkableItem = RegisterOperationMeta("CreateLinkInstanceByOtherEndLinkableItemAndThisEndLinkableItem");
			CreateLinkInstancesByOtherEndLinkableItemAndThisEndLinkableItems = RegisterOperationMeta("CreateLinkInstancesByOtherEndLinkableItemAndThisEndLinkableItems");
			DeleteLinkInstanceByOtherEndLinkableItemAndThisEndLinkableItem = RegisterOperationMeta("DeleteLinkInstanceByOtherEndLinkableItemAndThisEndLinkableItem");
			// This is the last registration. A new member needs both a Register call in this
			// constructor and a get-only property, because such a property cannot be assigned
			// outside the constructor.
			DeleteLinkInstancesByOtherEndLinkableItem = RegisterOperationMeta("DeleteLinkInstancesByOtherEndLinkableItem");
		}

		/// <summary>Полное имя</summary>
		public AttributeMeta FullName { get; }

		/// <summary>Короткое имя</summary>
		public AttributeMeta ShortName { get; }

		/// <summary>Мультиплицитность</summary>
		public AttributeMeta Multiplicity { get; }

		/// <summary>Множественная</summary>
		public AttributeMeta IsMultiple { get; }

		/// <summary>Определение</summary>
		public AttributeMeta Definition { get; }

		/// <summary>Контексты определения связи</summary>
		public CollectionMeta Scopes { get; }

		/// <summary>Противоположное определение связи</summary>
		public AttributeMeta OtherEnd { get; }

		/// <summary>Все связи, созданные для этого определения</summary>
		public CollectionMeta Links { get; }

		/// <summary>Композиция</summary>
		public AttributeMeta Aggregate { get; }

		/// <summary>Обозначается как</summary>
		public AttributeMeta RefersAs { get; }

		/// <summary>Диапазон количества точек соединения</summary>
		public AttributeMeta JoinPointsCount { get; }

		/// <summary>Правило сцепления контекстов определения связи</summary>
		public AttributeMeta ComplexConditionForScopesRestriction { get; }

		/// <summary>Контекст окончательного определения</summary>
		public AttributeMeta FinalScope { get; }

		/// <summary>Содержит по классу</summary>
		public OperationMeta ContainsByConcept { get; }

		/// <summary>Создать связь</summary>
		public OperationMeta CreateLinkByOtherEndLinkableItemAndThisEndLinkableItem { get; }

		/// <summary>Создать связи</summary>
		public OperationMeta CreateLinkByOtherEndLinkableItemAndThisEndLinkableItems { get; }

		/// <summary>Удалить связь</summary>
		public OperationMeta DeleteLinkByOtherEndLinkableItemAndThisEndLinkableItem { get; }

		/// <summary>Удалить все связи</summary>
		public OperationMeta DeleteLinksByOtherEndLinkableItem { get; }

		/// <summary>Получить мета-связь</summary>
		public OperationMeta GetLinkByLinkableItem { get; }

		/// <summary>Можно добавить контекст</summary>
		public OperationMeta CanAddScopeByLinkScope { get; }

		/// <summary>Можно удалить контекст</summary>
		public OperationMeta CanRemoveScopeByLinkScope { get; }

		/// <summary>Добавить контекст по контексту определения связи</summary>
		public OperationMeta AddScopeByLinkScope { get; }

		/// <summary>Удалить контекст по контексту определения связи</summary>
		public OperationMeta RemoveScopeByLinkScope { get; }

		/// <summary>Можно создать объект связи</summary>
		public OperationMeta CanCreateLinkInstanceByOtherEndLinkableItemAndThisEndLinkableItem { get; }

		/// <summary>Можно создать объекты связи</summary>
		public OperationMeta CanCreateLinkInstancesByOtherEndLinkableItemAndThisEndLinkableItems { get; }

		/// <summary>Создать объект связи</summary>
		public OperationMeta CreateLinkInstanceByOtherEndLinkableItemAndThisEndLinkableItem { get; }

		/// <summary>Создать объекты связи</summary>
		public OperationMeta CreateLinkInstancesByOtherEndLinkableItemAndThisEndLinkableItems { get; }

		/// <summary>Удалить объект связи</summary>
		public OperationMeta DeleteLinkInstanceByOtherEndLinkableItemAndThisEndLinkableItem { get; }

		/// <summary>Удалить все объекты связей</summary>
		public OperationMeta DeleteLinkInstancesByOtherEndLinkableItem { get; }
	}
}
