using AutoMapper;
using Old = Welletec.Polynom.Web.Api.Data;
using New = Welletec.Polynom.Web.Api.Data.Models;
using Contracts = Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using NewEnums = Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using IContractsId = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IContractsNamed = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.INamedObject;
using IUserOptionsForRestrictedList = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IUserOptionsForRestrictedList;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    /// <summary>
    /// The common data services' models (recent items, user options, measures, duplicates) as the data services return them.
    /// </summary>
    public partial class AutoMappingProfile
    {
        partial void CommonModelMaps()
        {
            CreateMap<Old.Measurement.MeasureUnit, New.Measurements.MeasureUnit>(MemberList.None)
                .ForMember(d => d.Id, o => o.MapFrom(s => s.Uid.ToString()))
                .ForMember(d => d.MeasureEntity, o => o.MapFrom(s => CommonIdentifier(s.MeasureEntity)));
            CreateMap<Old.Measurement.MeasureEntity, New.Measurements.MeasureEntity>(MemberList.None)
                .ForMember(d => d.Id, o => o.MapFrom(s => s.Uid.ToString()))
                .ForMember(d => d.BasicUnit, o => o.MapFrom(s => CommonIdentifier(s.BasicUnit)));

            // Recent items: the repository builds the older element models.
            CreateMap<Old.Classification.Element, New.Classification.RecentItem>(MemberList.None)
                .ForMember(d => d.Path, o => o.MapFrom(s => CommonPath(s.Path)));
            CreateMap<Old.Search.SearchDuplicateItem, New.Search.SearchDuplicateItem>(MemberList.None)
                .ForMember(d => d.Path, o => o.MapFrom(s => CommonPath(s.Path)));

            // User options: the element map of the restricted-list options (MapList) gives the options themselves.
            CreateMap<Welletec.Polynom.Api.IUserOptionsForRestrictedList, Old.Base.IdentifiableObject>()
                .As<Old.Security.UserOptionsForRestrictedList>();
            CreateMap<Old.Security.UserOptions, New.Security.UserOptions>(MemberList.None)
                .ForMember(d => d.FavoritesCatalog, o => o.MapFrom(s => CommonIdentifier(s.FavoritesCatalog)))
                .ForMember(d => d.StoredConditions, o => o.MapFrom(s => (s.StoredConditions ?? new List<Old.Base.IdentifiableObject>())
                    .Select(c => (IContractsId)CommonIdentifier(c)!).ToList()))
                .ForMember(d => d.AdditionalUserOptions, o => o.MapFrom((s, d, m, c) => s.AdditionalUserOptions == null
                    ? null
                    : c.Mapper.Map<New.Security.AdditionalUserOptions>(s.AdditionalUserOptions)));
            CreateMap<Old.Security.AdditionalUserOptions, New.Security.AdditionalUserOptions>(MemberList.None)
                .ForMember(d => d.UserOptionsForRestrictedLists, o => o.MapFrom((s, d, m, c) => (s.UserOptionsForRestrictedLists ?? new List<Old.Base.IdentifiableObject>())
                    .OfType<Old.Security.UserOptionsForRestrictedList>()
                    .Select(i => (IUserOptionsForRestrictedList)c.Mapper.Map<New.Security.UserOptionsForRestrictedList>(i))
                    .ToList()));
            CreateMap<Old.Security.UserOptionsForRestrictedList, New.Security.UserOptionsForRestrictedList>(MemberList.None)
                .ForMember(d => d.RestrictedList, o => o.MapFrom((s, d, m, c) => s.RestrictedList == null
                    ? null
                    : c.Mapper.Map<New.RestrictedLists.RestrictedList>(s.RestrictedList)));
        }

        /// <summary>An old path as the new models carry it.</summary>
        private static List<IContractsNamed> CommonPath(IEnumerable<Old.Base.NamedObject>? path) => (path ?? new List<Old.Base.NamedObject>())
            .Select(p => (IContractsNamed)new Contracts.NamedObject { ObjectId = p.ObjectId, TypeId = (NewEnums.IdentifiableObjectType)(int)p.TypeId, Name = p.Name })
            .ToList();

        /// <summary>An old identifier as the new models carry it (null stays null).</summary>
        private static Contracts.IdentifiableObject? CommonIdentifier(Old.Base.IdentifiableObject? source) => source is null
            ? null
            : Contracts.IdentifiableObject.Create(source.ObjectId, (NewEnums.IdentifiableObjectType)(int)source.TypeId);
    }
}
