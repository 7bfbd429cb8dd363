/*
 * Registers AutoMapper maps from the IElement interface to several web API data types: plain and
 * linked elements, search results, duplicate entries and assortments, plus maps built by the
 * shared base-object helpers. Each map ignores destination members such as Path and the icon
 * fields, so mapping never writes them and AutoMapper's configuration validation does not report
 * them as unmapped.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Search;
using AutoMapper;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    public partial class AutoMappingProfile : AutoMapper.Profile
    {
        /// <summary>
        /// Only adds maps to this profile when called; nothing is mapped until the profile's
        /// configuration is built.
        /// </summary>
        private void ElementMapping()
        {
            CreateDefaultMap<IElement, Element>()
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.IsAssortmentInstancesOwner, opt => opt.Ignore())
                .ForMember(dest => dest.IsMaterial, opt => opt.Ignore());

            // LinkedElement ignores the same members as Element, plus LinkInstance, which this map
            // never fills.
            CreateDefaultMap<IElement, LinkedElement>()
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.IsAssortmentInstancesOwner, opt => opt.Ignore())
                .ForMember(dest => dest.LinkInstance, opt => opt.Ignore())
                .ForMember(dest => dest.IsMaterial, opt => opt.Ignore());

            // These helper maps are generic over the source type, so IElement reuses the same
            // shared rules as other source types.
            CreateIdentifiableObjectMap<IElement>();
            CreateNamedObjectMap<IElement>();
            // The returned expression can take further ForMember calls, and the ignores here apply
            // only to this IElement variant.
            CreateClassifiableObjectMap<IElement>()
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore());
            // Entity is ignored as well as Path and the icon fields, so the mapped object leaves
            // it at whatever value it already had.
            CreateClassificationObjectMap<IElement>()
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.Entity, opt => opt.Ignore());

            CreateDefaultMap<IElement, SearchResultItem>()
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore());

            // IsOriginal and IsChecked are also ignored, so this map never sets them.
            CreateDefaultMap<IElement, SearchDuplicateItem>()
                .ForMember(dest => dest.IsOriginal, opt => opt.Ignore())
                .ForMember(dest => dest.IsChecked, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore());

            // The four Designation parts and HasParts are also ignored, so this map never writes
            // them and leaves their destination values unchanged.
            CreateDefaultMap<IElement, Assortment>()
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.HasParts, opt => opt.Ignore())
                .ForMember(dest => dest.DesignationPrefix, opt => opt.Ignore())
                .ForMember(dest => dest.DesignationUpperPart, opt => opt.Ignore())
                .ForMember(dest => dest.DesignationLowerPart, opt => opt.Ignore())
                .ForMember(dest => dest.DesignationPostfix, opt => opt.Ignore())
                .ForMember(dest => dest.IsAssortmentInstancesOwner, opt => opt.Ignore())
                .ForMember(dest => dest.IsMaterial, opt => opt.Ignore());
        }
    }
}
