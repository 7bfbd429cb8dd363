/*
 * Declares the contract of a registry for property definitions. It exposes a factory, collections
 * and a catalog of definitions, and a fixed set of named definitions, each typed by the kind of
 * value it holds. It also declares methods that create or look up catalogs, groups, definitions,
 * enum and set items, and table columns and rows. Creation runs top-down: a catalog, then groups
 * under it or under other groups, then definitions owned by a group, then items, columns or rows
 * attached to those. Most lookups come in pairs, one taking a Guid and one taking a data object,
 * so either form resolves to the same model type.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BooleanProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ColorProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ImageProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.IntegerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

/// <summary>
/// Extending IModelRegistry lets an implementation be passed wherever that base registry is
/// expected, on top of the property-definition members declared here.
/// </summary>
public interface IPropertyDefinitionsPackageRegistry : IModelRegistry
{
    /// <summary>
    /// Factory for model objects of this package; it sits beside the Create methods below, which
    /// take an owner group or definition as an explicit argument.
    /// </summary>
    IPropertyDefinitionsPackageFactory ModelObjectsFactory { get; }

    /// <summary>
    /// Returned as a plain String, unlike the neighbouring members, which return collections,
    /// catalogs or typed definitions.
    /// </summary>
    String PropertyDefinitionCodeAttribute { get; }

    /// <summary>
    /// Typed as the base IPropertyDefinition, so elements need a type test or cast before
    /// kind-specific members such as enum items or table columns can be reached.
    /// </summary>
    IModelCollection<IPropertyDefinition> AllPropertyDefinitions { get; }

    IModelCollection<IPropDefGroup> AllPropDefGroups { get; }

    /// <summary>
    /// Narrower than AllPropertyDefinitions: each element is already typed as a double definition,
    /// so no cast is needed.
    /// </summary>
    IModelCollection<IDoublePropertyDefinition> AllDoublePropertyDefinitions { get; }

    /// <summary>
    /// Catalog at the top of the group hierarchy; the CreatePropertyDefinitionCatalogNode overloads
    /// that take an IPropDefCatalog place new top-level groups under a catalog like this one.
    /// </summary>
    IPropDefCatalog AllPropDefsCatalog { get; }

    /// <summary>
    /// The named definitions from here on are read-only accessors. Each returns the interface for
    /// its value kind (string, RTF, date-time, enum, double, integer, image, boolean, table), so
    /// callers get kind-specific members without casting.
    /// </summary>
    IStringPropertyDefinition NamePropDef { get; }

    /// <summary>
    /// Declared as an RTF definition, not a string definition, although the names around it are
    /// strings.
    /// </summary>
    IRtfPropertyDefinition DescriptionPropDef { get; }

    IStringPropertyDefinition DesignationPropDef { get; }

    IStringPropertyDefinition DesignationKdPropDef { get; }

    IDateTimePropertyDefinition DateOfCreationPropDef { get; }

    IDateTimePropertyDefinition DateOfLastChangePropDef { get; }

    /// <summary>
    /// Enum definitions like this one get their items through CreateEnumPropertyDefinitionItem,
    /// which takes the definition and the item text.
    /// </summary>
    IEnumPropertyDefinition DocumentTypePropDef { get; }

    /// <summary>
    /// Size is a double definition, not an integer one, so fractional values fit its type.
    /// </summary>
    IDoublePropertyDefinition SizePropDef { get; }

    IStringPropertyDefinition CodePropDef { get; }

    IStringPropertyDefinition UniqueIdPropDef { get; }

    /// <summary>
    /// Creator and Editor drop the PropDef suffix used by their neighbours but are still string
    /// property definitions.
    /// </summary>
    IStringPropertyDefinition Creator { get; }

    IStringPropertyDefinition Editor { get; }

    IEnumPropertyDefinition ApplicabilityPropDef { get; }

    IStringPropertyDefinition PartLibCodePropDef { get; }

    IStringPropertyDefinition PartLibLocationPropDef { get; }

    IStringPropertyDefinition PartLibMethodLocationPropDef { get; }

    IDoublePropertyDefinition PartLibMassPropDef { get; }

    IStringPropertyDefinition PartLibProductClassPropDef { get; }

    IStringPropertyDefinition PartLibProductGroupPropDef { get; }

    IStringPropertyDefinition OkpCodePropDef { get; }

    IStringPropertyDefinition Okpd2CodePropDef { get; }

    /// <summary>
    /// Three separate image definitions are exposed; each is its own accessor rather than an index
    /// into a list.
    /// </summary>
    IImagePropertyDefinition PicturePropDef { get; }

    IImagePropertyDefinition Picture2PropDef { get; }

    IImagePropertyDefinition Picture3PropDef { get; }

    IStringPropertyDefinition PartLibDocDesignationPropDef { get; }

    IStringPropertyDefinition PartLibDimensionTypePropDef { get; }

    /// <summary>
    /// The Spc section, subsection, nested section and block values are integer definitions, while
    /// the section name below is an enum.
    /// </summary>
    IIntegerPropertyDefinition PartLibSpcSectionPropDef { get; }

    IIntegerPropertyDefinition PartLibSpcSubSectionPropDef { get; }

    IIntegerPropertyDefinition PartLibSpcNestedSectionPropDef { get; }

    IIntegerPropertyDefinition PartLibSpcNestedBlockPropDef { get; }

    IIntegerPropertyDefinition PartLibSpcAdditionalBlockPropDef { get; }

    IEnumPropertyDefinition PartLibSpcSectionNamePropDef { get; }

    IStringPropertyDefinition PartLibSpcColumnsPropDef { get; }

    IEnumPropertyDefinition PartLibViewPropDef { get; }

    IEnumPropertyDefinition PartLibDetalizationPropDef { get; }

    IStringPropertyDefinition PartLibFragmentNamePropDef { get; }

    IEnumPropertyDefinition PartLibInstrumentPropDef { get; }

    IBooleanPropertyDefinition PartLibShowAxisPropDef { get; }

    IStringPropertyDefinition PartLibUrlPropDef { get; }

    IStringPropertyDefinition PartLibMethodBodyPropDef { get; }

    IEnumPropertyDefinition PartLibPresentationTypePropDef { get; }

    IStringPropertyDefinition PartLibHotPointAttrCodePropDef { get; }

    /// <summary>
    /// Of the HotPoint members, the attribute value and the X, Y, Z and Kx, Ky, Kz members are
    /// doubles, the title, hint and attribute code are strings, and visibility is a boolean.
    /// </summary>
    IDoublePropertyDefinition PartLibHotPointAttrValuePropDef { get; }

    IStringPropertyDefinition PartLibHotPointHintPropDef { get; }

    IDoublePropertyDefinition PartLibHotPointKxPropDef { get; }

    IDoublePropertyDefinition PartLibHotPointKyPropDef { get; }

    IDoublePropertyDefinition PartLibHotPointKzPropDef { get; }

    IStringPropertyDefinition PartLibHotPointTitlePropDef { get; }

    IBooleanPropertyDefinition PartLibHotPointVisiblePropDef { get; }

    IDoublePropertyDefinition PartLibHotPointXPropDef { get; }

    IDoublePropertyDefinition PartLibHotPointYPropDef { get; }

    IDoublePropertyDefinition PartLibHotPointZPropDef { get; }

    IStringPropertyDefinition EmailPropDef { get; }

    IStringPropertyDefinition WebSitePropDef { get; }

    IStringPropertyDefinition AddressPropDef { get; }

    IImagePropertyDefinition LogoPropDef { get; }

    IStringPropertyDefinition FullOrgNamePropDef { get; }

    IStringPropertyDefinition PhonePropDef { get; }

    IStringPropertyDefinition FaxPropDef { get; }

    IStringPropertyDefinition DesignationK3DPropDef { get; }

    IStringPropertyDefinition DesignationSwPropDef { get; }

    IStringPropertyDefinition Library1CPropDef { get; }

    IStringPropertyDefinition Code1СPropDef { get; }

    IStringPropertyDefinition Name1СPropDef { get; }

    IStringPropertyDefinition PartLibConfigurationPropDef { get; }

    IStringPropertyDefinition PartLibExchangeFilePropDef { get; }

    IStringPropertyDefinition ExternalObjectsParamsPropDef { get; }

    IStringPropertyDefinition ExternalObjectsLocationPropDef { get; }

    IStringPropertyDefinition LoodsmanNamePropDef { get; }

    IStringPropertyDefinition LoodsmanObjectPropDef { get; }

    IStringPropertyDefinition LoodsmanVersionPropDef { get; }

    IStringPropertyDefinition LoodsmanTypePropDef { get; }

    IDoublePropertyDefinition LoodsmanNumericIDPropDef { get; }

    IBooleanPropertyDefinition CutIntoSectionsPropDef { get; }

    IStringPropertyDefinition ProductNameInOrderPropDef { get; }

    IEnumPropertyDefinition DeliveryDocumentTypePropDef { get; }

    IEnumPropertyDefinition OriginPlacePropDef { get; }

    IStringPropertyDefinition VariantPropDef { get; }

    IStringPropertyDefinition PermanentRegistrationAddress { get; }

    IStringPropertyDefinition ActualResidenceAddress { get; }

    /// <summary>
    /// A table definition despite its name. Values of such a table get rows through
    /// CreateTablePropertyRow, and its columns come from CreateTablePropertyDefinitionColumn.
    /// </summary>
    ITablePropertyDefinition EmailAddress { get; }

    IStringPropertyDefinition DriverLicense { get; }

    IStringPropertyDefinition Citizenship { get; }

    IEnumPropertyDefinition EmailType { get; }

    IDateTimePropertyDefinition IssueDate { get; }

    IDateTimePropertyDefinition PermanentRegistrationDate { get; }

    IDateTimePropertyDefinition BirthDate { get; }

    IDateTimePropertyDefinition ValidFrom { get; }

    IEnumPropertyDefinition IdentityDocumentType { get; }

    /// <summary>
    /// Another table-typed member, as are InformationChangingName and ContactPhone below; treat
    /// them as row collections, not single values.
    /// </summary>
    ITablePropertyDefinition IdentityDocument { get; }

    IStringPropertyDefinition PersonName { get; }

    IStringPropertyDefinition InnSeriesNumber { get; }

    IStringPropertyDefinition WhomIssued { get; }

    IStringPropertyDefinition SubdivisionCode { get; }

    IEnumPropertyDefinition ContactType { get; }

    IStringPropertyDefinition BirthPlace { get; }

    IEnumPropertyDefinition Education { get; }

    IStringPropertyDefinition PatronymicName { get; }

    IEnumPropertyDefinition Sex { get; }

    IStringPropertyDefinition MedicalInsurancePolicy { get; }

    ITablePropertyDefinition InformationChangingName { get; }

    IStringPropertyDefinition FullName { get; }

    IEnumPropertyDefinition CivilStatus { get; }

    IStringPropertyDefinition SeriesNumber { get; }

    IStringPropertyDefinition Snils { get; }

    IDateTimePropertyDefinition Validity { get; }

    ITablePropertyDefinition ContactPhone { get; }

    IStringPropertyDefinition ScientificDegreeRank { get; }

    IStringPropertyDefinition Surname { get; }

    IImagePropertyDefinition Photo { get; }

    IDoublePropertyDefinition Parameter { get; }

    IStringPropertyDefinition EuropeanArticleNumber { get; }

    IStringPropertyDefinition ArticleNumber { get; }

    IDoublePropertyDefinition Height { get; }

    IDoublePropertyDefinition PackingHeight { get; }

    IDoublePropertyDefinition GuaranteePeriod { get; }

    IDoublePropertyDefinition Depth { get; }

    IDateTimePropertyDefinition ProductionDate { get; }

    IDoublePropertyDefinition Length { get; }

    IDoublePropertyDefinition PackageLength { get; }

    IStringPropertyDefinition ManufacturerCode { get; }

    IStringPropertyDefinition CompleteSet { get; }

    IDoublePropertyDefinition GrossMass { get; }

    IDoublePropertyDefinition NetMass { get; }

    IStringPropertyDefinition ModelName { get; }

    IDoublePropertyDefinition ValueAddedTax { get; }

    IDoublePropertyDefinition Volume { get; }

    IStringPropertyDefinition Manufacturer { get; }

    IStringPropertyDefinition Series { get; }

    IDateTimePropertyDefinition ExpirationDate { get; }

    IDoublePropertyDefinition ServiceLife { get; }

    IStringPropertyDefinition CountryManufacturer { get; }

    IDoublePropertyDefinition StorageTemperature { get; }

    IEnumPropertyDefinition Colour { get; }

    IDoublePropertyDefinition Price { get; }

    IDoublePropertyDefinition Width { get; }

    IDoublePropertyDefinition PackingWidth { get; }

    IImagePropertyDefinition Barcode { get; }

    IStringPropertyDefinition Note { get; }

    IStringPropertyDefinition Distributor { get; }

    IStringPropertyDefinition DocumentClass { get; }

    IStringPropertyDefinition NumberDesignationDocument { get; }

    IEnumPropertyDefinition ChangeType { get; }

    IStringPropertyDefinition KgsGroup { get; }

    IStringPropertyDefinition MksCode { get; }

    IStringPropertyDefinition OksCode { get; }

    IStringPropertyDefinition ApprovingAuthority { get; }

    IStringPropertyDefinition PublicationInfo { get; }

    IStringPropertyDefinition DeveloperDocument { get; }

    IStringPropertyDefinition Approved { get; }

    IDateTimePropertyDefinition StartDate { get; }

    IDateTimePropertyDefinition FinishDate { get; }

    IDateTimePropertyDefinition ChangeRevisionDate { get; }

    IDateTimePropertyDefinition AcceptanceApprovalDate { get; }

    IStringPropertyDefinition ComplianceDocument { get; }

    IEnumPropertyDefinition ReplacedByInsteadOf { get; }

    IStringPropertyDefinition ReplacementDocument { get; }

    ITablePropertyDefinition ReplacementDocuments { get; }

    IStringPropertyDefinition ChangeNumber { get; }

    IEnumPropertyDefinition ApplicationFeatures { get; }

    IEnumPropertyDefinition DsopBelonging { get; }

    /// <summary>
    /// Typed as IEnumStringPropertyDefinition, unlike the IEnumPropertyDefinition members around
    /// it. Its items are made by CreateEnumStringItem with a string value and a description.
    /// </summary>
    IEnumStringPropertyDefinition DocumentStatus { get; }

    IEnumStringPropertyDefinition HarmonizationDegree { get; }

    ITablePropertyDefinition DegreeComplianceStandard { get; }

    ITablePropertyDefinition ProcedureApplicationDocument { get; }

    IStringPropertyDefinition ApprovedDocument { get; }

    IEnumPropertyDefinition DocumentIndex { get; }

    IStringPropertyDefinition DynamicValueDimensionTypePropDef { get; }

    IStringPropertyDefinition DynamicValueDesignationK3dPropDef { get; }

    /// <summary>
    /// A table definition even though its name ends like the string code definitions.
    /// </summary>
    ITablePropertyDefinition ElementFactoryCodePropDef { get; }

    /// <summary>
    /// Predefined groups that can serve as ownerNode or parentNode in the Create methods below.
    /// </summary>
    IPropDefGroup CommonPropDefGroup { get; }

    IPropDefGroup DocumentsPropDefGroup { get; }


    /// <summary>
    /// Takes the wider properties model registry and returns nothing, so any effect it has is on
    /// state held by the implementing object.
    /// </summary>
    void Init(IPropertiesModelRegistry propertiesModelRegistry);


    /// <summary>
    /// Resolves a catalog from its data object; a Guid overload with the same name appears further
    /// down.
    /// </summary>
    IPropDefCatalog GetPropertyDefinitionCatalog(IPropDefCatalogData data);


    IPropDefGroup GetPropertyDefinitionCatalogNode(IPropDefGroupData data);


    /// <summary>
    /// Four overloads cover two parent kinds, each with and without a caller-supplied Guid. A
    /// catalog parent gives a top-level group; a group parent nests one level deeper. Example:
    /// CreatePropDefCatalog(), then CreatePropertyDefinitionCatalogNode(catalog, "A") returns group
    /// A, then CreatePropertyDefinitionCatalogNode(a, "B") places B inside A.
    /// </summary>
    IPropDefGroup CreatePropertyDefinitionCatalogNode(IPropDefCatalog catalog, String name);


    IPropDefGroup CreatePropertyDefinitionCatalogNode(IPropDefGroup parentNode, String name);


    IPropDefGroup CreatePropertyDefinitionCatalogNode(Guid id, IPropDefCatalog catalog, String name);


    IPropDefGroup CreatePropertyDefinitionCatalogNode(Guid id, IPropDefGroup parentNode, String name);


    /// <summary>
    /// Generic creator chosen by PropertyDefinitionType. It returns the base interface, so the
    /// caller must cast to reach kind-specific members. The code parameter may be omitted, in which
    /// case null is passed.
    /// </summary>
    IPropertyDefinition CreatePropertyDefinition(Guid id, IPropDefGroup ownerNode, PropertyDefinitionType type, String name, String code = null);


    /// <summary>
    /// Typed creators come in pairs that differ only in whether the caller supplies the Guid. Each
    /// returns the specific interface, so no cast is needed after creation.
    /// </summary>
    IBooleanPropertyDefinition CreatePropDefBoolean(Guid id, IPropDefGroup ownerNode, String name, String code = null);


    IBooleanPropertyDefinition CreatePropDefBoolean(IPropDefGroup ownerNode, String name, String code = null);


    IDateTimePropertyDefinition CreateDateTimePropertyDefinition(Guid id, IPropDefGroup ownerNode, String name, String code = null);


    IDateTimePropertyDefinition CreateDateTimePropertyDefinition(IPropDefGroup ownerNode, String name, String code = null);


    /// <summary>
    /// Both measureEntity and code are optional, so a caller supplying only a code must name it, as
    /// in CreatePropDefDouble(group, "Mass", code: "m"). Passed positionally, the string would go
    /// to the IMeasureEntity parameter and fail to compile.
    /// </summary>
    IDoublePropertyDefinition CreatePropDefDouble(Guid id, IPropDefGroup ownerNode, String name, IMeasureEntity measureEntity = null, String code = null);


    IDoublePropertyDefinition CreatePropDefDouble(IPropDefGroup ownerNode, String name, IMeasureEntity measureEntity = null, String code = null);


    IEnumPropertyDefinition CreateEnumPropertyDefinition(Guid id, IPropDefGroup ownerNode, String name, String code = null);


    IEnumPropertyDefinition CreateEnumPropertyDefinition(IPropDefGroup ownerNode, String name, String code = null);


    IEnumBoolPropertyDefinition CreatePropDefEnumBool(Guid id, IPropDefGroup ownerNode, String name, String code = null);


    IEnumBoolPropertyDefinition CreatePropDefEnumBool(IPropDefGroup ownerNode, String name, String code = null);


    IEnumDoublePropertyDefinition CreatePropDefEnumDouble(Guid id, IPropDefGroup ownerNode, String name, String code = null);


    IEnumDoublePropertyDefinition CreatePropDefEnumDouble(IPropDefGroup ownerNode, String name, String code = null);


    IEnumIntPropertyDefinition CreatePropDefEnumInt(Guid id, IPropDefGroup ownerNode, String name, String code = null);


    IEnumIntPropertyDefinition CreatePropDefEnumInt(IPropDefGroup ownerNode, String name, String code = null);


    IEnumStringPropertyDefinition CreatePropDefEnumString(Guid id, IPropDefGroup ownerNode, String name, String code = null);


    IEnumStringPropertyDefinition CreatePropDefEnumString(IPropDefGroup ownerNode, String name, String code = null);


    IImagePropertyDefinition CreatePropDefImage(Guid id, IPropDefGroup ownerNode, String name, String code = null);


    IImagePropertyDefinition CreatePropDefImage(IPropDefGroup ownerNode, String name, String code = null);


    IIntegerPropertyDefinition CreatePropDefInteger(Guid id, IPropDefGroup ownerNode, String name, String code = null);


    IIntegerPropertyDefinition CreatePropDefInteger(IPropDefGroup ownerNode, String name, String code = null);


    IRtfPropertyDefinition CreatePropDefRtf(Guid id, IPropDefGroup ownerNode, String name, String code = null);


    IRtfPropertyDefinition CreatePropDefRtf(IPropDefGroup ownerNode, String name, String code = null);


    IStringPropertyDefinition CreateStringPropertyDefinition(Guid id, IPropDefGroup ownerNode, String name, String code = null);


    IStringPropertyDefinition CreateStringPropertyDefinition(IPropDefGroup ownerNode, String name, String code = null);


    ITablePropertyDefinition CreatePropDefTable(IPropDefGroup ownerNode, String name, String code = null);


    ITablePropertyDefinition CreatePropDefTable(Guid id, IPropDefGroup ownerNode, String name, String code = null);


    /// <summary>
    /// Counterpart of the generic creator that takes a Guid, with the same base return type.
    /// </summary>
    IPropertyDefinition CreatePropertyDefinition(IPropDefGroup ownerNode, PropertyDefinitionType type, String name, String code = null);


    IPropertyDefinition GetPropertyDefinition(IPropertyDefinitionData propertyDefinitionData);


    /// <summary>
    /// Lookup by code and lookup by absolute code are separate entry points taking plain strings.
    /// Only the absolute-code form has a table-column counterpart,
    /// GetTablePropertyDefinitionColumnByAbsoluteCode.
    /// </summary>
    IPropertyDefinition GetPropertyDefinitionByCode(String code);


    IPropertyDefinition GetPropertyDefinitionByAbsoluteCode(String absoluteCode);


    ITablePropertyDefinitionColumn GetTablePropertyDefinitionColumnByAbsoluteCode(String absoluteCode);


    /// <summary>
    /// Enum and set items are created from a single string item, with or without a caller-supplied
    /// Guid. The typed enum items further down instead take a value and a description.
    /// </summary>
    IEnumPropertyDefinitionItem CreateEnumPropertyDefinitionItem(IEnumPropertyDefinition enumPropertyDefinition, String item);


    IEnumPropertyDefinitionItem CreateEnumPropertyDefinitionItem(Guid id, IEnumPropertyDefinition enumPropertyDefinition, String item);


    ISetPropertyDefinitionItem CreateSetPropertyDefinitionItem(ISetPropertyDefinition setPropertyDefinition, String item);


    ISetPropertyDefinitionItem CreateSetPropertyDefinitionItem(Guid id, ISetPropertyDefinition setPropertyDefinition, String item);


    /// <summary>
    /// Typed lookups by Guid each return the interface for one value kind, paired with the untyped
    /// GetPropertyDefinition(Guid) for callers that do not know the kind.
    /// </summary>
    IPropertyDefinition GetPropertyDefinition(Guid id);


    IStringPropertyDefinition GetStringPropertyDefinition(Guid id);


    IRtfPropertyDefinition GetRtfPropertyDefinition(Guid id);


    IDateTimePropertyDefinition GetDateTimePropertyDefinition(Guid id);


    IEnumPropertyDefinition GetEnumPropertyDefinition(Guid id);


    IEnumStringPropertyDefinition GetEnumStringPropertyDefinition(Guid id);


    IDoublePropertyDefinition GetDoublePropertyDefinition(Guid id);


    IImagePropertyDefinition GetImagePropertyDefinition(Guid id);


    IIntegerPropertyDefinition GetIntegerPropertyDefinition(Guid id);


    IBooleanPropertyDefinition GetBooleanPropertyDefinition(Guid id);


    IColorPropertyDefinition GetColorPropertyDefinition(Guid id);


    ITablePropertyDefinition GetTablePropertyDefinition(Guid id);


    IPropDefGroup GetPropertyDefinitionCatalogNode(Guid id);


    IPropDefCatalog GetPropertyDefinitionCatalog(Guid id);


    /// <summary>
    /// Each enum item kind (bool, double, int, string) resolves either by Guid or by its data
    /// object.
    /// </summary>
    IEnumBoolItem GetEnumBoolItem(Guid id);


    IEnumBoolItem GetEnumBoolItem(IEnumBoolItemData data);


    IEnumDoubleItem GetEnumDoubleItem(Guid id);


    IEnumDoubleItem GetEnumDoubleItem(IEnumDoubleItemData data);


    IEnumIntItem GetEnumIntItem(Guid id);


    IEnumIntItem GetEnumIntItem(IEnumIntItemData data);


    IEnumStringItem GetEnumStringItem(Guid id);


    IEnumStringItem GetEnumStringItem(IEnumStringItemData data);


    /// <summary>
    /// Each creator takes the owning definition, a value of the matching CLR type and a
    /// description. For example, CreateEnumIntItem(def, 3, "Three") pairs the integer 3 with the
    /// text "Three".
    /// </summary>
    IEnumBoolItem CreateEnumBoolItem(IEnumBoolPropertyDefinition enumBoolPropertyDefinition, Boolean newValue, String newDescription);


    IEnumDoubleItem CreateEnumDoubleItem(IEnumDoublePropertyDefinition enumDoublePropertyDefinition, Double newValue, String newDescription);


    IEnumIntItem CreateEnumIntItem(IEnumIntPropertyDefinition enumIntPropertyDefinition, Int32 newValue, String newDescription);


    IEnumStringItem CreateEnumStringItem(IEnumStringPropertyDefinition enumStringPropertyDefinition, String newValue, String newDescription);


    /// <summary>
    /// A column is built from a table definition and an IPropertySource, not from a name.
    /// </summary>
    ITablePropertyDefinitionColumn CreateTablePropertyDefinitionColumn(ITablePropertyDefinition tablePropertyDefinition, IPropertySource propertySource);


    /// <summary>
    /// Rows attach to a table value, not to the table definition, so each value owns its own rows.
    /// One overload takes a caller-supplied Guid.
    /// </summary>
    ITablePropertyRow CreateTablePropertyRow(Guid id, ITablePropertyValue tablePropertyValue);


    ITablePropertyRow CreateTablePropertyRow(ITablePropertyValue tablePropertyValue);


    ITablePropertyRow GetTablePropertyRow(Guid id);


    ITablePropertyRow GetTablePropertyRow(ITablePropertyRowData data);


    ITablePropertyDefinitionColumn GetTablePropertyDefinitionColumn(Guid id);


    ITablePropertyDefinitionColumn GetTablePropertyDefinitionColumn(ITablePropertyDefinitionColumnData data);


    /// <summary>
    /// Takes no arguments and returns a catalog that can then be the parent for the catalog-node
    /// creators.
    /// </summary>
    IPropDefCatalog CreatePropDefCatalog();


    /// <summary>
    /// Input and result are both IEnumerable, so the contract allows the result to be produced
    /// lazily. Materialize it before enumerating more than once.
    /// </summary>
    IEnumerable<IDirectPropValue> GetDoubleDirectPropValues(IEnumerable<IDoublePropertyDefinition> doublePropertyDefinitions);


    /// <summary>
    /// The string members in this block are plain string definitions; the table definition among
    /// them is the only one holding rows.
    /// </summary>
    IStringPropertyDefinition LoodsmanDocGuid { get; }

    IStringPropertyDefinition LoodsmanDocKeyAttr { get; }

    IStringPropertyDefinition LoodsmanDocType { get; }

    IStringPropertyDefinition LoodsmanDocVersion { get; }

    ITablePropertyDefinition LoodsmanSrcDocsTable { get; }

    IStringPropertyDefinition LoodsmanDocName { get; }

    /// <summary>
    /// Two enum definitions followed by a boolean one, read like the other named accessors.
    /// </summary>
    IEnumPropertyDefinition PartLibTransferMSourceExternalVariables { get; }

    IEnumPropertyDefinition PartLibTransferMSourceContent { get; }

    IBooleanPropertyDefinition DefaultView { get; }
}
