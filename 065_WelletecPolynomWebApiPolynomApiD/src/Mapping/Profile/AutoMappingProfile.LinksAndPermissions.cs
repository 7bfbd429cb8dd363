/*
 * Registers AutoMapper maps that turn API interface objects into web data classes for links, link
 * definitions, comparing conditions, measure units and entities, owned documents and permissions.
 * Each private method adds one group of maps to the profile when it runs. Every ForMember with
 * Ignore leaves that destination member at its default value, and AutoMapper's configuration
 * validation does not report it as unmapped. CreatePropertyDefinitionMap is the only method here
 * that returns its mapping expression, so callers can chain more member rules onto it.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using System.Linq.Expressions;
using AutoMapper;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Measurement;
using Welletec.Polynom.Web.Api.Data.Measurement.All;
using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Web.Api.Data.Security;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Services;

// ReSharper disable RedundantOverridenMember

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    public partial class AutoMappingProfile : global::AutoMapper.Profile
    {
        private void LinkMapping()
        {
            // LinkedItemsCount has no source value in this map and stays at its default after
            // mapping.
            CreateDefaultMap<ILink, Link>()
                .ForMember(dest => dest.LinkedItemsCount, opt => opt.Ignore());

            this.CreateIdentifiableObjectMap<ILinkDefinitionEnd>();

            this.CreateDefaultMap<ILinkDefinition, LinkDefinition>();

            this.CreateIdentifiableObjectMap<ILinkDefGroup>();
            this.CreateNamedObjectMap<ILinkDefGroup>();
            // Only the classifiable map for link definition groups skips IconColor, IconCode and
            // Path; the identifiable and named maps above add no member rules.
            this.CreateClassifiableObjectMap<ILinkDefGroup>()
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore());

            this.CreateNamedObjectMap<ILinkDefCatalog>();

            this.CreateIdentifiableObjectMap<ILinkDefinition>();

            this.CreateDefaultMap<ILinkDefinitionEnd, LinkDefinitionEnd>();

            CreateDefaultMap<ILinkInstance, LinkInstance>();

            // Name is read through the nested chain SourceLink.LinkDefinitionEnd.FullName.
            // AutoMapper's expression-based MapFrom yields null rather than throwing when a link
            // in that chain is null. The display and tree members below are left unset for link
            // results.
            CreateDefaultMap<ILinkInstance, PropertySearchResultObject>()
                .ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.SourceLink.LinkDefinitionEnd.FullName))
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.Applicability, opt => opt.Ignore())
                .ForMember(dest => dest.InnerObjects, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.MultiClassificationPaths, opt => opt.Ignore());

            CreateDefaultMap<IComparingConditionDefinition, ComparingConditionDefinition>();
            CreateDefaultMap<IComparingConditionDefinitionEnd, ComparingConditionDefinitionEnd>();
            // The same source type also maps to ComparingCondition. That target's IsEnabled and
            // PropertyDefinition get no value from the source here.
            CreateDefaultMap<IComparingConditionDefinition, ComparingCondition>()
                .ForMember(dest => dest.IsEnabled, opt => opt.Ignore())
                .ForMember(dest => dest.PropertyDefinition, opt => opt.Ignore());
        }

        private void MeasureMapping()
        {
            // The source exposes Id while the destination expects Uid, so the value is copied
            // explicitly. The All* maps below repeat this rule for their own destination types.
            this.CreateDefaultMap<IMeasureUnit, MeasureUnit>()
                .ForMember(dst => dst.Uid, opt => opt.MapFrom(src => src.Id));
            this.CreateIdentifiableObjectMap<IMeasureUnit>();
            this.CreateDefaultMap<IMeasureEntity, MeasureEntity>()
                .ForMember(dst => dst.Uid, opt => opt.MapFrom(src => src.Id));
            this.CreateIdentifiableObjectMap<IMeasureEntity>();

            this.CreateDefaultMap<IMeasureUnit, AllMeasureUnit>()
                .ForMember(dst => dst.Uid, opt => opt.MapFrom(src => src.Id));
            this.CreateDefaultMap<IMeasureEntity, AllMeasureEntity>()
                .ForMember(dst => dst.Uid, opt => opt.MapFrom(src => src.Id));
        }

        private void OwnedDocumentMapping()
        {
            // DocumentOwner and IsInherited are not taken from the source document and stay at
            // their defaults.
            this.CreateDefaultMap<IOwnedDocument, OwnedDocument>()
                .ForMember(dest => dest.DocumentOwner, opt => opt.Ignore())
                .ForMember(dest => dest.IsInherited, opt => opt.Ignore());
        }

        private void PermissionMapping()
        {
            // Description comes from the GetDescription call on the source instead of a same-named
            // member.
            this.CreateDefaultMap<IPermission, Permission>()
                .ForMember(d => d.Description, opt => opt.MapFrom(d => d.GetDescription()));
            this.CreateDefaultMap<IPermissionItem, PermissionItem>()
                .ForMember(d => d.Permission, opt => opt.MapFrom(d => d.Permission));
        }

        /// <summary>
        /// Shared starting point for any IPropertyDefinition to PropertyDefinition pair. It skips
        /// IsSystemObject, Description and DataType, and returns the expression so each caller can
        /// add rules for its own subtype.
        /// </summary>
        private IMappingExpression<TSource, TDestination> CreatePropertyDefinitionMap<TSource, TDestination>()
            where TSource : IPropertyDefinition
            where TDestination : PropertyDefinition
        {
            return this.CreateDefaultMap<TSource, TDestination>()
                .ForMember(dest => dest.IsSystemObject, opt => opt.Ignore())
                .ForMember(dest => dest.Description, opt => opt.Ignore())
                .ForMember(dest => dest.DataType, opt => opt.Ignore());
        }
    }
}
