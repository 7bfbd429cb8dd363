/*
 * Registers AutoMapper rules that turn the API's property definition interfaces, their list items,
 * table columns, metadata and stored search conditions into the web API's data classes. Each typed
 * definition interface gets its own map to a matching concrete class through the shared
 * CreatePropertyDefinitionMap helper, and item interfaces get separate maps so that nested
 * collections can be converted. A second group of maps targets the single
 * PropertyDefinitionWithItems class from several source interfaces, and each of them fills only
 * the collection that its source type owns. The method is private, so only code inside
 * AutoMappingProfile can run it, and it only registers rules; no object is converted until a
 * mapper built from this profile is used.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Web.Api.Data.ValueData;
using AutoMapper;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    /// <summary>
    /// Профиль маппинга для PolynomApiDataSource.
    /// </summary>
    public partial class AutoMappingProfile : AutoMapper.Profile
    {
        #region Настройка правил маппинга для свойств

        /// <summary>
        /// Настройка правил маппинга для <see cref="IPropertyDefinition"/>, <see cref="PropertyDefinitionWithItems"/> и условий поиска
        /// </summary>
        private void PropertyDefinitionMapping()
        {
            // The shared identifiable and named maps for IPropertyDefinition are registered before
            // the typed maps below, through helpers whose bodies are outside this method.
            CreateIdentifiableObjectMap<IPropertyDefinition>();

            CreateNamedObjectMap<IPropertyDefinition>();

            // One call per definition kind, pairing each interface with the concrete class of the
            // same name; adding a new kind needs a new line here, and one below for
            // PropertyDefinitionWithItems if it carries items.
            CreatePropertyDefinitionMap<IPropertyDefinition, PropertyDefinition>();

            CreatePropertyDefinitionMap<IBinaryPropertyDefinition, BinaryPropertyDefinition>();

            CreatePropertyDefinitionMap<IBooleanPropertyDefinition, BooleanPropertyDefinition>();

            CreatePropertyDefinitionMap<IColorPropertyDefinition, ColorPropertyDefinition>();

            CreatePropertyDefinitionMap<IDateTimePropertyDefinition, DateTimePropertyDefinition>();

            CreatePropertyDefinitionMap<IDoublePropertyDefinition, DoublePropertyDefinition>();

            CreatePropertyDefinitionMap<IGuidPropertyDefinition, GuidPropertyDefinition>();

            CreatePropertyDefinitionMap<IImagePropertyDefinition, ImagePropertyDefinition>();

            CreatePropertyDefinitionMap<IIntegerPropertyDefinition, IntegerPropertyDefinition>();

            CreatePropertyDefinitionMap<IOpticPropertyDefinition, OpticPropertyDefinition>();

            CreatePropertyDefinitionMap<IRtfPropertyDefinition, RtfPropertyDefinition>();

            CreatePropertyDefinitionMap<IStringPropertyDefinition, StringPropertyDefinition>();

            CreatePropertyDefinitionMap<ISetPropertyDefinition, SetPropertyDefinition>();

            // Set items expose their text as Value while the destination calls it Description, so
            // that member is mapped explicitly; all other members match by name.
            CreateMap<ISetPropertyDefinitionItem, SetPropertyDefinitionItem>()
                .ForMember(dest => dest.Description, opt => opt.MapFrom(src => src.Value));

            CreatePropertyDefinitionMap<IEnumPropertyDefinition, EnumPropertyDefinition>();

            CreateMap<IEnumPropertyDefinitionItem, EnumPropertyDefinitionItem>()
                .ForMember(dest => dest.Description, opt => opt.MapFrom(src => src.Value));

            CreatePropertyDefinitionMap<IEnumBoolPropertyDefinition, EnumBoolPropertyDefinition>();

            // The bool, int, double and string enum items need no special rules because their
            // members match by name.
            CreateMap<IEnumBoolItem, EnumBoolItem>();

            CreatePropertyDefinitionMap<IEnumIntPropertyDefinition, EnumIntPropertyDefinition>();

            CreateMap<IEnumIntItem, EnumIntItem>();

            CreatePropertyDefinitionMap<IEnumDoublePropertyDefinition, EnumDoublePropertyDefinition>();

            CreateMap<IEnumDoubleItem, EnumDoubleItem>();

            CreatePropertyDefinitionMap<IEnumStringPropertyDefinition, EnumStringPropertyDefinition>();

            CreateMap<IEnumStringItem, EnumStringItem>();

            // Columns is excluded from this map, so a mapped TablePropertyDefinition does not get
            // its columns from the source here.
            CreatePropertyDefinitionMap<ITablePropertyDefinition, TablePropertyDefinition>()
                .ForMember(dst => dst.Columns, opt => opt.Ignore());

            // Built with CreateDefaultMap rather than CreateMap; the column's DataType is
            // flattened from the Type of the definition behind its PropertySource, and Owner,
            // Definition and DefaultValue are left out of the mapping.
            CreateDefaultMap<ITablePropertyDefinitionColumn, TablePropertyDefinitionColumn>()
                .ForMember(dest => dest.DataType, opt => opt.MapFrom(src => src.PropertySource.Definition.Type))
                .ForMember(dest => dest.Owner, opt => opt.Ignore())
                .ForMember(dest => dest.Definition, opt => opt.Ignore())
                .ForMember(dest => dest.DefaultValue, opt => opt.Ignore());

            // Metadata and compare operation or option interfaces map one to one by member names,
            // with no extra rules.
            CreateMap<IPropertyDefinitionMetadata, PropertyDefinitionMetadata>();
            CreateMap<ICompareOperationMetadata, CompareOperationMetadata>();
            CreateMap<ICompareOptionMetadata, CompareOptionMetadata>();

            // Свойства с элементами: заполняется только коллекция, соответствующая типу свойства
            CreatePropertyDefinitionMap<IPropertyDefinition, PropertyDefinitionWithItems>()
                .ForMember(dest => dest.EnumItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumStringItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumBoolItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumIntItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumDoubleItems, opt => opt.Ignore())
                .ForMember(dest => dest.SetItems, opt => opt.Ignore())
                .ForMember(dest => dest.MeasureUnits, opt => opt.Ignore());

            // From here on each map fills exactly one of the seven collections from its own source
            // (for example Items of an IEnumPropertyDefinition goes to EnumItems) and excludes the
            // other six; the plain IPropertyDefinition map above excludes all seven, so a
            // definition without items gets none of them from this mapping.
            CreatePropertyDefinitionMap<IEnumPropertyDefinition, PropertyDefinitionWithItems>()
                .ForMember(dest => dest.EnumItems, opt => opt.MapFrom(src => src.Items))
                .ForMember(dest => dest.EnumStringItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumBoolItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumIntItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumDoubleItems, opt => opt.Ignore())
                .ForMember(dest => dest.SetItems, opt => opt.Ignore())
                .ForMember(dest => dest.MeasureUnits, opt => opt.Ignore());

            CreatePropertyDefinitionMap<IEnumStringPropertyDefinition, PropertyDefinitionWithItems>()
                .ForMember(dest => dest.EnumStringItems, opt => opt.MapFrom(src => src.Items))
                .ForMember(dest => dest.EnumItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumBoolItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumIntItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumDoubleItems, opt => opt.Ignore())
                .ForMember(dest => dest.SetItems, opt => opt.Ignore())
                .ForMember(dest => dest.MeasureUnits, opt => opt.Ignore());

            CreatePropertyDefinitionMap<IEnumBoolPropertyDefinition, PropertyDefinitionWithItems>()
                .ForMember(dest => dest.EnumBoolItems, opt => opt.MapFrom(src => src.Items))
                .ForMember(dest => dest.EnumItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumStringItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumIntItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumDoubleItems, opt => opt.Ignore())
                .ForMember(dest => dest.SetItems, opt => opt.Ignore())
                .ForMember(dest => dest.MeasureUnits, opt => opt.Ignore());

            CreatePropertyDefinitionMap<IEnumIntPropertyDefinition, PropertyDefinitionWithItems>()
                .ForMember(dest => dest.EnumIntItems, opt => opt.MapFrom(src => src.Items))
                .ForMember(dest => dest.EnumItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumStringItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumBoolItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumDoubleItems, opt => opt.Ignore())
                .ForMember(dest => dest.SetItems, opt => opt.Ignore())
                .ForMember(dest => dest.MeasureUnits, opt => opt.Ignore());

            CreatePropertyDefinitionMap<IEnumDoublePropertyDefinition, PropertyDefinitionWithItems>()
                .ForMember(dest => dest.EnumDoubleItems, opt => opt.MapFrom(src => src.Items))
                .ForMember(dest => dest.EnumItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumStringItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumBoolItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumIntItems, opt => opt.Ignore())
                .ForMember(dest => dest.SetItems, opt => opt.Ignore())
                .ForMember(dest => dest.MeasureUnits, opt => opt.Ignore());

            // A set definition's Items lands in SetItems, and the item conversion uses the
            // ISetPropertyDefinitionItem map above, so each item's Description comes from its
            // Value.
            CreatePropertyDefinitionMap<ISetPropertyDefinition, PropertyDefinitionWithItems>()
                .ForMember(dest => dest.SetItems, opt => opt.MapFrom(src => src.Items))
                .ForMember(dest => dest.EnumItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumStringItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumBoolItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumIntItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumDoubleItems, opt => opt.Ignore())
                .ForMember(dest => dest.MeasureUnits, opt => opt.Ignore());

            // Double definitions are the only source here that fills MeasureUnits, read through
            // MeasureEntity; since this is an expression-based MapFrom, AutoMapper yields the
            // default instead of throwing when MeasureEntity is null.
            CreatePropertyDefinitionMap<IDoublePropertyDefinition, PropertyDefinitionWithItems>()
                .ForMember(dest => dest.MeasureUnits, opt => opt.MapFrom(src => src.MeasureEntity.Units))
                .ForMember(dest => dest.EnumItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumStringItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumBoolItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumIntItems, opt => opt.Ignore())
                .ForMember(dest => dest.EnumDoubleItems, opt => opt.Ignore())
                .ForMember(dest => dest.SetItems, opt => opt.Ignore());

            // Условия поиска
            CreateNamedObjectMap<IStoredCondition>();

            // A simple condition keeps its name-matched members, while its property definition,
            // target qualifier and value are excluded from this mapping.
            CreateMap<ISimpleCondition, SimpleCondition>()
                .ForMember(dest => dest.PropertyDefinition, opt => opt.Ignore())
                .ForMember(dest => dest.SearchConditionTargetQualifier, opt => opt.Ignore())
                .ForMember(dest => dest.Value, opt => opt.Ignore());

            // The nested comparing conditions of a property value compatibility condition are
            // excluded here, and each comparing condition likewise excludes its PropertyValue.
            CreateMap<ICompatibilityConditionForPropValue, CompatibilityConditionForPropValue>()
                .ForMember(dest => dest.ComparingConditions, opt => opt.Ignore());

            CreateMap<IComparingConditionForPropValue, ComparingConditionForPropValue>()
                .ForMember(dest => dest.PropertyValue, opt => opt.Ignore());

            // The element reference is flattened to its ObjectId, so the destination keeps only
            // the identifier; the list of enabled comparing condition definitions is excluded from
            // this mapping.
            CreateMap<ICompatibilityConditionForElement, CompatibilityConditionForElement>()
                .ForMember(dest => dest.ElementId, opt => opt.MapFrom(src => src.Element.ObjectId))
                .ForMember(dest => dest.EnabledComparingConditionDefinitions, opt => opt.Ignore());
        }

        #endregion
    }
}
