using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Sso;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Administrator.Api.Core;
using Welletec.Polynom.Web.Administrator.Api.Handlers;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Administrator.Api.Endpoints;

/// <summary>
/// Контроллер внешнего авторизатора.<br/>
/// При внесении изменения в функциональность контроллера следует обновить его копию на стенде.
/// </summary>
[ApiVersionNeutral]
public class ExternalAuthorizationController : AdministratorControllerBase
{
    /// <summary>
    /// Создает экземпляр <see cref="ExternalAuthorizationController"/>.
    /// </summary>
    /// <param name="services">Провайдер сервисов.</param>
    public ExternalAuthorizationController(
        IServiceProvider services) :
        base(services)
    {
    }

    /// <summary>
    /// Получить информацию о внешнем авторизаторе.
    /// </summary>
    /// <param name="sessionId">Идентификатор сессии.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns><see cref="IExternalAuthorization"/>.</returns>
    [HttpPost(nameof(Get))]
    public async Task<ActionResult<IExternalAuthorization>> Get(
        string sessionId,
        CancellationToken cancellationToken = default)
    {
        // The cancellation token defaults here, so direct callers of this method may omit it;
        // model binding still supplies the request token.
        var externalAuthorization = await GetRequestHandler<ExternalAuthorizationHandler>().Get(sessionId, cancellationToken);
        return new JsonResult(externalAuthorization);
    }

    /// <summary>
    /// Обновить информацию о внешнем авторизаторе.
    /// </summary>
    /// <param name="request">Cодержимое обновления информации о внешнем авторизаторе.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns><see cref="IExternalAuthorization"/>.</returns>
    [HttpPost(nameof(Update))]
    public async Task<ActionResult<IExternalAuthorization>> Update(
        IExternalAuthorizationUpdateRequest request,
        CancellationToken cancellationToken = default)
    {
        // The response is the state the handler returns after the update, not the request echoed
        // back.
        var externalAuthorization = await GetRequestHandler<ExternalAuthorizationHandler>().Update(request, cancellationToken);
        return new JsonResult(externalAuthorization);
    }

    /// <summary>
    /// Получить настройки подключения к RabbitMQ
    /// </summary>
    /// <param name="sessionId">Идентификатор сессии.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns><see cref="IRabbitMqConfiguration"/>.</returns>
    [HttpPost(nameof(GetRabbitMq))]
    public async Task<ActionResult<IRabbitMqConfiguration>> GetRabbitMq(
        string sessionId,
        CancellationToken cancellationToken = default)
    {
        var config = await GetRequestHandler<ExternalAuthorizationHandler>().GetRabbitMq(sessionId, cancellationToken);
        return new JsonResult(config);
    }

    /// <summary>
    /// Обновить настройки подключения к RabbitMQ
    /// </summary>
    /// <param name="request">Параметры обновления информации о подключении к RabbitMQ.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns><see cref="IRabbitMqConfiguration"/></returns>
    [HttpPost(nameof(UpdateRabbitMq))]
    public async Task<ActionResult<IRabbitMqConfiguration>> UpdateRabbitMq(
        IRabbitMqUpdateRequest request,
        CancellationToken cancellationToken = default)
    {
        // The configuration returned is whatever the handler reports after applying the update.
        var config = await GetRequestHandler<ExternalAuthorizationHandler>().UpdateRabbitMq(request, cancellationToken);
        return new JsonResult(config);
    }

    /// <summary>
    /// Проверка соединения с RabbitMQ.
    /// </summary>
    /// <param name="sessionId">Идентификатор сессии.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    [HttpPost(nameof(CheckConnection))]
    public async Task<ActionResult> CheckConnection(
        string sessionId, 
        CancellationToken cancellationToken = default)
    {
        // A failed connection check surfaces as an exception from the handler; Ok is returned only
        // when the check completes.
        await GetRequestHandler<ExternalAuthorizationHandler>().CheckConnection(sessionId, cancellationToken);
        return Ok();
    }

    /// <summary>
    /// Получить информацию о потребителе.
    /// </summary>
    /// <param name="sessionId">Идентификатор сессии.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns><see cref="IGetConsumerResponse"/>.</returns>
    [HttpPost(nameof(GetConsumer))]
    public async Task<ActionResult<IGetConsumerResponse>> GetConsumer(
        string sessionId,
        CancellationToken cancellationToken = default)
    {
        // Ok(response) uses content negotiation, while the configuration endpoints above return
        // JsonResult.
        var response = await GetRequestHandler<ExternalAuthorizationHandler>().GetConsumer(sessionId, cancellationToken);
        return Ok(response);
    }

    /// <summary>
    /// Начать потребление сообщений RabbitMQ.
    /// </summary>
    /// <param name="request">Параметры запроса на начало потребления сообщений.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    [HttpPost(nameof(UseConsumer))]
    public async Task<IActionResult> UseConsumer(
        IUseConsumerRequest request,
        CancellationToken cancellationToken = default)
    {
        // Starting consumption is delegated entirely to the handler, and this action adds no guard
        // against repeated calls.
        await GetRequestHandler<ExternalAuthorizationHandler>().UseConsumer(request, cancellationToken);
        return Ok();
    }

    /// <summary>
    /// Обновить соединение с брокером RabbitMQ.
    /// </summary>
    /// <param name="request">Параметры запроса на обновление соединения с брокером.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns><see cref="IRefreshConsumerResponse"/>.</returns>
    [HttpPost(nameof(RefreshConsumer))]
    public async Task<ActionResult<IRefreshConsumerResponse>> RefreshConsumer(
        IRefreshConsumerRequest request,
        CancellationToken cancellationToken = default)
    {
        // The refresh response from the handler is passed through unchanged.
        var response = await GetRequestHandler<ExternalAuthorizationHandler>().RefreshConsumer(request, cancellationToken);
        return Ok(response);
    }

    /// <summary>
    /// Получить файл обновления.
    /// </summary>
    /// <param name="request">Запрос.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns>Файл обновления.</returns>
    [HttpPost(nameof(GetExportFile))]
    [DownloadFile]
    [DownloadFileWithEvents]
    public async Task<FileStreamResult> GetExportFile(
        [FromQuery] IExternalAuthorizationExportFileRequest request,
        CancellationToken cancellationToken)
    {
        // Unlike the event log export, the returned name is not checked for null or empty before
        // opening, so the error raised depends on FileStream.
        var fileName = await GetRequestHandler<ExternalAuthorizationHandler>().GetExportFile(request, cancellationToken);
        // FileMode.Open requires the file to exist; a missing path throws rather than creating the
        // file. FileStreamResult disposes the stream after sending.
        var stream = new FileStream(fileName, FileMode.Open);
        return File(stream, "application/octet-stream", request.Name);
    }
}
