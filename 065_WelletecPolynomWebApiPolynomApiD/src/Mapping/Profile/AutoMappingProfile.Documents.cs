/*
 * Registers AutoMapper maps that turn the API document and document catalog interfaces into the
 * web API's classification and search result types. Each private method calls the shared
 * Create…Map helpers on this partial profile, then adjusts the returned expressions with
 * ForMember. Every map that gets ForMember calls here ignores icon code, icon colour and path, so
 * AutoMapper leaves those destination members unset.
 */
using Welletec.Polynom.Tools.Extensions;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using AutoMapper;
using API = Welletec.Polynom.Api;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    public partial class AutoMappingProfile : AutoMapper.Profile
    {
        #region private methods
        private void DocumentMapping()
        {
            CreateDefaultMap<API.IDocument, Data.Classification.Document>()
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.IconCode, opt => opt.Ignore());

            CreateIdentifiableObjectMap<API.IDocument>();

            CreateNamedObjectMap<API.IDocument>();

            CreateClassifiableObjectMap<API.IDocument>()
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore());

            // Applicability is copied explicitly from the source document here, unlike in the
            // catalog classification map. Entity is left for code outside this mapping to set.
            CreateClassificationObjectMap<API.IDocument>()
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.Applicability, opt => opt.MapFrom(src => src.Applicability))
                .ForMember(dest => dest.Entity, opt => opt.Ignore());

            // Owners map onto the general ClassifiableObject type. Name is ignored as well, so the
            // result carries no name taken from the owner.
            CreateDefaultMap<API.IDocumentOwner, ClassifiableObject>()
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.Name, opt => opt.Ignore());

            // Search results skip Applicability, even though the classification map copies it from
            // the same source interface.
            CreateDefaultMap<API.IDocument, Data.Search.SearchResultItem>()
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.Applicability, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore());
        }

        private void DocumentCatalogMapping()
        {
            // Count is set through the GetDocumentsCount member option rather than by AutoMapper's
            // name matching.
            CreateDefaultMap<API.IDocumentCatalog, DocumentCatalog>()
                .ForMember(dest => dest.Count, GetDocumentsCount)
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore());

            CreateIdentifiableObjectMap<API.IDocumentCatalog>();

            CreateNamedObjectMap<API.IDocumentCatalog>();

            CreateClassifiableObjectMap<API.IDocumentCatalog>()
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore());

            // Applicability is ignored for catalogs, so catalogs map without it while documents
            // keep theirs.
            CreateClassificationObjectMap<API.IDocumentCatalog>()
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Applicability, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.Entity, opt => opt.Ignore());
        }
        #endregion
    }
}
