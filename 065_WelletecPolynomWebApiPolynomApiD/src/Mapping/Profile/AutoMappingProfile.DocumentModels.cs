using AutoMapper;
using Old = Welletec.Polynom.Web.Api.Data;
using New = Welletec.Polynom.Web.Api.Data.Models;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    /// <summary>
    /// The document, viewpoint and file repositories' models as the data services return them.
    /// </summary>
    public partial class AutoMappingProfile
    {
        partial void DocumentModelMaps()
        {
            CreateMap<Old.Classification.Document, New.Classification.Document>(MemberList.None)
                .ForMember(d => d.Path, o => o.MapFrom(s => ToNamedList(s.Path)))
                .ForMember(d => d.OwnerGroup, o => o.MapFrom(s => ToNamed(s.OwnerGroup)))
                .ForMember(d => d.Files, o => o.MapFrom(s => s.Files ?? new List<Old.Classification.File>()));
            CreateMap<Old.Classification.File, New.Files.File>(MemberList.None)
                .ForMember(d => d.FilesOwner, o => o.MapFrom(s => ToIdentifier(s.FilesOwner)));
            CreateMap<Old.Classification.File, Data.Interfaces.Models.Files.IFile>(MemberList.None)
                .ConvertUsing((s, _, c) => c.Mapper.Map<New.Files.File>(s));
            CreateMap<Old.Classification.DocumentGroup, New.Classification.DocumentGroup>(MemberList.None)
                .ForMember(d => d.Path, o => o.MapFrom(s => ToNamedList(s.Path)))
                .ForMember(d => d.ParentCatalog, o => o.MapFrom(s => ToIdentifier(s.ParentCatalog)))
                .ForMember(d => d.ParentGroup, o => o.MapFrom(s => ToIdentifier(s.ParentGroup)));
            CreateMap<Old.Classification.DocumentCatalog, New.Classification.DocumentCatalog>(MemberList.None)
                .ForMember(d => d.Path, o => o.MapFrom(s => ToNamedList(s.Path)))
                .ForMember(d => d.Reference, o => o.MapFrom(s => ToIdentifier(s.Reference)));
            CreateMap<Old.Classification.Viewpoint, New.Classification.Viewpoint>(MemberList.None)
                .ForMember(d => d.Path, o => o.MapFrom(s => ToNamedList(s.Path)))
                .ForMember(d => d.OwnerGroup, o => o.MapFrom(s => ToIdentifier(s.OwnerGroup)));
            CreateMap<Old.Classification.ViewpointCatalog, New.Classification.ViewpointCatalog>(MemberList.None)
                .ForMember(d => d.Path, o => o.MapFrom(s => ToNamedList(s.Path)))
                .ForMember(d => d.Reference, o => o.MapFrom(s => ToIdentifier(s.Reference)));
            CreateMap<Old.Classification.ViewpointGroup, Repository.Data.ViewpointGroupModel>(MemberList.None)
                .ForMember(d => d.Path, o => o.MapFrom(s => ToNamedList(s.Path)))
                .ForMember(d => d.ParentCatalog, o => o.MapFrom(s => ToIdentifier(s.ParentCatalog)))
                .ForMember(d => d.ParentGroup, o => o.MapFrom(s => ToIdentifier(s.ParentGroup)));
            CreateMap<Old.Base.ApplicableObject, New.Classification.ClassificationObject>(MemberList.None)
                .ForMember(d => d.Entity, o => o.MapFrom(s => ToIdentifier(s)));
        }
    }
}
