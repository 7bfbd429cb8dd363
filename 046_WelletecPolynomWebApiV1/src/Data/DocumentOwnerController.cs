/*
 * Exposes two authorized version 1 POST endpoints that link documents to, or unlink them from, an
 * owner document. Each action first rejects a null request, then awaits the API object from the
 * base class's GetApi, and then hands the request's owner object and document collection to the
 * document owner data service. The service's result is returned in a 200 response.
 */
#nullable enable

using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.DocumentOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.DocumentOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data;

/// <summary>
/// Контроллер для работы с владельцами документов
/// </summary>
[ApiVersion("1"), Authorize]
public class DocumentOwnerController : WebApiControllerBase
{
    public DocumentOwnerController(IPolynomAuthorizationService authorizationService, IServiceProvider services)
        : base(authorizationService, services)
    {
    }

    /// <summary>
    /// Создать связь между документами
    /// </summary>
    /// <param name="request">Запрос на создание связей</param>
    /// <returns>Коллекция созданных связей</returns>
    [HttpPost("LinkDocuments")]
    public async Task<ActionResult<IEnumerable<IOwnedDocument>>> LinkDocuments(
        ILinkDocumentsRequest request, CancellationToken cancellationToken = default)
    {
        // The guard must come before the DocumentOwnerObject and DocumentObjects reads below, so a
        // missing body raises RequestNullException rather than a null dereference.
        if (request is null)
            throw new RequestNullException();

        var api = await GetApi(cancellationToken);
        // The owner and the documents go to the service as separate arguments, so the request
        // object itself is not passed further.
        var owners = await api.GetDocumentOwnerDataService()
            .LinkDocumentsAsync(
                request.DocumentOwnerObject, request.DocumentObjects,
                cancellationToken);
        // Unlike JsonResult, Ok sends the collection through the configured output formatters.
        return Ok(owners);
    }

    /// <summary>
    /// Удалить связь между документами
    /// </summary>
    /// <param name="request">Запрос на удаление связей</param>
    /// <returns>Коллекция удаленных связей</returns>
    [HttpPost("UnlinkDocuments")]
    public async Task<ActionResult<IEnumerable<IOwnedDocument>>> UnlinkDocuments(
        IUnlinkDocumentsRequest request, CancellationToken cancellationToken = default)
    {
        // Same null guard as in LinkDocuments, for the same reason.
        if (request is null)
            throw new RequestNullException();

        var api = await GetApi(cancellationToken);
        var owners = await api.GetDocumentOwnerDataService()
            .UnlinkDocumentsAsync(
                request.DocumentOwnerObject, request.DocumentObjects,
                cancellationToken);
        return Ok(owners);
    }
}
