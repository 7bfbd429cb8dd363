#nullable enable
using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Statistics;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data;

/// <summary>
/// Контроллер для работы с группами документов 
/// </summary>
[ApiVersion("1"), Authorize]
public class DocumentGroupController : WebApiControllerBase
{
    public DocumentGroupController(IPolynomAuthorizationService authorizationService, IServiceProvider services)
        : base(authorizationService, services)
    {
    }

    /// <summary>
    /// Получить по Id
    /// </summary>
    /// <param name="request">Запрос с Id</param>
    /// <returns>Объект</returns>
    [HttpPost("GetById")]
    public async Task<ActionResult<IDocumentGroup>> GetById(IGetByIdRequest request, CancellationToken cancellationToken = default)
    {
        // Every action resolves the API per request via the base class, passing the token so a
        // cancelled request stops before the data service is touched.
        var api = await GetApi(cancellationToken);
        var group = await api.GetDocumentGroupDataService().GetByIdAsync(request, cancellationToken);
        // The group is serialized as JSON even though the action type names the interface, so the
        // concrete runtime type decides which properties reach the client; a null group is written
        // as a JSON null, not a 404.
        return new JsonResult(group);
    }

    /// <summary>
    /// Получить по Uid
    /// </summary>
    /// <param name="request">Запрос с Uid</param>
    /// <returns>Объект</returns>
    [HttpPost("GetByUid")]
    public async Task<ActionResult<IDocumentGroup>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
    {
        var api = await GetApi(cancellationToken);
        // Only the Id property is passed, so unlike GetById no other request fields reach the
        // service; a null request body would fail here with a null reference rather than a
        // RequestNullException.
        var group = await api.GetDocumentGroupDataService().GetByUidAsync(request.Id, cancellationToken);
        return new JsonResult(group);
    }

    /// <summary>
    /// Получить по XPath или XPath-выражению.
    /// </summary>
    /// <remarks>
    /// В этом методе в значении секции <see href="https://www.w3.org/TR/xpath/#function-id">id</see> XPath-выражения
    /// всегда работает как если бы библиотека не была автономной.
    /// </remarks>
    /// <param name="location">Location</param>
    [HttpPost("GetByLocation"), Consumes("application/xml", "text/plain")]
    public async Task<ActionResult<IDocumentGroup?>> GetByLocation([FromBody] string location,
        CancellationToken cancellationToken = default)
    {
        // The string body is read through an XML or plain-text input formatter, so a missing body
        // yields null here rather than an empty string; null is rejected before any service is
        // resolved.
        if (location is null)
            throw new RequestNullException();

        var api = await GetApi(cancellationToken);
        var response = await api.GetDocumentGroupDataService()
            .GetByLocationAsync(location, cancellationToken);
        // A location that matches nothing comes back as a JSON null, which the nullable return
        // type allows.
        return new JsonResult(response);
    }

    /// <summary>
    /// Получить Xpath объекта в группе документа по умолчанию
    /// </summary>
    /// <param name="request">Запрос</param>
    /// <returns>Xpath объекта</returns>
    [HttpPost("GetDefaultLocation"), Produces("application/xml")]
    [Obsolete("Deprecated in version 24. Use /api/v1/classification-object/get-location")]
    public async Task<ActionResult<string>> GetDefaultLocation(IGetDefaultLocation request, CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        var response = await api.GetDocumentGroupDataService()
            .GetDefaultLocationAsync(request, cancellationToken);
        // Ok with a string goes through the output formatters, and the action declares
        // application/xml output, unlike the JsonResult used by the other actions.
        return Ok(response);
    }

    /// <summary>
    /// Получить дочерние объекты указанной группы документа
    /// </summary>
    /// <param name="request">Запрос с объектом явялющимся родительской группой</param>
    /// <returns>Коллекция дочерних групп документов</returns>
    [HttpPost("GetByGroup")]
    public async Task<ActionResult<List<IDocumentGroup>?>> GetByGroup(
        IIdentifierRequest request, CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        // Child groups are looked up under a parent group here, while GetByCatalog looks them up
        // under a designation catalogue; both take the same identifier request shape.
        var groups = await api.GetDocumentGroupDataService().GetByGroupAsync(request,  cancellationToken);
        return new JsonResult(groups);
    }

