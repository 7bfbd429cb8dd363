#nullable enable
using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data;

/// <summary>
/// Контроллер для работы с каталогами обозначений элементов
/// </summary>
[ApiVersion("1"), Authorize]
public class ElementCatalogController : WebApiControllerBase
{
    /// <summary>
    /// Constructor matches the other V1 controllers so the base class can resolve the API per
    /// request.
    /// </summary>
    public ElementCatalogController (IPolynomAuthorizationService authorizationService, IServiceProvider services)
        : base(authorizationService, services)
    {
    }

    /// <summary>
    /// Получить по Id
    /// </summary>
    /// <param name="request">Запрос с Id</param>
    /// <returns>Каталог обозначений элементов</returns>
    [HttpPost("GetById")]
    public async Task<ActionResult<IElementCatalog>> GetById(IGetByIdRequest request, CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        var catalog = await api.GetElementCatalogDataService().GetByIdAsync(request, cancellationToken);
        return new JsonResult(catalog);
    }

    /// <summary>
    /// Получить по Uid
    /// </summary>
    /// <param name="request">Запрос с Uid</param>
    /// <returns>Каталог обозначений элементов</returns>
    [HttpPost("GetByUid")]
    public async Task<ActionResult<IElementCatalog>> GetByUid(IGetByUidRequest request,
        CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        // Only the Id is forwarded; a null request fails with a null reference rather than
        // RequestNullException.
        var catalog = await api.GetElementCatalogDataService().GetByUidAsync(request.Id, cancellationToken);
        return new JsonResult(catalog);
    }

    /// <summary>
    /// Получить XML каталога обозначений элементов по XPath или XPath-выражению
    /// </summary>
    /// <remarks>
    /// В этом методе в значении секции <see href="https://www.w3.org/TR/xpath/#function-id">id</see> XPath-выражения
    /// всегда работает как если бы библиотека не была автономной.
    /// </remarks>
    /// <param name="location">Xpath объекта</param>
    /// <returns>Каталог обозначений элементов</returns>
    [HttpPost("GetByLocation"), Consumes("application/xml", "text/plain")]
    public async Task<ActionResult<IElementCatalog?>> GetByLocation([FromBody] string location,
        CancellationToken cancellationToken = default)
    {
        // A null body from the XML or text formatter is rejected before resolving the API; an
        // empty string is passed on to the service.
        if (location is null)
            throw new RequestNullException();

        var api = await GetApi(cancellationToken);
        var response = await api.GetElementCatalogDataService()
            .GetByLocationAsync(location, cancellationToken);
        // No match is returned as a JSON null, not a 404.
        return new JsonResult(response);
    }

    /// <summary>
    /// Получить Xpath объекта в каталоге обозначений элементов по умолчанию
    /// </summary>
    /// <param name="request">Запрос</param>
    /// <returns>Xpath объекта</returns>
    [HttpPost("GetDefaultLocation"), Produces("application/xml")]
    [Obsolete("Deprecated in version 24. Use /api/v1/classification-object/get-location")]
    public async Task<ActionResult<string>> GetDefaultLocation(IGetDefaultLocation request, CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        var response = await api.GetElementCatalogDataService()
            .GetDefaultLocationAsync(request, cancellationToken);
        // Ok lets content negotiation write the string, matching the declared application/xml
        // output.
        return Ok(response);
    }

    /// <summary>
    /// Получить дочерние элементы указанного каталога обозначений элементов
    /// </summary>
    /// <param name="request">Запрос с объектом указывающим каталог обозначений элементов</param>
    /// <returns>Коллекция каталогов обозначений элементов</returns>
    [HttpPost("GetByReference")]
    public async Task<ActionResult<List<IElementCatalog>?>> GetByReference(
        IIdentifierRequest request, CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        // Returns catalogues found under the referenced object; a null list is serialized as JSON
        // null.
        var catalogs = await api.GetElementCatalogDataService().GetByReferenceAsync(request, cancellationToken);
        return new JsonResult(catalogs);
    }

    /// <summary>
    /// Создать
    /// </summary>
    /// <param name="request">Запрос на создание объекта</param>
    /// <returns>Созданный объект</returns>
    [HttpPost("Create")]
    public async Task<ActionResult<IElementCatalog>> Create(ICreateElementCatalogRequest request, CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        var catalog = await api.GetElementCatalogDataService().CreateAsync(request, cancellationToken);
        return new JsonResult(catalog);
    }

    /// <summary>
    /// Обновить
    /// </summary>
    /// <param name="request">Запрос на обновление объекта</param>
    /// <returns>Обновленный объект</returns>
    [HttpPost("Update")]
    public async Task<ActionResult<IElementCatalog>> Update(IUpdateElementCatalogRequest request, CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        var catalog = await api.GetElementCatalogDataService().UpdateAsync(request, cancellationToken);
        return new JsonResult(catalog);
    }

    /// <summary>
    /// Удалить
    /// </summary>
    /// <param name="request">Запрос на удаление объекта</param>
    [HttpPost("Delete")]
    public async Task<ActionResult> Delete(IDeleteRequest request, CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        // The empty 200 is sent only after deletion completes without an exception.
        await api.GetElementCatalogDataService().DeleteAsync(request, cancellationToken);
        return Ok();
    }
}
