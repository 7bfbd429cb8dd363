/*
 * Registers AutoMapper maps that turn API-side interfaces for recent items, references, restricted
 * lists and security objects (users, roles, positions and rights) into the web data types. Each
 * method only adds map definitions to this partial profile. Most of these maps start from
 * CreateDefaultMap or a related helper. They then mark as ignored the destination members that the
 * source cannot fill, and some compute a member from the source, such as Description through
 * GetDescription.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    using Welletec.Polynom.Api;
    using Welletec.Polynom.Web.Api.Data.Base;
    using Welletec.Polynom.Web.Api.Data.Classification;
    using Welletec.Polynom.Web.Api.Data.EventLog;
    using Welletec.Polynom.Web.Api.Data.RestrictedLists;
    using Welletec.Polynom.Web.Api.Data.Security;
    using AutoMapper;

    public partial class AutoMappingProfile : Profile
    {
        private void RecentItemMapping()
        {
            // The ignored members are left at the value the new Element already has. Marking them
            // ignored also stops AutoMapper configuration validation from reporting them as
            // unmapped.
            this.CreateDefaultMap<IAbleToBeRecent, Element>()
                .ForMember(dest => dest.Id, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.IsAssortmentInstancesOwner, opt => opt.Ignore())
                .ForMember(dest => dest.OwnerGroup, opt => opt.Ignore())
                .ForMember(dest => dest.Applicability, opt => opt.Ignore())
                .ForMember(dest => dest.IsMaterial, opt => opt.Ignore());
        }

        private void ReferenceMapping()
        {
            // Description is produced by calling GetDescription on the source rather than by
            // copying a member with the same name.
            this.CreateDefaultMap<IReference, Reference>()
                .ForMember(dest => dest.Description, opt => opt.MapFrom(src => src.GetDescription()))
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                ;

            // The same IReference source gets separate maps to several destination types.
            // AutoMapper picks the map by the destination type asked for in each Map call, so
            // every map needs its own ignores.
            this.CreateDefaultMap<IReference, LoggedObject>()
                .ForMember(dest => dest.IconColor, opt => opt.Ignore());

            this.CreateIdentifiableObjectMap<IReference>();
            this.CreateNamedObjectMap<IReference>();

            this.CreateClassifiableObjectMap<IReference>()
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                ;

            this.CreateClassificationObjectMap<IReference>()
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.Applicability, opt => opt.Ignore())
                .ForMember(dest => dest.Entity, opt => opt.Ignore());

        }

        public void RestrictedListMapping()
        {
            this.CreateDefaultMap<IRestrictedList, RestrictedList>()
                .ForMember(dest => dest.Description, opt => opt.MapFrom(src => src.GetDescription()));

            this.CreateDefaultMap<IRestrictedListGroupPropertyOwnerItem, RestrictedListGroupPropertyOwnerItem>();

            this.CreateDefaultMap<IRestrictedListRole, RestrictedListRole>();
        }

        private void SecurityMapping()
        {
            this.CreateDefaultMap<IUser, User>();

            // When a user is mapped to a plain NamedObject, Name takes the user's FullName. The
            // map to User above is not affected by this.
            this.CreateDefaultMap<IUser, NamedObject>()
                .ForMember(dst => dst.Name, opt => opt.MapFrom(src => src.FullName));

            this.CreateDefaultMap<IUser, Data.Response.UserBaseInfo>();

            // IsSystemObject is never set from the source, so it keeps whatever value a new Role
            // starts with.
            this.CreateDefaultMap<IRole, Role>()
                .ForMember(dest => dest.IsSystemObject, opts => opts.Ignore());
            this.CreateDefaultMap<IRole, NamedObject>();

            this.CreateDefaultMap<IPosition, Position>();
            this.CreateDefaultMap<IPosition, NamedObject>();

            // These three rights maps use plain CreateMap rather than CreateDefaultMap. Subject is
            // ignored in each, so the mapping leaves it at the destination's own value.
            this.CreateMap<IStructureRight, StructureRight>()
                .ForMember(dest => dest.Subject, opt => opt.Ignore());

            this.CreateMap<IGroupRight, GroupRight>()
                .ForMember(dest => dest.Subject, opt => opt.Ignore());

            this.CreateMap<IStructureConceptRight, StructureConceptRight>()
                .ForMember(dest => dest.Subject, opt => opt.Ignore());
        }
    }
}