    /// <summary>
    /// Получить дочерние группы указанного каталога обозначений документа
    /// </summary>
    /// <param name="request">Запрос с объектом явялющимся родительским каталогом обозначений документа</param>
    /// <returns>Коллекция дочерних групп документов</returns>
    [HttpPost("GetByCatalog")]
    public async Task<ActionResult<List<IDocumentGroup>?>> GetByCatalog(
        IIdentifierRequest request, CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        var groups = await api.GetDocumentGroupDataService().GetByCatalogAsync(request, cancellationToken);
        return new JsonResult(groups);
    }

    /// <summary>
    /// Получить статистику группы документа
    /// </summary>
    /// <param name="request">Запрос с объектом являющимся группой обозначений документа</param>
    /// <returns>Статистика группы</returns>
    [HttpPost("GetStatistics")]
    public async Task<ActionResult<IGroupStatistics?>> GetStatistics(
        IIdentifierRequest request, CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        // Statistics may be null when the service has none, and are returned as a JSON null in
        // that case.
        var groupStatistics = await api.GetDocumentGroupDataService().GetStatisticsAsync(request, cancellationToken);
        return new JsonResult(groupStatistics);
    }

    /// <summary>
    /// Получить путь к группе "Обозначения спецификаций"
    /// </summary>
    /// <returns>Коллекция объектов пути к группе "Обозначения спецификаций"</returns>
    [HttpPost("GetAssortmentsDocumentsPath")]
    public async Task<ActionResult<List<INamedObject>?>> GetAssortmentsDocumentsPath(CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        // These three path actions take no request body; the path is a list of named objects from
        // the root down to the fixed standard group chosen by the service method.
        var path = await api.GetDocumentGroupDataService().GetAssortmentsDocumentsPathAsync(cancellationToken);
        return new JsonResult(path);
    }

    /// <summary>
    /// Получить путь к группе "Обозначения материалов"
    /// </summary>
    /// <returns>Коллекция объектов пути к группе "Обозначения материалов"</returns>
    [HttpPost("GetMaterialsDocumentsPath")]
    public async Task<ActionResult<List<INamedObject>?>> GetMaterialsDocumentsPath(CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        var path = await api.GetDocumentGroupDataService().GetMaterialsDocumentsPathAsync(cancellationToken);
        return new JsonResult(path);
    }

    /// <summary>
    /// Получить путь к группе "Обозначения спецификаций материалов"
    /// </summary>
    /// <returns>Коллекция объектов пути к группе "Обозначения спецификаций материалов"</returns>
    [HttpPost("GetMaterialsAssortmentsDocumentsPath")]
    public async Task<ActionResult<List<INamedObject>?>> GetMaterialsAssortmentsDocumentsPath(CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        var path = await api.GetDocumentGroupDataService().GetMaterialsAssortmentsDocumentsPathAsync(cancellationToken);
        return new JsonResult(path);
    }

    /// <summary>
    /// Создать
    /// </summary>
    /// <param name="request">Запрос на создание объекта</param>
    /// <returns>Созданный объект</returns>
    [HttpPost("Create")]
    public async Task<ActionResult<IDocumentGroup>> Create(ICreateDocumentGroupRequest request, CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        var group = await api.GetDocumentGroupDataService().CreateAsync(request, cancellationToken);
        return new JsonResult(group);
    }

    /// <summary>
    /// Обновить
    /// </summary>
    /// <param name="request">Запрос на обновление объекта</param>
    /// <returns>Обновленный объект</returns>
    [HttpPost("Update")]
    public async Task<ActionResult<IDocumentGroup>> Update(IUpdateDocumentGroupRequest request, CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        var group = await api.GetDocumentGroupDataService().UpdateAsync(request, cancellationToken);
        return new JsonResult(group);
    }

    /// <summary>
    /// Удалить
    /// </summary>
    /// <param name="request">Запрос на удаление объекта</param>
    [HttpPost("Delete")]
    public async Task<ActionResult> Delete(IDeleteRequest request, CancellationToken cancellationToken = default)
    {
        var api = await GetApi(cancellationToken);
        // Delete returns an empty 200 only after the service call completes; any exception from
        // the service propagates instead.
        await api.GetDocumentGroupDataService().DeleteAsync(request, cancellationToken);
        return Ok();
    }
}
