/*
 * Lists every kind of object an identifier can name. ObjectIdentifier writes the numeric value
 * into its Name:Number:Id text and its eight-byte form, and TryParse casts any parsed integer
 * back, so a stored value must keep its number and a parsed type may match no member.
 * ObjectIdentifier.Create also assigns None whenever the id is 0.
 */
namespace Welletec.Polynom.Web.Api.Data.Base;

public enum IdentifiableObjectType
{
    // unknown
    None = 0,

    // security objects
    User = 1,
    Role = 2,

    // classification objects
    AbstractClass = 3,
    Element = 4,
    MeasureEntity = 5,
    MeasureUnit = 6,
    IntegerPropertyDefinition = 7,
    DoublePropertyDefinition = 8,
    StringPropertyDefinition = 9,
    BooleanPropertyDefinition = 10,
    ColorPropertyDefinition = 11,
    OpticPropertyDefinition = 12,
    ImagePropertyDefinition = 13,
    BinaryPropertyDefinition = 14,
    RtfPropertyDefinition = 15,
    DateTimePropertyDefinition = 16,
    EnumPropertyDefinition = 17,
    SetPropertyDefinition = 18,
    PropertyDefinition = 19,
    PropDefGroup = 20,

    Position = 21,
    Department = 22,

    /// <summary>
    /// Value codes are not the definition codes plus one offset. Integer to Optic and Rtf add 16
    /// (7→23, 15→31), but Image is 13→30, Binary 14→29, DateTime 16→34, Enum 17→32 and Set 18→33,
    /// so pair them by name.
    /// </summary>
    IntegerPropertyValue = 23,
    DoublePropertyValue = 24,
    StringPropertyValue = 25,
    BooleanPropertyValue = 26,
    ColorPropertyValue = 27,
    OpticPropertyValue = 28,
    BinaryPropertyValue = 29,
    ImagePropertyValue = 30,
    RtfPropertyValue = 31,
    EnumPropertyValue = 32,
    SetPropertyValue = 33,
    DateTimePropertyValue = 34,
    PropertyValue = 35,

    LinkDefinitionEnd = 36,
    LinkDefinition = 37,

    Concept = 38,
    Group = 39,
    Catalog = 40,

    TreeNode = 41,
    ClassificationTree = 42,
    PropDefClassificationTree = 43,
    LinkDefClassificationTree = 44,
    ConceptClassificationTree = 45,
    MeasureClassificationTree = 46,
    ScopeTree = 47,
    Reference = 48,
    Link = 49,
    LinkDefGroup = 50,

    SimpleCondition = 51,
    ComplexCondition = 52,

    PropertySource = 53,
    ConceptPropertySource = 54,
    Transaction = 55,

    Property = 56,

    AppointedConcept = 57,

    /// <summary>
    /// 59 is skipped before Table and 63 before LinkInstance, so the next free number is not simply
    /// the last one plus one.
    /// </summary>
    CreateTableAsyncOperation = 58,
    /// <summary>
    /// Table rows and columns sit at 60 to 62, while TableCell and TableCellValue come much later
    /// at 103 and 104.
    /// </summary>
    Table = 60,
    TableColumn = 61,
    TableRow = 62,

    LinkInstance = 64,

    LinkableEndsTree = 65,

    ScopeClassificationTree = 66,

    PropDefCatalog = 67,
    LinkDefCatalog = 68,
    DocumentCatalog = 69,
    DocumentGroup = 70,
    Document = 71,
    File = 72,
    /// <summary>
    /// 73 is skipped between File and this member.
    /// </summary>
    LoadFullTextIndexAsyncOperation = 74,

    Session = 75,
    GuidPropertyDefinition = 76,
    GuidPropertyValue = 77,
    EnumPropertyDefinitionItem = 78,
    StatisticItem = 79,

    OverlappedAppointedConcept = 80,

    SecurityManager = 81,
    SecurityTree = 82,

    ConceptPropertySourceTree = 83,

    Storage = 84,

    ElementLinksTree = 85,
    SessionObjects = 86,

    ReferenceSecurity = 87,
    ReferenceRight = 88,

    StructureSecurity = 89,

    /// <summary>
    /// 90 is not assigned, so numbering resumes at 91.
    /// </summary>
    ViewpointCatalog = 91,
    ViewpointGroup = 92,
    Viewpoint = 93,

    StructureConceptSecurity = 94,
    StructureConceptRight = 95,
    OwnedDocument = 96,
    GroupRight = 97,
    /// <summary>
    /// Jumps from 97 to 100, leaving 98 and 99 unassigned.
    /// </summary>
    StructureRight = 100,

    SaveAsyncOperation = 101,

    NamedPropertyOwnerScope = 102,
    TableCell = 103,
    TableCellValue = 104,

    SetIsUniquePropertyAsyncOperation = 105,
    ResetIsUniquePropertyAsyncOperation = 106,
    AddReferenceRightAsyncOperation = 107,
    RemoveReferenceRightAsyncOperation = 108,

    /// <summary>
    /// 109 is skipped before this member.
    /// </summary>
    StringAttribute = 110,
    AddCatalogRightAsyncOperation = 111,
    AssignedConcept = 112,
    PropertyOwnerScopeItem = 113,
    EventLogRoot = 114,

    TransactionRecordsGroup = 115,
    EventRecord = 116,
    EventLogTree = 117,
    SessionRecordsGroup = 118,
    /// <summary>
    /// 119 is skipped after this member.
    /// </summary>
    WideOperation = 120,

