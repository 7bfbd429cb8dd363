/*
 * Builds one process-wide registry of metadata objects inside a static constructor, in three
 * phases. First come the Intf metas. Then come the metas for each ObjectType, and each of these is
 * handed the Intf metas it carries. Last, Init builds the scope, license and async-operation
 * metas. ApplyMemberClassifiers then reads every public property by reflection and gives each
 * attribute, collection and operation of every classifier meta it finds a sequential ushort uid.
 * It records the uid in a private dictionary and calls ApplyClassifier on that classifier.
 * GetMemberMeta turns a uid back into its member meta. The order matters: Intf metas before their
 * users, Init before numbering, numbering last.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Metadata.Meta;

/// <summary>
/// Every member is static, and the static constructor fills them the first time any member of Meta
/// is touched. If any meta constructor, the Init step or an ApplyClassifier call throws during that
/// run, the runtime reports a TypeInitializationException, and every later access to Meta in the
/// same process fails the same way.
/// </summary>
public static class Meta
{
    /// <summary>
    /// Maps each member uid to its member meta; keys are the ushort values handed out from 0 upward
    /// by ApplyMemberClassifiers. This static field initializer runs before the static constructor
    /// body, so the dictionary already exists when the numbering pass fills it. The code here only
    /// adds entries and never removes them.
    /// </summary>
    private static readonly Dictionary<ushort, MemberMeta> MemberMetas = new ();

    //=================================== Static Creation ===================================

    public static Guid TableNullFilterValue = Guid.Parse("5BAA44F4-8863-493F-B0BF-3ABD1ABD8535");

    /// <summary>
    /// '\x9' is the tab character written as a hex escape. Like TableNullFilterValue above, this is
    /// a public static field that is not readonly, so any code can reassign it for the whole
    /// process. Because it is a field and not a property, the reflection pass in
    /// ApplyMemberClassifiers never sees it.
    /// </summary>
    public static char CallbackParametersDelimiter = '\x9';

    /// <summary>
    /// A writable public static field, so a reassignment anywhere changes the name for every later
    /// reader in the process. As with the two fields above, GetProperties does not return fields,
    /// so it takes no part in member numbering.
    /// </summary>
    public static string CheckAcessCallbackName = "CheckAccess";

    /// <summary>
    /// Runs once, before the first use of any static member. The body has a strict order: the Intf
    /// metas, then the ObjectType metas that take them as arguments, then Init, then
    /// ApplyMemberClassifiers. Moving a statement across these phases can hand a constructor a
    /// null, or leave a meta out of member numbering.
    /// </summary>
    static Meta()
    {
        // ApiObject and BusinessProcessItemDefinition further down are both created with
        // ObjectType.AbstractClass. An ObjectType value therefore does not pick out a single meta
        // in this registry; the property through which a meta is reached does. ApiObject receives
        // no Intf metas.
        ApiObject = new ApiObjectMeta(ObjectType.AbstractClass);
        // The Intf metas are built before everything else because later constructor calls read
        // these properties as arguments. An unassigned static property still holds null, so a meta
        // constructed before one of its Intf metas would be given null for it.
        // IntfAbleToBeFavorite and IntfAbleToBeRecent are passed together: Document, Element,
        // MultiCatalogedItem and Viewpoint each get both.
        IntfAbleToBeFavorite = new IntfAbleToBeFavoriteMeta();
        IntfAbleToBeRecent = new IntfAbleToBeRecentMeta();
        // In every constructor call in this body that passes IntfAbleToHaveChangeableName,
        // IntfAbleToHaveName is passed as well. LinkDefinition, BaseCatalog and the catalog metas
        // of the Favorites, Formula, LinkDef and PropDef kinds get IntfAbleToHaveName without the
        // changeable one.
        IntfAbleToHaveChangeableName = new IntfAbleToHaveChangeableNameMeta();
        IntfAbleToHaveClassId = new IntfAbleToHaveClassIdMeta();
        IntfAbleToHaveDescription = new IntfAbleToHaveDescriptionMeta();
        // Passed only to Element and Viewpoint below. IntfAbleToHaveUniqueId and
        // IntfSerialNumberOwner go to Document, Element and Viewpoint.
        IntfAbleToHaveElementFactoryLocation = new IntfAbleToHaveElementFactoryLocationMeta();
        // Passed to Department, Position, Role, SecurityAccessSubject, SecurityElement and User.
        // Each of these six also receives IntfCodeableApiObject and IntfAbleToHaveDescription.
        IntfAbleToHaveExternalId = new IntfAbleToHaveExternalIdMeta();
        // Passed to Catalog, DocumentGroup, Group, MultiGroup, Reference and ViewpointGroup.
        // DocumentCatalog and ViewpointCatalog do not receive it, although they share most of
        // their other Intf metas with Catalog.
        IntfAbleToHaveIcon = new IntfAbleToHaveIconMeta();
        IntfAbleToHaveId = new IntfAbleToHaveIdMeta();
        IntfAbleToHaveName = new IntfAbleToHaveNameMeta();
        IntfAbleToHaveUniqueId = new IntfAbleToHaveUniqueIdMeta();
        IntfAbsoluteCodeableApiObject = new IntfAbsoluteCodeableApiObjectMeta();
        // Passed only to ApprovementStage and TicketStructureItemContextStorage. The
        // AccountableSecurityElementsContainer meta itself, built a little further down, gets no
        // Intf metas.
        IntfAccountableSecurityElementsContainerOwner = new IntfAccountableSecurityElementsContainerOwnerMeta();
        // Passed to Document, Element and Group. Group is the only one of the group and catalog
        // metas that receives it.
        IntfApplicableApiObject = new IntfApplicableApiObjectMeta();
        IntfBaseGroupMember = new IntfBaseGroupMemberMeta();
        IntfBaseGroupOwner = new IntfBaseGroupOwnerMeta();
        // Passed only to FinishEventDefinition and UserTaskDefinition. StartEventDefinition and
        // the other business-process metas get only their ObjectType.
        IntfBusinessProcessItemDefinitionWithInputCommand = new IntfBusinessProcessItemDefinitionWithInputCommandMeta();
        IntfCatalogWithSecurity = new IntfCatalogWithSecurityMeta();
        IntfCodeableApiObject = new IntfCodeableApiObjectMeta();
        IntfConceptAppointer = new IntfConceptAppointerMeta();
        // Passed only to Concept and TablePropertyDefinition. In both calls it is the first Intf
        // argument after the ObjectType.
        IntfContract = new IntfContractMeta();
        IntfDeleteableApiObject = new IntfDeleteableApiObjectMeta();
        // Passed to Department and SecurityManager, and SecurityManager receives nothing else.
        // Position and Role get the same list as Department minus this entry.
        IntfDepartmentOwner = new IntfDepartmentOwnerMeta();
        IntfDocumentGroupOwner = new IntfDocumentGroupOwnerMeta();
        IntfDocumentOwner = new IntfDocumentOwnerMeta();
        // Passed only to FavoritesCatalog and FavoritesGroup.
        IntfFavoritesStructureItem = new IntfFavoritesStructureItemMeta();
        // Passed to Document and Ticket. Element gets IntfDocumentOwner instead.
        IntfFilesOwner = new IntfFilesOwnerMeta();
        IntfFormulaAppointer = new IntfFormulaAppointerMeta();
        IntfFormulaGroupOwner = new IntfFormulaGroupOwnerMeta();
        IntfFormulaTargetQualifier = new IntfFormulaTargetQualifierMeta();
        IntfGroupOwner = new IntfGroupOwnerMeta();
        // Passed to Document and Element. In both calls it comes first and is followed by
        // IntfPropertyOwner and IntfPropertyValueOwner.
        IntfGroupPropertyOwner = new IntfGroupPropertyOwnerMeta();
        IntfGroupWithSecurity = new IntfGroupWithSecurityMeta();
        // Passed to Element, ElementFactoryTableRow and MultiCatalogedItem.
        // ViewpointFactoryTableRow does not get it.
        IntfLinkable = new IntfLinkableMeta();
        IntfLinkDefGroupOwner = new IntfLinkDefGroupOwnerMeta();
        // Passed to Catalog, Concept and Group.
        IntfLinkScope = new IntfLinkScopeMeta();
        IntfLocateableApiObject = new IntfLocateableApiObjectMeta();
        IntfNamedPropertyOwnerScope = new IntfNamedPropertyOwnerScopeMeta();
        // Passed only to TicketsManager, and TicketsManager receives no other Intf meta.
        IntfNumeratorOwner = new IntfNumeratorOwnerMeta();
        IntfPropDefGroupOwner = new IntfPropDefGroupOwnerMeta();
        IntfPropertyOwner = new IntfPropertyOwnerMeta();
        // Besides the many constructor calls below, Init reads this property for every scope meta
        // it builds. It must therefore be set before Init runs, which holds because Init is called
        // at the end of this constructor.
        IntfPropertyOwnerScope = new IntfPropertyOwnerScopeMeta();
        IntfPropertyQualifier = new IntfPropertyQualifierMeta();
        IntfPropertyValueOwner = new IntfPropertyValueOwnerMeta();
        IntfReferenceEntry = new IntfReferenceEntryMeta();
        IntfSearchConditionTargetQualifier = new IntfSearchConditionTargetQualifierMeta();
        IntfSerialNumberOwner = new IntfSerialNumberOwnerMeta();
        IntfSinglePropertyValueOwner = new IntfSinglePropertyValueOwnerMeta();
        IntfStructureItem = new IntfStructureItemMeta();
        IntfStructureItemWithSecurity = new IntfStructureItemWithSecurityMeta();
        IntfStructureItemWithTableSettings = new IntfStructureItemWithTableSettingsMeta();
        // Passed to Ticket and TicketMessage. Ticket also receives IntfToastPublisher, while
        // IntfToastOwner goes only to User.
        IntfTicketMessagesOwner = new IntfTicketMessagesOwnerMeta();
        IntfToastOwner = new IntfToastOwnerMeta();
        IntfToastPublisher = new IntfToastPublisherMeta();
        // Passed to ViewpointCatalog and ViewpointGroup. The same owner pattern repeats for
        // DocumentGroupOwner, FormulaGroupOwner, LinkDefGroupOwner and PropDefGroupOwner with
        // their own catalog and group metas.
        IntfViewpointGroupOwner = new IntfViewpointGroupOwnerMeta();
        // From here on, each meta receives its own ObjectType value followed by the Intf metas it
        // is given. The order of these constructor calls has no effect on member uids, because
        // ApplyMemberClassifiers sorts the properties by name itself. Metas such as this one,
        // given nothing after the ObjectType, carry no Intf meta at all.
        AccountableSecurityElementsContainer = new AccountableSecurityElementsContainerMeta(ObjectType.AccountableSecurityElementsContainer);
        AdditionalUserOptions = new AdditionalUserOptionsMeta(ObjectType.AdditionalUserOptions);
        AppointedConcept = new AppointedConceptMeta(ObjectType.AppointedConcept);
        // Receives only IntfDeleteableApiObject. AppointedConcept, constructed just above,
        // receives none.
        AppointedFormula = new AppointedFormulaMeta(ObjectType.AppointedFormula, IntfDeleteableApiObject);
        // ApprovementStage and TicketStructureItemContextStorage are the only metas that receive
        // IntfAccountableSecurityElementsContainerOwner.
        ApprovementStage = new ApprovementStageMeta(ObjectType.ApprovementStage
            , IntfAccountableSecurityElementsContainerOwner
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfDeleteableApiObject);
        // BaseCatalog gets a fixed name only. BaseGroup, next, adds IntfAbleToHaveChangeableName
        // and IntfAbleToHaveDescription to the same three Intf metas.
        BaseCatalog = new BaseCatalogMeta(ObjectType.BaseCatalog
            , IntfLocateableApiObject
            , IntfAbleToHaveId
            , IntfAbleToHaveName);
        BaseGroup = new BaseGroupMeta(ObjectType.BaseGroup
            , IntfLocateableApiObject
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        // The same nine Intf metas, in this same order, are passed to each typed
        // property-definition meta in this body. These are Binary, Boolean, Color, DateTime,
        // Double, EnumBool, EnumDouble, EnumInt, Enum, EnumString, EnumWithDescription, Guid,
        // Image, Integer, Optic, PropertyDefinition, Row, Rtf, Set, SimpleRow and String.
        // TablePropertyDefinition instead adds IntfContract and lists its Intf metas in another
        // order.
        BinaryPropertyDefinition = new BinaryPropertyDefinitionMeta(ObjectType.BinaryPropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        // None of the typed property-value metas built here, this one included, receives an Intf
        // meta; each gets only its ObjectType. That also holds for PropertyValue, RawPropertyValue
        // and TablePropertyValue.
        BinaryPropertyValue = new BinaryPropertyValueMeta(ObjectType.BinaryPropertyValue);
        BooleanPropertyDefinition = new BooleanPropertyDefinitionMeta(ObjectType.BooleanPropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        BooleanPropertyValue = new BooleanPropertyValueMeta(ObjectType.BooleanPropertyValue);
        BrokerConfiguration = new BrokerConfigurationMeta(ObjectType.BrokerConfiguration);
        BusinessProcess = new BusinessProcessMeta(ObjectType.BusinessProcess);
        BusinessProcessCommand = new BusinessProcessCommandMeta(ObjectType.BusinessProcessCommand, IntfAbleToHaveName);
        BusinessProcessContext = new BusinessProcessContextMeta(ObjectType.BusinessProcessContext);
        BusinessProcessDefinition = new BusinessProcessDefinitionMeta(ObjectType.BusinessProcessDefinition);
        // The display item receives IntfDeleteableApiObject, while its stored counterpart on the
        // next statement receives nothing beyond its ObjectType.
        BusinessProcessDisplayItem = new BusinessProcessDisplayItemMeta(ObjectType.BusinessProcessDisplayItem
            , IntfDeleteableApiObject);
        BusinessProcessDisplayItemStored = new BusinessProcessDisplayItemStoredMeta(
            ObjectType.BusinessProcessDisplayItemStored);
        BusinessProcessItem = new BusinessProcessItemMeta(ObjectType.BusinessProcessItem);
        // Shares ObjectType.AbstractClass with ApiObject rather than having an ObjectType of its
        // own, and it receives no Intf metas.
        BusinessProcessItemDefinition = new BusinessProcessItemDefinitionMeta(ObjectType.AbstractClass);
        // Catalog, DocumentCatalog, MultiCatalog and ViewpointCatalog each receive
        // IntfCatalogWithSecurity together with IntfStructureItemWithSecurity. The group metas
        // DocumentGroup, Group, MultiGroup and ViewpointGroup receive IntfGroupWithSecurity with
        // IntfStructureItemWithSecurity instead.
        Catalog = new CatalogMeta(ObjectType.Catalog
            , IntfLinkScope
            , IntfPropertyOwnerScope
            , IntfAbleToHaveId
            , IntfGroupOwner
            , IntfBaseGroupOwner
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription
            , IntfAbleToHaveIcon
            , IntfDeleteableApiObject
            , IntfStructureItem
            , IntfCatalogWithSecurity
            , IntfStructureItemWithSecurity
            , IntfStructureItemWithTableSettings
            , IntfFormulaAppointer
            , IntfAbleToHaveClassId
            , IntfConceptAppointer
            , IntfReferenceEntry
            , IntfLocateableApiObject);
        CatalogSecurity = new CatalogSecurityMeta(ObjectType.CatalogSecurity);
        ClassificationTree = new ClassificationTreeMeta(ObjectType.ClassificationTree);
        ColorPropertyDefinition = new ColorPropertyDefinitionMeta(ObjectType.ColorPropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        ColorPropertyValue = new ColorPropertyValueMeta(ObjectType.ColorPropertyValue);
        // ComparingCondition and ComparingConditionForElement get only IntfAbleToHaveName.
        // ComparingConditionDefinitionEnd gets nothing beyond its ObjectType.
        ComparingCondition = new ComparingConditionMeta(ObjectType.ComparingCondition, IntfAbleToHaveName);
        ComparingConditionDefinition = new ComparingConditionDefinitionMeta(ObjectType.ComparingConditionDefinition
            , IntfDeleteableApiObject
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfCodeableApiObject);
        ComparingConditionDefinitionEnd =
            new ComparingConditionDefinitionEndMeta(ObjectType.ComparingConditionDefinitionEnd);
        ComparingConditionForElement =
            new ComparingConditionForElementMeta(ObjectType.ComparingConditionForElement, IntfAbleToHaveName);
        // Each meta here that receives IntfSinglePropertyValueOwner gets IntfPropertyValueOwner
        // right after it. The others are CompatibilityConditionForPropValue,
        // ConceptPropertySource, ContractPropertySource, SimpleCondition and
        // TablePropertyDefinitionColumn.
        ComparingConditionForPropValue = new ComparingConditionForPropValueMeta(
            ObjectType.ComparingConditionForPropValue
            , IntfSinglePropertyValueOwner
            , IntfPropertyValueOwner
            , IntfAbleToHaveName);
        // CompatibilityCondition, CompatibilityConditionForElement, ComplexCondition and Condition
        // share the same three Intf metas in the same order. CompatibilityConditionForPropValue
        // and SimpleCondition put the two value-owner Intf metas in front of those three.
        CompatibilityCondition = new CompatibilityConditionMeta(ObjectType.CompatibilityCondition
            , IntfDeleteableApiObject
            , IntfPropertyOwnerScope
            , IntfAbleToHaveId);
        CompatibilityConditionForElement = new CompatibilityConditionForElementMeta(
            ObjectType.CompatibilityConditionForElement
            , IntfDeleteableApiObject
            , IntfPropertyOwnerScope
            , IntfAbleToHaveId);
        CompatibilityConditionForPropValue = new CompatibilityConditionForPropValueMeta(
            ObjectType.CompatibilityConditionForPropValue
            , IntfSinglePropertyValueOwner
            , IntfPropertyValueOwner
            , IntfDeleteableApiObject
            , IntfPropertyOwnerScope
            , IntfAbleToHaveId);
        ComplexCondition = new ComplexConditionMeta(ObjectType.ComplexCondition
            , IntfDeleteableApiObject
            , IntfPropertyOwnerScope
            , IntfAbleToHaveId);
        // Concept is one of the two metas given IntfContract, with TablePropertyDefinition. It
        // also gets IntfLinkScope and IntfPropertyOwnerScope.
        Concept = new ConceptMeta(ObjectType.Concept
            , IntfContract
            , IntfAbsoluteCodeableApiObject
            , IntfCodeableApiObject
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription
            , IntfAbleToHaveId
            , IntfLinkScope
            , IntfPropertyOwnerScope
            , IntfDeleteableApiObject);
        ConceptClassificationTree = new ConceptClassificationTreeMeta(ObjectType.ConceptClassificationTree);
        // ConceptPropertySource, ContractPropertySource and TablePropertyDefinitionColumn receive
        // identical Intf lists in the same order. NestedContractPropertySourceWrapper shares only
        // the last two of those, IntfFormulaTargetQualifier and
        // IntfSearchConditionTargetQualifier.
        ConceptPropertySource = new ConceptPropertySourceMeta(ObjectType.ConceptPropertySource
            , IntfSinglePropertyValueOwner
            , IntfPropertyValueOwner
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbsoluteCodeableApiObject
            , IntfFormulaTargetQualifier
            , IntfSearchConditionTargetQualifier);
        ConceptPropertySourceTree = new ConceptPropertySourceTreeMeta(ObjectType.ConceptPropertySourceTree);
        Condition = new ConditionMeta(ObjectType.Condition
            , IntfDeleteableApiObject
            , IntfPropertyOwnerScope
            , IntfAbleToHaveId);
        ContractPropertySource = new ContractPropertySourceMeta(ObjectType.ContractPropertySource
            , IntfSinglePropertyValueOwner
            , IntfPropertyValueOwner
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbsoluteCodeableApiObject
            , IntfFormulaTargetQualifier
            , IntfSearchConditionTargetQualifier);
        ContractRealization = new ContractRealizationMeta(ObjectType.ContractRealization);
        DataPatch = new DataPatchMeta(ObjectType.DataPatch
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription
            , IntfAbleToHaveId);
        DateTimePropertyDefinition = new DateTimePropertyDefinitionMeta(ObjectType.DateTimePropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName, IntfAbleToHaveDescription);
        DateTimePropertyValue = new DateTimePropertyValueMeta(ObjectType.DateTimePropertyValue);
        // Department receives the same Intf metas as Position and Role plus IntfDepartmentOwner,
        // which otherwise goes only to SecurityManager.
        Department = new DepartmentMeta(ObjectType.Department
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfDeleteableApiObject
            , IntfDepartmentOwner
            , IntfAbleToHaveId
            , IntfAbleToHaveDescription
            , IntfCodeableApiObject
            , IntfAbleToHaveExternalId);
        // Document and Element share most of their Intf metas. Document alone gets IntfFilesOwner.
        // Element alone gets IntfDocumentOwner, IntfLinkable and
        // IntfAbleToHaveElementFactoryLocation.
        Document = new DocumentMeta(ObjectType.Document
            , IntfGroupPropertyOwner
            , IntfPropertyOwner
            , IntfPropertyValueOwner
            , IntfAbleToHaveId
            , IntfBaseGroupMember, IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription
            , IntfDeleteableApiObject
            , IntfLocateableApiObject
            , IntfSerialNumberOwner
            , IntfApplicableApiObject
            , IntfAbleToHaveUniqueId
            , IntfAbleToBeFavorite
            , IntfFilesOwner
            , IntfAbleToBeRecent);
        // Unlike Catalog, this catalog gets IntfDocumentGroupOwner and no IntfGroupOwner,
        // IntfLinkScope, IntfAbleToHaveIcon, IntfAbleToHaveDescription or IntfDeleteableApiObject.
        DocumentCatalog = new DocumentCatalogMeta(ObjectType.DocumentCatalog
            , IntfPropertyOwnerScope
            , IntfDocumentGroupOwner
            , IntfBaseGroupOwner
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfStructureItem
            , IntfCatalogWithSecurity
            , IntfStructureItemWithSecurity
            , IntfAbleToHaveId
            , IntfStructureItemWithTableSettings
            , IntfFormulaAppointer
            , IntfAbleToHaveClassId
            , IntfConceptAppointer
            , IntfReferenceEntry
            , IntfLocateableApiObject);
        DocumentGroup = new DocumentGroupMeta(ObjectType.DocumentGroup
            , IntfDocumentGroupOwner
            , IntfBaseGroupOwner
            , IntfPropertyOwnerScope
            , IntfStructureItem
            , IntfReferenceEntry
            , IntfConceptAppointer
            , IntfAbleToHaveId
            , IntfDeleteableApiObject
            , IntfGroupWithSecurity
            , IntfStructureItemWithSecurity
            , IntfFormulaAppointer
            , IntfStructureItemWithTableSettings
            , IntfAbleToHaveClassId
            , IntfAbleToHaveIcon
            , IntfLocateableApiObject
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        DoublePropertyDefinition = new DoublePropertyDefinitionMeta(ObjectType.DoublePropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName, IntfAbleToHaveDescription);
        DoublePropertyValue = new DoublePropertyValueMeta(ObjectType.DoublePropertyValue);
        // Element and Viewpoint are the only metas given IntfAbleToHaveElementFactoryLocation.
        Element = new ElementMeta(ObjectType.Element
            , IntfGroupPropertyOwner
            , IntfPropertyOwner
            , IntfPropertyValueOwner
            , IntfAbleToHaveId
            , IntfBaseGroupMember, IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription
            , IntfDeleteableApiObject
            , IntfDocumentOwner
            , IntfSerialNumberOwner
            , IntfApplicableApiObject
            , IntfAbleToHaveUniqueId
            , IntfAbleToBeRecent
            , IntfAbleToBeFavorite
            , IntfLinkable
            , IntfLocateableApiObject
            , IntfAbleToHaveElementFactoryLocation);
        // ElementFactory gets only the deletion and code-related Intf metas. ElementFactoryTable,
        // next, adds ones for concepts, names, scopes and table settings.
        ElementFactory = new ElementFactoryMeta(ObjectType.ElementFactory
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject);
        // The three viewpoint factory-table metas further down, Viewpoint2dFactoryTable,
        // Viewpoint3dFactoryTable and ViewpointFactoryTable, each get the same four Intf metas.
        // All four of those are also in this list.
        ElementFactoryTable = new ElementFactoryTableMeta(ObjectType.ElementFactoryTable
            , IntfConceptAppointer
            , IntfAbleToHaveId
            , IntfDeleteableApiObject
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbsoluteCodeableApiObject
            , IntfPropertyOwnerScope
            , IntfStructureItemWithTableSettings);
        ElementFactoryTableRow = new ElementFactoryTableRowMeta(ObjectType.ElementFactoryTableRow
            , IntfPropertyOwner
            , IntfPropertyValueOwner
            , IntfAbleToHaveId
            , IntfDeleteableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfLinkable
            , IntfLocateableApiObject);
        ElementLinksTree = new ElementLinksTreeMeta(ObjectType.ElementLinksTree);
        // Each enum item meta here, and each definition-item meta, receives exactly
        // IntfDeleteableApiObject and IntfAbleToHaveId in that order. The definition-item metas
        // are EnumPropertyDefinitionItem, RowPropertyDefinitionItem, SetPropertyDefinitionItem and
        // SimpleRowPropertyDefinitionItem.
        EnumBoolItem = new EnumBoolItemMeta(ObjectType.EnumBoolItem, IntfDeleteableApiObject, IntfAbleToHaveId);
        EnumBoolPropertyDefinition = new EnumBoolPropertyDefinitionMeta(ObjectType.EnumBoolPropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        EnumBoolPropertyValue = new EnumBoolPropertyValueMeta(ObjectType.EnumBoolPropertyValue);
        EnumDoubleItem = new EnumDoubleItemMeta(ObjectType.EnumDoubleItem, IntfDeleteableApiObject, IntfAbleToHaveId);
        EnumDoublePropertyDefinition = new EnumDoublePropertyDefinitionMeta(ObjectType.EnumDoublePropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        EnumDoublePropertyValue = new EnumDoublePropertyValueMeta(ObjectType.EnumDoublePropertyValue);
        EnumIntItem = new EnumIntItemMeta(ObjectType.EnumIntItem, IntfDeleteableApiObject, IntfAbleToHaveId);
        EnumIntPropertyDefinition = new EnumIntPropertyDefinitionMeta(ObjectType.EnumIntPropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        EnumIntPropertyValue = new EnumIntPropertyValueMeta(ObjectType.EnumIntPropertyValue);
        EnumPropertyDefinition = new EnumPropertyDefinitionMeta(ObjectType.EnumPropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        EnumPropertyDefinitionItem = new EnumPropertyDefinitionItemMeta(ObjectType.EnumPropertyDefinitionItem
            , IntfDeleteableApiObject
            , IntfAbleToHaveId);
        EnumPropertyValue = new EnumPropertyValueMeta(ObjectType.EnumPropertyValue);
        EnumStringItem = new EnumStringItemMeta(ObjectType.EnumStringItem, IntfDeleteableApiObject, IntfAbleToHaveId);
        EnumStringPropertyDefinition = new EnumStringPropertyDefinitionMeta(ObjectType.EnumStringPropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        EnumStringPropertyValue = new EnumStringPropertyValueMeta(ObjectType.EnumStringPropertyValue);
        EnumWithDescriptionItem =
            new EnumWithDescriptionItemMeta(ObjectType.EnumWithDescriptionItem, IntfDeleteableApiObject, IntfAbleToHaveId);
        EnumWithDescriptionPropertyDefinition = new EnumWithDescriptionPropertyDefinitionMeta(
            ObjectType.EnumWithDescriptionPropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        EnumWithDescriptionPropertyValue = new EnumWithDescriptionPropertyValueMeta(ObjectType.EnumWithDescriptionPropertyValue);
        EvaluationPropertyInfo = new EvaluationPropertyInfoMeta(ObjectType.EvaluationPropertyInfo);
        EventLogRoot = new EventLogRootMeta(ObjectType.EventLogRoot);
        EventLogTree = new EventLogTreeMeta(ObjectType.EventLogTree);
        EventRecord = new EventRecordMeta(ObjectType.EventRecord);
        ExternalAuthorization = new ExternalAuthorizationMeta(ObjectType.ExternalAuthorization);
        // Each group meta of the Favorites, Formula, LinkDef and PropDef kinds receives its
        // catalog's Intf list with three additions. IntfDeleteableApiObject goes in front;
        // IntfAbleToHaveChangeableName and IntfAbleToHaveDescription surround IntfAbleToHaveName.
        FavoritesCatalog = new FavoritesCatalogMeta(ObjectType.FavoritesCatalog
            , IntfFavoritesStructureItem
            , IntfBaseGroupOwner
            , IntfPropertyOwnerScope
            , IntfLocateableApiObject
            , IntfAbleToHaveId
            , IntfAbleToHaveName);
        FavoritesGroup = new FavoritesGroupMeta(ObjectType.FavoritesGroup
            , IntfDeleteableApiObject
            , IntfFavoritesStructureItem
            , IntfBaseGroupOwner
            , IntfPropertyOwnerScope
            , IntfLocateableApiObject
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        FavoritesTree = new FavoritesTreeMeta(ObjectType.FavoritesTree);
        // File is a property owner that can be deleted, renamed and described. Document, not File,
        // receives IntfFilesOwner.
        File = new FileMeta(ObjectType.File
            , IntfPropertyOwner
            , IntfPropertyValueOwner
            , IntfAbleToHaveId
            , IntfDeleteableApiObject
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        FinishEvent = new FinishEventMeta(ObjectType.FinishEvent);
        // FinishEventDefinition gets only IntfBusinessProcessItemDefinitionWithInputCommand.
        // UserTaskDefinition gets the same one plus IntfAbleToHaveName.
        FinishEventDefinition =
            new FinishEventDefinitionMeta(ObjectType.FinishEventDefinition, IntfBusinessProcessItemDefinitionWithInputCommand);
        Formula = new FormulaMeta(ObjectType.Formula
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfBaseGroupMember, IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription
            , IntfAbleToHaveId);
        FormulaCatalog = new FormulaCatalogMeta(ObjectType.FormulaCatalog
            , IntfFormulaGroupOwner
            , IntfBaseGroupOwner
            , IntfLocateableApiObject
            , IntfAbleToHaveId
            , IntfAbleToHaveName);
        FormulaGroup = new FormulaGroupMeta(ObjectType.FormulaGroup
            , IntfDeleteableApiObject
            , IntfFormulaGroupOwner
            , IntfBaseGroupOwner
            , IntfLocateableApiObject
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        FormulaParameter = new FormulaParameterMeta(ObjectType.FormulaParameter
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfDeleteableApiObject
            , IntfAbleToHaveId);
        FormulaTree = new FormulaTreeMeta(ObjectType.FormulaTree);
        FullMetaInformation = new FullMetaInformationMeta(ObjectType.FullMetaInformation);
        FullTextIndex = new FullTextIndexMeta(ObjectType.FullTextIndex);
        Gateway = new GatewayMeta(ObjectType.Gateway);
        GatewayDefinition = new GatewayDefinitionMeta(ObjectType.GatewayDefinition);
        // Group is the only group meta here that also receives IntfLinkScope, IntfPropertyOwner,
        // IntfPropertyValueOwner, IntfDocumentOwner and IntfApplicableApiObject. DocumentGroup,
        // MultiGroup and ViewpointGroup get the rest of its security, structure and naming Intf
        // metas.
        Group = new GroupMeta(ObjectType.Group
            , IntfLinkScope
            , IntfPropertyOwnerScope
            , IntfAbleToHaveId
            , IntfPropertyOwner
            , IntfPropertyValueOwner
            , IntfDocumentOwner
            , IntfGroupOwner
            , IntfBaseGroupOwner
            , IntfApplicableApiObject
            , IntfStructureItem
            , IntfReferenceEntry
            , IntfConceptAppointer
            , IntfDeleteableApiObject
            , IntfGroupWithSecurity
            , IntfStructureItemWithSecurity
            , IntfFormulaAppointer
            , IntfStructureItemWithTableSettings
            , IntfAbleToHaveClassId
            , IntfAbleToHaveIcon
            , IntfLocateableApiObject
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        GroupRight = new GroupRightMeta(ObjectType.GroupRight);
        GroupSecurity = new GroupSecurityMeta(ObjectType.GroupSecurity);
        GuidPropertyDefinition = new GuidPropertyDefinitionMeta(ObjectType.GuidPropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        GuidPropertyValue = new GuidPropertyValueMeta(ObjectType.GuidPropertyValue);
        HierarchicalTableSettings = new HierarchicalTableSettingsMeta(ObjectType.HierarchicalTableSettings);
        ImagePropertyDefinition = new ImagePropertyDefinitionMeta(ObjectType.ImagePropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        ImagePropertyValue = new ImagePropertyValueMeta(ObjectType.ImagePropertyValue);
        IntegerPropertyDefinition = new IntegerPropertyDefinitionMeta(ObjectType.IntegerPropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        IntegerPropertyValue = new IntegerPropertyValueMeta(ObjectType.IntegerPropertyValue);
        JoinPointsCount = new JoinPointsCountMeta(ObjectType.JoinPointsCount);
        Lane = new LaneMeta(ObjectType.Lane);
        LaneDefinition = new LaneDefinitionMeta(ObjectType.LaneDefinition);
        // Link gets IntfPropertyOwnerScope and IntfAbleToHaveName. LinkInstance, further down,
        // gets the property-owner and deletion Intf metas instead.
        Link = new LinkMeta(ObjectType.Link, IntfPropertyOwnerScope, IntfAbleToHaveName);
        LinkableEndsTree = new LinkableEndsTreeMeta(ObjectType.LinkableEndsTree);
        LinkDefCatalog = new LinkDefCatalogMeta(ObjectType.LinkDefCatalog
            , IntfLinkDefGroupOwner
            , IntfBaseGroupOwner
            , IntfLocateableApiObject
            , IntfAbleToHaveId
            , IntfAbleToHaveName);
        LinkDefClassificationTree = new LinkDefClassificationTreeMeta(ObjectType.LinkDefClassificationTree);
        LinkDefGroup = new LinkDefGroupMeta(ObjectType.LinkDefGroup
            , IntfDeleteableApiObject
            , IntfLinkDefGroupOwner
            , IntfBaseGroupOwner
            , IntfLocateableApiObject
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        LinkDefinition = new LinkDefinitionMeta(ObjectType.LinkDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription
            , IntfConceptAppointer
            , IntfAbleToHaveId);
        LinkDefinitionEnd = new LinkDefinitionEndMeta(ObjectType.LinkDefinitionEnd
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription
            , IntfAbleToHaveId);
        LinkedPropertyInfo = new LinkedPropertyInfoMeta(ObjectType.LinkedPropertyInfo);
        // LinkInstance, TablePropertyRow and ViewpointTableDefinition receive the same four Intf
        // metas in the same order.
        LinkInstance = new LinkInstanceMeta(ObjectType.LinkInstance
            , IntfPropertyOwner
            , IntfPropertyValueOwner
            , IntfAbleToHaveId
            , IntfDeleteableApiObject);
        MailNotificationSystem = new MailNotificationSystemMeta(ObjectType.MailNotificationSystem);
        MeasureClassificationTree = new MeasureClassificationTreeMeta(ObjectType.MeasureClassificationTree);
        // MeasureEntity and MeasureUnit receive identical Intf lists in the same order.
        MeasureEntity = new MeasureEntityMeta(ObjectType.MeasureEntity
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription
            , IntfAbleToHaveId);
        MeasureUnit = new MeasureUnitMeta(ObjectType.MeasureUnit
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription
            , IntfAbleToHaveId);
        // MultiCatalog gets the security, table-settings and concept-appointer Intf metas of the
        // other catalogs, but no group-owner or IntfStructureItem.
        MultiCatalog = new MultiCatalogMeta(ObjectType.MultiCatalog
            , IntfCatalogWithSecurity
            , IntfStructureItemWithSecurity
            , IntfAbleToHaveId
            , IntfStructureItemWithTableSettings
            , IntfFormulaAppointer
            , IntfAbleToHaveClassId
            , IntfConceptAppointer
            , IntfReferenceEntry
            , IntfLocateableApiObject
            , IntfAbleToHaveName);
        // MultiCatalogedItem is one of the four metas given both IntfAbleToBeFavorite and
        // IntfAbleToBeRecent. Unlike the other three, it gets no IntfAbleToHaveUniqueId or
        // IntfSerialNumberOwner.
        MultiCatalogedItem = new MultiCatalogedItemMeta(ObjectType.MultiCatalogedItem
            , IntfLinkable
            , IntfLocateableApiObject
            , IntfAbleToHaveId
            , IntfAbleToBeFavorite
            , IntfAbleToHaveName
            , IntfAbleToBeRecent
            , IntfPropertyOwner
            , IntfPropertyValueOwner);
        MultiGroup = new MultiGroupMeta(ObjectType.MultiGroup
            , IntfReferenceEntry
            , IntfConceptAppointer
            , IntfAbleToHaveId
            , IntfDeleteableApiObject
            , IntfGroupWithSecurity
            , IntfStructureItemWithSecurity
            , IntfFormulaAppointer
            , IntfStructureItemWithTableSettings
            , IntfAbleToHaveClassId
            , IntfAbleToHaveIcon
            , IntfLocateableApiObject
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        // The wrapper receives only the two target-qualifier Intf metas that close the
        // property-source lists above.
        NestedContractPropertySourceWrapper = new NestedContractPropertySourceWrapperMeta(
            ObjectType.NestedContractPropertySourceWrapper
            , IntfFormulaTargetQualifier
            , IntfSearchConditionTargetQualifier);
        NotificationSystem = new NotificationSystemMeta(ObjectType.NotificationSystem);
        Numerator = new NumeratorMeta(ObjectType.Numerator);
        OpticPropertyDefinition = new OpticPropertyDefinitionMeta(ObjectType.OpticPropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId, IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        OpticPropertyValue = new OpticPropertyValueMeta(ObjectType.OpticPropertyValue);
        OverlappedAppointedConcept = new OverlappedAppointedConceptMeta(ObjectType.OverlappedAppointedConcept);
        OwnedDocument = new OwnedDocumentMeta(ObjectType.OwnedDocument);
        Permission = new PermissionMeta(ObjectType.Permission
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription
            , IntfCodeableApiObject
            , IntfDeleteableApiObject
            , IntfAbleToHaveId);
        PermissionItem = new PermissionItemMeta(ObjectType.PermissionItem);
        Position = new PositionMeta(ObjectType.Position
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfDeleteableApiObject
            , IntfAbleToHaveId
            , IntfAbleToHaveDescription
            , IntfCodeableApiObject
            , IntfAbleToHaveExternalId);
        PropDefCatalog = new PropDefCatalogMeta(ObjectType.PropDefCatalog
            , IntfPropDefGroupOwner
            , IntfBaseGroupOwner
            , IntfLocateableApiObject
            , IntfAbleToHaveId
            , IntfAbleToHaveName);
        PropDefClassificationTree = new PropDefClassificationTreeMeta(ObjectType.PropDefClassificationTree);
        PropDefGroup = new PropDefGroupMeta(ObjectType.PropDefGroup
            , IntfDeleteableApiObject
            , IntfPropDefGroupOwner
            , IntfBaseGroupOwner
            , IntfLocateableApiObject
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        // Property, like most of the tree, settings and record metas nearby, gets only its
        // ObjectType.
        Property = new PropertyMeta(ObjectType.Property);
        PropertyDefinition = new PropertyDefinitionMeta(ObjectType.PropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        PropertyOwnerScopeItem = new PropertyOwnerScopeItemMeta(ObjectType.PropertyOwnerScopeItem);
        // PropertySource gets only IntfAbsoluteCodeableApiObject and IntfAbleToHaveId. Both are in
        // the longer lists of ConceptPropertySource and ContractPropertySource.
        PropertySource = new PropertySourceMeta(ObjectType.PropertySource
            , IntfAbsoluteCodeableApiObject
            , IntfAbleToHaveId);
        PropertyValue = new PropertyValueMeta(ObjectType.PropertyValue);
        RabbitMqConfiguration = new RabbitMqConfigurationMeta(ObjectType.RabbitMqConfiguration);
        RawPropertyValue = new RawPropertyValueMeta(ObjectType.RawPropertyValue);
        RecordsGroup = new RecordsGroupMeta(ObjectType.RecordsGroup);
        // Reference receives IntfStructureItem and IntfAbleToHaveIcon like Catalog and the group
        // metas, but none of the security or table-settings Intf metas.
        Reference = new ReferenceMeta(ObjectType.Reference
            , IntfDeleteableApiObject
            , IntfPropertyOwnerScope
            , IntfLocateableApiObject
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveIcon
            , IntfAbleToHaveDescription
            , IntfStructureItem);
        ReferenceRight = new ReferenceRightMeta(ObjectType.ReferenceRight);
        ReferenceSecurity = new ReferenceSecurityMeta(ObjectType.ReferenceSecurity);
        RestrictedList = new RestrictedListMeta(ObjectType.RestrictedList
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription
            , IntfCodeableApiObject
            , IntfDeleteableApiObject);
        RestrictedListGroupPropertyOwnerItem = new RestrictedListGroupPropertyOwnerItemMeta(
            ObjectType.RestrictedListGroupPropertyOwnerItem);
        RestrictedListRole = new RestrictedListRoleMeta(ObjectType.RestrictedListRole);
        RestrictedListUserOptions = new RestrictedListUserOptionsMeta(ObjectType.RestrictedListUserOptions);
        Role = new RoleMeta(ObjectType.Role
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfDeleteableApiObject
            , IntfAbleToHaveId
            , IntfAbleToHaveDescription
            , IntfCodeableApiObject
            , IntfAbleToHaveExternalId);
        RowPropertyDefinition = new RowPropertyDefinitionMeta(ObjectType.RowPropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        RowPropertyDefinitionItem = new RowPropertyDefinitionItemMeta(ObjectType.RowPropertyDefinitionItem
            , IntfDeleteableApiObject
            , IntfAbleToHaveId);
        RtfPropertyDefinition = new RtfPropertyDefinitionMeta(ObjectType.RtfPropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        RtfPropertyValue = new RtfPropertyValueMeta(ObjectType.RtfPropertyValue);
        RunTimeClassifierReflection = new RunTimeClassifierReflectionMeta(ObjectType.RunTimeClassifierReflection);
        ScopeClassificationTree = new ScopeClassificationTreeMeta(ObjectType.ScopeClassificationTree);
        ScopeTree = new ScopeTreeMeta(ObjectType.ScopeTree);
        // SecurityAccessSubject, SecurityElement and User share IntfAbleToHaveDescription,
        // IntfCodeableApiObject and IntfAbleToHaveExternalId. User also gets deletion,
        // IntfToastOwner and IntfAbleToHaveId.
        SecurityAccessSubject = new SecurityAccessSubjectMeta(ObjectType.SecurityAccessSubject
            , IntfAbleToHaveId
            , IntfAbleToHaveDescription
            , IntfCodeableApiObject
            , IntfAbleToHaveExternalId);
        SecurityElement = new SecurityElementMeta(ObjectType.SecurityElement
            , IntfAbleToHaveDescription
            , IntfCodeableApiObject
            , IntfAbleToHaveExternalId);
        SecurityManager = new SecurityManagerMeta(ObjectType.SecurityManager, IntfDepartmentOwner);
        SecurityTree = new SecurityTreeMeta(ObjectType.SecurityTree);
        SequenceFlow = new SequenceFlowMeta(ObjectType.SequenceFlow);
        SequenceFlowDefinition = new SequenceFlowDefinitionMeta(ObjectType.SequenceFlowDefinition);
        SerialNumbers = new SerialNumbersMeta(ObjectType.SerialNumbers);
        // Session and Storage each get only IntfAbleToHaveId. SessionRecordsGroup, a few
        // statements on, gets only IntfDeleteableApiObject.
        Session = new SessionMeta(ObjectType.Session, IntfAbleToHaveId);
        SessionMetadata = new SessionMetadataMeta(ObjectType.SessionMetadata);
        SessionObjects = new SessionObjectsMeta(ObjectType.SessionObjects);
        SessionRecordsGroup = new SessionRecordsGroupMeta(ObjectType.SessionRecordsGroup, IntfDeleteableApiObject);
        SetPropertyDefinition = new SetPropertyDefinitionMeta(ObjectType.SetPropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        SetPropertyDefinitionItem = new SetPropertyDefinitionItemMeta(ObjectType.SetPropertyDefinitionItem
            , IntfDeleteableApiObject
            , IntfAbleToHaveId);
        SetPropertyValue = new SetPropertyValueMeta(ObjectType.SetPropertyValue);
        SimilarCharacters = new SimilarCharactersMeta(ObjectType.SimilarCharacters);
        SimilarCharactersTable = new SimilarCharactersTableMeta(ObjectType.SimilarCharactersTable);
        SimpleCondition = new SimpleConditionMeta(ObjectType.SimpleCondition
            , IntfSinglePropertyValueOwner
            , IntfPropertyValueOwner
            , IntfDeleteableApiObject
            , IntfPropertyOwnerScope
            , IntfAbleToHaveId);
        SimpleRowPropertyDefinition = new SimpleRowPropertyDefinitionMeta(ObjectType.SimpleRowPropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        SimpleRowPropertyDefinitionItem = new SimpleRowPropertyDefinitionItemMeta(
            ObjectType.SimpleRowPropertyDefinitionItem
            , IntfDeleteableApiObject
            , IntfAbleToHaveId);
        SslConfiguration = new SslConfigurationMeta(ObjectType.SslConfiguration);
        StartEvent = new StartEventMeta(ObjectType.StartEvent);
        StartEventDefinition = new StartEventDefinitionMeta(ObjectType.StartEventDefinition);
        StatisticItem = new StatisticItemMeta(ObjectType.StatisticItem);
        Storage = new StorageMeta(ObjectType.Storage, IntfAbleToHaveId);
        // StoredCondition gets naming and deletion Intf metas only, unlike the condition metas
        // above, which get IntfPropertyOwnerScope and IntfAbleToHaveId.
        StoredCondition = new StoredConditionMeta(ObjectType.StoredCondition
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfDeleteableApiObject);
        StringAttribute = new StringAttributeMeta(ObjectType.StringAttribute, IntfDeleteableApiObject);
        StringPropertyDefinition = new StringPropertyDefinitionMeta(ObjectType.StringPropertyDefinition
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        StringPropertyValue = new StringPropertyValueMeta(ObjectType.StringPropertyValue);
        StructureConceptRight = new StructureConceptRightMeta(ObjectType.StructureConceptRight);
        StructureConceptSecurity = new StructureConceptSecurityMeta(ObjectType.StructureConceptSecurity);
        StructureRight = new StructureRightMeta(ObjectType.StructureRight);
        StructureSecurity = new StructureSecurityMeta(ObjectType.StructureSecurity);
        Table = new TableMeta(ObjectType.Table);
        TableCell = new TableCellMeta(ObjectType.TableCell);
        TableCellValue = new TableCellValueMeta(ObjectType.TableCellValue);
        TableColumn = new TableColumnMeta(ObjectType.TableColumn);
        TableColumnDefinition = new TableColumnDefinitionMeta(ObjectType.TableColumnDefinition, IntfAbleToHaveId);
        // Receives IntfContract and the nine Intf metas shared by the typed property definitions,
        // in another order: contract and code metas first, then naming, IntfAbleToHaveId,
        // deletion, group membership and IntfPropertyQualifier.
        TablePropertyDefinition = new TablePropertyDefinitionMeta(ObjectType.TablePropertyDefinition
            , IntfContract
            , IntfAbsoluteCodeableApiObject
            , IntfCodeableApiObject
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription
            , IntfAbleToHaveId
            , IntfDeleteableApiObject
            , IntfBaseGroupMember
            , IntfPropertyQualifier);
        TablePropertyDefinitionColumn = new TablePropertyDefinitionColumnMeta(ObjectType.TablePropertyDefinitionColumn
            , IntfSinglePropertyValueOwner
            , IntfPropertyValueOwner
            , IntfPropertyQualifier
            , IntfAbleToHaveId
            , IntfAbsoluteCodeableApiObject
            , IntfFormulaTargetQualifier
            , IntfSearchConditionTargetQualifier);
        TablePropertyRow = new TablePropertyRowMeta(ObjectType.TablePropertyRow
            , IntfPropertyOwner
            , IntfPropertyValueOwner
            , IntfAbleToHaveId
            , IntfDeleteableApiObject);
        TablePropertyValue = new TablePropertyValueMeta(ObjectType.TablePropertyValue);
        TablePropertyValueColumn = new TablePropertyValueColumnMeta(ObjectType.TablePropertyValueColumn);
        TableRow = new TableRowMeta(ObjectType.TableRow);
        TableSettings = new TableSettingsMeta(ObjectType.TableSettings);
        // Ticket is the only meta given IntfToastPublisher. It also shares IntfTicketMessagesOwner
        // with TicketMessage and IntfFilesOwner with Document.
        Ticket = new TicketMeta(ObjectType.Ticket
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription
            , IntfTicketMessagesOwner
            , IntfDeleteableApiObject
            , IntfFilesOwner
            , IntfPropertyOwner
            , IntfPropertyValueOwner
            , IntfAbleToHaveId
            , IntfToastPublisher);
        TicketConceptAppointer = new TicketConceptAppointerMeta(ObjectType.TicketConceptAppointer
            , IntfConceptAppointer
            , IntfAbleToHaveId);
        TicketMessage = new TicketMessageMeta(ObjectType.TicketMessage, IntfTicketMessagesOwner, IntfDeleteableApiObject);
        TicketMigrationManager = new TicketMigrationManagerMeta(ObjectType.TicketMigrationManager);
        TicketsCategory = new TicketsCategoryMeta(ObjectType.TicketsCategory);
        TicketsLog = new TicketsLogMeta(ObjectType.TicketsLog);
        TicketsLogRecord = new TicketsLogRecordMeta(ObjectType.TicketsLogRecord);
        TicketsManager = new TicketsManagerMeta(ObjectType.TicketsManager, IntfNumeratorOwner);
        TicketStructureItemContext = new TicketStructureItemContextMeta(ObjectType.TicketStructureItemContext);
        // TicketStructureItemContextStorage receives
        // IntfAccountableSecurityElementsContainerOwner, like ApprovementStage, plus
        // IntfConceptAppointer and IntfAbleToHaveId.
        TicketStructureItemContextStorage = new TicketStructureItemContextStorageMeta(
            ObjectType.TicketStructureItemContextStorage
            , IntfAccountableSecurityElementsContainerOwner
            , IntfConceptAppointer
            , IntfAbleToHaveId);
        TimedRecordsGroup = new TimedRecordsGroupMeta(ObjectType.TimedRecordsGroup);
        ToastMessage = new ToastMessageMeta(ObjectType.ToastMessage, IntfDeleteableApiObject);
        Transaction = new TransactionMeta(ObjectType.Transaction);
        TransactionRecordsGroup = new TransactionRecordsGroupMeta(ObjectType.TransactionRecordsGroup
            , IntfDeleteableApiObject);
        Tree = new TreeMeta(ObjectType.Tree);
        TreeNode = new TreeNodeMeta(ObjectType.TreeNode);
        // User is the only meta given IntfToastOwner.
        User = new UserMeta(ObjectType.User
            , IntfDeleteableApiObject
            , IntfToastOwner
            , IntfAbleToHaveId
            , IntfAbleToHaveDescription
            , IntfCodeableApiObject
            , IntfAbleToHaveExternalId);
        UserNotificationOptions = new UserNotificationOptionsMeta(ObjectType.UserNotificationOptions);
        UserOptions = new UserOptionsMeta(ObjectType.UserOptions);
        UserOptionsForRestrictedList = new UserOptionsForRestrictedListMeta(ObjectType.UserOptionsForRestrictedList);
        UserTableSettings = new UserTableSettingsMeta(ObjectType.UserTableSettings);
        UserTask = new UserTaskMeta(ObjectType.UserTask);
        UserTaskDefinition = new UserTaskDefinitionMeta(ObjectType.UserTaskDefinition
            , IntfAbleToHaveName
            , IntfBusinessProcessItemDefinitionWithInputCommand);
        // Viewpoint gets most of Document's Intf metas plus IntfAbleToHaveElementFactoryLocation.
        // It has no IntfGroupPropertyOwner, IntfApplicableApiObject or IntfFilesOwner.
        Viewpoint = new ViewpointMeta(ObjectType.Viewpoint
            , IntfDeleteableApiObject
            , IntfPropertyOwner
            , IntfPropertyValueOwner
            , IntfAbleToHaveId
            , IntfBaseGroupMember
            , IntfLocateableApiObject
            , IntfSerialNumberOwner
            , IntfAbleToHaveUniqueId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription
            , IntfAbleToBeFavorite
            , IntfAbleToHaveElementFactoryLocation
            , IntfAbleToBeRecent);
        Viewpoint2dFactoryTable = new Viewpoint2dFactoryTableMeta(ObjectType.Viewpoint2dFactoryTable
            , IntfConceptAppointer
            , IntfAbleToHaveId
            , IntfDeleteableApiObject
            , IntfPropertyOwnerScope);
        Viewpoint3dFactoryTable = new Viewpoint3dFactoryTableMeta(ObjectType.Viewpoint3dFactoryTable
            , IntfConceptAppointer
            , IntfAbleToHaveId
            , IntfDeleteableApiObject
            , IntfPropertyOwnerScope);
        ViewpointCatalog = new ViewpointCatalogMeta(ObjectType.ViewpointCatalog
            , IntfConceptAppointer
            , IntfAbleToHaveId
            , IntfViewpointGroupOwner
            , IntfBaseGroupOwner
            , IntfPropertyOwnerScope
            , IntfCatalogWithSecurity
            , IntfStructureItemWithSecurity
            , IntfFormulaAppointer
            , IntfStructureItemWithTableSettings
            , IntfAbleToHaveClassId
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfStructureItem
            , IntfLocateableApiObject);
        ViewpointFactoryTable = new ViewpointFactoryTableMeta(ObjectType.ViewpointFactoryTable
            , IntfConceptAppointer
            , IntfAbleToHaveId
            , IntfDeleteableApiObject
            , IntfPropertyOwnerScope);
        // Compared with ElementFactoryTableRow, this row meta drops IntfLinkable and
        // IntfLocateableApiObject and adds IntfCodeableApiObject.
        ViewpointFactoryTableRow = new ViewpointFactoryTableRowMeta(ObjectType.ViewpointFactoryTableRow
            , IntfPropertyOwner
            , IntfPropertyValueOwner
            , IntfAbleToHaveId
            , IntfDeleteableApiObject
            , IntfCodeableApiObject
            , IntfAbsoluteCodeableApiObject);
        ViewpointGroup = new ViewpointGroupMeta(ObjectType.ViewpointGroup
            , IntfConceptAppointer
            , IntfAbleToHaveId
            , IntfDeleteableApiObject
            , IntfViewpointGroupOwner
            , IntfBaseGroupOwner
            , IntfGroupWithSecurity
            , IntfStructureItemWithSecurity
            , IntfPropertyOwnerScope
            , IntfFormulaAppointer
            , IntfStructureItemWithTableSettings
            , IntfAbleToHaveClassId
            , IntfAbleToHaveIcon
            , IntfStructureItem
            , IntfLocateableApiObject
            , IntfAbleToHaveChangeableName
            , IntfAbleToHaveName
            , IntfAbleToHaveDescription);
        ViewpointTableDefinition = new ViewpointTableDefinitionMeta(ObjectType.ViewpointTableDefinition
            , IntfPropertyOwner
            , IntfPropertyValueOwner
            , IntfAbleToHaveId
            , IntfDeleteableApiObject);
        // Must follow the Intf block, because Init passes IntfPropertyOwnerScope to the scope
        // metas. It must also come before ApplyMemberClassifiers, so the properties Init fills
        // already hold values when the reflection pass reads them. With the two calls swapped,
        // those properties would still be null, the type test in the numbering loop would skip
        // them, and their members would get no uid.
        Init();
        // Last step, because it reads every public property through reflection and numbers the
        // members of whatever classifier metas it finds. A meta assigned after this call would get
        // no uids and never be registered in the dictionary.
        ApplyMemberClassifiers();
    }

    /// <summary>
    /// Get-only static auto-properties like this one can only be assigned in the static constructor
    /// or an initializer, so each keeps the value set above for the rest of the process. These
    /// properties, together with the private-set ones further down, are exactly what the numbering
    /// pass enumerates. A meta kept only in a field or a non-public property is skipped.
    /// </summary>
    public static ApiObjectMeta ApiObject { get; }
    public static IntfAbleToBeFavoriteMeta IntfAbleToBeFavorite { get; }
    public static IntfAbleToBeRecentMeta IntfAbleToBeRecent { get; }
    public static IntfAbleToHaveChangeableNameMeta IntfAbleToHaveChangeableName { get; }
    public static IntfAbleToHaveClassIdMeta IntfAbleToHaveClassId { get; }
    public static IntfAbleToHaveDescriptionMeta IntfAbleToHaveDescription { get; }
    public static IntfAbleToHaveElementFactoryLocationMeta IntfAbleToHaveElementFactoryLocation { get; }
    public static IntfAbleToHaveExternalIdMeta IntfAbleToHaveExternalId { get; }
    public static IntfAbleToHaveIconMeta IntfAbleToHaveIcon { get; }
    public static IntfAbleToHaveIdMeta IntfAbleToHaveId { get; }
    public static IntfAbleToHaveNameMeta IntfAbleToHaveName { get; }
    public static IntfAbleToHaveUniqueIdMeta IntfAbleToHaveUniqueId { get; }
    public static IntfAbsoluteCodeableApiObjectMeta IntfAbsoluteCodeableApiObject { get; }
    public static IntfAccountableSecurityElementsContainerOwnerMeta IntfAccountableSecurityElementsContainerOwner { get; }
    public static IntfApplicableApiObjectMeta IntfApplicableApiObject { get; }
    public static IntfBaseGroupMemberMeta IntfBaseGroupMember { get; }
    public static IntfBaseGroupOwnerMeta IntfBaseGroupOwner { get; }

    /// <summary>
    /// Set once in the static constructor and read there as an argument by FinishEventDefinition
    /// and UserTaskDefinition.
    /// </summary>
    public static IntfBusinessProcessItemDefinitionWithInputCommandMeta IntfBusinessProcessItemDefinitionWithInputCommand
    {
        get;
    }

    public static IntfCatalogWithSecurityMeta IntfCatalogWithSecurity { get; }
    public static IntfCodeableApiObjectMeta IntfCodeableApiObject { get; }
    public static IntfConceptAppointerMeta IntfConceptAppointer { get; }
    public static IntfContractMeta IntfContract { get; }
    /// <summary>
    /// Set once in the static constructor and passed as an argument to many of the ObjectType metas
    /// built there.
    /// </summary>
    public static IntfDeleteableApiObjectMeta IntfDeleteableApiObject { get; }
    public static IntfDepartmentOwnerMeta IntfDepartmentOwner { get; }
    public static IntfDocumentGroupOwnerMeta IntfDocumentGroupOwner { get; }
    public static IntfDocumentOwnerMeta IntfDocumentOwner { get; }
    public static IntfFavoritesStructureItemMeta IntfFavoritesStructureItem { get; }
    public static IntfFilesOwnerMeta IntfFilesOwner { get; }
    public static IntfFormulaAppointerMeta IntfFormulaAppointer { get; }
    public static IntfFormulaGroupOwnerMeta IntfFormulaGroupOwner { get; }
    public static IntfFormulaTargetQualifierMeta IntfFormulaTargetQualifier { get; }
    public static IntfGroupOwnerMeta IntfGroupOwner { get; }
    public static IntfGroupPropertyOwnerMeta IntfGroupPropertyOwner { get; }
    public static IntfGroupWithSecurityMeta IntfGroupWithSecurity { get; }
    public static IntfLinkableMeta IntfLinkable { get; }
    public static IntfLinkDefGroupOwnerMeta IntfLinkDefGroupOwner { get; }
    public static IntfLinkScopeMeta IntfLinkScope { get; }
    public static IntfLocateableApiObjectMeta IntfLocateableApiObject { get; }
    public static IntfNamedPropertyOwnerScopeMeta IntfNamedPropertyOwnerScope { get; }
    public static IntfNumeratorOwnerMeta IntfNumeratorOwner { get; }
    public static IntfPropDefGroupOwnerMeta IntfPropDefGroupOwner { get; }
    public static IntfPropertyOwnerMeta IntfPropertyOwner { get; }
    /// <summary>
    /// Read as an argument both in the static constructor body and by Init, so it must be set
    /// before either uses it.
    /// </summary>
    public static IntfPropertyOwnerScopeMeta IntfPropertyOwnerScope { get; }
    public static IntfPropertyQualifierMeta IntfPropertyQualifier { get; }
    public static IntfPropertyValueOwnerMeta IntfPropertyValueOwner { get; }
    public static IntfReferenceEntryMeta IntfReferenceEntry { get; }
    public static IntfSearchConditionTargetQualifierMeta IntfSearchConditionTargetQualifier { get; }
    public static IntfSerialNumberOwnerMeta IntfSerialNumberOwner { get; }
    public static IntfSinglePropertyValueOwnerMeta IntfSinglePropertyValueOwner { get; }
    public static IntfStructureItemMeta IntfStructureItem { get; }
    public static IntfStructureItemWithSecurityMeta IntfStructureItemWithSecurity { get; }
    public static IntfStructureItemWithTableSettingsMeta IntfStructureItemWithTableSettings { get; }
    public static IntfTicketMessagesOwnerMeta IntfTicketMessagesOwner { get; }
    public static IntfToastOwnerMeta IntfToastOwner { get; }
    public static IntfToastPublisherMeta IntfToastPublisher { get; }
    public static IntfViewpointGroupOwnerMeta IntfViewpointGroupOwner { get; }
    public static AccountableSecurityElementsContainerMeta AccountableSecurityElementsContainer { get; }
    public static AdditionalUserOptionsMeta AdditionalUserOptions { get; }
    public static AppointedConceptMeta AppointedConcept { get; }
    public static AppointedFormulaMeta AppointedFormula { get; }
    public static ApprovementStageMeta ApprovementStage { get; }
    public static BaseCatalogMeta BaseCatalog { get; }
    public static BaseGroupMeta BaseGroup { get; }
    public static BinaryPropertyDefinitionMeta BinaryPropertyDefinition { get; }
    public static BinaryPropertyValueMeta BinaryPropertyValue { get; }
    public static BooleanPropertyDefinitionMeta BooleanPropertyDefinition { get; }
    public static BooleanPropertyValueMeta BooleanPropertyValue { get; }
    public static BrokerConfigurationMeta BrokerConfiguration { get; }
    public static BusinessProcessMeta BusinessProcess { get; }
    public static BusinessProcessCommandMeta BusinessProcessCommand { get; }
    public static BusinessProcessContextMeta BusinessProcessContext { get; }
    public static BusinessProcessDefinitionMeta BusinessProcessDefinition { get; }
    public static BusinessProcessDisplayItemMeta BusinessProcessDisplayItem { get; }
    public static BusinessProcessDisplayItemStoredMeta BusinessProcessDisplayItemStored { get; }
    public static BusinessProcessItemMeta BusinessProcessItem { get; }
    public static BusinessProcessItemDefinitionMeta BusinessProcessItemDefinition { get; }
    public static CatalogMeta Catalog { get; }
    public static CatalogSecurityMeta CatalogSecurity { get; }
    public static ClassificationTreeMeta ClassificationTree { get; }
    public static ColorPropertyDefinitionMeta ColorPropertyDefinition { get; }
    public static ColorPropertyValueMeta ColorPropertyValue { get; }
    public static ComparingConditionMeta ComparingCondition { get; }
    public static ComparingConditionDefinitionMeta ComparingConditionDefinition { get; }
    public static ComparingConditionDefinitionEndMeta ComparingConditionDefinitionEnd { get; }
    public static ComparingConditionForElementMeta ComparingConditionForElement { get; }
    public static ComparingConditionForPropValueMeta ComparingConditionForPropValue { get; }
    public static CompatibilityConditionMeta CompatibilityCondition { get; }
    public static CompatibilityConditionForElementMeta CompatibilityConditionForElement { get; }
    public static CompatibilityConditionForPropValueMeta CompatibilityConditionForPropValue { get; }
    public static ComplexConditionMeta ComplexCondition { get; }
    public static ConceptMeta Concept { get; }
    public static ConceptClassificationTreeMeta ConceptClassificationTree { get; }
    public static ConceptPropertySourceMeta ConceptPropertySource { get; }
    public static ConceptPropertySourceTreeMeta ConceptPropertySourceTree { get; }
    public static ConditionMeta Condition { get; }
    public static ContractPropertySourceMeta ContractPropertySource { get; }
    public static ContractRealizationMeta ContractRealization { get; }
    public static DataPatchMeta DataPatch { get; }
    public static DateTimePropertyDefinitionMeta DateTimePropertyDefinition { get; }
    public static DateTimePropertyValueMeta DateTimePropertyValue { get; }
    public static DepartmentMeta Department { get; }
    public static DocumentMeta Document { get; }
    public static DocumentCatalogMeta DocumentCatalog { get; }
    public static DocumentGroupMeta DocumentGroup { get; }
    public static DoublePropertyDefinitionMeta DoublePropertyDefinition { get; }
    public static DoublePropertyValueMeta DoublePropertyValue { get; }
    public static ElementMeta Element { get; }
    public static ElementFactoryMeta ElementFactory { get; }
    public static ElementFactoryTableMeta ElementFactoryTable { get; }
    public static ElementFactoryTableRowMeta ElementFactoryTableRow { get; }
    public static ElementLinksTreeMeta ElementLinksTree { get; }
    public static EnumBoolItemMeta EnumBoolItem { get; }
    public static EnumBoolPropertyDefinitionMeta EnumBoolPropertyDefinition { get; }
    public static EnumBoolPropertyValueMeta EnumBoolPropertyValue { get; }
    public static EnumDoubleItemMeta EnumDoubleItem { get; }
    public static EnumDoublePropertyDefinitionMeta EnumDoublePropertyDefinition { get; }
    public static EnumDoublePropertyValueMeta EnumDoublePropertyValue { get; }
    public static EnumIntItemMeta EnumIntItem { get; }
    public static EnumIntPropertyDefinitionMeta EnumIntPropertyDefinition { get; }
    public static EnumIntPropertyValueMeta EnumIntPropertyValue { get; }
    public static EnumPropertyDefinitionMeta EnumPropertyDefinition { get; }
    public static EnumPropertyDefinitionItemMeta EnumPropertyDefinitionItem { get; }
    public static EnumPropertyValueMeta EnumPropertyValue { get; }
    public static EnumStringItemMeta EnumStringItem { get; }
    public static EnumStringPropertyDefinitionMeta EnumStringPropertyDefinition { get; }
    public static EnumStringPropertyValueMeta EnumStringPropertyValue { get; }
    public static EnumWithDescriptionItemMeta EnumWithDescriptionItem { get; }
    public static EnumWithDescriptionPropertyDefinitionMeta EnumWithDescriptionPropertyDefinition { get; }
    public static EnumWithDescriptionPropertyValueMeta EnumWithDescriptionPropertyValue { get; }
    public static EvaluationPropertyInfoMeta EvaluationPropertyInfo { get; }
    public static EventLogRootMeta EventLogRoot { get; }
    public static EventLogTreeMeta EventLogTree { get; }
    public static EventRecordMeta EventRecord { get; }
    public static ExternalAuthorizationMeta ExternalAuthorization { get; }
    public static FavoritesCatalogMeta FavoritesCatalog { get; }
    public static FavoritesGroupMeta FavoritesGroup { get; }
    public static FavoritesTreeMeta FavoritesTree { get; }
    /// <summary>
    /// Inside Meta the simple name File resolves to this property first. Code added to this class
    /// that needs System.IO.File must spell out its namespace.
    /// </summary>
    public static FileMeta File { get; }
    public static FinishEventMeta FinishEvent { get; }
    public static FinishEventDefinitionMeta FinishEventDefinition { get; }
    public static FormulaMeta Formula { get; }
    public static FormulaCatalogMeta FormulaCatalog { get; }
    public static FormulaGroupMeta FormulaGroup { get; }
    public static FormulaParameterMeta FormulaParameter { get; }
    public static FormulaTreeMeta FormulaTree { get; }
    public static FullMetaInformationMeta FullMetaInformation { get; }
    public static FullTextIndexMeta FullTextIndex { get; }
    public static GatewayMeta Gateway { get; }
    public static GatewayDefinitionMeta GatewayDefinition { get; }
    public static GroupMeta Group { get; }
    public static GroupRightMeta GroupRight { get; }
    public static GroupSecurityMeta GroupSecurity { get; }
    public static GuidPropertyDefinitionMeta GuidPropertyDefinition { get; }
    public static GuidPropertyValueMeta GuidPropertyValue { get; }
    public static HierarchicalTableSettingsMeta HierarchicalTableSettings { get; }
    public static ImagePropertyDefinitionMeta ImagePropertyDefinition { get; }
    public static ImagePropertyValueMeta ImagePropertyValue { get; }
    public static IntegerPropertyDefinitionMeta IntegerPropertyDefinition { get; }
    public static IntegerPropertyValueMeta IntegerPropertyValue { get; }
    public static JoinPointsCountMeta JoinPointsCount { get; }
    public static LaneMeta Lane { get; }
    public static LaneDefinitionMeta LaneDefinition { get; }
    public static LinkMeta Link { get; }
    public static LinkableEndsTreeMeta LinkableEndsTree { get; }
    public static LinkDefCatalogMeta LinkDefCatalog { get; }
    public static LinkDefClassificationTreeMeta LinkDefClassificationTree { get; }
    public static LinkDefGroupMeta LinkDefGroup { get; }
    public static LinkDefinitionMeta LinkDefinition { get; }
    public static LinkDefinitionEndMeta LinkDefinitionEnd { get; }
    public static LinkedPropertyInfoMeta LinkedPropertyInfo { get; }
    public static LinkInstanceMeta LinkInstance { get; }
    public static MailNotificationSystemMeta MailNotificationSystem { get; }
    public static MeasureClassificationTreeMeta MeasureClassificationTree { get; }
    public static MeasureEntityMeta MeasureEntity { get; }
    public static MeasureUnitMeta MeasureUnit { get; }
    public static MultiCatalogMeta MultiCatalog { get; }
    public static MultiCatalogedItemMeta MultiCatalogedItem { get; }
    public static MultiGroupMeta MultiGroup { get; }
    public static NestedContractPropertySourceWrapperMeta NestedContractPropertySourceWrapper { get; }
    public static NotificationSystemMeta NotificationSystem { get; }
    public static NumeratorMeta Numerator { get; }
    public static OpticPropertyDefinitionMeta OpticPropertyDefinition { get; }
    public static OpticPropertyValueMeta OpticPropertyValue { get; }
    public static OverlappedAppointedConceptMeta OverlappedAppointedConcept { get; }
    public static OwnedDocumentMeta OwnedDocument { get; }
    public static PermissionMeta Permission { get; }
    public static PermissionItemMeta PermissionItem { get; }
    public static PositionMeta Position { get; }
    public static PropDefCatalogMeta PropDefCatalog { get; }
    public static PropDefClassificationTreeMeta PropDefClassificationTree { get; }
    public static PropDefGroupMeta PropDefGroup { get; }
    public static PropertyMeta Property { get; }
    public static PropertyDefinitionMeta PropertyDefinition { get; }
    public static PropertyOwnerScopeItemMeta PropertyOwnerScopeItem { get; }
    public static PropertySourceMeta PropertySource { get; }
    public static PropertyValueMeta PropertyValue { get; }
    public static RabbitMqConfigurationMeta RabbitMqConfiguration { get; }
    public static RawPropertyValueMeta RawPropertyValue { get; }
    public static RecordsGroupMeta RecordsGroup { get; }
    public static ReferenceMeta Reference { get; }
    public static ReferenceRightMeta ReferenceRight { get; }
    public static ReferenceSecurityMeta ReferenceSecurity { get; }
    public static RestrictedListMeta RestrictedList { get; }
    public static RestrictedListGroupPropertyOwnerItemMeta RestrictedListGroupPropertyOwnerItem { get; }
    public static RestrictedListRoleMeta RestrictedListRole { get; }
    public static RestrictedListUserOptionsMeta RestrictedListUserOptions { get; }
    public static RoleMeta Role { get; }
    public static RowPropertyDefinitionMeta RowPropertyDefinition { get; }
    public static RowPropertyDefinitionItemMeta RowPropertyDefinitionItem { get; }
    public static RtfPropertyDefinitionMeta RtfPropertyDefinition { get; }
    public static RtfPropertyValueMeta RtfPropertyValue { get; }
    public static RunTimeClassifierReflectionMeta RunTimeClassifierReflection { get; }
    public static ScopeClassificationTreeMeta ScopeClassificationTree { get; }
    public static ScopeTreeMeta ScopeTree { get; }
    public static SecurityAccessSubjectMeta SecurityAccessSubject { get; }
    public static SecurityElementMeta SecurityElement { get; }
    public static SecurityManagerMeta SecurityManager { get; }
    public static SecurityTreeMeta SecurityTree { get; }
    public static SequenceFlowMeta SequenceFlow { get; }
    public static SequenceFlowDefinitionMeta SequenceFlowDefinition { get; }
    public static SerialNumbersMeta SerialNumbers { get; }
    public static SessionMeta Session { get; }
    public static SessionMetadataMeta SessionMetadata { get; }
    public static SessionObjectsMeta SessionObjects { get; }
    public static SessionRecordsGroupMeta SessionRecordsGroup { get; }
    public static SetPropertyDefinitionMeta SetPropertyDefinition { get; }
    public static SetPropertyDefinitionItemMeta SetPropertyDefinitionItem { get; }
    public static SetPropertyValueMeta SetPropertyValue { get; }
    public static SimilarCharactersMeta SimilarCharacters { get; }
    public static SimilarCharactersTableMeta SimilarCharactersTable { get; }
    public static SimpleConditionMeta SimpleCondition { get; }
    public static SimpleRowPropertyDefinitionMeta SimpleRowPropertyDefinition { get; }
    public static SimpleRowPropertyDefinitionItemMeta SimpleRowPropertyDefinitionItem { get; }
    public static SslConfigurationMeta SslConfiguration { get; }
    public static StartEventMeta StartEvent { get; }
    public static StartEventDefinitionMeta StartEventDefinition { get; }
    public static StatisticItemMeta StatisticItem { get; }
    public static StorageMeta Storage { get; }
    public static StoredConditionMeta StoredCondition { get; }
    public static StringAttributeMeta StringAttribute { get; }
    public static StringPropertyDefinitionMeta StringPropertyDefinition { get; }
    public static StringPropertyValueMeta StringPropertyValue { get; }
    public static StructureConceptRightMeta StructureConceptRight { get; }
    public static StructureConceptSecurityMeta StructureConceptSecurity { get; }
    public static StructureRightMeta StructureRight { get; }
    public static StructureSecurityMeta StructureSecurity { get; }
    public static TableMeta Table { get; }
    public static TableCellMeta TableCell { get; }
    public static TableCellValueMeta TableCellValue { get; }
    public static TableColumnMeta TableColumn { get; }
    public static TableColumnDefinitionMeta TableColumnDefinition { get; }
    public static TablePropertyDefinitionMeta TablePropertyDefinition { get; }
    public static TablePropertyDefinitionColumnMeta TablePropertyDefinitionColumn { get; }
    public static TablePropertyRowMeta TablePropertyRow { get; }
    public static TablePropertyValueMeta TablePropertyValue { get; }
    public static TablePropertyValueColumnMeta TablePropertyValueColumn { get; }
    public static TableRowMeta TableRow { get; }
    public static TableSettingsMeta TableSettings { get; }
    public static TicketMeta Ticket { get; }
    public static TicketConceptAppointerMeta TicketConceptAppointer { get; }
    public static TicketMessageMeta TicketMessage { get; }
    public static TicketMigrationManagerMeta TicketMigrationManager { get; }
    public static TicketsCategoryMeta TicketsCategory { get; }
    public static TicketsLogMeta TicketsLog { get; }
    public static TicketsLogRecordMeta TicketsLogRecord { get; }
    public static TicketsManagerMeta TicketsManager { get; }
    public static TicketStructureItemContextMeta TicketStructureItemContext { get; }
    public static TicketStructureItemContextStorageMeta TicketStructureItemContextStorage { get; }
    public static TimedRecordsGroupMeta TimedRecordsGroup { get; }
    public static ToastMessageMeta ToastMessage { get; }
    public static TransactionMeta Transaction { get; }
    public static TransactionRecordsGroupMeta TransactionRecordsGroup { get; }
    public static TreeMeta Tree { get; }
    public static TreeNodeMeta TreeNode { get; }
    public static UserMeta User { get; }
    public static UserNotificationOptionsMeta UserNotificationOptions { get; }
    public static UserOptionsMeta UserOptions { get; }
    public static UserOptionsForRestrictedListMeta UserOptionsForRestrictedList { get; }
    public static UserTableSettingsMeta UserTableSettings { get; }
    public static UserTaskMeta UserTask { get; }
    public static UserTaskDefinitionMeta UserTaskDefinition { get; }
    public static ViewpointMeta Viewpoint { get; }
    public static Viewpoint2dFactoryTableMeta Viewpoint2dFactoryTable { get; }
    public static Viewpoint3dFactoryTableMeta Viewpoint3dFactoryTable { get; }
    public static ViewpointCatalogMeta ViewpointCatalog { get; }
    public static ViewpointFactoryTableMeta ViewpointFactoryTable { get; }
    public static ViewpointFactoryTableRowMeta ViewpointFactoryTableRow { get; }
    public static ViewpointGroupMeta ViewpointGroup { get; }
    /// <summary>
    /// The last get-only property. The members below are filled by Init and therefore carry private
    /// setters.
    /// </summary>
    public static ViewpointTableDefinitionMeta ViewpointTableDefinition { get; }
    //=================================== Static Creation ===================================

    public static void RegisterMemberUid(MemberMeta attributeMeta) => MemberMetas.Add(attributeMeta.Uid, attributeMeta);
    /// <summary>
    /// The indexer throws KeyNotFoundException for a uid that was never registered; it does not
    /// return null. RegisterMemberUid, just above, uses Dictionary.Add, which throws
    /// ArgumentException when the uid is already present. Registering the same uid twice, including
    /// through an outside call that reuses a uid from the numbering pass, therefore fails.
    /// </summary>
    public static MemberMeta GetMemberMeta(ushort uid) => MemberMetas[uid];

    //=================================== Member Classifiers ====================================

    private static void ApplyMemberClassifiers()
    {
        // One counter is shared by all classifiers, so uids are unique across the whole registry
        // rather than per classifier. Example: if the first classifier meta in name order has 3
        // attributes, 2 collections and 1 operation, they get 0 to 2, then 3 and 4, then 5, and
        // the next classifier starts at 6. A ushort holds 65536 distinct values. Past that, the
        // increment either overflows or yields a repeated key that Add rejects.
        ushort uid = 0;
        // Properties are sorted by name so that numbering does not depend on the order reflection
        // returns them in. The sort uses the invariant culture comparer, so it does not depend on
        // the current culture of the process.
        // GetProperties() returns public properties only, so the private members of this class
        // take no part.
        foreach (var propertyInfo in typeof(Meta).GetProperties().OrderBy(t => t.Name, StringComparer.InvariantCulture))
        {
            // GetValue(null) reads the static property. The type test skips values that are null
            // or not a ClassifierMeta. Under the culture-based sort, LinkableEndsTree is visited
            // before LinkDefCatalog ('a' before 'D' alphabetically), whereas an ordinal sort would
            // reverse them ('D' is 68, 'a' is 97). Adding, removing or renaming a public property
            // that holds a classifier meta, or changing a classifier's member lists, shifts the
            // uid of every member numbered after it.
            if (propertyInfo.GetValue(null) is ClassifierMeta classifierMeta)
            {
                // Within one classifier the attributes are numbered first, then the collections,
                // then the operations. Each classifier's uids form one unbroken range in that
                // fixed order, and swapping these loops would renumber every member.
                foreach (var attributeMeta in classifierMeta.AttributeMetas)
                {
                    // Uid is written before registering because RegisterMemberUid takes its
                    // dictionary key from the meta's Uid. With the two statements swapped, the
                    // meta would be registered under whatever Uid it held before.
                    attributeMeta.Uid = uid++;
                    RegisterMemberUid(attributeMeta);
                }

                foreach (var collectionMeta in classifierMeta.CollectionMetas)
                {
                    // Collections continue the same counter where the attributes left off, and are
                    // written before registration for the same reason.
                    collectionMeta.Uid = uid++;
                    RegisterMemberUid(collectionMeta);
                }

                foreach (var operationMeta in classifierMeta.OperationMetas)
                {
                    // Operations take the last uids of this classifier's range. The next
                    // classifier in name order continues from the value after the last one
                    // assigned here.
                    operationMeta.Uid = uid++;
                    RegisterMemberUid(operationMeta);
                }

                // Called only after this classifier's own members are numbered and registered, so
                // their uids are already set. Members of classifiers whose property names sort
                // later are not yet in the dictionary at this point, so a GetMemberMeta lookup for
                // them made from here would throw.
                classifierMeta.ApplyClassifier();
            }
        }
    }

    //=================================== Init ===================================

    private static void Init()
    {
        // Runs inside the static constructor, after the Intf metas and before the numbering pass.
        // A get-only static auto-property cannot be assigned from a separate method like this one,
        // so every property filled here is declared with a private setter.
        AllStandardReferences = new AllStandardReferencesMeta();
        // Every meta in this block that takes an argument receives IntfPropertyOwnerScope. This is
        // why Init has to run after the Intf block of the constructor.
        ExceptPropertyOwnerScope = new ExceptPropertyOwnerScopeMeta(IntfPropertyOwnerScope);
        // FullTextSearchScope and PropertyOwnerScope are both PropertyOwnerScopeMeta instances,
        // told apart only by the ObjectType each is given.
        FullTextSearchScope = new PropertyOwnerScopeMeta(ObjectType.FullTextSearchScope, IntfPropertyOwnerScope);
        PropertyOwnerScope = new PropertyOwnerScopeMeta(ObjectType.InterfacePropertyOwnerScope
            , IntfPropertyOwnerScope);
        IntersectPropertyOwnerScope = new IntersectPropertyOwnerScopeMeta(IntfPropertyOwnerScope);
        // The License property's initializer has already run by now, because static initializers
        // run before the static constructor body. This assignment replaces that instance, so
        // readers see the one created here.
        License = new LicenseMeta();
        LinkedWithPropertyOwnerScope = new LinkedWithPropertyOwnerScopeMeta(IntfPropertyOwnerScope);
        NamedPropertyOwnerScope = new NamedPropertyOwnerScopeMeta(IntfPropertyOwnerScope);
        UnionPropertyOwnerScope = new UnionPropertyOwnerScopeMeta(IntfPropertyOwnerScope);
        // Built here rather than with the Intf metas at the top of the constructor, so none of the
        // ObjectType meta calls there can receive it.
        IntfCodeable = new IntfCodeableMeta();

        // Each async-operation meta is built without arguments, so their order among themselves
        // has no effect on construction. If they are classifier metas, they get member uids only
        // because Init runs before the numbering pass.
        AddCatalogRightAsyncOperation = new AddCatalogRightAsyncOperationMeta();
        AddReferenceRightAsyncOperation = new AddReferenceRightAsyncOperationMeta();
        ChangeMeasureEntityOfPropertyDefinitionAsyncOperation = new ChangeMeasureEntityOfPropertyDefinitionAsyncOperationMeta();
        CommitAsyncOperation = new CommitAsyncOperationMeta();
        CreateTableAsyncOperation = new CreateTableAsyncOperationMeta();
        EvaluateAppointerFormulaAsyncOperation = new EvaluateAppointerFormulaAsyncOperationMeta();
        EvaluateFormulaAsyncOperation = new EvaluateFormulaAsyncOperationMeta();
        LoadFullTextIndexAsyncOperation = new LoadFullTextIndexAsyncOperationMeta();
        RecalculateAllRightsAsyncOperation = new RecalculateAllRightsAsyncOperationMeta();
        RemoveCatalogRightAsyncOperation = new RemoveCatalogRightAsyncOperationMeta();
        RemoveReferenceRightAsyncOperation = new RemoveReferenceRightAsyncOperationMeta();
        ResetIsUniquePropertyAsyncOperation = new ResetIsUniquePropertyAsyncOperationMeta();
        SetContractPropertySourceDefaultMeasureUnitForAllValuesAsyncOperation = new SetContractPropertySourceDefaultMeasureUnitForAllValuesAsyncOperationMeta();
        SetIsUniqueInTablePropertyAsyncOperation = new SetIsUniqueInTablePropertyAsyncOperationMeta();
        SetIsUniquePropertyAsyncOperation = new SetIsUniquePropertyAsyncOperationMeta();
        SyncOverAsyncOperation = new SyncOverAsyncOperationMeta();
        UpdateTableAsyncOperation = new UpdateTableAsyncOperationMeta();
        // Assigned last in Init. Its property is declared right below under the Interfaces
        // heading.
        DirectEnumerator = new DirectEnumeratorMeta();
    }

    //=================================== Interfaces ===================================

    public static DirectEnumeratorMeta DirectEnumerator { get; private set; }

    //=================================== Property owner scopes ====================================

    public static AllStandardReferencesMeta AllStandardReferences { get; private set; }
    /// <summary>
    /// Only code inside Meta can assign it, and in this class only Init does. After type
    /// initialization it keeps the value Init gave it.
    /// </summary>
    public static ExceptPropertyOwnerScopeMeta ExceptPropertyOwnerScope { get; private set; }

    public static PropertyOwnerScopeMeta FullTextSearchScope { get; private set; }

    /// <summary>
    /// Holds the instance built with ObjectType.InterfacePropertyOwnerScope, while
    /// FullTextSearchScope above holds the one built with ObjectType.FullTextSearchScope.
    /// </summary>
    public static PropertyOwnerScopeMeta PropertyOwnerScope { get; private set; }
    public static IntersectPropertyOwnerScopeMeta IntersectPropertyOwnerScope { get; private set; }
    public static LinkedWithPropertyOwnerScopeMeta LinkedWithPropertyOwnerScope { get; private set; }
    public static NamedPropertyOwnerScopeMeta NamedPropertyOwnerScope { get; private set; }

    public static UnionPropertyOwnerScopeMeta UnionPropertyOwnerScope { get; private set; }

    /// <summary>
    /// Filled by Init, not by the constructor body. It is a public property, so the numbering pass
    /// reads it like any other.
    /// </summary>
    public static IntfCodeableMeta IntfCodeable { get; private set; }

    //=================================== License ===================================

    public static LicenseMeta License { get; private set; } = new LicenseMeta();

    //=================================== AsyncOperations ===================================

    public static AddCatalogRightAsyncOperationMeta AddCatalogRightAsyncOperation { get; private set; }
    /// <summary>
    /// Like each AsyncOperation property in this group, it is set once by Init and is public, so
    /// the numbering pass reads its value.
    /// </summary>
    public static AddReferenceRightAsyncOperationMeta AddReferenceRightAsyncOperation { get; private set; }
    public static ChangeMeasureEntityOfPropertyDefinitionAsyncOperationMeta ChangeMeasureEntityOfPropertyDefinitionAsyncOperation { get; private set; }
    public static CommitAsyncOperationMeta CommitAsyncOperation { get; private set; }
    public static CreateTableAsyncOperationMeta CreateTableAsyncOperation { get; private set; }
    public static EvaluateAppointerFormulaAsyncOperationMeta EvaluateAppointerFormulaAsyncOperation { get; private set; }
    public static EvaluateFormulaAsyncOperationMeta EvaluateFormulaAsyncOperation { get; private set; }
    public static LoadFullTextIndexAsyncOperationMeta LoadFullTextIndexAsyncOperation { get; private set; }
    public static RecalculateAllRightsAsyncOperationMeta RecalculateAllRightsAsyncOperation { get; private set; }
    public static RemoveCatalogRightAsyncOperationMeta RemoveCatalogRightAsyncOperation { get; private set; }
    public static RemoveReferenceRightAsyncOperationMeta RemoveReferenceRightAsyncOperation { get; private set; }
    public static ResetIsUniquePropertyAsyncOperationMeta ResetIsUniquePropertyAsyncOperation { get; private set; }
    public static SetContractPropertySourceDefaultMeasureUnitForAllValuesAsyncOperationMeta SetContractPropertySourceDefaultMeasureUnitForAllValuesAsyncOperation { get; private set; }
    public static SetIsUniqueInTablePropertyAsyncOperationMeta SetIsUniqueInTablePropertyAsyncOperation { get; private set; }
    public static SetIsUniquePropertyAsyncOperationMeta SetIsUniquePropertyAsyncOperation { get; private set; }
    public static SyncOverAsyncOperationMeta SyncOverAsyncOperation { get; private set; }
    /// <summary>
    /// The last property read by the reflection pass. Adding a public property anywhere in the
    /// class enters it into the name-sorted numbering order, whatever its place in the source.
    /// </summary>
    public static UpdateTableAsyncOperationMeta UpdateTableAsyncOperation { get; private set; }
}
