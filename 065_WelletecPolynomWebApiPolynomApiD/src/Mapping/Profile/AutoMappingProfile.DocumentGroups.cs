/*
 * Sets up AutoMapper maps that turn IDocumentGroup objects into web data models: a classification
 * DocumentGroup, a SearchResultItem, and several base-type maps built by helper extension calls.
 * DocumentGroupMapping must run while the profile is being constructed, because AutoMapper only
 * reads maps at configuration time.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using System.Linq;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Web.Api.Data.Interfaces;
namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    using AutoMapper;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
    public partial class AutoMappingProfile : Profile
    {
        private void DocumentGroupMapping()
        {
            // Description is filled in by the GetDescription extension rather than copied by name.
            // IconColor, Count, HasObjects and Path are ignored, so new objects keep their default
            // values and configuration validation does not report these members as unmapped.
            this.CreateDefaultMap<IDocumentGroup, Polynom.Web.Api.Data.Classification.DocumentGroup>()
            .ForMember(dest => dest.Description, opt => opt.MapFrom(src => src.GetDescription()))
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Count, opt => opt.Ignore())
                .ForMember(dest => dest.HasObjects, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore());

            this.CreateIdentifiableObjectMap<IDocumentGroup>();
            this.CreateNamedObjectMap<IDocumentGroup>();
            // Each helper call returns a map expression, so more members can be excluded here when
            // they have to stay unmapped.
            this.CreateClassifiableObjectMap<IDocumentGroup>()
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore());
            this.CreateClassificationObjectMap<IDocumentGroup>()
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.Applicability, opt => opt.Ignore())
                .ForMember(dest => dest.Entity, opt => opt.Ignore());

            // When a document group becomes a SearchResultItem, IconColor, Applicability and Path
            // are left at their defaults.
            this.CreateDefaultMap<IDocumentGroup, SearchResultItem>()
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Applicability, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore());
        }
    }
}