    RemoveCatalogRightAsyncOperation = 121,

    License = 122,

    FormulaCatalog = 123,
    FormulaGroup = 124,
    Formula = 125,
    FormulaTree = 126,

    FullTextIndex = 127,

    AppointedFormula = 128,

    FormulaParameter = 129,

    EvaluationPropertyInfo = 130,

    EvaluateAppointerFormulaAsyncOperation = 131,
    EvaluateFormulaAsyncOperation = 132,

    /// <summary>
    /// Each enum flavour takes three consecutive codes in the order definition, item, value; for
    /// example EnumInt is 139, 140 and 141.
    /// </summary>
    EnumBoolPropertyDefinition = 133,
    EnumBoolItem = 134,
    EnumBoolPropValue = 135,

    EnumDoublePropertyDefinition = 136,
    EnumDoubleItem = 137,
    EnumDoublePropValue = 138,

    EnumIntPropertyDefinition = 139,
    EnumIntItem = 140,
    EnumIntPropValue = 141,

    EnumStringPropertyDefinition = 142,
    EnumStringItem = 143,
    EnumStringPropValue = 144,

    HierarchicalTableSettings = 145,
    TableColumnDefinition = 146,
    UserTableSettings = 147,
    UpdateTableAsyncOperation = 148,

    Permission = 149,
    PermissionItem = 150,
    SerialNumbers = 151,
    UserOptions = 152,
    DataPatch = 153,
    RunTimeClassifier = 154,

    RecalculateAllRightsAsyncOperation = 155,

    LinkedPropertyInfo = 156,

    TablePropertyDefinition = 157,
    TablePropertyValue = 158,
    TablePropertyDefinitionColumn = 159,
    TablePropertyRow = 160,

    NestedContractPropertySourceWrapper = 161,
    TablePropertyValueColumn = 162,

    SetIsUniqueInTablePropertyAsyncOperation = 163,
    ResetIsUniqueInTablePropertyAsyncOperation = 164,

    SetPropertyDefinitionItem = 165,

    ChangeMeasureEntityOfPropertyDefinitionAsyncOperation = 166,
    SetContractPropertySourceDefaultMeasureUnitForAllValuesAsyncOperation = 167,
    FavoritesCatalog = 168,
    FavoritesGroup = 169,
    FavoritesTree = 170,

    StoredCondition = 171,
    ElementFactory = 172,
    ElementFactoryBaseTable = 173,
    ElementFactoryMainTable = 174,
    ElementFactoryTable = 175,
    ElementFactoryTableRow = 176,
    ViewpointTableDefinition = 177,
    ViewpointFactoryTable = 178,
    ViewpointFactoryTableRow = 179,
    MultiCatalogedItem = 180,

    /// <summary>
    /// Jumps from 180 to 200. Later codes also skip 214–216, 221–222 and 225–228.
    /// </summary>
    FullTextSearchScope = 200,
    CatalogSecurity = 201,
    GroupSecurity = 202,
    AllStandardReferences = 203,
    IntersectPropertyOwnerScope = 204,
    ExceptPropertyOwnerScope = 205,
    UnionPropertyOwnerScope = 206,
    LinkedWithPropertyOwnerScope = 207,
    SessionMetadata = 208,
    ComparingConditionDefinition = 209,
    ComparingConditionDefinitionEnd = 210,
    ComparingCondition = 211,
    CompatibilityConditionForPropValue = 212,
    CompatibilityConditionForElement = 213,
    TicketsManager = 217,
    Ticket = 218,
    TicketMessage = 219,
    BusinessProcessCommand = 220,
    ApprovementStage = 223,
    RestrictedList = 224,
    BusinessProcessDisplayItem = 229,
    /// <summary>
    /// Interface-prefixed members form a separate contiguous block from 1024 (1 &lt;&lt; 10)
    /// through 1043.
    /// </summary>
    InterfacePropertyOwner = 1024,
    InterfaceDocumentOwner = 1025,
    InterfaceBaseCatalog = 1026,
    InterfaceBaseGroup = 1027,
    InterfaceStructureItemWithSecurity = 1028,
    InterfaceCatalogWithSecurity = 1029,
    InterfaceGroupWithSecurity = 1030,
    InterfaceConceptAppointer = 1031,
    InterfaceFormulaAppointer = 1032,
    InterfaceLinkScope = 1033,
    InterfaceSerialNumberOwner = 1034,
    InterfaceLocateableObject = 1035,
    InterfaceApplicableObject = 1036,
    InterfaceAbleToHaveClassId = 1037,
    InterfaceAbleToHaveUniqueId = 1038,
    InterfacePropertyOwnerScope = 1039,
    InterfaceContractPropertySource = 1040,
    InterfaceAbleToBeRecent = 1041,
    InterfaceAbleToBeFavorite = 1042,
    InterfaceAbleToHaveId = 1043,

    /// <summary>
    /// A second separate block starts at 16384 (1 &lt;&lt; 14) and runs contiguously through 16391.
    /// </summary>
    SyncOverAsyncOperation = 16384,
    Collection = 16385,
    Callback = 16386,
    CollectionEnumerator = 16387,
    ScopeEnumerator = 16388,
    ScopeItemEnumerator = 16389,
    QueryResultEnumerator = 16390,
    QueryResultGroupingEnumerator = 16391
}
