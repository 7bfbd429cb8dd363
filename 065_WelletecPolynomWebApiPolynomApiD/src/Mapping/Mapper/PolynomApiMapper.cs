/*
 * Converts Polynom API objects into Web API data objects. Most conversions go through the injected
 * AutoMapper instance, and this code adds the parts AutoMapper does not produce: icon codes,
 * applicability, evaluation modes, readable binary sizes, image data URIs and paged table rows.
 * The property owner mappers create one PropertyOwnerContainer and pass its Values, Definitions,
 * MeasureEntities and MeasureUnits collections down through the contract, property, definition and
 * value mappers. Each of those mappers appends what it produces to these collections, so a whole
 * response is gathered into one container. Table mapping first pages the rows and records the
 * value ids used in them, then maps only the column values whose ids were recorded.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Measurement;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Data.TableViewGroup;
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Web.Api.Data.ValueData.Table;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Api.Data.Icons;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Tools;

using AutoMapper;

using Applicability = Welletec.Polynom.Web.Api.Data.Interfaces.Base.Applicability;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Mapper;

public partial class PolynomApiMapper : IPolynomApiMapper
{
    /// <summary>
    /// The AutoMapper instance used for every field-by-field conversion; the partial class files
    /// read it directly as well.
    /// </summary>
    public IMapper Mapper { get; }

    public PolynomApiMapper(IMapper mapper)
    {
        Mapper = mapper;
    }
    public TWebApiEntity Map<TWebApiEntity>(object apiEntity)
    {
        return Mapper.Map<TWebApiEntity>(apiEntity);
    }

    /// <summary>
    /// Copies the mapped values into an existing destination object rather than creating a new one.
    /// </summary>
    public TDestination Map<TSource, TDestination>(TSource source, TDestination destination)
    {
        return Mapper.Map(source, destination);
    }

    public TWebApiEntity Map<TApiEntity, TWebApiEntity>(TApiEntity apiEntity)
    {
        return Mapper.Map<TApiEntity, TWebApiEntity>(apiEntity);
    }

    public IdentifiableObjectType Map(ObjectType type)
    {
        // A direct numeric cast, so it relies on the two enums sharing underlying values.
        return (IdentifiableObjectType)type;
    }

    /// <inheritdoc/>
    public List<NamedObject> Map(IReadOnlyList<IApiObject> apiPath)
    {
        var result = new List<NamedObject>();

        if (apiPath == null)
            return result;

        foreach (var item in apiPath)
        {
            NamedObject? namedObject;
            switch (item)
            {
                case IReference reference:
                    namedObject = Mapper.Map<IReference, NamedObject>(reference);
                    break;
                case ICatalog catalog:
                    namedObject = Mapper.Map<ICatalog, NamedObject>(catalog);
                    break;
                case IGroup group:
                    namedObject = Mapper.Map<IGroup, NamedObject>(group);
                    break;
                case IDocumentGroup documentGroup:
                    namedObject = Mapper.Map<IDocumentGroup, NamedObject>(documentGroup);
                    break;
                case IDocumentCatalog documentCatalog:
                    namedObject = Mapper.Map<IDocumentCatalog, NamedObject>(documentCatalog);
                    break;
                case IViewpointGroup viewpointGroup:
                    namedObject = Mapper.Map<IViewpointGroup, NamedObject>(viewpointGroup);
                    break;
                case IViewpointCatalog viewpointCatalog:
                    namedObject = Mapper.Map<IViewpointCatalog, NamedObject>(viewpointCatalog);
                    break;
                case IFormulaCatalog formulaCatalog:
                    namedObject = Mapper.Map<IFormulaCatalog, NamedObject>(formulaCatalog);
                    break;
                case IFormulaGroup formulaGroup:
                    namedObject = Mapper.Map<IFormulaGroup, NamedObject>(formulaGroup);
                    break;
                case IFavoritesCatalog favoritesCatalog:
                    namedObject = Mapper.Map<IFavoritesCatalog, NamedObject>(favoritesCatalog);
                    break;
                case IFavoritesGroup favoritesGroup:
                    namedObject = Mapper.Map<IFavoritesGroup, NamedObject>(favoritesGroup);
                    break;
                case ILinkDefCatalog linkDefCatalog:
                    namedObject = Mapper.Map<ILinkDefCatalog, NamedObject>(linkDefCatalog);
                    break;
                case ILinkDefGroup viewGroup:
                    namedObject = Mapper.Map<ILinkDefGroup, NamedObject>(viewGroup);
                    break;
                default:
                    namedObject = null;
                    break;
            }

            if (namedObject != null)
                result.Add(namedObject);
        }

        return result;
    }

    /// <inheritdoc/>
    public int MapIconCode(ITreeNode source)
    {
        var apiObj = source.NodeObject;

        // Multi-cataloged items take a fixed code from the type of their group, and 0 when the
        // group is neither of the two handled types; this check comes before the node's own icon
        // code.
        if (apiObj is IMultiCatalogedItem conceptAsAbleToHaveMultiGroups)
            return conceptAsAbleToHaveMultiGroups?.MultiGroup switch
            {
                IGroup => 57987,
                IDocumentGroup => 57989,
                _ => 0,
            };

        if (apiObj is IViewpoint viewpoint)
            return GetIconCodeForViewpoint(viewpoint);

        // A nonzero icon code stored on the node wins. Otherwise the code is looked up from the
        // node object's type.
        return source.IconCode != 0 ? source.IconCode : IconTools.GetIconCode((int)apiObj!.ObjectType);
    }

    /// <inheritdoc/>
    public int MapIconCode(IApiObject source)
    {
        if (source == null)
            return 0;

        // This check runs before the viewpoint and multi-catalog checks, so an object that can
        // carry its own icon never reaches them.
        if (source is IAbleToHaveIcon ableToHaveIcon)
            return ableToHaveIcon.IconCode != 0
                ? ableToHaveIcon.IconCode
                : IconTools.GetIconCode((int)source.ObjectType);

        if (source is IViewpoint viewpoint)
            return GetIconCodeForViewpoint(viewpoint);

        if (source is IMultiCatalogedItem conceptAsAbleToHaveMultiGroups)
        {
            // For multi-cataloged items the code depends on the kind of owner. An item whose owner
            // is neither of the two kinds falls through to the lookup by object type.
            if (conceptAsAbleToHaveMultiGroups?.GroupPropertyOwner is IDocument)
                return 57989;

            if (conceptAsAbleToHaveMultiGroups?.GroupPropertyOwner is IElement)
                return 57987;
        }

        return IconTools.GetIconCode((int)source.ObjectType);
    }

    /// <inheritdoc/>
    public Applicability MapApplicability(IApiObject source)
    {
        // The cast relies on the API and Web API Applicability enums sharing underlying values.
        if (source is IApplicableApiObject apiObject)
            return (Applicability)apiObject.Applicability;

        // Items without their own applicability inherit it by recursion: a cataloged item asks its
        // group owner, and a tree node asks the object it wraps. Anything else counts as Allowed.
        if (source is IMultiCatalogedItem item)
            return MapApplicability(item.GroupPropertyOwner);

        if (source is ITreeNode node)
            return MapApplicability(node.NodeObject!);

        return Applicability.Allowed;
    }

    /// <inheritdoc/>
    public int GetIconCodeForViewpoint(IViewpoint? viewpoint)
    {
        // A null viewpoint gives 0. A viewpoint without the looked-up property gets one fixed
        // code. Otherwise the enum value "3D" picks one code and any other value picks another.
        if (viewpoint == null)
        {
            return 0;
        }
        var property = viewpoint.GetPropertyValue("c:@PartLib::c:@Method::pd:@TypePresentationProp");

        if (property == null)
        {
            return 63253;
        }

        string? propertyVal = ((property.ToValueData() as IEnumPropertyValueData)?.Value);

        return propertyVal == "3D" ? 58063 : 58061;

    }
    /// <summary>
    /// With viewApplicableOnly set, a row whose owner is Forbidden gives null, and the callers skip
    /// it. The mapped owner then gets its icon code and applicability from the source owner,
    /// because AutoMapper does not fill them.
    /// </summary>
    private TableRow? MapTableRow(ITableRow row, bool viewApplicableOnly = false)
    {
        if (viewApplicableOnly && row.Owner is IApplicableApiObject ap &&
            ap.Applicability == Welletec.Polynom.Api.Applicability.Forbidden)
        {
            return null;
        }

        var res = Mapper.Map<ITableRow, TableRow>(row);

        if (res.Owner != null)
        {
            res.Owner.IconCode = MapIconCode(row.Owner);
            res.Owner.Applicability = MapApplicability(row.Owner);
        }
        return res;
    }

    /// <inheritdoc/>
    public PropertyDefinition Map(IPropertyDefinition source, AblePropertyValues values,
                                  AblePropertyDefinitions definitions,
                                  AbleMeasureEntities? measureEntities = null,
                                  AbleMeasureUnits? measureUnits = null)
    {
        PropertyDefinition result = null;
        // Each case maps to the matching concrete definition class, and the first matching
        // interface wins. Double definitions also register their measure entity, but only when an
        // entity collection is supplied.
        switch (source)
        {
            case IBinaryPropertyDefinition definition:
                result = Map<IBinaryPropertyDefinition, BinaryPropertyDefinition>(definition);
                break;
            case IBooleanPropertyDefinition definition:
                result = Map<IBooleanPropertyDefinition, BooleanPropertyDefinition>(definition);
                break;
            case IColorPropertyDefinition definition:
                result = Map<IColorPropertyDefinition, ColorPropertyDefinition>(definition);
                break;
            case IDoublePropertyDefinition definition:
                result = Map<IDoublePropertyDefinition, DoublePropertyDefinition>(definition);
                if (measureEntities != null)
                {
                    var measureEntity = Map<IMeasureEntity, MeasureEntity>(definition.MeasureEntity);
                    measureEntities.Add(measureEntity);
                }
                break;
            case IGuidPropertyDefinition definition:
                result = Map<IGuidPropertyDefinition, GuidPropertyDefinition>(definition);
                break;
            case IImagePropertyDefinition definition:
                result = Map<IImagePropertyDefinition, ImagePropertyDefinition>(definition);
                break;
            case IIntegerPropertyDefinition definition:
                result = Map<IIntegerPropertyDefinition, IntegerPropertyDefinition>(definition);
                break;
            case IOpticPropertyDefinition definition:
                result = Map<IOpticPropertyDefinition, OpticPropertyDefinition>(definition);
                break;
            case IRtfPropertyDefinition definition:
                result = Map<IRtfPropertyDefinition, RtfPropertyDefinition>(definition);
                break;
            case ISetPropertyDefinition definition:
                result = Map<ISetPropertyDefinition, SetPropertyDefinition>(definition);
                break;
            case IStringPropertyDefinition definition:
                result = Map<IStringPropertyDefinition, StringPropertyDefinition>(definition);
                break;
            case IDateTimePropertyDefinition definition:
                result = Map<IDateTimePropertyDefinition, DateTimePropertyDefinition>(definition);
                break;
            case IEnumPropertyDefinition definition:
                result = Map<IEnumPropertyDefinition, EnumPropertyDefinition>(definition);
                break;
            case IEnumBoolPropertyDefinition definition:
                result = Map<IEnumBoolPropertyDefinition, EnumBoolPropertyDefinition>(definition);
                break;
            case IEnumDoublePropertyDefinition definition:
                result = Map<IEnumDoublePropertyDefinition, EnumDoublePropertyDefinition>(definition);
                break;
            case IEnumIntPropertyDefinition definition:
                result = Map<IEnumIntPropertyDefinition, EnumIntPropertyDefinition>(definition);
                break;
            case IEnumStringPropertyDefinition definition:
                result = Map<IEnumStringPropertyDefinition, EnumStringPropertyDefinition>(definition);
                break;
            case ITablePropertyDefinition definition:
                result = Map<ITablePropertyDefinition, TablePropertyDefinition>(definition);

                // Table columns are mapped one by one, and each column adds its own definition and
                // default value to the shared collections before the table definition itself is
                // added below.
                var resultCast = (TablePropertyDefinition)result;
                foreach (var column in definition.Columns)
                {
                    resultCast.Add(Map(column, values, definitions, measureEntities, measureUnits));
                }

                break;
        }

        // The definition is added after any column definitions, so nested definitions come before
        // their table in the collection.
        definitions.Add(result!);


        return result;
    }

    private TablePropertyDefinitionColumn Map(ITablePropertyDefinitionColumn source, AblePropertyValues values,
                                              AblePropertyDefinitions definitions,
                                              AbleMeasureEntities measureEntities, AbleMeasureUnits measureUnits)
    {
        var result = Map<ITablePropertyDefinitionColumn, TablePropertyDefinitionColumn>(source);

        // The column definition is mapped without measure collections, so Double column
        // definitions register no measure entity here. The default value does register units and
        // entities.
        result.Definition = Map(source.GetPropertyDefinition(), values, definitions);
        result.DefaultValue = Map(source.DefaultPropertyValue, values, measureEntities, measureUnits);

        values.Add(result.DefaultValue);

        return result;
    }

    /// <inheritdoc />
    public PropertyOwnerContainer Map(IReadOnlyList<IPropertyOwner> source)
    {
        // All owners share one container, so contracts, values and definitions from every owner
        // end up in the same collections.
        var result = new PropertyOwnerContainer();

        foreach (var propertyOwner in source)
        {
            var propertyOwnerRef = Mapper.Map<IPropertyOwner, PropertyOwnerRef>(propertyOwner);
            foreach (var contract in propertyOwner.AllContracts)
            {
                var contractRef = Map(contract, result.Values, result.Definitions, result.MeasureEntities, result.MeasureUnits);

                // A contract with code "@Own" belongs to this owner alone and goes into its
                // SelfContracts. Every other contract goes into the shared Contracts list.
                if (contract.Code == "@Own")
                {
                    propertyOwnerRef.SelfContracts.Add(contractRef);
                }
                else
                {
                    result.Contracts.Add(contractRef);
                }
            }

            foreach (var property in propertyOwner.GetProperties())
            {
                var propertyRef = Map(property, result);

                // Both checks can pass; the own-formula check runs second, so a property with both
                // a formula and an appointed formula ends up as Single (an appointed formula gives Group).
                if (property.EvaluationPropertyInfo?.AppointedFormula != null && property.EvaluationPropertyInfo?.UsePropertyValue == false)
                {
                    propertyRef.EvaluationMode = EvaluationMode.Group;
                }
                if (property.EvaluationPropertyInfo?.Formula != null && property.EvaluationPropertyInfo?.UsePropertyValue == false)
                {
                    propertyRef.EvaluationMode = EvaluationMode.Single;
                }

                propertyOwnerRef.Add(propertyRef);
            }

            result.Items.Add(propertyOwnerRef);
        }

        return result;
    }

    /// <inheritdoc />
    public PropertyOwnerContainer Map(IPropertyOwner sourcePropertyOwner, ApiObjectIdentifier propertyDefinitionIdentifier)
    {
        // The owner reference is added before the property lookup, so a missing property still
        // returns a container holding the owner with no properties.
        var result = new PropertyOwnerContainer();

        var propertyOwnerRef = Mapper.Map<IPropertyOwner, PropertyOwnerRef>(sourcePropertyOwner);
        result.Items.Add(propertyOwnerRef);

        var property = sourcePropertyOwner.GetProperties().FirstOrDefault(x => x.Definition.Identifier.Equals(propertyDefinitionIdentifier));
        if (property == null)
        {
            return result;
        }

        var contract = property.Contract;
        // Only the contract of the found property is mapped, and it is reduced to that one
        // property definition.
        var contractContainer = Map(contract, result.Values, result.Definitions, result.MeasureEntities, result.MeasureUnits, propertyDefinitionIdentifier);
        if (contract.Code == "@Own")
        {
            propertyOwnerRef.SelfContracts.Add(contractContainer);
        }
        else
        {
            result.Contracts.Add(contractContainer);
        }

        var contractProperty = Map(property, result);

        propertyOwnerRef.Add(contractProperty);
        // The same Group-then-Single order as in the list overload: a property with both formulas
        // ends up as Single. The mode is set after the property is added, which works because the
        // added object is the same instance.
        if (property.EvaluationPropertyInfo?.AppointedFormula != null && property.EvaluationPropertyInfo?.UsePropertyValue == false)
        {
            contractProperty.EvaluationMode = EvaluationMode.Group;
        }
        if (property.EvaluationPropertyInfo?.Formula != null && property.EvaluationPropertyInfo?.UsePropertyValue == false)
        {
            contractProperty.EvaluationMode = EvaluationMode.Single;
        }

        return result;
    }

    /// <inheritdoc/>
    public PropertyRef Map(IProperty other, PropertyOwnerContainer propertyOwnerContainer)
    {
        // IsLinked is true whenever linked-property info exists. The value is mapped into the
        // container's shared collections.
        var result = Mapper.Map<IProperty, PropertyRef>(other);

        result.IsLinked = other.LinkedPropertyInfo != null;
        result.ValueData = Map(other.Value, propertyOwnerContainer.Values, propertyOwnerContainer.MeasureEntities, propertyOwnerContainer.MeasureUnits);

        // A property that comes from a contract property source already has its definition
        // registered through contract mapping, so only properties without one add their definition
        // here.
        if (other.ContractPropertySource == null)
        {
            propertyOwnerContainer.Definitions.Add(Map(other.Definition, propertyOwnerContainer.Values, propertyOwnerContainer.Definitions, propertyOwnerContainer.MeasureEntities));
        }

        return result;
    }

    /// <inheritdoc/>
    public PropertyOwnerContainer Map(IQueryable<IConcept> concepts)
    {
        // All concepts feed one owner reference created here rather than one mapped from a source
        // owner.
        var result = new PropertyOwnerContainer();

        var propertyOwnerRef = new PropertyOwnerRef();

        // Enumerating the queryable runs its query once for this loop.
        foreach (var concept in concepts)
        {
            var contractContainer = Map(concept, result.Values, result.Definitions, result.MeasureEntities, result.MeasureUnits);

            if (concept.Code == "@Own")
            {
                propertyOwnerRef.SelfContracts.Add(contractContainer);
            }
            else
            {
                result.Contracts.Add(contractContainer);
            }

            foreach (var conceptProperty in concept.ConceptPropertySources)
            {
                // These entries are only references by object id and type. ValueData stays null,
                // because a concept carries definitions, not values.
                var dto = new PropertyRef
                {
                    DataType = (PropertyDataType)conceptProperty.PropertySource.Definition.Type,
                    Contract = IdentifiableObject.Create(concept.ObjectId, (IdentifiableObjectType)concept.ObjectType),
                    ContractProperty = IdentifiableObject.Create(conceptProperty.ObjectId, (IdentifiableObjectType)conceptProperty.ObjectType),
                    Definition = IdentifiableObject.Create(conceptProperty.PropertySource.Definition.ObjectId, (IdentifiableObjectType)conceptProperty.PropertySource.Definition.ObjectType),
                    ValueData = null,
                };

                propertyOwnerRef.Add(dto);
            }
        }

        result.Items.Add(propertyOwnerRef);

        return result;
    }

    /// <inheritdoc/>
    public PropertyOwnerContainer Map(IPropertyOwner propertyOwner, IConcept concept)
    {
        var result = new PropertyOwnerContainer();

        var propertyOwnerRef = Mapper.Map<IPropertyOwner, PropertyOwnerRef>(propertyOwner);
        // Contracts with the given concept's ObjectId are left out, and so are properties of that
        // concept and every table-typed property, so the result describes the owner without that
        // concept.
        foreach (var contract in propertyOwner.AllContracts.Where(x => x.ObjectId != concept.ObjectId))
        {
            var contractRef = Map(contract, result.Values, result.Definitions, result.MeasureEntities, result.MeasureUnits);

            if (contract.Code == "@Own")
            {
                propertyOwnerRef.SelfContracts.Add(contractRef);
            }
            else
            {
                result.Contracts.Add(contractRef);
            }
        }

        foreach (var property in propertyOwner.GetProperties().Where(property => !property.Contract.Equals(concept)
                                                                                  && !(property.Definition is ITablePropertyDefinition)))
        {
            var propertyRef = Map(property, result);

            if (property.EvaluationPropertyInfo?.AppointedFormula != null && property.EvaluationPropertyInfo?.UsePropertyValue == false)
            {
                propertyRef.EvaluationMode = EvaluationMode.Group;
            }
            if (property.EvaluationPropertyInfo?.Formula != null && property.EvaluationPropertyInfo?.UsePropertyValue == false)
            {
                propertyRef.EvaluationMode = EvaluationMode.Single;
            }

            propertyOwnerRef.Add(propertyRef);
        }

        result.Items.Add(propertyOwnerRef);

        return result;
    }

    /// <inheritdoc />
    public PropertyValueData Map(IPropertyValue source,
                                AblePropertyValues values,
                                AbleMeasureEntities measureEntities,
                                AbleMeasureUnits measureUnits)
    {
        // A null source or an unhandled value type gives null and adds nothing to the values
        // collection. Every handled case is added to values once, after the switch.
        if (source == null)
        {
            return null;
        }

        PropertyValueData result;
        switch (source)
        {
            case IBinaryPropertyValue value:
                var valueData = Mapper.Map<IBinaryPropertyValue, BinaryPropertyValueData>(value);
                result = valueData;

                // The byte content is not sent. The value becomes a readable size computed from
                // the byte length.
                var length = value.Value.Length;
                valueData.Value = BinaryTools.GetBytesReadable(length);
                break;
            case IBooleanPropertyValue value:
                result = Mapper.Map<IBooleanPropertyValue, BooleanPropertyValueData>(value);
                break;

            case IColorPropertyValue value:
                result = Mapper.Map<IColorPropertyValue, ColorPropertyValueData>(value);
                break;
            case IDoublePropertyValue value:
                var doubleValueData = Mapper.Map<IDoublePropertyValue, DoublePropertyValueData>(value);
                // A missing or dimensionless unit is cleared from the output. Any other unit is
                // added to measureUnits and its entity to measureEntities, each only when its
                // collection is not null.
                if (value.MeasureUnit == null || value.MeasureUnit.Id == MeasureUnit.DimensionlessMeasureUnitGuid)
                {
                    doubleValueData.MeasureUnit = null;
                }
                else
                {
                    measureUnits?.Add(Map<IMeasureUnit, MeasureUnit>(value.MeasureUnit));
                    if (measureEntities != null)
                    {
                        var measureEntity = Map<IMeasureEntity, MeasureEntity>(value.MeasureUnit.MeasureEntity);
                        measureEntities.Add(measureEntity);
                    }
                }
                result = doubleValueData;
                break;
            case IGuidPropertyValue value:
                result = Mapper.Map<IGuidPropertyValue, GuidPropertyValueData>(value);
                break;
            case IImagePropertyValue value:
                //image хранится в виде base64 string, в которую параметрами передаются mime-type и data,
                //см. https://developer.mozilla.org/docs/Web/HTTP/data_URIs
                var imageValueData = Mapper.Map<IImagePropertyValue, ImagePropertyValueData>(value);

                var data = value.Value;
                var mimeType = MimeTypeTools.GetMimeType(data);
                
                // The MIME type is detected from the bytes themselves. A zero-length array still
                // produces a data URI but is flagged IsEmpty.
                imageValueData.Value = $"data:{mimeType};base64,{Convert.ToBase64String(data)}";
                imageValueData.IsEmpty = data.Length == 0;
                result = imageValueData;
                break;
            case IIntegerPropertyValue value:
                result = Mapper.Map<IIntegerPropertyValue, IntegerPropertyValueData>(value);
                break;
            case IOpticPropertyValue value:
                result = Mapper.Map<IOpticPropertyValue, OpticPropertyValueData>(value);
                break;
            case IRtfPropertyValue value:
                //надо чистить rtf, чтобы был нормальный выхлоп в текст
                var rtfValueData = Mapper.Map<IRtfPropertyValue, RtfPropertyValueData>(value);
                rtfValueData.Value = value.ToPlainText();
                result = rtfValueData;
                break;
            case ISetPropertyValue value:
                result = Mapper.Map<ISetPropertyValue, SetPropertyValueData>(value);
                break;
            case IStringPropertyValue value:
                result = Mapper.Map<IStringPropertyValue, StringPropertyValueData>(value);
                break;
            case IDateTimePropertyValue value:
                result = Mapper.Map<IDateTimePropertyValue, DateTimePropertyValueData>(value);
                break;
            case IEnumPropertyValue value:
                result = Map<IEnumPropertyValue, EnumPropertyValueData>(value);
                break;
            case IEnumBoolPropertyValue value:
                result = Map<IEnumBoolPropertyValue, EnumBoolPropertyValueData>(value);
                break;
            case IEnumDoublePropertyValue value:
                result = Map<IEnumDoublePropertyValue, EnumDoublePropertyValueData>(value);
                break;
            case IEnumIntPropertyValue value:
                result = Map<IEnumIntPropertyValue, EnumIntPropertyValueData>(value);
                break;
            case IEnumStringPropertyValue value:
                result = Map<IEnumStringPropertyValue, EnumStringPropertyValueData>(value);
                break;
            case ITablePropertyValue value:
                var tablePropertyValue = Mapper.Map<ITablePropertyValue, TablePropertyValueData>(value);
                foreach (var column in value.Columns)
                {
                    var tablePropertyColumn = Map<ITablePropertyValueColumn, TablePropertyColumn>(column);
                    tablePropertyValue.Columns.Add(tablePropertyColumn);
                }

                // Each cell is mapped by recursion, so cell values, units and entities are
                // registered in the shared collections before the table value itself.
                foreach (var rowVal in value.Value)
                {
                    var tablePropertyRow = new TablePropertyRow();

                    foreach (var cellValData in rowVal)
                    {
                        var cellValueData = Map((IPropertyValue)cellValData, values, measureEntities, measureUnits);
                        tablePropertyRow.CellValues.Add(cellValueData);
                    }

                    tablePropertyValue.Rows.Add(tablePropertyRow);
                }

                result = tablePropertyValue;
                break;
            default:
                return null;
        }

        values.Add(result);

        return result;
    }


    /// <inheritdoc/>
    public Table Map(ITable source, int pageNumber, int pageSize, bool viewApplicableOnly = false)
    {
        // Row mapping runs first, because the used ids it collects decide which column values are
        // mapped below.
        var result = Mapper.Map<ITable, Table>(source);

        var totalCount = 0;
        List<Guid> usedIds = null;
        result.Rows = MapTableRows(source, pageNumber, pageSize, viewApplicableOnly, out totalCount, out usedIds);

        result.TotalCount = totalCount;
        result.PageNumber = pageNumber;
        result.PageSize = pageSize;

        // TotalPages is set only when paging is on. For example, totalCount 25 with pageSize 10
        // gives ceil(2.5) = 3.
        if (pageSize > 0)
        {
            result.TotalPages = ((int)Math.Ceiling((double)totalCount / pageSize));
        }

        foreach (var column in source.Columns)
        {
            var columnResult = Map<ITableColumn, TableColumn>(column);

            // Only unique cell values that appear in the returned rows are mapped. The returned
            // object is discarded, because the Map call already adds it to result.Values.
            foreach (var value in column.UniqueCellValues)
            {
                var propVal = value.PropertyValue;
                if (propVal != null && usedIds.Contains(propVal.Id))
                {
                    Map(propVal, result.Values, null, null);
                }
                
            }
            
            result.Columns.Add(columnResult);
        }
        return result;
    }

    /// <inheritdoc/>
    public List<TableRow> MapTableRows(ITable source, int pageNumber, int pageSize, bool viewApplicableOnly, out int totalCount, out List<Guid> usedIds)
    {
        usedIds = new List<Guid>();
        List<TableRow> results = new();

        // Paging applies only when pageNumber is at least 1 and pageSize is positive; otherwise
        // every row is mapped. For example, page 2 of size 10 gives startIndex 10 and endIndex 20,
        // so only rows 10 to 19 are mapped.
        if (pageNumber >= 1 && pageSize > 0)
        {
            var startIndex = (pageNumber - 1) * pageSize;
            var endIndex = startIndex + pageSize;
            var currentIndex = -1;

            foreach (var row in source.Rows)
            {
                currentIndex++;

                if (startIndex > currentIndex)
                    continue;

                if (endIndex <= currentIndex)
                    break;

                // Rows skipped as Forbidden still use up an index, so a page can hold fewer than
                // pageSize rows.
                var res = MapTableRow(row, viewApplicableOnly);
                if (res != null)
                {
                    foreach (var cell in row.Cells)
                    {
                        if (cell.PropertyValue != null)
                        {
                            usedIds.Add(cell.PropertyValue.Id);
                        }
                    }
                    results.Add(res);
                }

            }
        }
        else
        {
            foreach (var row in source.Rows)
            {
                var res = MapTableRow(row, viewApplicableOnly);
                if (res != null)
                {
                    foreach (var cell in row.Cells)
                    {
                        if (cell.PropertyValue != null)
                        {
                            usedIds.Add(cell.PropertyValue.Id);
                        }
                    }
                    results.Add(res);
                }
            }
        }

        // With paging, totalCount is the full source row count, Forbidden rows included. Without
        // paging, it is the number of rows actually returned.
        totalCount = pageNumber >= 1 && pageSize > 0 ? source.Rows.Count() : results.Count();

        return results;
    }
}
