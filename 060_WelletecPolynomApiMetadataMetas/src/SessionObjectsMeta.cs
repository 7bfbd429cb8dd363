/*
 * Describes the members of a session-objects API type. The constructor registers six Role
 * attributes and ten collections, then the NotificationSystem Role attribute and fifty-eight
 * operations. InternalConstructor, called at the end, adds one more operation. Each Register call
 * gets the property name through nameof, and the returned handle is stored in that same property,
 * so property name and registered name are always the same string. Every operation in this class
 * uses OperationOptions.None.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class SessionObjectsMeta : ApiObjectMeta
{
	/// <summary>
	/// Takes only the object type and, unlike SessionMeta, registers no interface. Most handles
	/// live in get-only properties that C# lets only this constructor assign, so adding a member
	/// means declaring its property and adding its Register call in this body.
	/// </summary>
	public SessionObjectsMeta(ObjectType objectType)
		: base(objectType)
	{
		// All six of these attributes are registered as MemberTypes.Role. None uses the plain
		// Attribute type that SessionRecordsGroupMeta gives its non-role attributes.
		PropDefCatalog = RegisterAttributeMeta(nameof(PropDefCatalog), MemberTypes.Role);
		LinkDefCatalog = RegisterAttributeMeta(nameof(LinkDefCatalog), MemberTypes.Role);
		FormulaCatalog = RegisterAttributeMeta(nameof(FormulaCatalog), MemberTypes.Role);
		EventLogRoot = RegisterAttributeMeta(nameof(EventLogRoot), MemberTypes.Role);
		FullMetaInformation = RegisterAttributeMeta(nameof(FullMetaInformation), MemberTypes.Role);
		TicketsManager = RegisterAttributeMeta(nameof(TicketsManager), MemberTypes.Role);

		// Collections go through RegisterCollectionMeta, which takes only a name, with no member
		// type or options. The ten registered here are exposed as CollectionMeta, not
		// AttributeMeta.
		RootConcepts = RegisterCollectionMeta(nameof(RootConcepts));
		AllConcepts = RegisterCollectionMeta(nameof(AllConcepts));
		AllMeasureEntities = RegisterCollectionMeta(nameof(AllMeasureEntities));
		AllReferences = RegisterCollectionMeta(nameof(AllReferences));
		AllPropertyDefinitions = RegisterCollectionMeta(nameof(AllPropertyDefinitions));
		AllLinkDefinitions = RegisterCollectionMeta(nameof(AllLinkDefinitions));
		AllIndexableContractPropertySources = RegisterCollectionMeta(nameof(AllIndexableContractPropertySources));
		AllPublicContractPropertySources = RegisterCollectionMeta(nameof(AllPublicContractPropertySources));
		AllRestrictedLists = RegisterCollectionMeta(nameof(AllRestrictedLists));
		AllPropDefGroups = RegisterCollectionMeta(nameof(AllPropDefGroups));

		// NotificationSystem is a Role attribute like the six above but is registered after the
		// collections. Its property is also declared after the collection properties, so
		// declaration order still follows registration order.
		NotificationSystem = RegisterAttributeMeta(nameof(NotificationSystem), MemberTypes.Role);

		// Each line from here to InternalConstructor registers one operation, fifty-eight in all,
		// each with OperationOptions.None. An operation needing other options must pass them in
		// its own call, as SessionMeta does with Unsafe.
		CheckModified = RegisterOperationMeta(nameof(CheckModified), OperationOptions.None);
		// Because the name passed is nameof(GetKnownConceptByConceptKind), the registered string
		// is exactly "GetKnownConceptByConceptKind". Renaming the property to GetKnownConcept
		// would change the registered name to "GetKnownConcept" in the same edit, with no other
		// line touched.
		GetKnownConceptByConceptKind = RegisterOperationMeta(nameof(GetKnownConceptByConceptKind), OperationOptions.None);
		GetKnownPropertyDefinitionByDefinitionKind = RegisterOperationMeta(nameof(GetKnownPropertyDefinitionByDefinitionKind), OperationOptions.None);
		GetKnownLinkDefinitionByLinkKind = RegisterOperationMeta(nameof(GetKnownLinkDefinitionByLinkKind), OperationOptions.None);
		GetKnownRoleByRoleKind = RegisterOperationMeta(nameof(GetKnownRoleByRoleKind), OperationOptions.None);
		GetKnownPermissionByPermissionKind = RegisterOperationMeta(nameof(GetKnownPermissionByPermissionKind), OperationOptions.None);
		LocateByLocationAndOptions = RegisterOperationMeta(nameof(LocateByLocationAndOptions), OperationOptions.None);
		CompareLocationsByLocationAAndLocationB = RegisterOperationMeta(nameof(CompareLocationsByLocationAAndLocationB), OperationOptions.None);
		LocateObjectsByLocationsAndOptions = RegisterOperationMeta(nameof(LocateObjectsByLocationsAndOptions), OperationOptions.None);
		IsValidLocationByLocation = RegisterOperationMeta(nameof(IsValidLocationByLocation), OperationOptions.None);
		RepairLocationByLocation = RegisterOperationMeta(nameof(RepairLocationByLocation), OperationOptions.None);
		GetWithTypesTByObjectId = RegisterOperationMeta(nameof(GetWithTypesTByObjectId), OperationOptions.None);
		GetWithTypesTByObjectIdenitifier = RegisterOperationMeta(nameof(GetWithTypesTByObjectIdenitifier), OperationOptions.None);
		GetByObjectIdentifier = RegisterOperationMeta(nameof(GetByObjectIdentifier), OperationOptions.None);
		GetObjectsByObjectIdentifiers = RegisterOperationMeta(nameof(GetObjectsByObjectIdentifiers), OperationOptions.None);
		GetObjectsWithTypesTByObjectIds = RegisterOperationMeta(nameof(GetObjectsWithTypesTByObjectIds), OperationOptions.None);
		GetObjectsWithTypesTByAbsoluteCodes = RegisterOperationMeta(nameof(GetObjectsWithTypesTByAbsoluteCodes), OperationOptions.None);
		GetWithTypesTByAbsoluteCode = RegisterOperationMeta(nameof(GetWithTypesTByAbsoluteCode), OperationOptions.None);
		GetByCodeWithTypesTByCode = RegisterOperationMeta(nameof(GetByCodeWithTypesTByCode), OperationOptions.None);
		GetByUniqueIdByUniqueId = RegisterOperationMeta(nameof(GetByUniqueIdByUniqueId), OperationOptions.None);
		SearchBySearchText = RegisterOperationMeta(nameof(SearchBySearchText), OperationOptions.None);
		Refresh = RegisterOperationMeta(nameof(Refresh), OperationOptions.None);
		// nameof yields the whole identifier, so this operation is registered under the full long
		// name, every By and And segment included, not a shortened form.
		CreateReferenceByNameAndIconCodeAndIdAndStorageTypeAndDocumentCatalogIdAndViewpointCatalogId = RegisterOperationMeta(nameof(CreateReferenceByNameAndIconCodeAndIdAndStorageTypeAndDocumentCatalogIdAndViewpointCatalogId), OperationOptions.None);
		CreateComplexConditionByIntersectionTypeAndConditionsAndIdAndStorageType = RegisterOperationMeta(nameof(CreateComplexConditionByIntersectionTypeAndConditionsAndIdAndStorageType), OperationOptions.None);
		CreateConceptByNameAndCodeAndSuperConceptAndDescriptionAndIdAndStorageType = RegisterOperationMeta(nameof(CreateConceptByNameAndCodeAndSuperConceptAndDescriptionAndIdAndStorageType), OperationOptions.None);
		// This call and the fifteen after it, through CreateEventLogTree, form one contiguous
		// block of sixteen tree-building registrations. Each still gets its own OperationMeta
		// handle and property.
		CreateClassificationTreeByOptions = RegisterOperationMeta(nameof(CreateClassificationTreeByOptions), OperationOptions.None);
		CreateFormulaTreeByOptions = RegisterOperationMeta(nameof(CreateFormulaTreeByOptions), OperationOptions.None);
		CreateConceptClassificationTreeByOptions = RegisterOperationMeta(nameof(CreateConceptClassificationTreeByOptions), OperationOptions.None);
		CreateConceptPropertySourceTreeByScopesAndOptionsAndExceptConceptsAndAllowedPropertyTypes = RegisterOperationMeta(nameof(CreateConceptPropertySourceTreeByScopesAndOptionsAndExceptConceptsAndAllowedPropertyTypes), OperationOptions.None);
		CreateLinkableEndsTreeByScopesAndOptionsAndShowMultiplicities = RegisterOperationMeta(nameof(CreateLinkableEndsTreeByScopesAndOptionsAndShowMultiplicities), OperationOptions.None);
		CreateLinksTreeByScopesAndLinkDefinitionEndsAndOptions = RegisterOperationMeta(nameof(CreateLinksTreeByScopesAndLinkDefinitionEndsAndOptions), OperationOptions.None);
		// The two CreateNamedPropertyOwnerScope entries differ only in their parameter segment,
		// OwnersAndName versus ScopeAndName, which keeps their registered names distinct.
		CreateNamedPropertyOwnerScopeByOwnersAndName = RegisterOperationMeta(nameof(CreateNamedPropertyOwnerScopeByOwnersAndName), OperationOptions.None);
		CreateNamedPropertyOwnerScopeByScopeAndName = RegisterOperationMeta(nameof(CreateNamedPropertyOwnerScopeByScopeAndName), OperationOptions.None);
		CreateLinkDefClassificationTreeByOptionsAndShowMultiplicities = RegisterOperationMeta(nameof(CreateLinkDefClassificationTreeByOptionsAndShowMultiplicities), OperationOptions.None);
		CreateMeasureClassificationTree = RegisterOperationMeta(nameof(CreateMeasureClassificationTree), OperationOptions.None);
		CreateMeasureEntityByNameAndCodeAndDescriptionAndIdAndStorageType = RegisterOperationMeta(nameof(CreateMeasureEntityByNameAndCodeAndDescriptionAndIdAndStorageType), OperationOptions.None);
		CreatePropDefClassificationTreeByOptionsAndAllowedPropertyTypes = RegisterOperationMeta(nameof(CreatePropDefClassificationTreeByOptionsAndAllowedPropertyTypes), OperationOptions.None);
		CreateScopeClassificationTreeByScopesAndOptions = RegisterOperationMeta(nameof(CreateScopeClassificationTreeByScopesAndOptions), OperationOptions.None);
		CreateScopeTreeByKindAndLinkDefinitionEndAndOptions = RegisterOperationMeta(nameof(CreateScopeTreeByKindAndLinkDefinitionEndAndOptions), OperationOptions.None);
		CreateSecurityTree = RegisterOperationMeta(nameof(CreateSecurityTree), OperationOptions.None);
		CreateEventLogTree = RegisterOperationMeta(nameof(CreateEventLogTree), OperationOptions.None);
		// The two CreateSimpleCondition registrations differ only in the segment after By, so each
		// overload gets its own registered name and handle.
		CreateSimpleConditionByContractAndDefinitionAndOperationAndDataAndLinkDefinitionEndAndOptionsAndIdAndStorageType = RegisterOperationMeta(nameof(CreateSimpleConditionByContractAndDefinitionAndOperationAndDataAndLinkDefinitionEndAndOptionsAndIdAndStorageType), OperationOptions.None);
		CreateSimpleConditionBySearchConditionTargetQualifierAndOperationAndDataAndOptionsAndIdAndStorageType = RegisterOperationMeta(nameof(CreateSimpleConditionBySearchConditionTargetQualifierAndOperationAndDataAndOptionsAndIdAndStorageType), OperationOptions.None);
		StartTransaction = RegisterOperationMeta(nameof(StartTransaction), OperationOptions.None);
		GetActiveTransaction = RegisterOperationMeta(nameof(GetActiveTransaction), OperationOptions.None);
		GetScopeTreesByOptions = RegisterOperationMeta(nameof(GetScopeTreesByOptions), OperationOptions.None);
		CreateWideOperation = RegisterOperationMeta(nameof(CreateWideOperation), OperationOptions.None);
		GetSqlLogins = RegisterOperationMeta(nameof(GetSqlLogins), OperationOptions.None);
		SplitTcsLocationByLocation = RegisterOperationMeta(nameof(SplitTcsLocationByLocation), OperationOptions.None);
		GetPropertyValuesByPropertyOwnersAndPropertyQualifiers = RegisterOperationMeta(nameof(GetPropertyValuesByPropertyOwnersAndPropertyQualifiers), OperationOptions.None);
		CheckSimilarNameByPropertyOwnerAndName = RegisterOperationMeta(nameof(CheckSimilarNameByPropertyOwnerAndName), OperationOptions.None);
		// PrepareSubscribe and CompleteSubscribe are registered as two separate operations, each
		// with its own handle below.
		PrepareSubscribe = RegisterOperationMeta(nameof(PrepareSubscribe), OperationOptions.None);
		CompleteSubscribe = RegisterOperationMeta(nameof(CompleteSubscribe), OperationOptions.None);
		ToCollectionFromEnumerableWithTypesTByEnumerable = RegisterOperationMeta(nameof(ToCollectionFromEnumerableWithTypesTByEnumerable), OperationOptions.None);
		// The two CreateCompatibilityCondition entries differ only in the trailing AndElement
		// segment, which keeps their registered names apart.
		CreateCompatibilityConditionByLinkDefinitionEndAndElement = RegisterOperationMeta(nameof(CreateCompatibilityConditionByLinkDefinitionEndAndElement), OperationOptions.None);
		CreateCompatibilityConditionByLinkDefinitionEnd = RegisterOperationMeta(nameof(CreateCompatibilityConditionByLinkDefinitionEnd), OperationOptions.None);
		CreateRestrictedListByNameAndCode = RegisterOperationMeta(nameof(CreateRestrictedListByNameAndCode), OperationOptions.None);
		ExportMeasurementsToXml = RegisterOperationMeta(nameof(ExportMeasurementsToXml), OperationOptions.None);

		// Runs after every other registration, so GetPropertyDefinitionMetadataByPropertyType is
		// the last member registered. Its property stays null until this call returns.
		InternalConstructor();
	}

	/// <summary>
	/// The get-only properties below are assigned once, in the constructor, and are declared in the
	/// same order as their registrations, ending with ExportMeasurementsToXml.
	/// </summary>
	public AttributeMeta PropDefCatalog { get; }

	public AttributeMeta LinkDefCatalog { get; }

	public AttributeMeta FormulaCatalog { get; }

	public AttributeMeta EventLogRoot { get; }

	public AttributeMeta FullMetaInformation { get; }

	public AttributeMeta TicketsManager { get; }

	public CollectionMeta RootConcepts { get; }

	public CollectionMeta AllConcepts { get; }

	public CollectionMeta AllMeasureEntities { get; }

	public CollectionMeta AllReferences { get; }

	public CollectionMeta AllPropertyDefinitions { get; }

	public CollectionMeta AllLinkDefinitions { get; }

	public CollectionMeta AllIndexableContractPropertySources { get; }

	public CollectionMeta AllPublicContractPropertySources { get; }

	public CollectionMeta AllRestrictedLists { get; }

	public CollectionMeta AllPropDefGroups { get; }

	public AttributeMeta NotificationSystem { get; }

	/// <summary>
	/// CheckModified is the first operation registered in the constructor and the first
	/// OperationMeta property declared here.
	/// </summary>
	public OperationMeta CheckModified { get; }

	public OperationMeta GetKnownConceptByConceptKind { get; }

	public OperationMeta GetKnownPropertyDefinitionByDefinitionKind { get; }

	public OperationMeta GetKnownLinkDefinitionByLinkKind { get; }

	public OperationMeta GetKnownRoleByRoleKind { get; }

	public OperationMeta GetKnownPermissionByPermissionKind { get; }

	public OperationMeta LocateByLocationAndOptions { get; }

	public OperationMeta CompareLocationsByLocationAAndLocationB { get; }

	public OperationMeta LocateObjectsByLocationsAndOptions { get; }

	public OperationMeta IsValidLocationByLocation { get; }

	public OperationMeta RepairLocationByLocation { get; }

	public OperationMeta GetWithTypesTByObjectId { get; }

	public OperationMeta GetWithTypesTByObjectIdenitifier { get; }

	public OperationMeta GetByObjectIdentifier { get; }

	public OperationMeta GetObjectsByObjectIdentifiers { get; }

	public OperationMeta GetObjectsWithTypesTByObjectIds { get; }

	public OperationMeta GetObjectsWithTypesTByAbsoluteCodes { get; }

	public OperationMeta GetWithTypesTByAbsoluteCode { get; }

	public OperationMeta GetByCodeWithTypesTByCode { get; }

	public OperationMeta GetByUniqueIdByUniqueId { get; }

	public OperationMeta SearchBySearchText { get; }

	public OperationMeta Refresh { get; }

	public OperationMeta CreateReferenceByNameAndIconCodeAndIdAndStorageTypeAndDocumentCatalogIdAndViewpointCatalogId { get; }

	public OperationMeta CreateComplexConditionByIntersectionTypeAndConditionsAndIdAndStorageType { get; }

	public OperationMeta CreateConceptByNameAndCodeAndSuperConceptAndDescriptionAndIdAndStorageType { get; }

	public OperationMeta CreateClassificationTreeByOptions { get; }

	public OperationMeta CreateFormulaTreeByOptions { get; }

	public OperationMeta CreateConceptClassificationTreeByOptions { get; }

	public OperationMeta CreateConceptPropertySourceTreeByScopesAndOptionsAndExceptConceptsAndAllowedPropertyTypes { get; }

	public OperationMeta CreateLinkableEndsTreeByScopesAndOptionsAndShowMultiplicities { get; }

	public OperationMeta CreateLinksTreeByScopesAndLinkDefinitionEndsAndOptions { get; }

	public OperationMeta CreateNamedPropertyOwnerScopeByOwnersAndName { get; }

	public OperationMeta CreateNamedPropertyOwnerScopeByScopeAndName { get; }

	public OperationMeta CreateLinkDefClassificationTreeByOptionsAndShowMultiplicities { get; }

	public OperationMeta CreateMeasureClassificationTree { get; }

	public OperationMeta CreateMeasureEntityByNameAndCodeAndDescriptionAndIdAndStorageType { get; }

	public OperationMeta CreatePropDefClassificationTreeByOptionsAndAllowedPropertyTypes { get; }

	public OperationMeta CreateScopeClassificationTreeByScopesAndOptions { get; }

	public OperationMeta CreateScopeTreeByKindAndLinkDefinitionEndAndOptions { get; }

	public OperationMeta CreateSecurityTree { get; }

	public OperationMeta CreateEventLogTree { get; }

	public OperationMeta CreateSimpleConditionByContractAndDefinitionAndOperationAndDataAndLinkDefinitionEndAndOptionsAndIdAndStorageType { get; }

	public OperationMeta CreateSimpleConditionBySearchConditionTargetQualifierAndOperationAndDataAndOptionsAndIdAndStorageType { get; }

	public OperationMeta StartTransaction { get; }

	public OperationMeta GetActiveTransaction { get; }

	public OperationMeta GetScopeTreesByOptions { get; }

	public OperationMeta CreateWideOperation { get; }

	public OperationMeta GetSqlLogins { get; }

	public OperationMeta SplitTcsLocationByLocation { get; }

	public OperationMeta GetPropertyValuesByPropertyOwnersAndPropertyQualifiers { get; }

	public OperationMeta CheckSimilarNameByPropertyOwnerAndName { get; }

	public OperationMeta PrepareSubscribe { get; }

	public OperationMeta CompleteSubscribe { get; }

	public OperationMeta ToCollectionFromEnumerableWithTypesTByEnumerable { get; }

	public OperationMeta CreateCompatibilityConditionByLinkDefinitionEndAndElement { get; }

	public OperationMeta CreateCompatibilityConditionByLinkDefinitionEnd { get; }

	public OperationMeta CreateRestrictedListByNameAndCode { get; }

	public OperationMeta ExportMeasurementsToXml { get; }

	/// <summary>
	/// Registers the same operation name that SessionMetadataMeta registers, but through this
	/// meta's own RegisterOperationMeta call. Each meta therefore keeps the handle its own call
	/// returns.
	/// </summary>
	private void InternalConstructor()
	{
		GetPropertyDefinitionMetadataByPropertyType = RegisterOperationMeta(nameof(GetPropertyDefinitionMetadataByPropertyType), OperationOptions.None);
	}

	/// <summary>
	/// Has a private setter rather than being get-only because it is assigned inside
	/// InternalConstructor, a method, and C# permits assigning a get-only auto-property only in a
	/// constructor or initializer.
	/// </summary>
	public OperationMeta GetPropertyDefinitionMetadataByPropertyType { get; private set; }
}
