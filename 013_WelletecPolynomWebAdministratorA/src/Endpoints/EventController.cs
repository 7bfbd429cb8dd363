using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Administrator.Api.Core;
using Welletec.Polynom.Web.Administrator.Api.Handlers;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.EventLog;
using Welletec.Polynom.Web.Exceptions;

namespace Welletec.Polynom.Web.Administrator.Api.Endpoints;

/// <summary>
/// Контроллер журнала событий.<br/>
/// При внесении изменения в функциональность контроллера следует обновить его копию на стенде.
/// </summary>
[ApiVersionNeutral]
public class EventController : AdministratorControllerBase
{
    /// <summary>
    /// Создает экземпляр <see cref="EventController"/>.
    /// </summary>
    /// <param name="services">Провайдер сервисов.</param>
    public EventController(
        IServiceProvider services) :
        base(services)
    {
    }

    /// <summary>
    /// Получить дерево журнала событий.
    /// </summary>
    /// <param name="request">Запрос.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns><see cref="IEventLogTreeNode"/>.</returns>
    [HttpPost(nameof(GetEventLogTree))]
    public async Task<ActionResult<IEventLogTreeNode>> GetEventLogTree(
        IEventLogTreeBySessionIdRequest request,
        CancellationToken cancellationToken)
    {
        // The handler is resolved from the service provider on every call rather than being
        // injected once, so each request gets the handler instance that the container scope
        // provides.
        var tree = await GetRequestHandler<EventRequestHandler>().GetTree(request, cancellationToken);
        return new JsonResult(tree);
    }

    /// <summary>
    /// Получить одну страницу из списка дочерних узлов журнала событий (без детей самих дочерних).
    /// </summary>
    /// <param name="request">Запрос.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns><see cref="IEventLogTreeNode"/>.</returns>
    [HttpPost(nameof(GetEventLogTreeNode))]
    public async Task<ActionResult<IPaginatedList<IEventLogTreeNode>>> GetEventLogTreeNode(
        IEventLogNodeBySessionIdRequest request,
        CancellationToken cancellationToken)
    {
        // Only one page of direct children is returned, without their own children, so the client
        // fetches deeper levels with further calls to this endpoint.
        var pageTreeNode = await GetRequestHandler<EventRequestHandler>().GetTreeNode(request, cancellationToken);
        return new JsonResult(pageTreeNode);
    }

    /// <summary>
    /// Получить настройки журнала событий.
    /// </summary>
    /// <param name="sessionId">Идентификатор сессии.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns><see cref="IEventLogSettings"/>.</returns>
    [HttpPost(nameof(GetSettings))]
    public async Task<ActionResult<IEventLogSettings>> GetSettings(
        string sessionId,
        CancellationToken cancellationToken)
    {
        // Settings are read per session id, so a caller without a valid session gets whatever the
        // handler does for that id, not a default object from here.
        var settings = await GetRequestHandler<EventRequestHandler>().GetSettings(sessionId, cancellationToken);
        return new JsonResult(settings);
    }

    /// <summary>
    /// Получить запись журнала событий о создании сессии.
    /// </summary>
    /// <param name="identifier">Идентификатор сессии.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns><see cref="ISessionRecordsGroup"/>.</returns>
    [HttpPost(nameof(GetSessionRecordGroup))]
    public async Task<ActionResult<ISessionRecordsGroup>> GetSessionRecordGroup(
        [FromQuery] IIdentifierBySessionRequest identifier,
        CancellationToken cancellationToken)
    {
        // The identifier binds from the query string even though the verb is POST, so its fields
        // must be sent as URL parameters, not in the body.
        var record = await GetRequestHandler<EventRequestHandler>().GetSessionRecord(identifier, cancellationToken);
        return new JsonResult(record);
    }

    /// <summary>
    /// Получить запись журнала событий о транзакции.
    /// </summary>
    /// <param name="identifier">Идентификатор сессии.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns><see cref="ITransactionRecordsGroup"/>.</returns>
    [HttpPost(nameof(GetTransactionRecordGroup))]
    public async Task<ActionResult<ITransactionRecordsGroup>> GetTransactionRecordGroup(
        [FromQuery] IIdentifierBySessionRequest identifier,
        CancellationToken cancellationToken)
    {
        // This binds from the query string like the session record endpoint, so clients must keep
        // sending these identifiers in the URL.
        var record = await GetRequestHandler<EventRequestHandler>().GetTransactionRecord(identifier, cancellationToken);
        return new JsonResult(record);
    }

    /// <summary>
    /// Получить запись журнала событий.
    /// </summary>
    /// <param name="identifier">Идентификатор сессии.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns><see cref="IEventRecord"/>.</returns>
    [HttpPost(nameof(GetEventRecord))]
    public async Task<ActionResult<IEventRecord>> GetEventRecord(
        [FromQuery] IIdentifierBySessionRequest identifier,
        CancellationToken cancellationToken)
    {
        // The result is wrapped in a JsonResult, so the serializer settings of the JSON formatter
        // apply and content negotiation is bypassed.
        var record = await GetRequestHandler<EventRequestHandler>().GetEventRecord(identifier, cancellationToken);
        return new JsonResult(record);
    }

