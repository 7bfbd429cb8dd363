/*
 * Registers AutoMapper maps from the API's concept and contract interfaces to the web data
 * classes, as one part of a partial profile. Each private method adds its maps only when it is
 * invoked on the profile, chaining member rules onto the map the default helper returns. Contracts
 * and contract property sources each map to two shapes, a full one and a reference one.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;

using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Web.Api.Models.Common;
using AutoMapper;

public partial class AutoMappingProfile : Profile
{
    #region Concept

    private void ConceptMapping()
    {
        // The concept name comes from calling GetName on the nested Concept, while the appointer
        // name and the three flags get no value from the source.
        this.CreateDefaultMap<IAppointedConcept, AppointedConcept>()
            .ForMember(dest => dest.ConceptName, opt => opt.MapFrom(src => src.Concept.GetName()))
            .ForMember(
                dest => dest.ConceptAppointerName,
                opt => opt.Ignore())
            .ForMember(dest => dest.IsDisabled, opt => opt.Ignore())
            .ForMember(dest => dest.IsInherited, opt => opt.Ignore())
            .ForMember(dest => dest.IsSystemObject, opt => opt.Ignore());

        // Each member is mapped explicitly from the same-named source member, so nested concepts,
        // formulas and wrappers are converted by the maps configured for their own types.
        this.CreateDefaultMap<IConceptPropertySource, ConceptPropertySource>()
            .ForMember(d => d.Concept, opt => opt.MapFrom(src => src.Concept))
            .ForMember(d => d.DefaultPropertyValue, opt => opt.MapFrom(src => src.DefaultPropertyValue))
            .ForMember(d => d.DefaultMeasureUnit, opt => opt.MapFrom(src => src.DefaultMeasureUnit))
            .ForMember(d => d.AllFormulas, opt => opt.MapFrom(src => src.AllFormulas))
            .ForMember(d => d.NestedContractPropertySourceWrappers, opt => opt.MapFrom(src => src.NestedContractPropertySourceWrappers));

        // Only built-in (permanent) concepts are flagged as system objects; every other
        // storage type maps to false.
        this.CreateDefaultMap<IConcept, Concept>()
            .ForMember(
                dest => dest.Description,
                opt => opt.MapFrom(src => src.GetDescription()))
            .ForMember(
                dest => dest.IsSystemObject,
                opt => opt.MapFrom(src => src.StorageType == ObjectStorageType.Permanent))
            .ForMember(
                dest => dest.SuperConcept,
                opt => opt.MapFrom(src => src.SuperConcept));

        // The link definition end name is left unset together with the owner contract name.
        this.CreateDefaultMap<IPropertySource, PropertySource>()
            // Тут OwnerContractName никак не замапится, должно замапляться в PropertySourceService, когда мы будем подгружать наш PropertySource
            .ForMember(dest => dest.OwnerContractName, opt => opt.Ignore())
            .ForMember(dest => dest.LinkDefinitionEndName, opt => opt.Ignore());
    }

    #endregion

    #region Contract

    /// <summary>
    /// Only narrows the type pair to contract property sources and ContractProperty subtypes before
    /// delegating to CreateDefaultMap, adding no member rules of its own.
    /// </summary>
    private IMappingExpression<TSource, TDestination> CreateContractPropertyMap<TSource, TDestination>()
        where TSource : IContractPropertySource
        where TDestination : ContractProperty
    {
        return this.CreateDefaultMap<TSource, TDestination>();
    }

    private void ContractMapping()
    {
        // Properties is ignored, so mapping a contract leaves the destination's property list
        // untouched by the source.
        this.CreateDefaultMap<IContract, Contract>()
            .ForMember(dest => dest.Properties, opt => opt.Ignore());

        this.CreateIdentifiableObjectMap<IContract>();
        this.CreateNamedObjectMap<IContract>();
        this.CreateIdentifiableObjectMap<IContractPropertySource>();

        // DataType is flattened from a nested path: src.PropertySource.Definition.Type becomes
        // dest.DataType, while owner, definition and default value stay unset.
        this.CreateDefaultMap<IContractPropertySource, ContractProperty>()
            .ForMember(dest => dest.DataType, opt => opt.MapFrom(src => src.PropertySource.Definition.Type))
            .ForMember(dest => dest.Owner, opt => opt.Ignore())
            .ForMember(dest => dest.Definition, opt => opt.Ignore())
            .ForMember(dest => dest.DefaultValue, opt => opt.Ignore());

        this.CreateIdentifiableObjectMap<INestedContractPropertySourceWrapper>();
    }

    private void ContractRefMapping()
    {
        // The reference shape ignores Properties in the same way as the full Contract map.
        this.CreateDefaultMap<IContract, ContractRef>()
            .ForMember(dest => dest.Properties, opt => opt.Ignore());

        // Uses the same DataType path as the full ContractProperty map, but this map has no Owner
        // rule.
        this.CreateDefaultMap<IContractPropertySource, ContractPropertyRef>()
            .ForMember(dest => dest.DataType, opt => opt.MapFrom(src => src.PropertySource.Definition.Type))
            .ForMember(dest => dest.Definition, opt => opt.Ignore())
            .ForMember(dest => dest.DefaultValue, opt => opt.Ignore());
    }

    #endregion Contract
}
