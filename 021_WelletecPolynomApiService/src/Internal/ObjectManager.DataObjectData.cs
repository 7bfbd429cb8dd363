// *****************************************************************************************
// 
//                   Model of DataBase
// 
// *****************************************************************************************
using System;
using System.Collections.Concurrent;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Internal
{
    internal partial class ObjectManager: ICheckProtectionCallback, IDisposable, IOperationManager, IClientModeControl
    {
        // Îòëè÷èòåëüíàÿ îñîáåííîñòü ýòîãî ìåòîäà - ïîëíîå îòñóòñòâèå êîíòðîëÿ ïðàâ. Áîëåå òîãî, ÷åðåç ýòîò ìåòîä íåëüçÿ ïîëó÷èòü Identifier
        private object GetDataObjectDataInner(object obj)
        {
            if (obj is IScopeClassificationTree)
                return GetObjectData<IScopeClassificationTree, ScopeClassificationTreeImpl>((IScopeClassificationTree)obj);

             // Each cast only repeats the is test just above it, so it cannot fail. Every branch
             // but the last keeps a separate test and cast; the last one binds a pattern variable
             // instead.
             if (obj is IAccountableSecurityElementsContainer)
                return GetObjectData<IAccountableSecurityElementsContainer, AccountableSecurityElementsContainerImpl>((IAccountableSecurityElementsContainer)obj);

             // The branches pair an interface with the Impl class whose name is that interface
             // name without the leading I, such as IAdditionalUserOptions with
             // AdditionalUserOptionsImpl. A new type needs a branch that keeps this pairing, or
             // GetObjectData is called with a mismatched pair.
             if (obj is IAdditionalUserOptions)
                return GetObjectData<IAdditionalUserOptions, AdditionalUserOptionsImpl>((IAdditionalUserOptions)obj);

             // IAppointedConcept is tested well before IConcept and IOverlappedAppointedConcept.
             // If an object implemented IAppointedConcept and either of those, it would get
             // AppointedConceptImpl data, and the later branch would never run for it.
             if (obj is IAppointedConcept)
                return GetObjectData<IAppointedConcept, AppointedConceptImpl>((IAppointedConcept)obj);

             // IAppointedFormula precedes IFormula and its relatives in the chain. If an object
             // implemented both IAppointedFormula and IFormula, the result would come from
             // AppointedFormulaImpl, because the first match returns immediately.
             if (obj is IAppointedFormula)
                return GetObjectData<IAppointedFormula, AppointedFormulaImpl>((IAppointedFormula)obj);

             if (obj is IApprovementStage)
                return GetObjectData<IApprovementStage, ApprovementStageImpl>((IApprovementStage)obj);

             // Typed property interfaces appear as adjacent Definition then Value pairs, such as
             // IBinaryPropertyDefinition then IBinaryPropertyValue. They are distinct interfaces,
             // so their order matters only if one object implemented both.
             if (obj is IBinaryPropertyDefinition)
                return GetObjectData<IBinaryPropertyDefinition, BinaryPropertyDefinitionImpl>((IBinaryPropertyDefinition)obj);

             if (obj is IBinaryPropertyValue)
                return GetObjectData<IBinaryPropertyValue, BinaryPropertyValueImpl>((IBinaryPropertyValue)obj);

             if (obj is IBooleanPropertyDefinition)
                return GetObjectData<IBooleanPropertyDefinition, BooleanPropertyDefinitionImpl>((IBooleanPropertyDefinition)obj);

             if (obj is IBooleanPropertyValue)
                return GetObjectData<IBooleanPropertyValue, BooleanPropertyValueImpl>((IBooleanPropertyValue)obj);

             // IBusinessProcess is tested before IBusinessProcessCommand,
             // IBusinessProcessDefinition and both display item interfaces. If an object carried
             // IBusinessProcess as well as one of those, it would get BusinessProcessImpl data.
             if (obj is IBusinessProcess)
                return GetObjectData<IBusinessProcess, BusinessProcessImpl>((IBusinessProcess)obj);

             if (obj is IBusinessProcessCommand)
                return GetObjectData<IBusinessProcessCommand, BusinessProcessCommandImpl>((IBusinessProcessCommand)obj);

             if (obj is IBusinessProcessDefinition)
                return GetObjectData<IBusinessProcessDefinition, BusinessProcessDefinitionImpl>((IBusinessProcessDefinition)obj);

             // IBusinessProcessDisplayItem comes before IBusinessProcessDisplayItemStored. An
             // object implementing both would exit in this branch, and the Stored branch would
             // never be reached for it.
             if (obj is IBusinessProcessDisplayItem)
                return GetObjectData<IBusinessProcessDisplayItem, BusinessProcessDisplayItemImpl>((IBusinessProcessDisplayItem)obj);

             if (obj is IBusinessProcessDisplayItemStored)
                return GetObjectData<IBusinessProcessDisplayItemStored, BusinessProcessDisplayItemStoredImpl>((IBusinessProcessDisplayItemStored)obj);

             // Alphabetical order puts the general ICatalog ahead of IDocumentCatalog,
             // IFavoritesCatalog, IFormulaCatalog, ILinkDefCatalog, IPropDefCatalog and
             // IViewpointCatalog. An object implementing ICatalog plus one of these would be
             // routed to CatalogImpl, not to its more specific Impl.
             if (obj is ICatalog)
                return GetObjectData<ICatalog, CatalogImpl>((ICatalog)obj);

             // ICatalogSecurity is matched only by its own name, and ICatalog is tested just above
             // it. An object implementing both would therefore return through the ICatalog branch.
             if (obj is ICatalogSecurity)
                return GetObjectData<ICatalogSecurity, CatalogSecurityImpl>((ICatalogSecurity)obj);

             // IClassificationTree is tested after IScopeClassificationTree, which sits first in
             // the chain. It comes before the Concept, LinkDef, Measure and PropDef classification
             // tree interfaces, so in any combination with those the earlier name decides the
             // Impl.
             if (obj is IClassificationTree)
                return GetObjectData<IClassificationTree, ClassificationTreeImpl>((IClassificationTree)obj);

             if (obj is IColorPropertyDefinition)
                return GetObjectData<IColorPropertyDefinition, ColorPropertyDefinitionImpl>((IColorPropertyDefinition)obj);

             if (obj is IColorPropertyValue)
                return GetObjectData<IColorPropertyValue, ColorPropertyValueImpl>((IColorPropertyValue)obj);

             // IComparingConditionDefinition precedes IComparingConditionDefinitionEnd. If both
             // were implemented by one object, the Definition branch would return first and the
             // End branch would stay unused for it.
             if (obj is IComparingConditionDefinition)
                return GetObjectData<IComparingConditionDefinition, ComparingConditionDefinitionImpl>((IComparingConditionDefinition)obj);

             if (obj is IComparingConditionDefinitionEnd)
                return GetObjectData<IComparingConditionDefinitionEnd, ComparingConditionDefinitionEndImpl>((IComparingConditionDefinitionEnd)obj);

             if (obj is IComparingConditionForElement)
                return GetObjectData<IComparingConditionForElement, ComparingConditionForElementImpl>((IComparingConditionForElement)obj);

             if (obj is IComparingConditionForPropValue)
                return GetObjectData<IComparingConditionForPropValue, ComparingConditionForPropValueImpl>((IComparingConditionForPropValue)obj);

             if (obj is ICompatibilityConditionForElement)
                return GetObjectData<ICompatibilityConditionForElement, CompatibilityConditionForElementImpl>((ICompatibilityConditionForElement)obj);

             if (obj is ICompatibilityConditionForPropValue)
                return GetObjectData<ICompatibilityConditionForPropValue, CompatibilityConditionForPropValueImpl>((ICompatibilityConditionForPropValue)obj);

             // IComplexCondition, ISimpleCondition and IStoredCondition are spread through the
             // chain by name. Which of them wins for an object carrying several depends only on
             // alphabetical position, with IComplexCondition first.
             if (obj is IComplexCondition)
                return GetObjectData<IComplexCondition, ComplexConditionImpl>((IComplexCondition)obj);

             // IConcept comes before IConceptClassificationTree, IConceptPropertySource and
             // IConceptPropertySourceTree. If an object implemented IConcept together with any of
             // those, ConceptImpl would be chosen.
             if (obj is IConcept)
                return GetObjectData<IConcept, ConceptImpl>((IConcept)obj);

             if (obj is IConceptClassificationTree)
                return GetObjectData<IConceptClassificationTree, ConceptClassificationTreeImpl>((IConceptClassificationTree)obj);

             // IConceptPropertySource is checked before IConceptPropertySourceTree and long before
             // IPropertySource. A type carrying both source interfaces would get
             // ConceptPropertySourceImpl.
             if (obj is IConceptPropertySource)
                return GetObjectData<IConceptPropertySource, ConceptPropertySourceImpl>((IConceptPropertySource)obj);

             if (obj is IConceptPropertySourceTree)
                return GetObjectData<IConceptPropertySourceTree, ConceptPropertySourceTreeImpl>((IConceptPropertySourceTree)obj);

             if (obj is IContractRealization)
                return GetObjectData<IContractRealization, ContractRealizationImpl>((IContractRealization)obj);

             // IDataPatch is dispatched like every other domain interface. A branch needs nothing
             // beyond its interface and Impl pair.
             if (obj is IDataPatch)
                return GetObjectData<IDataPatch, DataPatchImpl>((IDataPatch)obj);

             if (obj is IDateTimePropertyDefinition)
                return GetObjectData<IDateTimePropertyDefinition, DateTimePropertyDefinitionImpl>((IDateTimePropertyDefinition)obj);

             if (obj is IDateTimePropertyValue)
                return GetObjectData<IDateTimePropertyValue, DateTimePropertyValueImpl>((IDateTimePropertyValue)obj);

             if (obj is IDepartment)
                return GetObjectData<IDepartment, DepartmentImpl>((IDepartment)obj);

             // IDocument precedes IDocumentCatalog and IDocumentGroup, and it is tested well
             // before IOwnedDocument. In any combination with those, DocumentImpl would handle the
             // object.
             if (obj is IDocument)
                return GetObjectData<IDocument, DocumentImpl>((IDocument)obj);

             if (obj is IDocumentCatalog)
                return GetObjectData<IDocumentCatalog, DocumentCatalogImpl>((IDocumentCatalog)obj);

             if (obj is IDocumentGroup)
                return GetObjectData<IDocumentGroup, DocumentGroupImpl>((IDocumentGroup)obj);

             if (obj is IDoublePropertyDefinition)
                return GetObjectData<IDoublePropertyDefinition, DoublePropertyDefinitionImpl>((IDoublePropertyDefinition)obj);

             if (obj is IDoublePropertyValue)
                return GetObjectData<IDoublePropertyValue, DoublePropertyValueImpl>((IDoublePropertyValue)obj);

             // IElement precedes IElementFactory, IElementFactoryTable, IElementFactoryTableRow
             // and IElementLinksTree. Any object combining IElement with one of them exits here
             // with ElementImpl data.
             if (obj is IElement)
                return GetObjectData<IElement, ElementImpl>((IElement)obj);

             if (obj is IElementFactory)
                return GetObjectData<IElementFactory, ElementFactoryImpl>((IElementFactory)obj);

             if (obj is IElementFactoryTable)
                return GetObjectData<IElementFactoryTable, ElementFactoryTableImpl>((IElementFactoryTable)obj);

             if (obj is IElementFactoryTableRow)
                return GetObjectData<IElementFactoryTableRow, ElementFactoryTableRowImpl>((IElementFactoryTableRow)obj);

             if (obj is IElementLinksTree)
                return GetObjectData<IElementLinksTree, ElementLinksTreeImpl>((IElementLinksTree)obj);

             // The typed enum interfaces for Bool, Double, Int and String, covering items,
             // definitions and values, all come before the untyped IEnumPropertyDefinition,
             // IEnumPropertyDefinitionItem and IEnumPropertyValue. A typed enum object that also
             // implemented an untyped one would get its typed Impl.
             if (obj is IEnumBoolItem)
                return GetObjectData<IEnumBoolItem, EnumBoolItemImpl>((IEnumBoolItem)obj);

             if (obj is IEnumBoolPropertyDefinition)
                return GetObjectData<IEnumBoolPropertyDefinition, EnumBoolPropertyDefinitionImpl>((IEnumBoolPropertyDefinition)obj);

             if (obj is IEnumBoolPropertyValue)
                return GetObjectData<IEnumBoolPropertyValue, EnumBoolPropertyValueImpl>((IEnumBoolPropertyValue)obj);

             if (obj is IEnumDoubleItem)
                return GetObjectData<IEnumDoubleItem, EnumDoubleItemImpl>((IEnumDoubleItem)obj);

             if (obj is IEnumDoublePropertyDefinition)
                return GetObjectData<IEnumDoublePropertyDefinition, EnumDoublePropertyDefinitionImpl>((IEnumDoublePropertyDefinition)obj);

             if (obj is IEnumDoublePropertyValue)
                return GetObjectData<IEnumDoublePropertyValue, EnumDoublePropertyValueImpl>((IEnumDoublePropertyValue)obj);

             if (obj is IEnumIntItem)
                return GetObjectData<IEnumIntItem, EnumIntItemImpl>((IEnumIntItem)obj);

             if (obj is IEnumIntPropertyDefinition)
                return GetObjectData<IEnumIntPropertyDefinition, EnumIntPropertyDefinitionImpl>((IEnumIntPropertyDefinition)obj);

             if (obj is IEnumIntPropertyValue)
                return GetObjectData<IEnumIntPropertyValue, EnumIntPropertyValueImpl>((IEnumIntPropertyValue)obj);

             // The untyped enum interfaces are reached only by objects that matched none of the
             // typed enum branches above. For example, an object implementing both
             // IEnumIntPropertyDefinition and IEnumPropertyDefinition never gets here.
             if (obj is IEnumPropertyDefinition)
                return GetObjectData<IEnumPropertyDefinition, EnumPropertyDefinitionImpl>((IEnumPropertyDefinition)obj);

             if (obj is IEnumPropertyDefinitionItem)
                return GetObjectData<IEnumPropertyDefinitionItem, EnumPropertyDefinitionItemImpl>((IEnumPropertyDefinitionItem)obj);

             if (obj is IEnumPropertyValue)
                return GetObjectData<IEnumPropertyValue, EnumPropertyValueImpl>((IEnumPropertyValue)obj);

             if (obj is IEnumStringItem)
                return GetObjectData<IEnumStringItem, EnumStringItemImpl>((IEnumStringItem)obj);

             if (obj is IEnumStringPropertyDefinition)
                return GetObjectData<IEnumStringPropertyDefinition, EnumStringPropertyDefinitionImpl>((IEnumStringPropertyDefinition)obj);

             if (obj is IEnumStringPropertyValue)
                return GetObjectData<IEnumStringPropertyValue, EnumStringPropertyValueImpl>((IEnumStringPropertyValue)obj);

             // IEnumWithDescriptionItem comes after every other enum interface. If an item type
             // also implemented one of the typed item interfaces, that earlier branch would take
             // it.
             if (obj is IEnumWithDescriptionItem)
                return GetObjectData<IEnumWithDescriptionItem, EnumWithDescriptionItemImpl>((IEnumWithDescriptionItem)obj);

             if (obj is IEvaluationPropertyInfo)
                return GetObjectData<IEvaluationPropertyInfo, EvaluationPropertyInfoImpl>((IEvaluationPropertyInfo)obj);

             // IEventLogRoot is tested before IEventLogTree, and both come before IEventRecord. In
             // this group the first matching name alone decides the Impl.
             if (obj is IEventLogRoot)
                return GetObjectData<IEventLogRoot, EventLogRootImpl>((IEventLogRoot)obj);

             if (obj is IEventLogTree)
                return GetObjectData<IEventLogTree, EventLogTreeImpl>((IEventLogTree)obj);

             if (obj is IEventRecord)
                return GetObjectData<IEventRecord, EventRecordImpl>((IEventRecord)obj);

             // IExternalAuthorization is one of several configuration-style interfaces. It goes
             // through the same GetObjectData path as the data objects, with no special handling.
             if (obj is IExternalAuthorization)
                return GetObjectData<IExternalAuthorization, ExternalAuthorizationImpl>((IExternalAuthorization)obj);

             // Favorites catalog, group and tree are three separate branches. Because ICatalog,
             // IGroup and IClassificationTree are positioned independently, an object with both a
             // Favorites interface and its general form goes to whichever name is tested first.
             if (obj is IFavoritesCatalog)
                return GetObjectData<IFavoritesCatalog, FavoritesCatalogImpl>((IFavoritesCatalog)obj);

             if (obj is IFavoritesGroup)
                return GetObjectData<IFavoritesGroup, FavoritesGroupImpl>((IFavoritesGroup)obj);

             if (obj is IFavoritesTree)
                return GetObjectData<IFavoritesTree, FavoritesTreeImpl>((IFavoritesTree)obj);

             // IFile has a single branch. No other interface in the chain begins with that name,
             // so only objects matched by an earlier interface could skip it.
             if (obj is IFile)
                return GetObjectData<IFile, FileImpl>((IFile)obj);

             // IFinishEvent precedes IFinishEventDefinition. The same event-then-definition order
             // holds for IStartEvent and IStartEventDefinition, so a combined object would take
             // the event branch.
             if (obj is IFinishEvent)
                return GetObjectData<IFinishEvent, FinishEventImpl>((IFinishEvent)obj);

             if (obj is IFinishEventDefinition)
                return GetObjectData<IFinishEventDefinition, FinishEventDefinitionImpl>((IFinishEventDefinition)obj);

             // IFormula is tested ahead of IFormulaCatalog, IFormulaGroup, IFormulaParameter and
             // IFormulaTree. An object that also implemented IFormula would be returned as
             // FormulaImpl data, whichever of these it carried.
             if (obj is IFormula)
                return GetObjectData<IFormula, FormulaImpl>((IFormula)obj);

             if (obj is IFormulaCatalog)
                return GetObjectData<IFormulaCatalog, FormulaCatalogImpl>((IFormulaCatalog)obj);

             if (obj is IFormulaGroup)
                return GetObjectData<IFormulaGroup, FormulaGroupImpl>((IFormulaGroup)obj);

             if (obj is IFormulaParameter)
                return GetObjectData<IFormulaParameter, FormulaParameterImpl>((IFormulaParameter)obj);

             if (obj is IFormulaTree)
                return GetObjectData<IFormulaTree, FormulaTreeImpl>((IFormulaTree)obj);

             // IFullMetaInformation and IFullTextIndex are adjacent but unrelated by name. Their
             // order affects only an object implementing both.
             if (obj is IFullMetaInformation)
                return GetObjectData<IFullMetaInformation, FullMetaInformationImpl>((IFullMetaInformation)obj);

             if (obj is IFullTextIndex)
                return GetObjectData<IFullTextIndex, FullTextIndexImpl>((IFullTextIndex)obj);

             // IGateway comes before IGatewayDefinition. Like the lanes, sequence flows and user
             // tasks, the runtime interface is tested ahead of its Definition.
             if (obj is IGateway)
                return GetObjectData<IGateway, GatewayImpl>((IGateway)obj);

             if (obj is IGatewayDefinition)
                return GetObjectData<IGatewayDefinition, GatewayDefinitionImpl>((IGatewayDefinition)obj);

             // IGroup comes after IDocumentGroup, IFavoritesGroup and IFormulaGroup but before
             // ILinkDefGroup, IMultiGroup, IPropDefGroup, IViewpointGroup and the two RecordsGroup
             // interfaces. Any of the later ones combined with IGroup would be shadowed here.
             if (obj is IGroup)
                return GetObjectData<IGroup, GroupImpl>((IGroup)obj);

             // IGroupRight and IGroupSecurity follow IGroup. If an object implemented IGroup as
             // well, it would already have returned through GroupImpl.
             if (obj is IGroupRight)
                return GetObjectData<IGroupRight, GroupRightImpl>((IGroupRight)obj);

             if (obj is IGroupSecurity)
                return GetObjectData<IGroupSecurity, GroupSecurityImpl>((IGroupSecurity)obj);

             if (obj is IGuidPropertyDefinition)
                return GetObjectData<IGuidPropertyDefinition, GuidPropertyDefinitionImpl>((IGuidPropertyDefinition)obj);

             if (obj is IGuidPropertyValue)
                return GetObjectData<IGuidPropertyValue, GuidPropertyValueImpl>((IGuidPropertyValue)obj);

             // IHierarchicalTableSettings and IUserTableSettings are separate branches and share
             // no position rule with ITable. For an object carrying several of these, the
             // alphabetical position of the names alone picks the Impl.
             if (obj is IHierarchicalTableSettings)
                return GetObjectData<IHierarchicalTableSettings, HierarchicalTableSettingsImpl>((IHierarchicalTableSettings)obj);

             if (obj is IImagePropertyDefinition)
                return GetObjectData<IImagePropertyDefinition, ImagePropertyDefinitionImpl>((IImagePropertyDefinition)obj);

             if (obj is IImagePropertyValue)
                return GetObjectData<IImagePropertyValue, ImagePropertyValueImpl>((IImagePropertyValue)obj);

             if (obj is IIntegerPropertyDefinition)
                return GetObjectData<IIntegerPropertyDefinition, IntegerPropertyDefinitionImpl>((IIntegerPropertyDefinition)obj);

             if (obj is IIntegerPropertyValue)
                return GetObjectData<IIntegerPropertyValue, IntegerPropertyValueImpl>((IIntegerPropertyValue)obj);

             // IJoinPointsCount uses the same generic call as the domain objects. The type
             // arguments alone select how GetObjectData builds its result.
             if (obj is IJoinPointsCount)
                return GetObjectData<IJoinPointsCount, JoinPointsCountImpl>((IJoinPointsCount)obj);

             // ILane precedes ILaneDefinition. An object implementing both would get LaneImpl
             // data.
             if (obj is ILane)
                return GetObjectData<ILane, LaneImpl>((ILane)obj);

             if (obj is ILaneDefinition)
                return GetObjectData<ILaneDefinition, LaneDefinitionImpl>((ILaneDefinition)obj);

             // ILink precedes ILinkableEndsTree, ILinkDefCatalog, ILinkDefClassificationTree,
             // ILinkDefGroup, ILinkDefinition, ILinkDefinitionEnd, ILinkedPropertyInfo and
             // ILinkInstance. Any of those also implementing ILink would be handled as LinkImpl.
             if (obj is ILink)
                return GetObjectData<ILink, LinkImpl>((ILink)obj);

             if (obj is ILinkableEndsTree)
                return GetObjectData<ILinkableEndsTree, LinkableEndsTreeImpl>((ILinkableEndsTree)obj);

             if (obj is ILinkDefCatalog)
                return GetObjectData<ILinkDefCatalog, LinkDefCatalogImpl>((ILinkDefCatalog)obj);

             if (obj is ILinkDefClassificationTree)
                return GetObjectData<ILinkDefClassificationTree, LinkDefClassificationTreeImpl>((ILinkDefClassificationTree)obj);

             if (obj is ILinkDefGroup)
                return GetObjectData<ILinkDefGroup, LinkDefGroupImpl>((ILinkDefGroup)obj);

             // ILinkDefinition precedes ILinkDefinitionEnd, matching the order used for
             // IComparingConditionDefinition and its End interface.
             if (obj is ILinkDefinition)
                return GetObjectData<ILinkDefinition, LinkDefinitionImpl>((ILinkDefinition)obj);

             if (obj is ILinkDefinitionEnd)
                return GetObjectData<ILinkDefinitionEnd, LinkDefinitionEndImpl>((ILinkDefinitionEnd)obj);

             // ILinkedPropertyInfo and IEvaluationPropertyInfo are both info interfaces, and the
             // Evaluation one is tested much earlier. That earlier branch would win for an object
             // carrying both.
             if (obj is ILinkedPropertyInfo)
                return GetObjectData<ILinkedPropertyInfo, LinkedPropertyInfoImpl>((ILinkedPropertyInfo)obj);

             if (obj is ILinkInstance)
                return GetObjectData<ILinkInstance, LinkInstanceImpl>((ILinkInstance)obj);

             // IMailNotificationSystem is tested before INotificationSystem. A mail notification
             // object that also implemented the general interface would get
             // MailNotificationSystemImpl.
             if (obj is IMailNotificationSystem)
                return GetObjectData<IMailNotificationSystem, MailNotificationSystemImpl>((IMailNotificationSystem)obj);

             if (obj is IMeasureClassificationTree)
                return GetObjectData<IMeasureClassificationTree, MeasureClassificationTreeImpl>((IMeasureClassificationTree)obj);

             // IMeasureEntity precedes IMeasureUnit, and IMeasureClassificationTree precedes both.
             // A combined object takes the earliest of these.
             if (obj is IMeasureEntity)
                return GetObjectData<IMeasureEntity, MeasureEntityImpl>((IMeasureEntity)obj);

             if (obj is IMeasureUnit)
                return GetObjectData<IMeasureUnit, MeasureUnitImpl>((IMeasureUnit)obj);

             // IMultiCatalogedItem and IMultiGroup sit far from ICatalog and IGroup. If an object
             // combined them, the general ICatalog or IGroup branch would run first.
             if (obj is IMultiCatalogedItem)
                return GetObjectData<IMultiCatalogedItem, MultiCatalogedItemImpl>((IMultiCatalogedItem)obj);

             if (obj is IMultiGroup)
                return GetObjectData<IMultiGroup, MultiGroupImpl>((IMultiGroup)obj);

             if (obj is INestedContractPropertySourceWrapper)
                return GetObjectData<INestedContractPropertySourceWrapper, NestedContractPropertySourceWrapperImpl>((INestedContractPropertySourceWrapper)obj);

             // INotificationSystem is reached only by objects that failed the
             // IMailNotificationSystem test above, along with every other earlier test.
             if (obj is INotificationSystem)
                return GetObjectData<INotificationSystem, NotificationSystemImpl>((INotificationSystem)obj);

             if (obj is INumerator)
                return GetObjectData<INumerator, NumeratorImpl>((INumerator)obj);

             if (obj is IOpticPropertyDefinition)
                return GetObjectData<IOpticPropertyDefinition, OpticPropertyDefinitionImpl>((IOpticPropertyDefinition)obj);

             if (obj is IOpticPropertyValue)
                return GetObjectData<IOpticPropertyValue, OpticPropertyValueImpl>((IOpticPropertyValue)obj);

             // IOverlappedAppointedConcept is tested long after both IAppointedConcept and
             // IConcept. It is reached only by objects implementing neither of those.
             if (obj is IOverlappedAppointedConcept)
                return GetObjectData<IOverlappedAppointedConcept, OverlappedAppointedConceptImpl>((IOverlappedAppointedConcept)obj);

             // IOwnedDocument follows IDocument by many branches. An owned document that also
             // implemented IDocument would return as DocumentImpl data.
             if (obj is IOwnedDocument)
                return GetObjectData<IOwnedDocument, OwnedDocumentImpl>((IOwnedDocument)obj);

             // IPermission precedes IPermissionItem. A combined object gets PermissionImpl.
             if (obj is IPermission)
                return GetObjectData<IPermission, PermissionImpl>((IPermission)obj);

             if (obj is IPermissionItem)
                return GetObjectData<IPermissionItem, PermissionItemImpl>((IPermissionItem)obj);

             if (obj is IPosition)
                return GetObjectData<IPosition, PositionImpl>((IPosition)obj);

             if (obj is IPropDefCatalog)
                return GetObjectData<IPropDefCatalog, PropDefCatalogImpl>((IPropDefCatalog)obj);

             if (obj is IPropDefClassificationTree)
                return GetObjectData<IPropDefClassificationTree, PropDefClassificationTreeImpl>((IPropDefClassificationTree)obj);

             if (obj is IPropDefGroup)
                return GetObjectData<IPropDefGroup, PropDefGroupImpl>((IPropDefGroup)obj);

             // IProperty follows the typed Binary through Optic property interfaces but precedes
             // the Rtf, Set, String and Table property interfaces. Any of the later ones combined
             // with IProperty would be handled as PropertyImpl.
             if (obj is IProperty)
                return GetObjectData<IProperty, PropertyImpl>((IProperty)obj);

             // IPropertyOwnerScopeItem is handled here with GetObjectData. The related
             // IPropertyOwnerScope has its own branch at the end of the chain, so an object
             // carrying both ends in this one.
             if (obj is IPropertyOwnerScopeItem)
                return GetObjectData<IPropertyOwnerScopeItem, PropertyOwnerScopeItemImpl>((IPropertyOwnerScopeItem)obj);

             // IPropertySource is reached only after IConceptPropertySource and
             // IConceptPropertySourceTree have failed to match.
             if (obj is IPropertySource)
                return GetObjectData<IPropertySource, PropertySourceImpl>((IPropertySource)obj);

             // Messaging and SSL configuration objects use the same dispatch as domain objects.
             // The interface and Impl pair is the only thing that distinguishes them.
             if (obj is IRabbitMqConfiguration)
                return GetObjectData<IRabbitMqConfiguration, RabbitMqConfigurationImpl>((IRabbitMqConfiguration)obj);

             // IReference precedes IReferenceRight and IReferenceSecurity, so a combined object
             // would get ReferenceImpl.
             if (obj is IReference)
                return GetObjectData<IReference, ReferenceImpl>((IReference)obj);

             if (obj is IReferenceRight)
                return GetObjectData<IReferenceRight, ReferenceRightImpl>((IReferenceRight)obj);

             if (obj is IReferenceSecurity)
                return GetObjectData<IReferenceSecurity, ReferenceSecurityImpl>((IReferenceSecurity)obj);

             // IRestrictedList precedes IRestrictedListGroupPropertyOwnerItem, IRestrictedListRole
             // and IRestrictedListUserOptions. IUserOptionsForRestrictedList, which is named the
             // other way round, is tested much later.
             if (obj is IRestrictedList)
                return GetObjectData<IRestrictedList, RestrictedListImpl>((IRestrictedList)obj);

             if (obj is IRestrictedListGroupPropertyOwnerItem)
                return GetObjectData<IRestrictedListGroupPropertyOwnerItem, RestrictedListGroupPropertyOwnerItemImpl>((IRestrictedListGroupPropertyOwnerItem)obj);

             if (obj is IRestrictedListRole)
                return GetObjectData<IRestrictedListRole, RestrictedListRoleImpl>((IRestrictedListRole)obj);

             if (obj is IRestrictedListUserOptions)
                return GetObjectData<IRestrictedListUserOptions, RestrictedListUserOptionsImpl>((IRestrictedListUserOptions)obj);

             // IRole comes after IRestrictedListRole. A restricted list role that also implemented
             // IRole would already have returned as RestrictedListRoleImpl.
             if (obj is IRole)
                return GetObjectData<IRole, RoleImpl>((IRole)obj);

             if (obj is IRtfPropertyDefinition)
                return GetObjectData<IRtfPropertyDefinition, RtfPropertyDefinitionImpl>((IRtfPropertyDefinition)obj);

             if (obj is IRtfPropertyValue)
                return GetObjectData<IRtfPropertyValue, RtfPropertyValueImpl>((IRtfPropertyValue)obj);

             if (obj is IRunTimeClassifierReflection)
                return GetObjectData<IRunTimeClassifierReflection, RunTimeClassifierReflectionImpl>((IRunTimeClassifierReflection)obj);

             // IScopeTree is never reached by an object implementing IScopeClassificationTree,
             // because that interface is tested first of all.
             if (obj is IScopeTree)
                return GetObjectData<IScopeTree, ScopeTreeImpl>((IScopeTree)obj);

             // ISecurityManager and ISecurityTree are separate from the Catalog, Group, Reference,
             // Structure and StructureConcept security interfaces. Each is matched only by its own
             // exact name.
             if (obj is ISecurityManager)
                return GetObjectData<ISecurityManager, SecurityManagerImpl>((ISecurityManager)obj);

             if (obj is ISecurityTree)
                return GetObjectData<ISecurityTree, SecurityTreeImpl>((ISecurityTree)obj);

             // ISequenceFlow precedes ISequenceFlowDefinition, following the rule of runtime
             // interface first and definition second.
             if (obj is ISequenceFlow)
                return GetObjectData<ISequenceFlow, SequenceFlowImpl>((ISequenceFlow)obj);

             if (obj is ISequenceFlowDefinition)
                return GetObjectData<ISequenceFlowDefinition, SequenceFlowDefinitionImpl>((ISequenceFlowDefinition)obj);

             if (obj is ISerialNumbers)
                return GetObjectData<ISerialNumbers, SerialNumbersImpl>((ISerialNumbers)obj);

             // ISession precedes ISessionMetadata, ISessionObjects and ISessionRecordsGroup. If a
             // session object also exposed one of those, it would get SessionImpl.
             if (obj is ISession)
                return GetObjectData<ISession, SessionImpl>((ISession)obj);

             if (obj is ISessionMetadata)
                return GetObjectData<ISessionMetadata, SessionMetadataImpl>((ISessionMetadata)obj);

             if (obj is ISessionObjects)
                return GetObjectData<ISessionObjects, SessionObjectsImpl>((ISessionObjects)obj);

             if (obj is ISessionRecordsGroup)
                return GetObjectData<ISessionRecordsGroup, SessionRecordsGroupImpl>((ISessionRecordsGroup)obj);

             // ISetPropertyDefinition precedes ISetPropertyDefinitionItem. For a combined object
             // the Item branch would not run.
             if (obj is ISetPropertyDefinition)
                return GetObjectData<ISetPropertyDefinition, SetPropertyDefinitionImpl>((ISetPropertyDefinition)obj);

             if (obj is ISetPropertyDefinitionItem)
                return GetObjectData<ISetPropertyDefinitionItem, SetPropertyDefinitionItemImpl>((ISetPropertyDefinitionItem)obj);

             if (obj is ISetPropertyValue)
                return GetObjectData<ISetPropertyValue, SetPropertyValueImpl>((ISetPropertyValue)obj);

             // ISimilarCharacters precedes ISimilarCharactersTable. Neither is related to ITable
             // in the chain, which is tested later.
             if (obj is ISimilarCharacters)
                return GetObjectData<ISimilarCharacters, SimilarCharactersImpl>((ISimilarCharacters)obj);

             if (obj is ISimilarCharactersTable)
                return GetObjectData<ISimilarCharactersTable, SimilarCharactersTableImpl>((ISimilarCharactersTable)obj);

             if (obj is ISimpleCondition)
                return GetObjectData<ISimpleCondition, SimpleConditionImpl>((ISimpleCondition)obj);

             if (obj is ISslConfiguration)
                return GetObjectData<ISslConfiguration, SslConfigurationImpl>((ISslConfiguration)obj);

             if (obj is IStartEvent)
                return GetObjectData<IStartEvent, StartEventImpl>((IStartEvent)obj);

             if (obj is IStartEventDefinition)
                return GetObjectData<IStartEventDefinition, StartEventDefinitionImpl>((IStartEventDefinition)obj);

             if (obj is IStatisticItem)
                return GetObjectData<IStatisticItem, StatisticItemImpl>((IStatisticItem)obj);

             // IStorage precedes ITicketStructureItemContextStorage. That later interface would be
             // shadowed here only if an object also implemented IStorage.
             if (obj is IStorage)
                return GetObjectData<IStorage, StorageImpl>((IStorage)obj);

             if (obj is IStoredCondition)
                return GetObjectData<IStoredCondition, StoredConditionImpl>((IStoredCondition)obj);

             // IStringAttribute sits before IStringPropertyDefinition and IStringPropertyValue.
             // Name order alone decides precedence among them.
             if (obj is IStringAttribute)
                return GetObjectData<IStringAttribute, StringAttributeImpl>((IStringAttribute)obj);

             if (obj is IStringPropertyDefinition)
                return GetObjectData<IStringPropertyDefinition, StringPropertyDefinitionImpl>((IStringPropertyDefinition)obj);

             if (obj is IStringPropertyValue)
                return GetObjectData<IStringPropertyValue, StringPropertyValueImpl>((IStringPropertyValue)obj);

             // IStructureConceptRight and IStructureConceptSecurity precede IStructureRight and
             // IStructureSecurity. An object combining the concept and plain forms would get the
             // concept Impl.
             if (obj is IStructureConceptRight)
                return GetObjectData<IStructureConceptRight, StructureConceptRightImpl>((IStructureConceptRight)obj);

             if (obj is IStructureConceptSecurity)
                return GetObjectData<IStructureConceptSecurity, StructureConceptSecurityImpl>((IStructureConceptSecurity)obj);

             if (obj is IStructureRight)
                return GetObjectData<IStructureRight, StructureRightImpl>((IStructureRight)obj);

             if (obj is IStructureSecurity)
                return GetObjectData<IStructureSecurity, StructureSecurityImpl>((IStructureSecurity)obj);

             // ITable precedes every ITable-prefixed interface: cell, cell value, column, column
             // definition, the table property interfaces and row. A table-related object that also
             // implemented ITable would be returned as TableImpl data.
             if (obj is ITable)
                return GetObjectData<ITable, TableImpl>((ITable)obj);

             if (obj is ITableCell)
                return GetObjectData<ITableCell, TableCellImpl>((ITableCell)obj);

             if (obj is ITableCellValue)
                return GetObjectData<ITableCellValue, TableCellValueImpl>((ITableCellValue)obj);

             if (obj is ITableColumn)
                return GetObjectData<ITableColumn, TableColumnImpl>((ITableColumn)obj);

             if (obj is ITableColumnDefinition)
                return GetObjectData<ITableColumnDefinition, TableColumnDefinitionImpl>((ITableColumnDefinition)obj);

             if (obj is ITablePropertyDefinition)
                return GetObjectData<ITablePropertyDefinition, TablePropertyDefinitionImpl>((ITablePropertyDefinition)obj);

             if (obj is ITablePropertyDefinitionColumn)
                return GetObjectData<ITablePropertyDefinitionColumn, TablePropertyDefinitionColumnImpl>((ITablePropertyDefinitionColumn)obj);

             // ITablePropertyRow is tested before ITableRow, and ITablePropertyValue before
             // ITablePropertyValueColumn. Where one object carried both members of such a pair,
             // the earlier branch would win.
             if (obj is ITablePropertyRow)
                return GetObjectData<ITablePropertyRow, TablePropertyRowImpl>((ITablePropertyRow)obj);

             if (obj is ITablePropertyValue)
                return GetObjectData<ITablePropertyValue, TablePropertyValueImpl>((ITablePropertyValue)obj);

             if (obj is ITablePropertyValueColumn)
                return GetObjectData<ITablePropertyValueColumn, TablePropertyValueColumnImpl>((ITablePropertyValueColumn)obj);

             if (obj is ITableRow)
                return GetObjectData<ITableRow, TableRowImpl>((ITableRow)obj);

             // ITicket precedes all the other ITicket and ITickets interfaces, so a ticket-related
             // object also implementing ITicket would get TicketImpl.
             if (obj is ITicket)
                return GetObjectData<ITicket, TicketImpl>((ITicket)obj);

             if (obj is ITicketConceptAppointer)
                return GetObjectData<ITicketConceptAppointer, TicketConceptAppointerImpl>((ITicketConceptAppointer)obj);

             if (obj is ITicketMessage)
                return GetObjectData<ITicketMessage, TicketMessageImpl>((ITicketMessage)obj);

             if (obj is ITicketMigrationManager)
                return GetObjectData<ITicketMigrationManager, TicketMigrationManagerImpl>((ITicketMigrationManager)obj);

             if (obj is ITicketsCategory)
                return GetObjectData<ITicketsCategory, TicketsCategoryImpl>((ITicketsCategory)obj);

             if (obj is ITicketsLog)
                return GetObjectData<ITicketsLog, TicketsLogImpl>((ITicketsLog)obj);

             // ITicketsLog precedes ITicketsLogRecord. A log that also implemented the record
             // interface would take the log branch.
             if (obj is ITicketsLogRecord)
                return GetObjectData<ITicketsLogRecord, TicketsLogRecordImpl>((ITicketsLogRecord)obj);

             if (obj is ITicketsManager)
                return GetObjectData<ITicketsManager, TicketsManagerImpl>((ITicketsManager)obj);

             if (obj is ITicketStructureItemContext)
                return GetObjectData<ITicketStructureItemContext, TicketStructureItemContextImpl>((ITicketStructureItemContext)obj);

             // ITicketStructureItemContextStorage comes after ITicketStructureItemContext and far
             // after IStorage. It is reached only when neither of those matched.
             if (obj is ITicketStructureItemContextStorage)
                return GetObjectData<ITicketStructureItemContextStorage, TicketStructureItemContextStorageImpl>((ITicketStructureItemContextStorage)obj);

             if (obj is IToastMessage)
                return GetObjectData<IToastMessage, ToastMessageImpl>((IToastMessage)obj);

             // ITransaction precedes ITransactionRecordsGroup. ISessionRecordsGroup is a separate,
             // earlier branch.
             if (obj is ITransaction)
                return GetObjectData<ITransaction, TransactionImpl>((ITransaction)obj);

             if (obj is ITransactionRecordsGroup)
                return GetObjectData<ITransactionRecordsGroup, TransactionRecordsGroupImpl>((ITransactionRecordsGroup)obj);

             // ITreeNode is tested after every Tree interface in the chain. A tree object that
             // also implemented ITreeNode would be handled as its tree type, and this branch would
             // not run for it.
             if (obj is ITreeNode)
                return GetObjectData<ITreeNode, TreeNodeImpl>((ITreeNode)obj);

             // IUser precedes IUserNotificationOptions, IUserOptions,
             // IUserOptionsForRestrictedList, IUserTableSettings, IUserTask and
             // IUserTaskDefinition. IAdditionalUserOptions and IRestrictedListUserOptions come
             // earlier still.
             if (obj is IUser)
                return GetObjectData<IUser, UserImpl>((IUser)obj);

             if (obj is IUserNotificationOptions)
                return GetObjectData<IUserNotificationOptions, UserNotificationOptionsImpl>((IUserNotificationOptions)obj);

             // IUserOptions precedes IUserOptionsForRestrictedList. An object implementing both
             // would return through UserOptionsImpl.
             if (obj is IUserOptions)
                return GetObjectData<IUserOptions, UserOptionsImpl>((IUserOptions)obj);

             if (obj is IUserOptionsForRestrictedList)
                return GetObjectData<IUserOptionsForRestrictedList, UserOptionsForRestrictedListImpl>((IUserOptionsForRestrictedList)obj);

             if (obj is IUserTableSettings)
                return GetObjectData<IUserTableSettings, UserTableSettingsImpl>((IUserTableSettings)obj);

             // IUserTask precedes IUserTaskDefinition, so a combined object would get
             // UserTaskImpl.
             if (obj is IUserTask)
                return GetObjectData<IUserTask, UserTaskImpl>((IUserTask)obj);

             if (obj is IUserTaskDefinition)
                return GetObjectData<IUserTaskDefinition, UserTaskDefinitionImpl>((IUserTaskDefinition)obj);

             // IViewpoint precedes the 2d and 3d factory tables, catalog, factory table row, group
             // and table definition interfaces. Any of them also implementing IViewpoint would get
             // ViewpointImpl.
             if (obj is IViewpoint)
                return GetObjectData<IViewpoint, ViewpointImpl>((IViewpoint)obj);

             if (obj is IViewpoint2dFactoryTable)
                return GetObjectData<IViewpoint2dFactoryTable, Viewpoint2dFactoryTableImpl>((IViewpoint2dFactoryTable)obj);

             if (obj is IViewpoint3dFactoryTable)
                return GetObjectData<IViewpoint3dFactoryTable, Viewpoint3dFactoryTableImpl>((IViewpoint3dFactoryTable)obj);

             if (obj is IViewpointCatalog)
                return GetObjectData<IViewpointCatalog, ViewpointCatalogImpl>((IViewpointCatalog)obj);

             if (obj is IViewpointFactoryTableRow)
                return GetObjectData<IViewpointFactoryTableRow, ViewpointFactoryTableRowImpl>((IViewpointFactoryTableRow)obj);

             if (obj is IViewpointGroup)
                return GetObjectData<IViewpointGroup, ViewpointGroupImpl>((IViewpointGroup)obj);

             // This is the last GetObjectData branch. A new interface must be inserted above the
             // IPropertyOwnerScope branch and the final return, and ahead of any broader interface
             // it also implements, or its branch would never be reached.
             if (obj is IViewpointTableDefinition)
                return GetObjectData<IViewpointTableDefinition, ViewpointTableDefinitionImpl>((IViewpointTableDefinition)obj);

             // Only this branch avoids GetObjectData. It calls EnsureObjectImpl with
             // PropertyOwnerScopeImpl, o cast to the engine's IIdentificable, the
             // Meta.PropertyOwnerScope entry, o itself, and an identifier built by
             // ApiObjectIdentifierConverter from o.Identifier. It then returns GetData(0) on that
             // result. The explicit cast throws InvalidCastException if o does not implement
             // IIdentificable, and IPropertyOwnerScopeItem and every earlier interface take
             // precedence over this branch.
             if (obj is IPropertyOwnerScope o)
                return EnsureObjectImpl<PropertyOwnerScopeImpl>((Welletec.Polynom.Engine.Common.Interfaces.IIdentificable)o, Meta.PropertyOwnerScope, o, ApiObjectIdentifierConverter.CreateApiObjectIdentifier(o.Identifier))
                    .GetData(0);

             // Null and objects matching none of the interfaces come back as the same reference.
             // Callers thus get either the result of GetObjectData or GetData, or their own input,
             // and an unsupported type is passed through rather than rejected.
             return obj;
        }

    }
}