    /// <summary>
    /// Обновить настройки журнала событий.
    /// </summary>
    /// <param name="request">Параметры обновления настроек журнала событий.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns><see cref="EventLogSettings"/>.</returns>
    [HttpPost(nameof(UpdateSettings))]
    public async Task<ActionResult<EventLogSettings>> UpdateSettings(
        IEventLogUpdateSettingsBySessionIdRequest request,
        CancellationToken cancellationToken)
    {
        // The response carries the settings the handler returns after the update, so clients can
        // use it without a separate read.
        var result = await GetRequestHandler<EventRequestHandler>().UpdateSettings(request, cancellationToken);
        return new JsonResult(result);
    }

    /// <summary>
    /// Очистить журнал событий.
    /// </summary>
    /// <param name="sessionId">Идентификатор сессии.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns>Код статуса выполнения операции.</returns>
    [HttpPost(nameof(Clear))]
    public async Task<ActionResult> Clear(
        string sessionId,
        CancellationToken cancellationToken)
    {
        // Ok is returned only when the handler completes; a handler exception propagates, and this
        // action does not turn it into a status code.
        await GetRequestHandler<EventRequestHandler>().Clear(sessionId, cancellationToken);
        return Ok();
    }

    /// <summary>
    /// Экспортировать журнал событий в файл.
    /// </summary>
    /// <param name="request">Мета данные файла экспорта.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    [HttpPost(nameof(Export))]
    public async Task<ActionResult> Export(
        IEventLogExportRequest request,
        CancellationToken cancellationToken)
    {
        // Ok means the handler accepted the export; readiness of the file is observed through the
        // wait and item endpoints.
        await GetRequestHandler<EventRequestHandler>().Export(request, cancellationToken);
        return Ok();
    }

    /// <summary>
    /// Дождаться готовности текущего задания по экспорту журнала событий.
    /// </summary>
    /// <param name="sessionId">Идентификатор сессии.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    [HttpPost(nameof(GetExportWait))]
    public async Task<ActionResult> GetExportWait(
        string sessionId,
        CancellationToken cancellationToken)
    {
        // This call returns only when the handler's wait finishes or the token is cancelled, so a
        // client request can stay open for the length of the export.
        await GetRequestHandler<EventRequestHandler>().ExportWait(sessionId, cancellationToken);
        return Ok();
    }

    /// <summary>
    /// Получить элементы экспортов журнала событий.
    /// </summary>
    /// <param name="sessionId">Идентификатор сессии.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns><see cref="List{T}"/>.</returns>
    [HttpPost(nameof(GetExportItems))]
    public async Task<ActionResult<List<IEventLogExportItem>>> GetExportItems(
        string sessionId,
        CancellationToken cancellationToken)
    {
        // Ok(items) goes through content negotiation, unlike the JsonResult responses elsewhere in
        // this controller.
        var items = await GetRequestHandler<EventRequestHandler>().GetExportItems(sessionId, cancellationToken);
        return Ok(items);
    }

    /// <summary>
    /// Получить файл экспорта журнала событий.
    /// </summary>
    /// <param name="request">Запрос.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns>Файл.</returns>
    [HttpPost(nameof(GetExportFile))]
    [DownloadFile]
    [DownloadFileWithEvents]
    public async Task<FileStreamResult> GetExportFile(
        [FromQuery] IEventLogExportFileRequest request,
        CancellationToken cancellationToken)
    {
        // The handler returns a file system path, and an empty or null path is treated as a
        // missing export.
        var file = await GetRequestHandler<EventRequestHandler>().GetExportFile(request, cancellationToken);
        // Both null and empty strings map to NotFoundException, so a FileStream is never opened
        // with an empty path.
        if (string.IsNullOrEmpty(file))
            throw new NotFoundException("Файл экспорта журнала событий не найден.");
        
        // The stream is handed to FileStreamResult, which disposes it once the response is
        // written; opening it in a using block would close it before the download is sent.
        var stream = new FileStream(file, FileMode.Open);
        // The download name comes from the request, not from the path on disk, so the client
        // chooses the file name it saves.
        return File(stream, "application/octet-stream", request.Name);
    }

    /// <summary>
    /// Удалить элемент экспорта журнала событий.
    /// </summary>
    /// <param name="request">Запрос.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    [HttpPost(nameof(DeleteExportItem))]
    public async Task<ActionResult<IEventLogExportItem>> DeleteExportItem(
        [FromQuery] IEventLogDeleteExportItemRequest request,
        CancellationToken cancellationToken)
    {
        // The declared result type names an export item, but only an empty Ok is returned.
        await GetRequestHandler<EventRequestHandler>().DeleteExportItem(request, cancellationToken);
        return Ok();
    }

    /// <summary>
    /// Отменить текущий экспорт журнала событий.
    /// </summary>
    /// <param name="request">Запрос.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    [HttpPost(nameof(CancelExport))]
    public async Task<ActionResult> CancelExport(
        IEventLogCancelRequest request,
        CancellationToken cancellationToken)
    {
        // The cancel request comes from the body, unlike delete, whose request binds from the
        // query string.
        await GetRequestHandler<EventRequestHandler>().CancelExport(request, cancellationToken);
        return Ok();
    }
}
