using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Administrator.Api.Core;
using Welletec.Polynom.Web.Administrator.Api.Handlers;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Session;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Session;
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Administrator.Api.Endpoints;

/// <summary>
/// Session administration endpoints; they list, read and delete sessions within a session storage.
/// </summary>
[ApiVersionNeutral]
public class SessionController : AdministratorControllerBase
{
    public SessionController(
        IServiceProvider services) :
        base(services)
    {
    }

    /// <summary>
    /// Получить список сессий.
    /// </summary>
    /// <param name="storageId">Идентификатор хранилища сессии.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns>Список сессий.</returns>
    [HttpPost(nameof(GetAll))]
    [Produces("application/json")]
    public async Task<ActionResult<List<ISessionInfo>>> GetAll(string storageId, CancellationToken cancellationToken)
    {
        // The list is produced for a single storage id passed as a plain parameter.
        return new JsonResult(await GetRequestHandler<SessionRequestHandler>().All(storageId, cancellationToken));
    }

    /// <summary>
    /// Получить информацию о сессии.
    /// </summary>
    /// <param name="request">Идентификатор сессии.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    /// <returns>Информацию о сессии.</returns>
    [HttpPost(nameof(GetById))]
    [Produces("application/json")]
    public async Task<ActionResult<ISessionInfo>> GetById([FromQuery]IGetByIdSessionRequest request, CancellationToken cancellationToken)
    {
        // The request binds from the query string despite the POST verb.
        return new JsonResult(await GetRequestHandler<SessionRequestHandler>().GetById(request, cancellationToken));
    }

    /// <summary>
    /// Удалить сессию
    /// </summary>
    /// <param name="request">Идентификатор сессии.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    [HttpPost(nameof(Delete))]
    public async Task<ActionResult> Delete([FromQuery] IDeleteSessionRequest request, CancellationToken cancellationToken)
    {
        // Deletion binds from the query string; a successful call returns an empty Ok.
        await GetRequestHandler<SessionRequestHandler>().Delete(request, cancellationToken);
        return Ok();
    }

    /// <summary>
    /// Удалить все сессии.
    /// </summary>
    /// <param name="storageId">Идентификатор хранилища сессий.</param>
    /// <param name="cancellationToken">Признак отмены.</param>
    [HttpPost(nameof(DeleteAll))]
    public async Task<ActionResult> DeleteAll(string storageId, CancellationToken cancellationToken)
    {
        // All sessions in the given storage are removed in one handler call.
        await GetRequestHandler<SessionRequestHandler>().DeleteAll(storageId, cancellationToken);
        return Ok();
    }
}
