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
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.PartSizes;

/// <summary>
/// Типоразмеры, сортаменты, экземпляры сортаментов и материалы библиотеки деталей. Клиентский API
/// сессии библиотеки деталей не предоставляет: она недоступна, и всякий запрос к ней получает
/// ошибку «библиотека не найдена».
/// </summary>
public class PartLibraryRepository : IAllPartSizesDataService, IStandardSizesDataService, IAssortmentDataService,
    IAssortmentInstancesDataService, IMaterialDataService
{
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

    public Task<IPaginatedList<IElement>> GetByAssortment(IGetStandardSizeRequest request, CancellationToken cancellationToken = default) => NoLibrary<IPaginatedList<IElement>>();
    public Task<List<INamedObject>> GetPathAsync(IIdentifierRequest request, CancellationToken cancellationToken = default) => NoLibrary<List<INamedObject>>();
    public Task<List<IPropertyDefinitionBase>> GetDefinedDimensionsAsync(CancellationToken cancellationToken) => NoLibrary<List<IPropertyDefinitionBase>>();
    public Task<IStandardsizeDesignationTemplate> CreateTemplateAsync(ICreateStandardsizeTemplateRequest request, CancellationToken cancellationToken = default) => NoLibrary<IStandardsizeDesignationTemplate>();
    public Task<IStandardsizeDesignationTemplate> GetTemplateAsync(IIdentifierRequest request, CancellationToken cancellationToken = default) => NoLibrary<IStandardsizeDesignationTemplate>();
    public Task<IPropertyOwnerResponse> GetTemplateWithUnitsAsync(IIdentifierRequest request, CancellationToken cancellationToken = default) => NoLibrary<IPropertyOwnerResponse>();
    public Task<IStandardsizeDesignationTemplate> UpdateTemplateAsync(IUpdateStandardSizeTemplateRequest request, CancellationToken cancellationToken = default) => NoLibrary<IStandardsizeDesignationTemplate>();
    public Task<IElement> CreateAsync(ICreateStandardsizeRequest request, CancellationToken cancellationToken = default) => NoLibrary<IElement>();

    public Task<List<IElement>> GetByMaterialAsync(IGetAssortmentRequest request, CancellationToken cancellationToken = default) => NoLibrary<List<IElement>>();
    public Task<List<INamedObject>> GetPathAsync(CancellationToken cancellationToken = default) => NoLibrary<List<INamedObject>>();
    public Task<IElement> CreateAssortmentAsync(ICreateAssortmentRequest request, CancellationToken cancellationToken = default) => NoLibrary<IElement>();

    public Task<List<IAssortmentInstance>> GetAsync(IGetAssortmentInstanceRequest request, CancellationToken cancellationToken = default) => NoLibrary<List<IAssortmentInstance>>();
    public Task<List<INamedObject>> GetPathAsync(IGetPathAssortmentInstanceRequest request, CancellationToken cancellationToken = default) => NoLibrary<List<INamedObject>>();
    public Task<IAssortmentInstanceLinkablesResponse> GetLinkedObjectsAsync(string location, CancellationToken cancellationToken = default) => NoLibrary<IAssortmentInstanceLinkablesResponse>();
    public Task<int> CountAsync(IIdentifierRequest request, CancellationToken cancellationToken = default) => NoLibrary<int>();
    public Task<List<IElement>> CreateAsync(ICreateAssortmentInstanceRequest request, CancellationToken cancellationToken = default) => NoLibrary<List<IElement>>();

    public Task<List<IElement>> GetMaterialsAsync(IGetMaterialRequest request, CancellationToken cancellationToken = default) => NoLibrary<List<IElement>>();
    public Task<List<INamedObject>> GetMaterialsPathAsync(CancellationToken cancellationToken = default) => NoLibrary<List<INamedObject>>();
    public Task<IElement> CreateAsync(ICreateMaterial request, CancellationToken cancellationToken = default) => NoLibrary<IElement>();
}
