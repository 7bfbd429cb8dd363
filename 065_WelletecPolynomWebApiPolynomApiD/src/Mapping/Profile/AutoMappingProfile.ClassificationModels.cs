using AutoMapper;
using Old = Welletec.Polynom.Web.Api.Data;
using New = Welletec.Polynom.Web.Api.Data.Models;
using Contracts = Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using IContractsId = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IContractsNamed = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.INamedObject;
using NewEnums = Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    /// <summary>
    /// The classification repositories' models (elements, groups, catalogs, references, classification
    /// objects, owned documents, restricted lists) as the data services return them.
    /// </summary>
    public partial class AutoMappingProfile
    {
        partial void ClassificationModelMaps()
        {
            CreateMap<Old.Classification.Element, New.Classification.Element>(MemberList.None)
                .ForMember(d => d.Path, o => o.MapFrom(s => ToNamedList(s.Path)))
                .ForMember(d => d.OwnerGroup, o => o.MapFrom(s => ToIdentifier(s.OwnerGroup)));
            CreateMap<Old.Classification.Assortment, New.Classification.AssortmentInstance>(MemberList.None)
                .IncludeBase<Old.Classification.Element, New.Classification.Element>();
            CreateMap<Old.Classification.ElementGroup, New.Classification.ElementGroup>(MemberList.None)
                .ForMember(d => d.Path, o => o.MapFrom(s => ToNamedList(s.Path)))
                .ForMember(d => d.ParentCatalog, o => o.MapFrom(s => ToIdentifier(s.ParentCatalog)))
                .ForMember(d => d.ParentGroup, o => o.MapFrom(s => ToIdentifier(s.ParentGroup)));
            CreateMap<Old.Classification.ElementCatalog, New.Classification.ElementCatalog>(MemberList.None)
                .ForMember(d => d.Path, o => o.MapFrom(s => ToNamedList(s.Path)))
                .ForMember(d => d.Reference, o => o.MapFrom(s => ToIdentifier(s.Reference)));
            CreateMap<Old.Classification.ClassifiableObject, New.Classification.ClassifiableObject>(MemberList.None)
                .ForMember(d => d.Path, o => o.MapFrom(s => ToNamedList(s.Path)));
            CreateMap<Old.Classification.ClassificationObject, New.Classification.ClassificationObject>(MemberList.None)
                .ForMember(d => d.Path, o => o.MapFrom(s => ToNamedList(s.Path)))
                .ForMember(d => d.Entity, o => o.MapFrom(s => ToIdentifier(s.Entity)));
            // The multi-classification answer: the element itself; its groups are added by the repository.
            CreateMap<Old.Classification.ClassificationObject, New.Links.LinkedElement>(MemberList.None)
                .ForMember(d => d.Path, o => o.MapFrom(s => ToNamedList(s.Path)))
                .ForMember(d => d.MultiCatalogedItems, o => o.Ignore());
            CreateMap<Old.Classification.GroupStatistics, New.Statistics.GroupStatistics>();
            CreateMap<Old.RestrictedLists.RestrictedList, New.RestrictedLists.RestrictedList>(MemberList.None);
            CreateMap<Old.RestrictedLists.RestrictedListRole, New.RestrictedLists.RestrictedListRole>(MemberList.None)
                .ForMember(d => d.Role, o => o.MapFrom(s => ToIdentifier(s.Role)))
                .ForMember(d => d.RestrictedList, o => o.MapFrom(s => ToIdentifier(s.RestrictedList)));
            CreateMap<Old.RestrictedLists.RestrictedListGroupPropertyOwnerItem, New.RestrictedLists.RestrictedListGroupPropertyOwnerItem>(MemberList.None)
                .ForMember(d => d.RestrictedList, o => o.MapFrom(s => ToNamed(s.RestrictedList)))
                .ForMember(d => d.GroupPropertyOwner, o => o.MapFrom(s => ToNamed(s.GroupPropertyOwner)));
            CreateMap<Old.Classification.OwnedDocument, New.DocumentOwners.OwnedDocument>(MemberList.None)
                .ForMember(d => d.Document, o => o.MapFrom((s, _, _, c) => c.Mapper.Map<New.Classification.Document>(s.Document)))
                .ForMember(d => d.DocumentOwner, o => o.MapFrom(s => ToNamed(s.DocumentOwner)));
            CreateMap<Welletec.Polynom.Api.IReference, Repository.Data.ReferenceModel>(MemberList.None)
                .ForMember(d => d.TypeId, o => o.MapFrom(s => (NewEnums.IdentifiableObjectType)(int)s.ObjectType))
                .ForMember(d => d.Description, o => o.MapFrom((s, _) => ((Welletec.Polynom.Api.IAbleToHaveRtfDescription)s).Description.ToPlainText()))
                .ForMember(d => d.Path, o => o.Ignore())
                .ForMember(d => d.DocumentCatalog, o => o.MapFrom((s, _) => ToCatalog(s.DocumentCatalog, s.DocumentCatalog?.Name)))
                .ForMember(d => d.ViewpointCatalog, o => o.MapFrom((s, _) => ToCatalog(s.ViewpointCatalog, s.ViewpointCatalog?.Name)));
        }

        /// <summary>An old identifier as the new models carry it (null stays null).</summary>
        internal static IContractsId? ToIdentifier(Old.Base.IdentifiableObject? source) => source is null
            ? null
            : Contracts.IdentifiableObject.Create(source.ObjectId, (NewEnums.IdentifiableObjectType)(int)source.TypeId);

        /// <summary>An old named object (a path step, an owner) as the new models carry it; an old
        /// identifier without a name gets an empty one.</summary>
        internal static IContractsNamed? ToNamed(Old.Base.IdentifiableObject? source) => source is null
            ? null
            : new Contracts.NamedObject
            {
                ObjectId = source.ObjectId,
                TypeId = (NewEnums.IdentifiableObjectType)(int)source.TypeId,
                Name = (source as Old.Base.NamedObject)?.Name ?? string.Empty
            };

        private static New.Classification.ClassifiableObject? ToCatalog(Welletec.Polynom.Api.IApiObject? catalog, string? name) =>
            catalog is null
                ? null
                : new New.Classification.ClassifiableObject
                {
                    ObjectId = catalog.ObjectId,
                    TypeId = (NewEnums.IdentifiableObjectType)(int)catalog.ObjectType,
                    Name = name ?? string.Empty
                };

        internal static List<IContractsNamed> ToNamedList(IEnumerable<Old.Base.NamedObject>? path) =>
            path?.Select(p => ToNamed(p)!).ToList() ?? new List<IContractsNamed>();
    }
}
