/*
 * Registers AutoMapper maps that turn an IViewpointGroup into viewpoint group, classification and
 * search result objects for the web API. Where a helper's returned map is chained, the ForMember
 * calls adjust that map.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Search;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    /// <summary>
    /// Автомаппер.
    /// </summary>
    public partial class AutoMappingProfile
        : AutoMapper.Profile
    {
        private void ViewpointGroupMapping()
        {
            // Description is computed by GetDescription instead of being copied by name. Each
            // ignored member is left unset by this map, so AutoMapper configuration validation
            // does not report it as unmapped.
            this.CreateDefaultMap<IViewpointGroup, ViewpointGroup>()
                .ForMember(dest => dest.Description, opt => opt.MapFrom(src => src.GetDescription()))
                .ForMember(dest => dest.Count, opt => opt.Ignore())
                .ForMember(dest => dest.HasObjects, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore());

            this.CreateIdentifiableObjectMap<IViewpointGroup>();

            this.CreateNamedObjectMap<IViewpointGroup>();

            // The map this helper returns gets the same IconColor and Path exclusions.
            this.CreateClassifiableObjectMap<IViewpointGroup>()
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore());

            // This map also leaves Applicability and Entity unset.
            this.CreateClassificationObjectMap<IViewpointGroup>()
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.Applicability, opt => opt.Ignore())
                .ForMember(dest => dest.Entity, opt => opt.Ignore());

            // Search results skip IconColor, Applicability and Path in the same way.
            this.CreateDefaultMap<IViewpointGroup, SearchResultItem>()
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Applicability, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore());
        }
    }
}
