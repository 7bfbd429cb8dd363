/*
 * Maps an engine core object to the wrapper model object that represents it, covering core data
 * from the measurements, properties, security, storage, notifications and tickets areas. The
 * shared common model factory gets the first try, and its non-null result is returned unchanged.
 * Otherwise a single type switch sends the object to a dedicated Create method, chosen by the
 * first listed data interface the object implements. Case order therefore decides the outcome
 * whenever an object implements more than one listed interface. Objects that neither the common
 * factory nor any case recognises produce null rather than an exception.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Notifications;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Storage;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
    public partial class TicketsModelFactory
    {
        /// <summary>
        /// Entry point for turning one core object into a model object; returns either the common
        /// factory's result, the result of the matching Create method, or null. If the common
        /// factory returns null for a null argument, the switch cannot match either, because type
        /// patterns never match null, and the method returns null.
        /// </summary>
        public IModelObject Create(ICoreObject coreObject)
        {
            // The common factory is consulted before any case below, so a core object it already
            // handles never reaches the tickets-specific creators, even if one of them would also
            // match.
            var result = _commonModelFactory.Create(coreObject);
            // Only a null result means the common factory declined the object; any non-null value
            // is returned as is, without a further type check.
            if (result != null)
            {
                return result;
            }

            // C# evaluates these type patterns from top to bottom and runs only the first that
            // matches, so inserting a new case above an existing one can take objects away from
            // the existing creator.
            switch (coreObject)
            {
                // Property values and the measurement data for entities and units are checked
                // first, ahead of the user, role and permission data below.
                case IPropValueData propValue:
                    return CreatePropertyValue(propValue);
                case IMeasureEntityData measureEntity:
                    return CreateMeasureEntity(measureEntity);
                case IMeasureUnitData measureUnit:
                    return CreateMeasureUnit(measureUnit);
                // User, role, department, position, user options and permission data each go to
                // their own creator; none of these cases depends on another.
                case IUserData user:
                    return CreateUser(user);
                case IRoleData role:
                    return CreateRole(role);
                case IDepartmentData department:
                    return CreateDepartment(department);
                case IPositionData position:
                    return CreatePosition(position);
                case IUserOptionsData userOptions:
                    return CreateUserOptions(userOptions);
                case IPermissionData permission:
                    return CreatePermission(permission);
                // Property and link definition catalog nodes come before the property definition
                // itself. Their creator names say node, while the data interfaces say group.
                case IPropDefCatalogData propDefCatalog:
                    return CreatePropertyDefinitionCatalog(propDefCatalog);
                case IPropDefGroupData propDefCatalogNode:
                    return CreatePropertyDefinitionCatalogNode(propDefCatalogNode);
                case ILinkDefGroupData linkDefCatalogNode:
                    return CreateLinkDefinitionCatalogNode(linkDefCatalogNode);
                case ISerialNumbersData serialNumbersNode:
                    return CreateSerialNumbers(serialNumbersNode);
                case IPropertyDefinitionData propDef:
                    return CreatePropertyDefinition(propDef);
                case IRowPropertyDefinitionItemData rowPropertyDefinitionItemData:
                    return CreateRowPropertyDefinitionItem(rowPropertyDefinitionItemData);
                // The overlapped appointed concept case sits above the appointed concept case,
                // which sits above the plain concept case. If an object implements more than one
                // of these interfaces, the earliest one decides the model type, so their relative
                // order must be kept.
                case IOverlappedAppointedConceptData overlappedAppointedConceptData:
                    return CreateOverlappedAppointedConcept(overlappedAppointedConceptData);
                case IAppointedConceptData appointedConceptData:
                    return CreateAppointedConcept(appointedConceptData);
                case IConceptData concept:
                    return CreateConcept(concept);
                // Contract realizations and concept-to-concept, manager, property source and clone
                // data each get a separate creator after the concept cases.
                case IContractRealizationData contractRealizationData:
                    return CreateContractRealization(contractRealizationData);
                case IConceptToConceptData conceptToConceptData:
                    return CreateConceptToConcept(conceptToConceptData);
                case IConceptManagerData conceptManager:
                    return CreateConceptManager(conceptManager);
                case IConceptPropertySourceData conceptPropertySource:
                    return CreateConceptPropertySource(conceptPropertySource);
                case IConceptClonedImplData conceptClonedImpl:
                    return CreateConceptClonedImpl(conceptClonedImpl);
                // Owner and appointed formulas are tested before formula groups and plain
                // formulas. An object implementing both a specific and a general formula interface
                // becomes the specific model.
                case IOwnerFormulaData ownerFormulaData:
                    return CreateOwnerFormula(ownerFormulaData);
                case IAppointedFormulaData appointedFormulaData:
                    return CreateAppointedFormula(appointedFormulaData);
                case IFormulaGroupData formulaCatalogNode:
                    return CreateFormulaCatalogNode(formulaCatalogNode);
                case IFormulaData formula:
                    return CreateFormula(formula);
                case IFormulaParameterData formulaParameter:
                    return CreateFormulaParameter(formulaParameter);
                case IFormulaCatalogData formulaCatalog:
                    return CreateFormulaCatalog(formulaCatalog);
                // Reference security and rights are matched before the group and catalog security
                // and right data, and all of them come before the reference data cases further
                // down.
                case IReferenceSecurityData standardReferenceSecurity:
                    return CreateStandardReferenceSecurity(standardReferenceSecurity);
                case IReferenceRightData standardReferenceRight:
                    return CreateStandardReferenceRight(standardReferenceRight);
                // The variable names in these security cases do not pair up with their interfaces
                // the same way the creator names do; the interface type in each case decides which
                // creator runs, not the variable name.
                case IGroupSecurityStorableData securitableCatalogSecurity:
                    return CreateSecuritableCatalogNodeSecurity(securitableCatalogSecurity);
                case IGroupRightStorableData securitableCatalogNodeRight:
                    return CreateSecuritableCatalogNodeRight(securitableCatalogNodeRight);
                case IStructureConceptSecurityData conceptSecurity:
                    return CreateConceptSecurity(conceptSecurity);
                case IGroupConceptRightStorableData securitableCatalogNodeConceptRight:
                    return CreateSecuritableCatalogNodeConceptRight(securitableCatalogNodeConceptRight);
                case ICatalogRightStorableData securitableCatalogRight:
                    return CreateSecuritableCatalogRight(securitableCatalogRight);
                case ICatalogSecurityStorableData securitableCatalogNodeSecurity:
                    return CreateSecuritableCatalogSecurity(securitableCatalogNodeSecurity);
                // Multi-cataloged items and the link cases follow. The link definition end scope,
                // link instance, link definition end and link definition are all tested before the
                // plain link data case, so the more specific link models take precedence.
                case IMultiCatalogedItemData multiCatalogedItemData:
                    return CreateMultiCatalogedItem(multiCatalogedItemData);
                case ILinkDefinitionEndScopeData linkDefinitionEndScopeData:
                    return CreateLinkDefinitionEndScope(linkDefinitionEndScopeData);
                case ILinkInstanceData linkInstanceData:
                    return CreateLinkInstance(linkInstanceData);
                case ILinkDefinitionEndData linkDefinitionEndData:
                    return CreateLinkDefinitionEnd(linkDefinitionEndData);
                case ILinkDefinitionData linkDefinitionData:
                    return CreateLinkDefinition(linkDefinitionData);
                case ILinkData linkData:
                    return CreateLink(linkData);
                // Storage data is turned into an options model by CreateOptions; only the
                // interface name says storage.
                case IStorageData optionsData:
                    return CreateOptions(optionsData);
                case IDataPatchData dataPatch:
                    return CreateDataPatch(dataPatch);
                case IContractPropValueData contractPropValue:
                    return CreateContractPropValue(contractPropValue);
                case IDirectPropValueData directPropValue:
                    return CreateDirectPropValue(directPropValue);
                case IPropertyImplementationData propertyImplementationData:
                    return CreatePropertyImplementation(propertyImplementationData);
                case ITableColumnDefinitionData tableColumnDefinitionData:
                    return CreateTableColumnDefinition(tableColumnDefinitionData);
                // These cases cover contract, direct and unique property values, property
                // implementations, table column definitions and table settings.
                case IUniqueContractPropertyValueData uniqueContractPropertyValueData:
                    // The explicit cast is needed because the creator's declared return type is
                    // not implicitly an IModelObject. A non-null result that does not implement
                    // IModelObject throws InvalidCastException here, and a null result passes
                    // through as null.
                    return (IModelObject)CreateUniqueContractPropertyValue(uniqueContractPropertyValueData);
                case IInheritableTableSettingsData inheritableTableSettingsData:
                    return CreateInheritableTableSettings(inheritableTableSettingsData);
                case IUserTableSettingsData userTableSettingsData:
                    return CreateUserTableSettings(userTableSettingsData);
                // The reference cases go from the reference itself through catalog nodes, elements
                // and entries to the manager, the catalog and the all-references collection.
                case IReferenceData standardReference:
                    return CreateStandardReference(standardReference);
                case IGroupData referenceCatalogNode:
                    return CreateReferenceCatalogNode(referenceCatalogNode);
                case IElementData element:
                    return CreateElement(element);
                case IReferenceEntryItemData referenceEntry:
                    return CreateReferenceEntryItem(referenceEntry);
                case IReferencesManagerData referencesManager:
                    return CreateReferencesManager(referencesManager);
                case ICatalogData referenceCatalog:
                    return CreateReferenceCatalog(referenceCatalog);
                case IAllStandardReferencesData allStandardReferences:
                    return CreateAllStandardReferences(allStandardReferences);
                // Document catalog nodes and documents precede owned documents. Inner files are
                // tested before plain files, so a file-like object that is also an inner file gets
                // the inner file model.
                case IDocumentGroupData documentCatalogNode:
                    return CreateDocumentCatalogNode(documentCatalogNode);
                case IDocumentData document:
                    return CreateDocument(document);
                case IOwnedDocumentData ownerDocuments:
                    return CreateOwnerDocuments(ownerDocuments);
                case IInnerFileData innerFile:
                    return CreateInnerFile(innerFile);
                case IFileData file:
                    return CreateFile(file);
                case IDocumentCatalogData documentCatalog:
                    return CreateDocumentCatalog(documentCatalog);
                case IPropertySourceData propertySource:
                    return CreatePropertySource(propertySource);
                // Complex conditions are tested before simple ones. Definition rights and
                // definitions security follow; the security creator's result is cast like the
                // unique property value above.
                case IComplexConditionData complexCondition:
                    return CreateComplexCondition(complexCondition);
                case ISimpleConditionData simpleCondition:
                    return CreateSimpleCondition(simpleCondition);
                case IDefinitionRightData definitionRight:
                    return CreateDefinitionRight(definitionRight);
                case IDefinitionsSecurityData definitionSecurity:
                    return (IModelObject)CreateDefinitionsSecurity(definitionSecurity);
                // The viewpoint catalog, group, viewpoint and item cases each have a distinct
                // creator.
                case IViewpointCatalogData viewpointCatalog:
                    return CreateViewpointCatalog(viewpointCatalog);
                case IViewpointGroupData viewpointCatalogNode:
                    return CreateViewpointCatalogNode(viewpointCatalogNode);
                case IViewpointData viewpoint:
                    return CreateViewpoint(viewpoint);
                case IViewpointItemData viewpointContent:
                    return CreateViewpointItem(viewpointContent);
                case ILinkDefCatalogData linkCatalog:
                    return CreateLinkDefinitionCatalog(linkCatalog);
                case IMeasureManagerData measureManager: 
                    return CreateMeasureManager(measureManager);
                // Table property columns, rows, nested property source wrappers and stored value
                // columns make up the table-related property models.
                case ITablePropertyDefinitionColumnData tableColumnDef:
                    return CreateTablePropertyDefinitionColumn(tableColumnDef);
                case ITablePropertyRowData tableRow:
                    return CreateTablePropertyRow(tableRow);
                case INestedContractPropertySourceWrapperData nestedPropertySource:
                    return CreateNestedContractPropertySourceWrapper(nestedPropertySource);
                case ITablePropertyValueColumnData tableValueColumn:
                    return CreateTablePropertyValueColumnStored(tableValueColumn);
                // Favorites catalogs and groups are matched by their general favorites interfaces,
                // even though the variable names mention formulas.
                case IFavoritesCatalogData formulaFavoritesCatalog:
                    return CreateFavoritesCatalog(formulaFavoritesCatalog);
                case IFavoritesGroupData formulaFavoritesCatalogNode:
                    return CreateFavoritesGroup(formulaFavoritesCatalogNode);
                case IStoredConditionData storedCondition:
                    return CreateStoredCondition(storedCondition);
                // Element factory, factory table and row cases come before the viewpoint table
                // definition and the 2D and 3D viewpoint factory tables with their rows.
                case IElementFactoryData elementFactoryData:
                    return CreateElementFactory(elementFactoryData);
                case IElementFactoryTableData elementFactoryTableData:
                    return CreateElementFactoryTable(elementFactoryTableData);
                case IElementFactoryTableRowData elementFactoryTableRowData:
                    return CreateElementFactoryTableRow(elementFactoryTableRowData);
                case IViewpointTableDefinitionData viewpointTableDefinitionData:
                    return CreateViewpointTableDefinition(viewpointTableDefinitionData);
                case IViewpoint2dFactoryTableData viewpoint2dFactoryTableData:
                    return CreateViewpoint2dFactoryTable(viewpoint2dFactoryTableData);
                case IViewpoint3dFactoryTableData viewpoint3dFactoryTableData:
                    return CreateViewpoint3dFactoryTable(viewpoint3dFactoryTableData);
                case IViewpointFactoryTableRowData viewpointFactoryTableRowData:
                    return CreateViewpointFactoryTableRow(viewpointFactoryTableRowData);
                // The comparing condition definition precedes the compatibility, join-points-count
                // and comparing conditions for property values and owners, and the definition end
                // comes last. The owner variants go to creators named for elements.
                case IComparingConditionDefinitionData comparingConditionDefinitionData:
                    return CreateComparingConditionDefinition(comparingConditionDefinitionData);
                case ICompatibilityConditionForPropertyOwnerData compatibilityConditionForPropertyOwnerData:
                    return CreateCompatibilityConditionForElement(compatibilityConditionForPropertyOwnerData);
                case ICompatibilityConditionForPropValueData compatibilityConditionForPropValueData:
                    return CreateCompatibilityConditionForPropValue(compatibilityConditionForPropValueData);
                case IJoinPointsCountData joinPointsCountData:
                    return CreateJoinPointsCount(joinPointsCountData);
                case IComparingConditionForPropValueData comparingConditionForPropValueData:
                    return CreateComparingConditionForPropValue(comparingConditionForPropValueData);
                case IComparingConditionForPropertyOwnerData comparingConditionForPropertyOwnerData:
                    return CreateComparingConditionForElement(comparingConditionForPropertyOwnerData);
                case IComparingConditionDefinitionEndData comparingConditionDefinitionEndData:
                    return CreateComparingConditionDefinitionEnd(comparingConditionDefinitionEndData);
                // Restricted list data and its user options are followed by ticket user options,
                // tickets and the tickets manager.
                case IRestrictedListData restrictedListData: 
                    return CreateRestrictedListData(restrictedListData);
                case IRestrictedListUserOptionsData restrictedListUserOptions:
                    return CreateRestrictedListUserOptions(restrictedListUserOptions);
                case ITicketUserOptionsData ticketUserOptions:
                    return CreateTicketUserOptions(ticketUserOptions);
                case ITicketData ticket:
                    return CreateTicket(ticket);
                case ITicketsManagerData ticketsManager:
                    return CreateTicketsManager(ticketsManager);
                case ITicketConceptAppointerData ticketConceptAppointer:
                    // The only case that builds its model inline instead of calling a Create
                    // method. The constructor call is wrapped in a lambda, so a new
                    // TicketConceptAppointer is created only if Ensure invokes it, and it receives
                    // this factory's subscriptions manager and registry.
                    return Ensure(ticketConceptAppointer, () => new TicketConceptAppointer(ticketConceptAppointer, _subscriptionsManager, _registry));
                // All business process definition types, from the process through finish events,
                // gateways, lanes and start events to user tasks, are matched before the runtime
                // process, event, gateway, lane and task data that follow.
                case IBusinessProcessDefinitionData businessProcessDefinition:
                    return CreateBusinessProcessDefinition(businessProcessDefinition);
                case IFinishEventDefinitionData finishEventDefinition:
                    return CreateFinishEventDefinition(finishEventDefinition);
                case IGatewayDefinitionData gatewayDefinition:
                    return CreateGatewayDefinition(gatewayDefinition);
                case ILaneDefinitionData laneDefinition:
                    return CreateLaneDefinition(laneDefinition);
                case IStartEventDefinitionData startEventDefinition:
                    return CreateStartEventDefinition(startEventDefinition);
                case IUserTaskDefinitionData userTaskDefinition:
                    return CreateUserTaskDefinition(userTaskDefinition);
                case IBusinessProcessData businessProcess:
                    return CreateBusinessProcess(businessProcess);
                case IFinishEventData finishEvent:
                    return CreateFinishEvent(finishEvent);
                case IGatewayData gateway:
                    return CreateGateway(gateway);
                case ILaneData lane:
                    return CreateLane(lane);
                case IStartEventData startEvent:
                    return CreateStartEvent(startEvent);
                case IUserTaskData userTask:
                    return CreateUserTask(userTask);
                // Ticket messages and the ticket structure item context data come next. The
                // context data goes to CreateTicketAccountableUsersSource, and its storage variant
                // goes to a separate stored creator.
                case ITicketMessageData ticketMessage:
                    return CreateTicketMessage(ticketMessage);
                case ITicketStructureItemContextData ticketStructureItemContextData:
                    return CreateTicketAccountableUsersSource(ticketStructureItemContextData);
                case ITicketStructureItemContextStorageData ticketStructureItemContextStorageData:
                    return CreateTicketStructureItemContextStorageStored(ticketStructureItemContextStorageData);
                case IAccountableSecurityElementsContainerData accountableSecurityElementsContainerData:
                    return CreateAccountableSecurityElementsContainerStored(accountableSecurityElementsContainerData);
                // The sequence flow definition case is placed before the runtime sequence flow
                // case, the same definition-then-instance order as the process types above.
                case ISequenceFlowDefinitionData sequenceFlowDefinition:
                    return CreateSequenceFlowDefinition(sequenceFlowDefinition);
                case ISequenceFlowData sequenceFlow:
                    return CreateSequenceFlow(sequenceFlow);
                // Approvement stages, business process display items, log records and logs each
                // map to their own creator. The log record case is tested before the whole log.
                case IApprovementStageData approvementStageData:
                    return CreateApprovementStageStored(approvementStageData);
                case IBusinessProcessDisplayItemData businessProcessDisplayItemData:
                    return CreateBusinessProcessDisplayItemStored(businessProcessDisplayItemData);
                case ITicketsLogRecordData ticketsLogRecordData:
                    return CreateTicketsLogRecord(ticketsLogRecordData);
                case ITicketsLogData ticketsLogData:
                    return CreateTicketsLogStored(ticketsLogData);
                // Similar characters and their table have separate creators; the table case comes
                // second.
                case ISimilarCharactersData similarCharacters:
                    return CreateSimilarCharacters(similarCharacters);
                case ISimilarCharactersTableData similarCharactersTable:
                    return CreateSimilarCharactersTable(similarCharactersTable);
                case IRabbitMqConfigurationData rabbitMqConfiguration:
                    // Both messaging configuration creators are cast explicitly, which throws if a
                    // non-null result does not implement IModelObject.
                    return (IModelObject)CreateRabbitMqConfiguration(rabbitMqConfiguration);
                case ISslConfigurationData sslConfiguration:
                    return (IModelObject)CreateSslConfiguration(sslConfiguration);
                // User notification options and toast messages are the last recognised types; any
                // object that matches none of the cases above reaches the fallthrough.
                case IUserNotificationOptionsData userNotificationOptions:
                    return CreateUserNotificationOptions(userNotificationOptions);
                case IToastMessageData toastMessage:
                    return CreateToastMessage(toastMessage);
            }

            // Unrecognised core objects produce null instead of an exception, so callers must
            // handle a null model for data that no factory supports.
            return null;
        }
    }
}
