/*
 * Registers AutoMapper type maps that turn the API's user-option, viewpoint and viewpoint-catalog
 * interfaces into the web API's data classes. Each private method adds its maps to this profile
 * when it is called. The viewpoint and catalog methods follow one pattern: map the source
 * interface to its own data class, then pass the same interface through the generic identifiable,
 * named, classifiable and classification helpers. Across those maps, the icon color, icon code and
 * path members are ignored, so none of their values come from the source object.
 */
namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    using System.Linq;

    using AutoMapper;

    using Welletec.Polynom.Api;
    using Welletec.Polynom.Tools;
    using Welletec.Polynom.Web.Api.Data.Classification;

    using Api = Welletec.Polynom.Api;

    public partial class AutoMappingProfile : Profile
    {
        #region Private methods

        /// <summary>
        /// The user-option maps copy members by the default convention, except for the
        /// restricted-list collection, which is mapped explicitly.
        /// </summary>
        private void UserOptionsMapping()
        {
            CreateDefaultMap<Api.IUserOptions, Data.Security.UserOptions>();
            // MapFrom hands the source list to MapList with both element types named, so each
            // element is converted by the IUserOptionsForRestrictedList map below. That map is
            // registered afterwards, which is fine because the lambda runs only at mapping time,
            // after configuration is complete.
            CreateDefaultMap<Api.IAdditionalUserOptions, Data.Security.AdditionalUserOptions>()
                    .ForMember(c => c.UserOptionsForRestrictedLists, opt => opt.MapFrom(src => MapList<IUserOptionsForRestrictedList, Data.Security.UserOptionsForRestrictedList>(src.UserOptionsForRestrictedLists)));
            CreateDefaultMap<Api.IUserOptionsForRestrictedList, Data.Security.UserOptionsForRestrictedList>();
        }

        private void ViewpointMapping()
        {
            // Ignore makes AutoMapper neither write these members nor report them as unmapped
            // during configuration validation.
            CreateDefaultMap<Api.IViewpoint, Data.Classification.Viewpoint>()
                    .ForMember(dest => dest.Path, opt =>
                    {
                        opt.Ignore();
                    })
                    .ForMember(dest => dest.IconColor, opt =>
                    {
                        opt.Ignore();
                    })
                    .ForMember(dest => dest.IconCode, opt =>
                    {
                        opt.Ignore();
                    });

            // ViewpointMap
            CreateIdentifiableObjectMap<Api.IViewpoint>();
            CreateNamedObjectMap<Api.IViewpoint>();
            // The three ignores are repeated on each map because an Ignore applies only to the map
            // it is declared on. Ignores on the Viewpoint map do not carry over to the map the
            // classifiable helper returns.
            CreateClassifiableObjectMap<Api.IViewpoint>()
                .ForMember(dest => dest.IconColor, opt =>
                {
                    opt.Ignore();
                })
                .ForMember(dest => dest.IconCode, opt =>
                {
                    opt.Ignore();
                })
                .ForMember(dest => dest.Path, opt =>
                {
                    opt.Ignore();
                });
            // Beyond the three icon and path members, the classification map also ignores
            // Applicability and Entity, so neither is taken from the viewpoint.
            CreateClassificationObjectMap<Api.IViewpoint>()
                .ForMember(dest => dest.IconColor, opt =>
                {
                    opt.Ignore();
                })
                .ForMember(dest => dest.IconCode, opt =>
                {
                    opt.Ignore();
                })
                .ForMember(dest => dest.Path, opt =>
                {
                    opt.Ignore();
                })
                .ForMember(dest => dest.Applicability, opt =>
                {
                    opt.Ignore();
                })
                .ForMember(dest => dest.Entity, opt =>
                {
                    opt.Ignore();
                });
            // A viewpoint can also be mapped straight to a search result item. Icon, applicability
            // and path members are left out here too.
            CreateDefaultMap<Api.IViewpoint, Data.Search.SearchResultItem>()
                    .ForMember(dest => dest.IconColor, opt =>
                    {
                        opt.Ignore();
                    })
                    .ForMember(dest => dest.IconCode, opt =>
                    {
                        opt.Ignore();
                    })
                    .ForMember(dest => dest.Applicability, opt =>
                    {
                        opt.Ignore();
                    })
                    .ForMember(dest => dest.Path, opt =>
                    {
                        opt.Ignore();
                    });
        }

        private void ViewpointCatalogMapping()
        {
            // Count is configured through the shared CountSettingsOptions delegate instead of a
            // by-name copy, so whatever rule it sets applies to catalogs.
            CreateDefaultMap<Api.IViewpointCatalog, Data.Classification.ViewpointCatalog>()
                    .ForMember(dest => dest.Count, CountSettingsOptions)
                    .ForMember(dest => dest.IconColor, opt =>
                    {
                        opt.Ignore();
                    })
                    .ForMember(dest => dest.IconCode, opt =>
                    {
                        opt.Ignore();
                    })
                    .ForMember(dest => dest.Path, opt =>
                    {
                        opt.Ignore();
                    });

            // ViewpointCatalogMap
            CreateIdentifiableObjectMap<Api.IViewpointCatalog>();
            CreateNamedObjectMap<Api.IViewpointCatalog>();
            CreateClassifiableObjectMap<Api.IViewpointCatalog>()
                .ForMember(dest => dest.IconColor, opt =>
                {
                    opt.Ignore();
                })
                .ForMember(dest => dest.IconCode, opt =>
                {
                    opt.Ignore();
                })
                .ForMember(dest => dest.Path, opt =>
                {
                    opt.Ignore();
                });
            // The catalog classification map ignores the same five members as the viewpoint one,
            // keeping both shapes filled the same way.
            CreateClassificationObjectMap<Api.IViewpointCatalog>()
                .ForMember(dest => dest.IconColor, opt =>
                {
                    opt.Ignore();
                })
                .ForMember(dest => dest.IconCode, opt =>
                {
                    opt.Ignore();
                })
                .ForMember(dest => dest.Path, opt =>
                {
                    opt.Ignore();
                })
                .ForMember(dest => dest.Applicability, opt =>
                {
                    opt.Ignore();
                })
                .ForMember(dest => dest.Entity, opt =>
                {
                    opt.Ignore();
                });
        }
        #endregion
    }
}
