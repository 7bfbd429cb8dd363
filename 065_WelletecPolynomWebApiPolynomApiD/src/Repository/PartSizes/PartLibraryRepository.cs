using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AllPartSizes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Assortment;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AssortmentInstance;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Material;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.StandardSizes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.AllPartSize;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Assortment;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;
using Old = Welletec.Polynom.Web.Api.Data.Classification;
using New = Welletec.Polynom.Web.Api.Data.Models.Classification;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.PartSizes;

/// <summary>
/// Типоразмеры, сортаменты, экземпляры сортаментов и материалы библиотеки деталей. A material's
/// assortments, an assortment's materials and standard sizes, and the assortment instances of a
/// material and standard size are read from the storage's links by the element repository. The
/// client API serves no part library session: every other request gets the error "library not
/// found".
/// </summary>
public class PartLibraryRepository : IAllPartSizesDataService, IStandardSizesDataService, IAssortmentDataService,
    IAssortmentInstancesDataService, IMaterialDataService
{
    private readonly ElementRepository _elements;
    private readonly IPolynomApiMapper _mapper;

    public PartLibraryRepository(ElementRepository elements, IPolynomApiMapper mapper)
    {
        _elements = elements;
        _mapper = mapper;
    }

    private List<IElement> ToModels(IEnumerable<Old.Element> elements) =>
        elements.Select(e => (IElement)_mapper.Map<Old.Element, New.Element>(e)).ToList();

    private static Task<T> NoLibrary<T>() =>
        Task.FromException<T>(new NotFoundException(ErrorStrings.ComponentLibraryNotFound));

    public Task<bool> IsAvailableAsync(IGetByIdRequest request, CancellationToken cancellationToken = default) =>
        Task.FromResult(false);

    public Task<IGetClassInfoResponse> GetClassInfoAsync(IGetByIdRequest request, CancellationToken cancellationToken = default) => NoLibrary<IGetClassInfoResponse>();
    public Task<IGetDataByConstructorLocationResponse> GetDataByConstructorLocation(IGetDataByConstructorLocationRequest request, CancellationToken cancellationToken) => NoLibrary<IGetDataByConstructorLocationResponse>();
    public Task<IGetFilterValuesResponse> GetFilterValuesAsync(IGetByIdRequest request, CancellationToken cancellationToken = default) => NoLibrary<IGetFilterValuesResponse>();
    public Task<IGetFilterTableResponse> GetFilterTablesAsync(IGetByIdRequest request, CancellationToken cancellationToken = default) => NoLibrary<IGetFilterTableResponse>();
    public Task<ICreateElementAllPartSizesAsync> CreateAsync(ICreateFactoryElementRequest request, CancellationToken cancellationToken = default) => NoLibrary<ICreateElementAllPartSizesAsync>();
    public Task<ICreateElementAllPartSizesAsync> CreateAsync(ICreateByFiltersRequest request, CancellationToken cancellationToken = default) => NoLibrary<ICreateElementAllPartSizesAsync>();
    public Task<IGetAllPartSizesObjectInfo> GetObjectInfoAsync(ICreateFactoryElementRequest request, CancellationToken cancellationToken = default) => NoLibrary<IGetAllPartSizesObjectInfo>();
    public Task<IGetAllPartSizesObjectInfo> GetObjectInfoAsync(IGetObjectInfoByFiltersRequest request, CancellationToken cancellationToken = default) => NoLibrary<IGetAllPartSizesObjectInfo>();
    public Task<IGetFilteredColumnValuesResponse> GetFilteredColumnValuesAsync(IGetFilterColumnValuesRequest request, CancellationToken cancellationToken = default) => NoLibrary<IGetFilteredColumnValuesResponse>();
    public Task<IGetFilterColumnResponse> GetFilteredColumnAsync(IGetByIdRequest request, CancellationToken cancellationToken = default) => NoLibrary<IGetFilterColumnResponse>();

    public async Task<IPaginatedList<IElement>> GetByAssortment(IGetStandardSizeRequest request, CancellationToken cancellationToken = default)
    {
        var filter = request.Filter;
        var page = await _elements.GetStandardSizes(request.Assortment?.ObjectId ?? 0,
            filter?.HasAssortmentInstances.GetValueOrDefault() ?? false, filter?.Material?.ObjectId ?? 0,
            filter?.FilterString, (Old.FilterMode)(int)(filter?.FilterMode ?? default), request.PageNumber,
            request.PageSize, cancellationToken);
        return new PaginatedList<IElement>(ToModels(page.Items), page.TotalCount, page.PageNumber, page.PageSize);
    }

    public Task<List<INamedObject>> GetPathAsync(IIdentifierRequest request, CancellationToken cancellationToken = default) => NoLibrary<List<INamedObject>>();
    public Task<List<IPropertyDefinitionBase>> GetDefinedDimensionsAsync(CancellationToken cancellationToken) => NoLibrary<List<IPropertyDefinitionBase>>();
    public Task<IStandardsizeDesignationTemplate> CreateTemplateAsync(ICreateStandardsizeTemplateRequest request, CancellationToken cancellationToken = default) => NoLibrary<IStandardsizeDesignationTemplate>();
    public Task<IStandardsizeDesignationTemplate> GetTemplateAsync(IIdentifierRequest request, CancellationToken cancellationToken = default) => NoLibrary<IStandardsizeDesignationTemplate>();
    public Task<IPropertyOwnerResponse> GetTemplateWithUnitsAsync(IIdentifierRequest request, CancellationToken cancellationToken = default) => NoLibrary<IPropertyOwnerResponse>();
    public Task<IStandardsizeDesignationTemplate> UpdateTemplateAsync(IUpdateStandardSizeTemplateRequest request, CancellationToken cancellationToken = default) => NoLibrary<IStandardsizeDesignationTemplate>();
    public Task<IElement> CreateAsync(ICreateStandardsizeRequest request, CancellationToken cancellationToken = default) => NoLibrary<IElement>();

    public async Task<List<IElement>> GetByMaterialAsync(IGetAssortmentRequest request, CancellationToken cancellationToken = default) =>
        ToModels(await _elements.GetAssortmentsAsync(request.Material.ObjectId, request.FilterString, cancellationToken));

    public Task<List<INamedObject>> GetPathAsync(CancellationToken cancellationToken = default) => NoLibrary<List<INamedObject>>();
    public Task<IElement> CreateAssortmentAsync(ICreateAssortmentRequest request, CancellationToken cancellationToken = default) => NoLibrary<IElement>();

    public async Task<List<IAssortmentInstance>> GetAsync(IGetAssortmentInstanceRequest request, CancellationToken cancellationToken = default) =>
        (await _elements.GetAssortmentInstances(request.Material.ObjectId, request.StandardSize.ObjectId, cancellationToken))
        .Select(a => (IAssortmentInstance)_mapper.Map<Old.Assortment, New.AssortmentInstance>(a)).ToList();

    public Task<List<INamedObject>> GetPathAsync(IGetPathAssortmentInstanceRequest request, CancellationToken cancellationToken = default) => NoLibrary<List<INamedObject>>();
    public Task<IAssortmentInstanceLinkablesResponse> GetLinkedObjectsAsync(string location, CancellationToken cancellationToken = default) => NoLibrary<IAssortmentInstanceLinkablesResponse>();
    public Task<int> CountAsync(IIdentifierRequest request, CancellationToken cancellationToken = default) => NoLibrary<int>();
    public Task<List<IElement>> CreateAsync(ICreateAssortmentInstanceRequest request, CancellationToken cancellationToken = default) => NoLibrary<List<IElement>>();

    public async Task<List<IElement>> GetMaterialsAsync(IGetMaterialRequest request, CancellationToken cancellationToken = default) =>
        ToModels(await _elements.GetMaterialsAsync(request.Assortment.ObjectId, request.FilterString, cancellationToken));

    public Task<List<INamedObject>> GetMaterialsPathAsync(CancellationToken cancellationToken = default) => NoLibrary<List<INamedObject>>();
    public Task<IElement> CreateAsync(ICreateMaterial request, CancellationToken cancellationToken = default) => NoLibrary<IElement>();
}
