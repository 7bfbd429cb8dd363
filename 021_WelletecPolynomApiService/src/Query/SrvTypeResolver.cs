/*
 * Turns type names given as strings into runtime Types and maps names from the API namespace onto
 * the model interface and enum types listed in a static table. Every lookup is cached, in
 * per-instance or static dictionaries that are locked on themselves. ConvertApiType rewrites an
 * API name into the full name of its mapped type. GetType then resolves that name through the
 * known-type cache, the array suffix, the registered assemblies and finally Type.GetType.
 * GetModelTypeFromApiType chains the two and rebuilds generic types one argument at a time. The
 * static helpers cache public properties and methods per type, and walk interfaces, base classes
 * and IEnumerable<T> implementations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Security.Authentication;
using System.Text;
using Welletec.Polynom.Api.Query;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using CommonValues = Welletec.Polynom.Common.Values;
using Bool = Welletec.Polynom.Common.Values.EnumWithDescription.Bool;
using Double = Welletec.Polynom.Common.Values.EnumWithDescription.Double;
using Int = Welletec.Polynom.Common.Values.EnumWithDescription.Int;
using String = Welletec.Polynom.Common.Values.EnumWithDescription.String;
using FullMdmInterfaces = Welletec.Polynom.Api;
using FullMdmEnums = Welletec.Polynom.Api;

#nullable enable
namespace Welletec.Polynom.Api.Service.Query
{
	/// <summary>
	/// Instance state is _knownTypes and _apiToModelTypes, each locked on itself while it is read
	/// or written, so one resolver can serve several threads. _assemblies is only filled in the
	/// constructor and is afterwards read under the _knownTypes lock.
	/// </summary>
	internal sealed class SrvTypeResolver : ITypeResolver
	{
		/// <summary>
		/// Keys are bare type names without a namespace, because ConvertApiType looks them up by
		/// the last dotted segment of the incoming name. Each "...Data" key maps to the same type
		/// as its counterpart without the suffix, so "IStringPropertyValueData" and
		/// "IStringPropertyValue" both resolve to IStringPropertyValue. The dictionary is public,
		/// static and mutable. The constructor reads its values only once, so entries added after
		/// an instance is built do not add their assemblies to that instance.
		/// </summary>
		public static Dictionary<string, Type> ApiTypeToModelType = new Dictionary<string, Type> 
		{
			{ "IApiEntity", typeof(FullMdmInterfaces.IApiEntity) },
			{ "IApiObject", typeof(FullMdmInterfaces.IApiObject) },
			{ "IAppointedConcept", typeof(FullMdmInterfaces.IAppointedConcept) },
			{ "IViewpoint", typeof(FullMdmInterfaces.IViewpoint) },
			{ "IConcept", typeof(FullMdmInterfaces.IConcept) },
			{ "IGroup", typeof(FullMdmInterfaces.IGroup) },
			{ "IBaseGroup", typeof(FullMdmInterfaces.IBaseGroup) },
			{ "ITreeNode", typeof(FullMdmInterfaces.ITreeNode) },
			{ "IAppointedFormula", typeof(FullMdmInterfaces.IAppointedFormula) },
			{ "IFormula", typeof(FullMdmInterfaces.IFormula) },
			{ "IFormulaParameter", typeof(FullMdmInterfaces.IFormulaParameter) },
			{ "IConceptPropertySource", typeof(FullMdmInterfaces.IConceptPropertySource) },
			{ "IOwnedDocument", typeof(FullMdmInterfaces.IOwnedDocument) },
			{ "IDocument", typeof(FullMdmInterfaces.IDocument) },
			{ "IDocumentGroup", typeof(FullMdmInterfaces.IDocumentGroup) },
			{ "IElement", typeof(FullMdmInterfaces.IElement) },
			{ "IProperty", typeof(FullMdmInterfaces.IProperty) },
			{ "IPropertyDefinition", typeof(FullMdmInterfaces.IPropertyDefinition) },
			{ "IStringPropertyDefinition", typeof(FullMdmInterfaces.IStringPropertyDefinition) },
			{ "IIntegerPropertyDefinition", typeof(FullMdmInterfaces.IIntegerPropertyDefinition) },
			{ "IDoublePropertyDefinition", typeof(FullMdmInterfaces.IDoublePropertyDefinition) },
			{ "IRtfPropertyDefinition", typeof(FullMdmInterfaces.IRtfPropertyDefinition) },
			{ "IBooleanPropertyDefinition", typeof(FullMdmInterfaces.IBooleanPropertyDefinition) },
			{ "IDateTimePropertyDefinition", typeof(FullMdmInterfaces.IDateTimePropertyDefinition) },
			{ "IOpticPropertyDefinition", typeof(FullMdmInterfaces.IOpticPropertyDefinition) },
			{ "IColorPropertyDefinition", typeof(FullMdmInterfaces.IColorPropertyDefinition) },
			{ "IGuidPropertyDefinition", typeof(FullMdmInterfaces.IGuidPropertyDefinition) },
			{ "IEnumPropertyDefinition", typeof(FullMdmInterfaces.IEnumPropertyDefinition) },
			{ "IEnumWithDescriptionPropertyDefinition", typeof(FullMdmInterfaces.IEnumWithDescriptionPropertyDefinition) },
			{ "IEnumBoolPropertyDefinition", typeof(FullMdmInterfaces.IEnumBoolPropertyDefinition) },
			{ "IEnumDoublePropertyDefinition", typeof(FullMdmInterfaces.IEnumDoublePropertyDefinition) },
			{ "IEnumIntPropertyDefinition", typeof(FullMdmInterfaces.IEnumIntPropertyDefinition) },
			{ "IEnumStringPropertyDefinition", typeof(FullMdmInterfaces.IEnumStringPropertyDefinition) },
			{ "ISetPropertyDefinition", typeof(FullMdmInterfaces.ISetPropertyDefinition) },
			{ "IBinaryPropertyDefinition", typeof(FullMdmInterfaces.IBinaryPropertyDefinition) },
			{ "IImagePropertyDefinition", typeof(FullMdmInterfaces.IImagePropertyDefinition) },
			{ "IPropertyValue", typeof(FullMdmInterfaces.IPropertyValue) },
			{ "IStringPropertyValue", typeof(FullMdmInterfaces.IStringPropertyValue) },
			{ "IIntegerPropertyValue", typeof(FullMdmInterfaces.IIntegerPropertyValue) },
			{ "IDoublePropertyValue", typeof(FullMdmInterfaces.IDoublePropertyValue) },
			{ "IRtfPropertyValue", typeof(FullMdmInterfaces.IRtfPropertyValue) },
			{ "IBooleanPropertyValue", typeof(FullMdmInterfaces.IBooleanPropertyValue) },
			{ "IDateTimePropertyValue", typeof(FullMdmInterfaces.IDateTimePropertyValue) },
			{ "IOpticPropertyValue", typeof(FullMdmInterfaces.IOpticPropertyValue) },
			{ "IColorPropertyValue", typeof(FullMdmInterfaces.IColorPropertyValue) },
			{ "IGuidPropertyValue", typeof(FullMdmInterfaces.IGuidPropertyValue) },
			{ "IEnumPropertyValue", typeof(FullMdmInterfaces.IEnumPropertyValue) },
			{ "IEnumWithDescriptionPropertyValue", typeof(FullMdmInterfaces.IEnumWithDescriptionPropertyValue) },
			{ "IEnumBoolPropertyValue", typeof(FullMdmInterfaces.IEnumBoolPropertyValue) },
			{ "IEnumDoublePropertyValue", typeof(FullMdmInterfaces.IEnumDoublePropertyValue) },
			{ "IEnumIntPropertyValue", typeof(FullMdmInterfaces.IEnumIntPropertyValue) },
			{ "IEnumStringPropertyValue", typeof(FullMdmInterfaces.IEnumStringPropertyValue) },
			{ "ISetPropertyValue", typeof(FullMdmInterfaces.ISetPropertyValue) },
			{ "IBinaryPropertyValue", typeof(FullMdmInterfaces.IBinaryPropertyValue) },
			{ "IImagePropertyValue", typeof(FullMdmInterfaces.IImagePropertyValue) },
			{ "IPropertyValueData", typeof(FullMdmInterfaces.IPropertyValue) },
			{ "IStringPropertyValueData", typeof(FullMdmInterfaces.IStringPropertyValue) },
			{ "IIntegerPropertyValueData", typeof(FullMdmInterfaces.IIntegerPropertyValue) },
			{ "IDoublePropertyValueData", typeof(FullMdmInterfaces.IDoublePropertyValue) },
			{ "IRtfPropertyValueData", typeof(FullMdmInterfaces.IRtfPropertyValue) },
			{ "IBooleanPropertyValueData", typeof(FullMdmInterfaces.IBooleanPropertyValue) },
			{ "IDateTimePropertyValueData", typeof(FullMdmInterfaces.IDateTimePropertyValue) },
			{ "IOpticPropertyValueData", typeof(FullMdmInterfaces.IOpticPropertyValue) },
			{ "IColorPropertyValueData", typeof(FullMdmInterfaces.IColorPropertyValue) },
			{ "IGuidPropertyValueData", typeof(FullMdmInterfaces.IGuidPropertyValue) },
			{ "IEnumPropertyValueData", typeof(FullMdmInterfaces.IEnumPropertyValue) },
			{ "IEnumWithDescriptionPropertyValueData", typeof(FullMdmInterfaces.IEnumWithDescriptionPropertyValue) },
			{ "IEnumBoolPropertyValueData", typeof(FullMdmInterfaces.IEnumBoolPropertyValue) },
			{ "IEnumDoublePropertyValueData", typeof(FullMdmInterfaces.IEnumDoublePropertyValue) },
			{ "IEnumIntPropertyValueData", typeof(FullMdmInterfaces.IEnumIntPropertyValue) },
			{ "IEnumStringPropertyValueData", typeof(FullMdmInterfaces.IEnumStringPropertyValue) },
			{ "ISetPropertyValueData", typeof(FullMdmInterfaces.ISetPropertyValue) },
			{ "IBinaryPropertyValueData", typeof(FullMdmInterfaces.IBinaryPropertyValue) },
			{ "IImagePropertyValueData", typeof(FullMdmInterfaces.IImagePropertyValue) },
			{ "IMeasureEntity", typeof(FullMdmInterfaces.IMeasureEntity) },
			{ "IMeasureUnit", typeof(FullMdmInterfaces.IMeasureUnit) },
			{ "ILink", typeof(FullMdmInterfaces.ILink) },
			{ "IStringAttribute", typeof(FullMdmInterfaces.IStringAttribute) },
			{ "IRowPropertyDefinitionItem", typeof(FullMdmInterfaces.IRowPropertyDefinitionItem) },
			{ "ICodeableApiObject", typeof(FullMdmInterfaces.ICodeableApiObject) },
			{ "IAbleToHaveName", typeof(FullMdmInterfaces.IAbleToHaveName) },
			{ "IAbleToHaveChangeableName", typeof(FullMdmInterfaces.IAbleToHaveChangeableName) },
			{ "IAbleToHaveIcon", typeof(FullMdmInterfaces.IAbleToHaveIcon) },
			{ "IAbleToHaveDescription", typeof(FullMdmInterfaces.IAbleToHaveDescription) },
			{ "ICatalog", typeof(FullMdmInterfaces.ICatalog) },
			{ "IBaseCatalog", typeof(FullMdmInterfaces.IBaseCatalog) },
			{ "IViewpointGroup", typeof(FullMdmInterfaces.IViewpointGroup) },
			{ "IPropertySource", typeof(FullMdmInterfaces.IPropertySource) },
			{ "IConceptAppointer", typeof(FullMdmInterfaces.IConceptAppointer) },
			{ "IPropertyOwner", typeof(FullMdmInterfaces.IPropertyOwner) },
			{ "IReference", typeof(FullMdmInterfaces.IReference) },
			{ "IEnumWithDescriptionItem", typeof(FullMdmInterfaces.IEnumWithDescriptionItem) },
			{ "IEnumBoolItem", typeof(FullMdmInterfaces.IEnumBoolItem) },
			{ "IEnumIntItem", typeof(FullMdmInterfaces.IEnumIntItem) },
			{ "IEnumDoubleItem", typeof(FullMdmInterfaces.IEnumDoubleItem) },
			{ "IEnumStringItem", typeof(FullMdmInterfaces.IEnumStringItem) },
			{ "IFile", typeof(FullMdmInterfaces.IFile) },
			{ "ISessionRecordsGroup", typeof(FullMdmInterfaces.ISessionRecordsGroup) },
			{ "ITimedRecordsGroup", typeof(FullMdmInterfaces.ITimedRecordsGroup) },
			{ "IEventRecord", typeof(FullMdmInterfaces.IEventRecord) },
			{ "ITransactionRecordsGroup", typeof(FullMdmInterfaces.ITransactionRecordsGroup) },
			{ "IUser", typeof(FullMdmInterfaces.IUser) },
			{ "ILinkDefGroup", typeof(FullMdmInterfaces.ILinkDefGroup) },
			{ "ILinkDefinition", typeof(FullMdmInterfaces.ILinkDefinition) },
			{ "ILinkDefinitionEnd", typeof(FullMdmInterfaces.ILinkDefinitionEnd) },
			{ "IReferenceRight", typeof(FullMdmInterfaces.IReferenceRight) },
			{ "IStructureConceptRight", typeof(FullMdmInterfaces.IStructureConceptRight) },
			{ "IRole", typeof(FullMdmInterfaces.IRole) },
			{ "IDepartment", typeof(FullMdmInterfaces.IDepartment) },
			{ "IPosition", typeof(FullMdmInterfaces.IPosition) },
			{ "IPropDefGroup", typeof(FullMdmInterfaces.IPropDefGroup) },
			{ "ILinkScope", typeof(FullMdmInterfaces.ILinkScope) },
			{ "IPropertyOwnerScope", typeof(FullMdmInterfaces.IPropertyOwnerScope) },
			{ "IGroupRight", typeof(FullMdmInterfaces.IGroupRight) },
			{ "IStructureRight", typeof(FullMdmInterfaces.IStructureRight) },
			{ "IDataPatch", typeof(FullMdmInterfaces.IDataPatch) },
			{ "IPermissionItem", typeof(FullMdmInterfaces.IPermissionItem) },
			{ "ITableColumnDefinition", typeof(FullMdmInterfaces.ITableColumnDefinition) },
			{ "IDocumentCatalog", typeof(FullMdmInterfaces.IDocumentCatalog) },
			{ "ITableColumn", typeof(FullMdmInterfaces.ITableColumn) },
			{ "ITableRow", typeof(FullMdmInterfaces.ITableRow) },
			{ "ITableCell", typeof(FullMdmInterfaces.ITableCell) },
			{ "ITableCellValue", typeof(FullMdmInterfaces.ITableCellValue) },
			{ "ILinkInstance", typeof(FullMdmInterfaces.ILinkInstance) },
			{ "IReferenceEntry", typeof(FullMdmInterfaces.IReferenceEntry) },
			{ "IStatisticItem", typeof(FullMdmInterfaces.IStatisticItem) },
			{ "IDocumentOwner", typeof(FullMdmInterfaces.IDocumentOwner) },
			{ "IFormulaAppointer", typeof(FullMdmInterfaces.IFormulaAppointer) },
			{ "IHierarchicalTableSettings", typeof(FullMdmInterfaces.IHierarchicalTableSettings) },
			{ "IUserTableSettings", typeof(FullMdmInterfaces.IUserTableSettings) },
			{ "IStructureSecurity", typeof(FullMdmInterfaces.IStructureSecurity) },
			{ "IGroupSecurity", typeof(FullMdmInterfaces.IGroupSecurity) },
			{ "ICatalogSecurity", typeof(FullMdmInterfaces.ICatalogSecurity) },
			{ "IFormulaGroup", typeof(FullMdmInterfaces.IFormulaGroup) },
			{ "ICondition", typeof(FullMdmInterfaces.ICondition) },
			{ "IStructureConceptSecurity", typeof(FullMdmInterfaces.IStructureConceptSecurity) },
			{ "ISinglePropertyValueOwner", typeof(FullMdmInterfaces.ISinglePropertyValueOwner) },
			{ "IStructureItemWithSecurity", typeof(FullMdmInterfaces.IStructureItemWithSecurity) },
			{ "ISecurityManager", typeof(FullMdmInterfaces.ISecurityManager) },
			{ "ISerialNumbers", typeof(FullMdmInterfaces.ISerialNumbers) },
			{ "ISecurityAccessSubject", typeof(FullMdmInterfaces.ISecurityAccessSubject) },
			{ "IStructureItemWithTableSettings", typeof(FullMdmInterfaces.IStructureItemWithTableSettings) },
			{ "IPermission", typeof(FullMdmInterfaces.IPermission) },
			{ "IPropertyQualifier", typeof(FullMdmInterfaces.IPropertyQualifier) },
			{ "IEvaluationPropertyInfo", typeof(FullMdmInterfaces.IEvaluationPropertyInfo) },
			{ "IReferenceSecurity", typeof(FullMdmInterfaces.IReferenceSecurity) },
			{ "IViewpointCatalog", typeof(FullMdmInterfaces.IViewpointCatalog) },
			{ "ITable", typeof(FullMdmInterfaces.ITable) },
			{ "ITree", typeof(FullMdmInterfaces.ITree) },
			{ "IUserOptions", typeof(FullMdmInterfaces.IUserOptions) },
			{ "IApplicableApiObject", typeof(FullMdmInterfaces.IApplicableApiObject) },
			{ "ILinkedPropertyInfo", typeof(FullMdmInterfaces.ILinkedPropertyInfo) },
			{ "Applicability", typeof(FullMdmEnums.Applicability) },
			{ "EventRecordType", typeof(FullMdmEnums.EventRecordType) },
			{ "TransactionRecordsGroupResult", typeof(FullMdmEnums.TransactionRecordsGroupResult) },
			{ "LinkDefinitionDirection", typeof(FullMdmEnums.LinkDefinitionDirection) },
			{ "LinkEndMultiplicity", typeof(FullMdmEnums.LinkEndMultiplicity) },
			{ "SessionRecordsGroupResult", typeof(FullMdmEnums.SessionRecordsGroupResult) },
			{ "OrderType", typeof(FullMdmEnums.OrderType) },
			{ "TreeFilterOptions", typeof(FullMdmEnums.TreeFilterOptions) },
			{ "ElementLinksTreeOptions", typeof(FullMdmEnums.ElementLinksTreeOptions) },
			{ "IGroupWithSecurity", typeof(FullMdmInterfaces.IGroupWithSecurity) },
			{ "IBaseGroupMember", typeof(FullMdmInterfaces.IBaseGroupMember) },
			{ "ObjectStorageType", typeof(FullMdmEnums.ObjectStorageType) },
			{ "ILocateableApiObject", typeof(FullMdmInterfaces.ILocateableApiObject) },
			{ "PropertyCollectionOptions", typeof(FullMdmEnums.PropertyCollectionOptions) },
			{ "IGroupPropertyOwner", typeof(FullMdmInterfaces.IGroupPropertyOwner) },
			{ "IAbleToHaveUniqueId", typeof(FullMdmInterfaces.IAbleToHaveUniqueId) },
			{ "IAbleToHaveClassId", typeof(FullMdmInterfaces.IAbleToHaveClassId) },
			{ "IRowPropertyDefinition", typeof(FullMdmInterfaces.IRowPropertyDefinition) },
			{ "ISerialNumberOwner", typeof(FullMdmInterfaces.ISerialNumberOwner) },
			{ "ITableSettings", typeof(FullMdmInterfaces.ITableSettings) },
			{ "IAbsoluteCodeableApiObject", typeof(FullMdmInterfaces.IAbsoluteCodeableApiObject) },
			{ "IContractRealization", typeof(FullMdmInterfaces.IContractRealization) },
			{ "ICatalogWithSecurity", typeof(FullMdmInterfaces.ICatalogWithSecurity) },
			{ "IEventLogRoot", typeof(FullMdmInterfaces.IEventLogRoot) },
			{ "IFormulaCatalog", typeof(FullMdmInterfaces.IFormulaCatalog) },
			{ "IFormulaGroupOwner", typeof(FullMdmInterfaces.IFormulaGroupOwner) },
			{ "IRecordsGroup", typeof(FullMdmInterfaces.IRecordsGroup) },
			{ "IBaseGroupOwner", typeof(FullMdmInterfaces.IBaseGroupOwner) },
			{ "IDocumentGroupOwner", typeof(FullMdmInterfaces.IDocumentGroupOwner) },
			{ "ILinkDefGroupOwner", typeof(FullMdmInterfaces.ILinkDefGroupOwner) },
			{ "ILinkDefCatalog", typeof(FullMdmInterfaces.ILinkDefCatalog) },
			{ "IPropDefGroupOwner", typeof(FullMdmInterfaces.IPropDefGroupOwner) },
			{ "IPropDefCatalog", typeof(FullMdmInterfaces.IPropDefCatalog) },
			{ "IViewpointGroupOwner", typeof(FullMdmInterfaces.IViewpointGroupOwner) },
			{ "IGroupOwner", typeof(FullMdmInterfaces.IGroupOwner) },
			{ "INamedPropertyOwnerScope", typeof(FullMdmInterfaces.INamedPropertyOwnerScope) },
			{ "ISimpleCondition", typeof(FullMdmInterfaces.ISimpleCondition) },
			{ "IComplexCondition", typeof(FullMdmInterfaces.IComplexCondition) },
			{ "IPropertyValueOwner", typeof(FullMdmInterfaces.IPropertyValueOwner) },
			{ "ISecurityElement", typeof(FullMdmInterfaces.ISecurityElement) },
			{ "IOverlappedAppointedConcept", typeof(FullMdmInterfaces.IOverlappedAppointedConcept) },
			{ "IRawPropertyValue", typeof(FullMdmInterfaces.IRawPropertyValue) },
			{ "CanDoEnum", typeof(FullMdmEnums.CanDoEnum) },
			{ "IPropertyOwnerScopeItem", typeof(FullMdmInterfaces.IPropertyOwnerScopeItem) },
			{ "IContractPropertySource", typeof(FullMdmInterfaces.IContractPropertySource) },
			{ "IContract", typeof(FullMdmInterfaces.IContract) },
			{ "ITablePropertyDefinition", typeof(FullMdmInterfaces.ITablePropertyDefinition) },
			{ "ITablePropertyRow", typeof(FullMdmInterfaces.ITablePropertyRow) },
			{ "ITablePropertyValue", typeof(FullMdmInterfaces.ITablePropertyValue) },
			{ "ITablePropertyDefinitionColumn", typeof(FullMdmInterfaces.ITablePropertyDefinitionColumn) },
			{ "INestedContractPropertySourceWrapper", typeof(FullMdmInterfaces.INestedContractPropertySourceWrapper) },
			{ "IFormulaTargetQualifier", typeof(FullMdmInterfaces.IFormulaTargetQualifier) },
			{ "ISearchConditionTargetQualifier", typeof(FullMdmInterfaces.ISearchConditionTargetQualifier) },
			{ "ITablePropertyValueColumn", typeof(FullMdmInterfaces.ITablePropertyValueColumn) },
			{ "ISimpleRowPropertyDefinition", typeof(FullMdmInterfaces.ISimpleRowPropertyDefinition) },
			{ "IEnumPropertyDefinitionItem", typeof(FullMdmInterfaces.IEnumPropertyDefinitionItem) },
			{ "ISetPropertyDefinitionItem", typeof(FullMdmInterfaces.ISetPropertyDefinitionItem) },
			{ "ISimpleRowPropertyDefinitionItem", typeof(FullMdmInterfaces.ISimpleRowPropertyDefinitionItem) },
			{ "IAbleToBeRecent", typeof(FullMdmInterfaces.IAbleToBeRecent) },
			{ "IAbleToBeFavorite", typeof(FullMdmInterfaces.IAbleToBeFavorite) },
			{ "IFavoritesGroup", typeof(FullMdmInterfaces.IFavoritesGroup) },
			{ "IFavoritesCatalog", typeof(FullMdmInterfaces.IFavoritesCatalog) },
			{ "IFavoritesStructureItem", typeof(FullMdmInterfaces.IFavoritesStructureItem) },
			{ "IStoredCondition", typeof(FullMdmInterfaces.IStoredCondition) },
			{ "ILinkable", typeof(FullMdmInterfaces.ILinkable) },
			{ "IMultiCatalogedItem", typeof(FullMdmInterfaces.IMultiCatalogedItem) },
			{ "IMultiGroup", typeof(FullMdmInterfaces.IMultiGroup) },
			{ "IMultiCatalog", typeof(FullMdmInterfaces.IMultiCatalog) },
			{ "IElementFactory", typeof(FullMdmInterfaces.IElementFactory) },
			{ "IElementFactoryTable", typeof(FullMdmInterfaces.IElementFactoryTable) },
			{ "IElementFactoryTableRow", typeof(FullMdmInterfaces.IElementFactoryTableRow) },
			{ "IViewpointFactoryTable", typeof(FullMdmInterfaces.IViewpointFactoryTable) },
			{ "IViewpoint2dFactoryTable", typeof(FullMdmInterfaces.IViewpoint2dFactoryTable) },
			{ "IViewpoint3dFactoryTable", typeof(FullMdmInterfaces.IViewpoint3dFactoryTable) },
			{ "IViewpointFactoryTableRow", typeof(FullMdmInterfaces.IViewpointFactoryTableRow) },
			{ "IViewpointTableDefinition", typeof(FullMdmInterfaces.IViewpointTableDefinition) },
			{ "IAbleToHaveId", typeof(FullMdmInterfaces.IAbleToHaveId) },
			{ "IComparingConditionDefinition", typeof(FullMdmInterfaces.IComparingConditionDefinition) },
			{ "IComparingConditionDefinitionEnd", typeof(FullMdmInterfaces.IComparingConditionDefinitionEnd) },
			{ "CompatibilityDirection", typeof(FullMdmEnums.CompatibilityDirection) },
			{ "ICompatibilityCondition", typeof(FullMdmInterfaces.ICompatibilityCondition) },
			{ "ICompatibilityConditionForPropValue", typeof(FullMdmInterfaces.ICompatibilityConditionForPropValue) },
			{ "ICompatibilityConditionForElement", typeof(FullMdmInterfaces.ICompatibilityConditionForElement) },
			{ "IComparingCondition", typeof(FullMdmInterfaces.IComparingCondition) },
			{ "IComparingConditionForElement", typeof(FullMdmInterfaces.IComparingConditionForElement) },
			{ "IComparingConditionForPropValue", typeof(FullMdmInterfaces.IComparingConditionForPropValue) },
			{ "IJoinPointsCount", typeof(FullMdmInterfaces.IJoinPointsCount) },
			{ "ITicketsManager", typeof(FullMdmInterfaces.ITicketsManager) },
			{ "ITicket", typeof(FullMdmInterfaces.ITicket) },
			{ "ITicketMessage", typeof(FullMdmInterfaces.ITicketMessage) },
			{ "ITicketMessagesOwner", typeof(FullMdmInterfaces.ITicketMessagesOwner) },
			{ "IFullMetaInformation", typeof(FullMdmInterfaces.IFullMetaInformation) },
			{ "PropertyMixedComparisonType", typeof(FullMdmEnums.PropertyMixedComparisonType) },
			{ "IBusinessProcessCommand", typeof(FullMdmInterfaces.IBusinessProcessCommand) },
			{ "TicketStatus", typeof(FullMdmEnums.TicketStatus) },
			{ "TicketPriority", typeof(FullMdmEnums.TicketPriority) },
			{ "IStructureItem", typeof(FullMdmInterfaces.IStructureItem) },
			{ "ITicketStructureItemContextStorage", typeof(FullMdmInterfaces.ITicketStructureItemContextStorage) },
			{ "IBusinessProcessDisplayItem", typeof(FullMdmInterfaces.IBusinessProcessDisplayItem) },
			{ "IAccountableSecurityElementsContainer", typeof(FullMdmInterfaces.IAccountableSecurityElementsContainer) },
			{ "IApprovementStage", typeof(FullMdmInterfaces.IApprovementStage) },
			{ "IAccountableSecurityElementsContainerOwner", typeof(FullMdmInterfaces.IAccountableSecurityElementsContainerOwner) },
			{ "IRestrictedList", typeof(FullMdmInterfaces.IRestrictedList) },
			{ "IRestrictedListRole", typeof(FullMdmInterfaces.IRestrictedListRole) },
			{ "IRestrictedListGroupPropertyOwnerItem", typeof(FullMdmInterfaces.IRestrictedListGroupPropertyOwnerItem) },
			{ "IAdditionalUserOptions", typeof(FullMdmInterfaces.IAdditionalUserOptions) },
			{ "IUserOptionsForRestrictedList", typeof(FullMdmInterfaces.IUserOptionsForRestrictedList) },
			{ "TicketNature", typeof(FullMdmEnums.TicketNature) },
			{ "TicketMessageType", typeof(FullMdmEnums.TicketMessageType) },
			{ "IFilesOwner", typeof(FullMdmInterfaces.IFilesOwner) },
			{ "INumerator", typeof(FullMdmInterfaces.INumerator) },
			{ "INumeratorOwner", typeof(FullMdmInterfaces.INumeratorOwner) },
			{ "ITicketConceptAppointer", typeof(FullMdmInterfaces.ITicketConceptAppointer) },
			{ "INotificationSystem", typeof(FullMdmInterfaces.INotificationSystem) },
			{ "IMailNotificationSystem", typeof(FullMdmInterfaces.IMailNotificationSystem) },
			{ "MailAuthenticationMechanism", typeof(FullMdmEnums.MailAuthenticationMechanism) },
			{ "MailSecureSocketOptions", typeof(FullMdmEnums.MailSecureSocketOptions) },
			{ "NotificationTypes", typeof(FullMdmEnums.NotificationTypes) },
			{ "MailBodyEncoding", typeof(FullMdmEnums.MailBodyEncoding) },
			{ "ITicketsLog", typeof(FullMdmInterfaces.ITicketsLog) },
			{ "ITicketsLogRecord", typeof(FullMdmInterfaces.ITicketsLogRecord) },
			{ "ISimilarCharactersTable", typeof(FullMdmInterfaces.ISimilarCharactersTable) },
			{ "ISimilarCharacters", typeof(FullMdmInterfaces.ISimilarCharacters) },
			{ "IBrokerConfiguration", typeof(FullMdmInterfaces.IBrokerConfiguration) },
			{ "IRabbitMqConfiguration", typeof(FullMdmInterfaces.IRabbitMqConfiguration) },
			{ "IExternalAuthorization", typeof(FullMdmInterfaces.IExternalAuthorization) },
			{ "ISslConfiguration", typeof(FullMdmInterfaces.ISslConfiguration) },
			{ "IAbleToHaveExternalId", typeof(FullMdmInterfaces.IAbleToHaveExternalId) },
			{ "UserStatus", typeof(FullMdmEnums.UserStatus) },
			{ "ApplyColor", typeof(FullMdmEnums.ApplyColor) },
			{ "GroupDisplayMode", typeof(FullMdmEnums.GroupDisplayMode) },
			{ "ColorHighlight", typeof(FullMdmEnums.ColorHighlight) },
			{ "ColorTheme", typeof(FullMdmEnums.ColorTheme) },
			{ "ITicketsCategory", typeof(FullMdmInterfaces.ITicketsCategory) },
			{ "IUserNotificationOptions", typeof(FullMdmInterfaces.IUserNotificationOptions) },
			{ "IToastMessage", typeof(FullMdmInterfaces.IToastMessage) },
			{ "IToastOwner", typeof(FullMdmInterfaces.IToastOwner) },
			{ "IToastPublisher", typeof(FullMdmInterfaces.IToastPublisher) },
			{ "IRestrictedListUserOptions", typeof(FullMdmInterfaces.IRestrictedListUserOptions) },
			{ "IBusinessProcess", typeof(FullMdmInterfaces.IBusinessProcess) },
			{ "ITicketMigrationManager", typeof(FullMdmInterfaces.ITicketMigrationManager) },
			{ "IBusinessProcessDefinition", typeof(FullMdmInterfaces.IBusinessProcessDefinition) },
			{ "IBusinessProcessItem", typeof(FullMdmInterfaces.IBusinessProcessItem) },
			{ "IBusinessProcessItemDefinition", typeof(FullMdmInterfaces.IBusinessProcessItemDefinition) },
			{ "IBusinessProcessItemDefinitionWithInputCommand", typeof(FullMdmInterfaces.IBusinessProcessItemDefinitionWithInputCommand) },
			{ "IFinishEvent", typeof(FullMdmInterfaces.IFinishEvent) },
			{ "IFinishEventDefinition", typeof(FullMdmInterfaces.IFinishEventDefinition) },
			{ "IGateway", typeof(FullMdmInterfaces.IGateway) },
			{ "IGatewayDefinition", typeof(FullMdmInterfaces.IGatewayDefinition) },
			{ "ILane", typeof(FullMdmInterfaces.ILane) },
			{ "ILaneDefinition", typeof(FullMdmInterfaces.ILaneDefinition) },
			{ "ISequenceFlow", typeof(FullMdmInterfaces.ISequenceFlow) },
			{ "ISequenceFlowDefinition", typeof(FullMdmInterfaces.ISequenceFlowDefinition) },
			{ "IStartEvent", typeof(FullMdmInterfaces.IStartEvent) },
			{ "IStartEventDefinition", typeof(FullMdmInterfaces.IStartEventDefinition) },
			{ "IUserTask", typeof(FullMdmInterfaces.IUserTask) },
			{ "IUserTaskDefinition", typeof(FullMdmInterfaces.IUserTaskDefinition) },
			{ "BusinessProcessItemDefinitionOptions", typeof(Welletec.Polynom.Wrapper.Tickets.BusinessProcessItemDefinitionOptions) },
			{ "LaneDefinitionType", typeof(FullMdmEnums.LaneDefinitionType) },
			{ "LanePermissions", typeof(FullMdmEnums.LanePermissions) },
			{ "IBusinessProcessContext", typeof(FullMdmInterfaces.IBusinessProcessContext) },
			{ "ITicketStructureItemContext", typeof(FullMdmInterfaces.ITicketStructureItemContext) },
			{ "IBusinessProcessDisplayItemStored", typeof(FullMdmInterfaces.IBusinessProcessDisplayItemStored) }
		};
		
		/// <summary>
		/// Holds the open generic definition IAsyncOperation&lt;&gt;, so a membership test with a
		/// closed type such as IAsyncOperation&lt;int&gt; only matches after the caller reduces it
		/// with GetGenericTypeDefinition.
		/// </summary>
		public static HashSet<Type> SkipTypes = new HashSet<Type>
		{
			typeof(IFormulaTree),
			typeof(IEventLogTree),
			typeof(IFullTextIndex),
			typeof(ILicense),
			typeof(IElementLinksTree),
			typeof(IConceptPropertySourceTree),
			typeof(IClassificationTree),
			typeof(IScopeClassificationTree),
			typeof(IConceptClassificationTree),
			typeof(ILinkDefClassificationTree),
			typeof(ILinkableEndsTree),
			typeof(IMeasureClassificationTree),
			typeof(IPropDefClassificationTree),
			typeof(IScopeTree),
			typeof(ISecurityTree),
			typeof(ISession),
			typeof(ISessionMetadata),
			typeof(ISessionObjects),
			typeof(ITransaction),
			typeof(IAsyncOperation),
			typeof(IAsyncOperation<>),
			typeof(IDeleteableApiObject),
			typeof(IRunTimeClassifierReflection),
			typeof(IDepartmentOwner),
			typeof(IStorage),
			typeof(ITablePropertyValueColumnData),
			typeof(IFavoritesTree),
			typeof(ISecurityRoot),
		};

		/// <summary>
		/// Keyed by plain full names, by array names ending in "[]", and by the composite keys of
		/// the generic GetType overload such as "Name&lt;Arg1,Arg2,&gt;". The dictionary also
		/// serves as the lock object for all of these lookups.
		/// </summary>
		private readonly Dictionary<string, Type> _knownTypes;
		/// <summary>
		/// Maps an incoming API type name to the full name it was converted to. Only successful
		/// conversions are stored, so an unknown name is searched again and throws again on every
		/// call.
		/// </summary>
		private readonly Dictionary<string, string> _apiToModelTypes = new Dictionary<string, string>();
		/// <summary>
		/// GetType searches these assemblies in HashSet enumeration order, which is unspecified,
		/// and the first assembly that knows a full name wins. Several of the seed entries may be
		/// the same core assembly; the set keeps only one copy.
		/// </summary>
		private readonly HashSet<Assembly> _assemblies = new HashSet<Assembly>
		{
			typeof(ExpressionType).Assembly,
			typeof(Enumerable).Assembly,
			typeof(Queryable).Assembly,
			typeof(string).Assembly,
			typeof(List<>).Assembly,
			typeof(IEnumerable<>).Assembly,
			typeof(System.Drawing.Color).Assembly,
			typeof(System.Xml.Linq.XElement).Assembly,
			typeof(IApiEntity).Assembly,
			typeof(SslProtocols).Assembly,
			Assembly.GetExecutingAssembly(),
		};

		/// <summary>
		/// A null argument keeps the default assembly set. Passed assemblies only widen the search
		/// and never replace the defaults.
		/// </summary>
		public SrvTypeResolver(IEnumerable<Assembly>? assemblies = null)
		{
			// Registering these value-wrapper interfaces by full name lets GetType find them at
			// once, without searching the assemblies.
			var additionApiModelWrapperTypes = new List<Type>
			{
				typeof(CommonValues.IAbstractValue),
				typeof(CommonValues.EnumWithDescription.IEnumWithDescriptionItem),
				typeof(Bool.IEnumBoolItem),
				typeof(Double.IEnumDoubleItem),
				typeof(Int.IEnumIntItem),
				typeof(String.IEnumStringItem),
			};

			// Duplicates of assemblies already in the set are ignored by the HashSet.
			if (assemblies != null)
				foreach (var assembly in assemblies)
					_assemblies.Add(assembly);

			// Distinct is used because many table keys share one value type, so each assembly is
			// visited once.
			foreach (var type in ApiTypeToModelType.Values.Distinct())
				_assemblies.Add(type.Assembly);

			// typeof(nint) and typeof(nuint) are System.IntPtr and System.UIntPtr, so this keeps
			// the core library's primitives, string and every enum, minus those two pointer-sized
			// types.
			var polynomBaseTypes =
				typeof(string).Assembly.GetTypes()
					.Where(t => (t.IsPrimitive || t == typeof(string) || t.IsEnum) && t != typeof(nint) && t != typeof(nuint));

			// Union drops any type that appears in both sequences, which ToDictionary needs
			// because it throws on a duplicate key.
			var allKnownTypes = polynomBaseTypes.Union(additionApiModelWrapperTypes);

			// The default comparer makes cache hits case-sensitive. Only the last fallback in
			// GetType, Type.GetType, ignores case.
			_knownTypes = allKnownTypes.ToDictionary(t => t.FullName!, t => t);
		}

		/// <summary>
		/// Names outside the API namespace are returned unchanged, for example "System.Int32", so
		/// callers can pass every type name through this method.
		/// </summary>
		public string ConvertApiType(string type)
		{
			if (!type.StartsWith("Welletec.Polynom.Api"))
				return type;

			// Both the cache check and the insert happen under one lock, so two threads converting
			// the same name cannot interleave between the lookup and the write.
			lock (_apiToModelTypes)
			{
				if (_apiToModelTypes.TryGetValue(type, out var cachedType))
					return cachedType;

				// Any name containing either substring maps to the open TypedCollectionImpl<> full
				// name, and any type arguments in the string are dropped. GetModelTypeFromApiType
				// therefore passes only the generic definition's name here and converts the
				// arguments separately.
				if (type.Contains("IApiReadOnlyCollection") || type.Contains("TypedApiCollection"))
				{
					var mappedCollectionType = typeof(TypedCollectionImpl<>).FullName!;
					_apiToModelTypes[type] = mappedCollectionType;
					return mappedCollectionType;
				}

				var isArrayType = type.EndsWith("[]");
				// The name is reduced to its last dotted segment, so the namespace plays no part
				// in the lookup. Example: "Welletec.Polynom.Api.IElement[]" becomes "IElement",
				// which maps to the FullMdm IElement, and the result is that type's full name
				// followed by "[]".
				var minimalType = (isArrayType ? type.Replace("[]", "") : type).Split('.').Last();
				// The lookup uses the short name only, so two API types with the same last segment
				// in different sub-namespaces resolve to the same model type.
				if (ApiTypeToModelType.TryGetValue(minimalType, out var argumentType))
				{
					var mappedType = isArrayType ? argumentType.FullName! + "[]" : argumentType.FullName!;
					_apiToModelTypes[type] = mappedType;
					return mappedType;
				}
			}

			// Reached only when no mapping exists. The throw happens outside the lock and nothing
			// is cached.
			throw new ArgumentException("Unknown api type " + type);
		}

		/// <summary>
		/// For example, a generic API collection type over an API element interface works like
		/// this: its definition name hits the collection branch of ConvertApiType and becomes
		/// TypedCollectionImpl&lt;&gt;, and its argument becomes the mapped interface.
		/// MakeGenericType then closes the definition over the converted arguments.
		/// </summary>
		public Type GetModelTypeFromApiType(Type apiType)
		{
			if (apiType.IsGenericType)
			{
				// The generic definition's FullName is used, for example "...Name`1", so the
				// conversion and type lookup see the open form without arguments.
				var genericTypeDefinition = GetType(ConvertApiType(apiType.GetGenericTypeDefinition().FullName!));
				var apiTypeArguments = apiType.GetGenericArguments();
				var modelArguments = new List<Type>(apiTypeArguments.Length);
				
				// Each argument goes through the same convert-then-resolve path. Arguments outside
				// the API namespace, such as System.Int32, pass through ConvertApiType unchanged
				// and resolve from the seeded cache.
				modelArguments.AddRange(apiTypeArguments.Select(apiTypeArgument => GetType(ConvertApiType(apiTypeArgument.FullName!))));
				
				// MakeGenericType throws if the count of converted arguments or their constraints
				// do not fit the resolved definition. Nothing is cached on this path.
				return genericTypeDefinition.MakeGenericType(modelArguments.ToArray());
			}

			// Non-generic types and arrays take this path. An array name keeps its "[]" through
			// both steps, and GetType turns it back into an array type.
			return GetType(ConvertApiType(apiType.FullName!));
		}

		/// <summary>
		/// A static cache shared by every resolver instance. The dictionary doubles as its lock.
		/// </summary>
		private static readonly Dictionary<Type, Dictionary<string, PropertyInfo>> PublicProperties =
			new Dictionary<Type, Dictionary<string, PropertyInfo>>();

		/// <summary>
		/// The returned dictionary is the cached instance itself, so every caller receives the same
		/// object and any change to it alters the cache.
		/// </summary>
		public static Dictionary<string, PropertyInfo> GetPublicProperties(Type type)
		{
			lock (PublicProperties)
			{
				if (PublicProperties.TryGetValue(type, out var cachedProperties))
					return cachedProperties;

				// Type.GetProperties on an interface returns only the properties that interface
				// declares, so interfaces need the separate walk over their inherited interfaces.
				// For classes, ToDictionary throws ArgumentException if two returned properties
				// share a name, for example overloaded indexers, and then nothing is cached.
				var foundProperties = type.IsInterface
					? GetAllInterfaceProperties(type)
					: type.GetProperties(BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Instance)
						.ToDictionary(t => t.Name, t => t);

				PublicProperties.Add(type, foundProperties);

				return foundProperties;
			}
		}

		/// <summary>
		/// A breadth-first walk over the interface and every interface it inherits. The first
		/// property seen for a name is kept, so the starting interface's own properties win over
		/// same-named ones on its bases. Among the bases, the order follows GetInterfaces, which is
		/// not specified.
		/// </summary>
		private static Dictionary<string, PropertyInfo> GetAllInterfaceProperties(Type type)
		{
			var dictionary = new Dictionary<string, PropertyInfo>();
			// A list with a linear Contains check. Interface hierarchies are small, so each
			// Contains scans only a few entries.
			var exploredInterfaces = new List<Type>();
			var queue = new Queue<Type>();

			// The start interface is marked as explored before the loop so it is never enqueued a
			// second time.
			exploredInterfaces.Add(type);
			queue.Enqueue(type);
			while (queue.Count > 0)
			{
				var currentInterface = queue.Dequeue();
				// For an interface this returns only the members it declares itself. Inherited
				// interface members come from the queue instead.
				var properties = currentInterface.GetProperties(BindingFlags.Instance
					| BindingFlags.FlattenHierarchy
					| BindingFlags.Public);
				foreach (var property in properties)
				{
					// если у нескольких интерфейсов есть публичные с одинаковыми ключами - не консистентное поведение
					if (!dictionary.ContainsKey(property.Name))
						dictionary.Add(property.Name, property);
				}

				// GetInterfaces already returns all inherited interfaces, including indirect ones,
				// so the explored check is what keeps each of them from being queued more than
				// once.
				foreach (var interfaceType in currentInterface.GetInterfaces())
				{
					if (!exploredInterfaces.Contains(interfaceType))
					{
						exploredInterfaces.Add(interfaceType);
						queue.Enqueue(interfaceType);
					}
				}
			}

			return dictionary;
		}
		
		/// <summary>
		/// A name and type pair with value equality: names compare by ordinal string equality and
		/// types by identity. GetHashCode and Equals throw NullReferenceException if Name is null.
		/// </summary>
		public class NameTypePair
		{
			public string Name { get; }
			public Type Type { get; }
			
			public NameTypePair(string name, Type type)
			{
				Name = name;
				Type = type;
			}

			/// <summary>
			/// Equal pairs always give equal sums. In the default unchecked context the addition
			/// wraps around instead of throwing on overflow.
			/// </summary>
			public override int GetHashCode() => Name.GetHashCode() + Type.GetHashCode();

			public override bool Equals(object? obj)
			{
				if (obj is not NameTypePair otherStr)
					return false;
				return Name.Equals(otherStr.Name) && Type == otherStr.Type;
			}
		}
		
		/// <summary>
		/// Identifies a type shape by a name plus an ordered list of property pairs. The Properties
		/// sequence is re-enumerated on every hash and equality call.
		/// </summary>
		private class AnonTypeId
		{
			private string Name { get; }
			private IEnumerable<NameTypePair> Properties { get; }
			
			public AnonTypeId(string name, IEnumerable<NameTypePair> properties)
			{
				Name = name;
				Properties = properties;
			}
			
			/// <summary>
			/// The hash is a sum, so it does not depend on property order, while Equals does. Two
			/// shapes with the same pairs in a different order share a hash but are not equal,
			/// which is allowed for a hash.
			/// </summary>
			public override int GetHashCode() => Name.GetHashCode() + Properties.Sum(ntpair => ntpair.GetHashCode());
			
			public override bool Equals(object? obj)
			{
				if (obj is not AnonTypeId otherTypeId)
					return false;
				// SequenceEqual compares the pairs in order using NameTypePair.Equals.
				return Name.Equals(otherTypeId.Name) && Properties.SequenceEqual(otherTypeId.Properties);
			}
		}
		
		/// <summary>
		/// A static cache shared by every instance, keyed by type. The dictionary doubles as its
		/// lock.
		/// </summary>
		private static readonly Dictionary<Type, ILookup<string, MethodInfo>> PublicMethods =
			new Dictionary<Type, ILookup<string, MethodInfo>>();

		/// <summary>
		/// DeclaredOnly keeps only the methods declared on the type itself, so inherited methods
		/// are absent, including those of base interfaces. IsSpecialName filters out property
		/// accessors, event accessors and operator methods. The lookup groups overloads under one
		/// name.
		/// </summary>
		public static ILookup<string, MethodInfo> GetPublicMethods(Type type)
		{
			lock (PublicMethods)
			{
				if (PublicMethods.TryGetValue(type, out var cachedProperties))
					return cachedProperties;

				var foundMethods = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
					.Where(t => t.MemberType == MemberTypes.Method && !t.IsSpecialName).ToLookup(t => t.Name, t => t);

				PublicMethods.Add(type, foundMethods);

				return foundMethods;
			}
		}

		/// <summary>
		/// Recursively collects the interface and every interface in the same assembly that lists
		/// it among its interfaces. Because GetInterfaces is transitive, indirect descendants are
		/// found in the first scan as well. There is no visited check, so a shared descendant is
		/// processed again and each visit rescans the whole assembly; the HashSet keeps the result
		/// free of duplicates. Classes that match the scan are passed in and return at once.
		/// </summary>
		public static void GetAllSubInterfaces(Type type, HashSet<Type> subTypes)
		{
			if (!type.IsInterface)
				return;

			subTypes.Add(type);

			var implementTypes = type.Assembly.GetTypes().Where(t => t.GetInterfaces().Contains(type));
			foreach (var implementType in implementTypes)
				GetAllSubInterfaces(implementType, subTypes);
		}

		/// <summary>
		/// Builds a cache key from the name and the argument full names, each followed by a comma.
		/// For example, "System.Collections.Generic.List`1" with Int32 gives
		/// "System.Collections.Generic.List`1&lt;System.Int32,&gt;". CLR full names use square
		/// brackets for generic arguments, so these angle-bracket keys cannot clash with plain
		/// names in the shared cache.
		/// </summary>
		public Type GetType(string typeName, IEnumerable<Type> genericArgumentTypes)
		{
			var typeArray = genericArgumentTypes.ToArray();

			var keyBuilder = new StringBuilder();
			keyBuilder.Append(typeName).Append('<');
			foreach (var typeArg in typeArray)
				keyBuilder.Append(typeArg.FullName).Append(',');
			keyBuilder.Append('>');
			var key = keyBuilder.ToString();

			// GetType(typeName) takes the same lock again. Monitor locks are re-entrant, so the
			// nested call does not deadlock.
			lock (_knownTypes)
			{
				if (_knownTypes.TryGetValue(key, out var knownType))
					return knownType;

				// MakeGenericType throws on a wrong argument count or a violated constraint, and
				// then no key is stored.
				knownType = GetType(typeName).MakeGenericType(typeArray);
				_knownTypes[key] = knownType;
				return knownType;
			}
		}

		/// <summary>
		/// Lookup order is the cache, the array suffix, the registered assemblies, and then
		/// Type.GetType. Each successful step stores its result under the requested name, so later
		/// calls with that exact string hit the cache.
		/// </summary>
		public Type GetType(string typeName)
		{
			// Null and empty names both raise ArgumentNullException.
			if (string.IsNullOrEmpty(typeName))
				throw new ArgumentNullException(nameof(typeName));

			lock (_knownTypes)
			{
				if (_knownTypes.TryGetValue(typeName, out var knownType))
					return knownType;

				// Example: "System.Int32[]" recurses on "System.Int32", which is found in the
				// seeded cache, then calls MakeArrayType and caches the result under
				// "System.Int32[]". A name like "X[][]" recurses twice.
				if (typeName.EndsWith("[]"))
				{
					knownType = GetType(typeName.Substring(0, typeName.Length - 2)).MakeArrayType();
					_knownTypes[typeName] = knownType;
					return knownType;
				}

				// Assembly.GetType returns null rather than throwing when the name is absent, and
				// it compares names case-sensitively.
				foreach (var assembly in _assemblies)
				{
					knownType = assembly.GetType(typeName);
					if (knownType != null)
					{
						_knownTypes[typeName] = knownType;
						return knownType;
					}
				}

				// This last fallback does not throw on failure and ignores case. Unqualified names
				// resolve only from the calling assembly and the core library; assembly-qualified
				// names can load other assemblies.
				knownType = Type.GetType(typeName, false, true);
				if (knownType != null)
				{
					_knownTypes[typeName] = knownType;
					return knownType;
				}
			}

			// The message is fixed, and the requested name is passed as the exception's paramName
			// argument.
			throw new ArgumentException("Could not find a matching type", typeName);
		}

		/// <summary>
		/// Searches the public methods of declaringType, inherited ones included, that have the
		/// given name. Generic candidates are closed with genArgTypes; non-generic ones ignore it.
		/// A candidate matches only when every parameter type is exactly equal, so assignable or
		/// derived argument types do not match. The first match in GetMethods order wins, and null
		/// means none matched.
		/// </summary>
		public MethodInfo? GetMethod(Type declaringType, string name, Type[] parameterTypes, Type[] genArgTypes)
		{
			var methods = declaringType.GetMethods().Where(mi => mi.Name == name);
			foreach (var methodInfo in methods)
			{
				try
				{
					var method = methodInfo;
					if (methodInfo.IsGenericMethod)
						method = methodInfo.MakeGenericMethod(genArgTypes);

					var methodParameterTypes = method.GetParameters().Select(p => p.ParameterType);
					// Parameter types are compared after the method is closed, so a generic
					// parameter T has already become the concrete type from genArgTypes.
					if (MatchPiecewise(parameterTypes, methodParameterTypes))
						return method;
				}
				catch (ArgumentException)
				{
					// MakeGenericMethod throws ArgumentException when the generic argument count
					// or constraints do not fit. Such a candidate is skipped and the loop goes on
					// to the next one.
					continue;
				}
			}
			return null;
		}

		/// <summary>
		/// True only for equal lengths with element-wise Equals. For Type elements that means
		/// identity. A null element in the first sequence throws NullReferenceException.
		/// </summary>
		private bool MatchPiecewise<T>(IEnumerable<T> first, IEnumerable<T> second)
		{
			var firstArr = first.ToArray();
			var secondArr = second.ToArray();
			
			if (firstArr.Length != secondArr.Length)
				return false;

			for (var i = 0; i < firstArr.Length; ++i)
			{
				if (!firstArr[i]!.Equals(secondArr[i]))
					return false;
			}

			return true;
		}

		public Type GetOrCreateAnonymousTypeFor(string name, NameTypePair[] properties, NameTypePair[] ctrParams)
		{
			return null!;
		}

		/// <summary>
		/// Returns the T of the IEnumerable&lt;T&gt; the type implements, or the type itself when
		/// it implements none. For example, int[] gives int, List&lt;string&gt; gives string, and
		/// string gives string because FindIEnumerable treats it as a scalar.
		/// </summary>
		public static Type GetElementType(Type collectionType)
		{
			var i = FindIEnumerable(collectionType);
			if (i == null)
				return collectionType;

			return i.GetGenericArguments()[0];
		}

		/// <summary>
		/// Search order is arrays, then the type's own generic arguments, then its interfaces
		/// recursively, then its base class. The first hit is returned.
		/// </summary>
		private static Type? FindIEnumerable(Type collectionType)
		{
			// string is excluded so that it counts as a single value and not as IEnumerable<char>.
			if (collectionType == null || collectionType == typeof(string))
				return null;

			// Arrays are handled directly: int[] gives IEnumerable<int>.
			if (collectionType.IsArray)
				return typeof(IEnumerable<>).MakeGenericType(collectionType.GetElementType()!);

			// Each generic argument is tried as the element type. List<int> gives
			// IEnumerable<int>, while Dictionary<K,V> fails for both K and V and falls through to
			// its interfaces.
			if (collectionType.IsGenericType)
			{
				foreach (var arg in collectionType.GetGenericArguments())
				{
					var enumerableType = typeof (IEnumerable<>).MakeGenericType(arg);
					if (enumerableType.IsAssignableFrom(collectionType))
						return enumerableType;
				}
			}

			var interfaces = collectionType.GetInterfaces();
			if (interfaces.Length > 0)
			{
				// Where is lazy, so the recursion stops at the first interface that yields a
				// result. Which one that is depends on GetInterfaces order.
				foreach (var result in interfaces.Select(FindIEnumerable).Where(t => t != null))
				{
					return result;
				}
			}

			// Base classes are searched only after all interfaces fail, and the search stops at
			// object.
			if (collectionType.BaseType != null && collectionType.BaseType != typeof(object))
				return FindIEnumerable(collectionType.BaseType);

			return null;
		}

		/// <summary>
		/// True when enumerableType is exactly elementType[], or when it is a generic type with one
		/// argument that is assignable to elementType and it implements IEnumerable of that
		/// argument. Example: List&lt;string&gt; with object gives true, Dictionary&lt;K,V&gt;
		/// gives false because of its two arguments, and a non-generic collection gives false.
		/// </summary>
		public static bool IsIEnumerableOf(Type enumerableType, Type elementType)
		{
			// The array case needs an exact match, so string[] checked against object returns
			// false here and, not being generic, also fails the next check.
			if (elementType.MakeArrayType() == enumerableType)
				return true;

			if (!enumerableType.IsGenericType) 
				return false;

			var typeArgs = enumerableType.GetGenericArguments();
			if (typeArgs.Length != 1)
				return false;

			if (!elementType.IsAssignableFrom(typeArgs[0]))
				return false;

			var genericType = typeof(IEnumerable<>).MakeGenericType(typeArgs);
			if (!genericType.IsAssignableFrom(enumerableType))
				return false;

			return true;
		}

		/// <summary>
		/// Walks the class chain strictly above thisType and stops before object, so HasBaseType(t,
		/// t) and HasBaseType(t, typeof(object)) both return false. Interfaces are not considered.
		/// </summary>
		public static bool HasBaseType(Type thisType, Type baseType)
		{
			while (thisType.BaseType != null && thisType.BaseType != typeof(object))
			{
				if (thisType.BaseType == baseType)
					return true;

				thisType = thisType.BaseType;
			}
			return false;
		}

		/// <summary>
		/// Returns the type, then its array form or its element type, then the class chain of the
		/// (element) type up to but not including object. Example: ArgumentNullException gives
		/// [ArgumentNullException, ArgumentNullException[], ArgumentException, SystemException,
		/// Exception]. string[] gives [string[], string], and an interface, whose BaseType is null,
		/// gives [I, I[]].
		/// </summary>
		public static IEnumerable<Type> GetBaseTypes(Type expectedType)
		{
			var baseTypes = new List<Type> { expectedType };

			if (expectedType.IsArray)
			{
				expectedType = expectedType.GetElementType()!;
				baseTypes.Add(expectedType);
			}
			else
			{
				baseTypes.Add(expectedType.MakeArrayType());
			}

			while (expectedType != null && expectedType.BaseType != null && expectedType.BaseType != typeof(object))
			{
				expectedType = expectedType.BaseType;
				baseTypes.Add(expectedType);
			}
			return baseTypes;
		}

		/// <summary>
		/// Scans only the base type's own assembly, so subclasses defined in other assemblies are
		/// not returned. Direct and indirect subclasses are both included.
		/// </summary>
		public static List<Type> GetDerivedTypes(Type baseType)
		{
			return baseType.Assembly.GetTypes().Where(anyType => HasBaseType(anyType, baseType)).ToList();
		}
		
		/// <summary>
		/// Matches by name: int? gives true and int gives false. Any value type whose name is
		/// "Nullable`1" would also match.
		/// </summary>
		public static bool IsNullableType(Type t) => t.IsValueType && (t.Name == "Nullable`1");

		/// <summary>
		/// True when the property is reflected from declaringType but declared on another type. It
		/// is also true when some ancestor class below object has a public property with the same
		/// name and property type, as with an override or a hiding property.
		/// </summary>
		public static bool HasInheritedProperty(Type declaringType, PropertyInfo pInfo)
		{
			if (pInfo.DeclaringType != declaringType)
				return true;

			while (declaringType.BaseType != null && declaringType.BaseType != typeof(object))
			{
				foreach (var parentProp in declaringType.BaseType.GetProperties())
				{
					if (parentProp.Name == pInfo.Name && parentProp.PropertyType == pInfo.PropertyType)
						return true;
				}
				declaringType = declaringType.BaseType;

			}
			return false;
		}

		/// <summary>
		/// Builds a C#-style name with angle brackets. Dictionary&lt;string,int&gt; gives
		/// "System.Collections.Generic.Dictionary&lt;System.String,System.Int32&gt;". Generic
		/// parameters are named by position, not by their declared names, so
		/// typeof(Dictionary&lt;,&gt;) gives "System.Collections.Generic.Dictionary&lt;T,T1&gt;". A
		/// generic type whose FullName is null gives an empty string.
		/// </summary>
		public static string? ToGenericTypeFullNameString(Type t)
		{
			if (t.FullName == null && t.IsGenericParameter)
			{
				if (t.GenericParameterPosition != 0)
					return "T" + t.GenericParameterPosition;
				return "T";
			}
			if (!t.IsGenericType)
				return t.FullName;
			if (t.FullName == null)
				return string.Empty;

			// Keeps the part of FullName before the backtick and then adds one "{j}," placeholder
			// per argument. The trailing comma is trimmed before string.Format fills the
			// placeholders with the argument names, each built recursively.
			var ret = t.FullName.Substring(0, t.FullName.IndexOf('`')) + "<";

			var tArgs = t.GetGenericArguments();
			var formatArgs = new List<string>();
			for (var j = 0; j < tArgs.Length; j++)
			{
				ret += "{" + j + "},";
				var s = ToGenericTypeFullNameString(tArgs[j]);

				formatArgs.Add(s!);
			}

			ret = ret.TrimEnd(',');
			ret += ">";
			ret = string.Format(ret, formatArgs.Select(s => (object)s).ToArray());

			return ret;
		}

		/// <summary>
		/// Keeps the text after the last dot and trims a trailing '&gt;'. For a non-generic type
		/// such as System.String this gives "String".
		/// </summary>
		public static string? ToGenericTypeNameString(Type t)
		{
			var typeFullNameString = ToGenericTypeFullNameString(t);
			return typeFullNameString!.Substring(typeFullNameString.LastIndexOf('.') + 1).TrimEnd('>');
		}
	}
}
