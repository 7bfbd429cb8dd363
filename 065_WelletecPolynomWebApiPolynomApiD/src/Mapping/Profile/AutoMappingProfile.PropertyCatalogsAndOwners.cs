/*
 * Registers AutoMapper maps from Polynom API interfaces for property definition catalogs,
 * definition groups, property owners, properties and table columns to the web API's data classes.
 * Each private method adds one related set of maps to the profile. Members marked Ignore are not
 * set by these maps, so they keep their default values unless other code assigns them after
 * mapping.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using System;

using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Web.Api.Data.ValueData.Table;

using AutoMapper;

// ReSharper disable PartialTypeWithSinglePart

// ReSharper disable once CheckNamespace
namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;

public partial class AutoMappingProfile : AutoMapper.Profile
{
    private void PropertyDefinitionCatalogMapping()
    {
        // Name is taken straight from the source. Count, the icon fields and Path are ignored
        // because the catalog interface supplies no values for them here.
        CreateDefaultMap<IPropDefCatalog, PropertyDefinitionCatalog>()
            .ForMember(dest => dest.Count, opt => opt.Ignore())
            .ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.Name))
            .ForMember(dest => dest.IconColor, opt => opt.Ignore())
            .ForMember(dest => dest.IconCode, opt => opt.Ignore())
            .ForMember(dest => dest.Path, opt => opt.Ignore());

        // setting type interface
        CreateIdentifiableObjectMap<IPropDefCatalog>();
        CreateNamedObjectMap<IPropDefCatalog>();
    }

    private void PropertyDefinitionGroupMapping()
    {
        // Description comes from the GetDescription extension rather than a source property.
        CreateDefaultMap<IPropDefGroup, PropertyDefinitionGroup>()
            .ForMember(dest => dest.Description, opt => opt.MapFrom(src => src.GetDescription()))
            .ForMember(dest => dest.Count, opt => opt.Ignore())
            .ForMember(dest => dest.HasObjects, opt => opt.Ignore())
            .ForMember(dest => dest.IconColor, opt => opt.Ignore())
            .ForMember(dest => dest.Path, opt => opt.Ignore())
            .ForMember(dest => dest.IconCode, opt => opt.Ignore())
            .ForMember(dest => dest.ParentCatalog, opt => opt.Ignore());

        // setting type interface
        CreateIdentifiableObjectMap<IPropDefGroup>();
        CreateNamedObjectMap<IPropDefGroup>();
    }

    /// <summary>
    /// IPropertyOwner is mapped to two targets: the PropertyOwner detail object and, further down,
    /// the PropertySearchResultObject used for search results.
    /// </summary>
    private void PropertyOwnerMapping()
    {
        // interface and default mapping
        CreateIdentifiableObjectMap<IPropertyOwner>();
        // Properties and SelfContracts are ignored, so a mapped owner starts without these
        // collections.
        CreateDefaultMap<IPropertyOwner, PropertyOwner>()
            .ForMember(dest => dest.Properties, opt => opt.Ignore())
            .ForMember(dest => dest.SelfContracts, opt => opt.Ignore());

        // DataType is flattened from the property's definition, and ContractProperty is read from
        // ContractPropertySource. Value, EvaluationMode and IsLinked are ignored.
        CreateDefaultMap<IProperty, Property>()
            .ForMember(dest => dest.ContractProperty, opt => opt.MapFrom(src => src.ContractPropertySource))
            .ForMember(dest => dest.DataType, opt => opt.MapFrom(src => src.Definition.Type))
            .ForMember(dest => dest.Value, opt => opt.Ignore())
            .ForMember(dest => dest.EvaluationMode, opt => opt.Ignore())
            .ForMember(dest => dest.IsLinked, opt => opt.Ignore());

        // setting type interface
        CreateIdentifiableObjectMap<IProperty>();

        // self classes map
        CreateDefaultMap<ITablePropertyValueColumn, TablePropertyColumn>();
        // The search map that follows ignores every display member, including name, icons, path
        // and inner objects.
        CreateIdentifiableObjectMap<ITablePropertyDefinitionColumn>();

        // search map
        CreateDefaultMap<IPropertyOwner, PropertySearchResultObject>()
            .ForMember(dest => dest.Name, opt => opt.Ignore())
            .ForMember(dest => dest.IconColor, opt => opt.Ignore())
            .ForMember(dest => dest.IconCode, opt => opt.Ignore())
            .ForMember(dest => dest.Applicability, opt => opt.Ignore())
            .ForMember(dest => dest.InnerObjects, opt => opt.Ignore())
            .ForMember(dest => dest.Path, opt => opt.Ignore())
            .ForMember(dest => dest.MultiClassificationPaths, opt => opt.Ignore());
    }
}
