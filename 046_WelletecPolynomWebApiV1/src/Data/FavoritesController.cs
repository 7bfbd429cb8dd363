/*
 * Manages individual favorites items through POST endpoints: lookup by id, listing by group or for
 * the whole catalog, a membership check, moving to a group, and single or bulk add and remove.
 * Each action resolves the API via GetApi, gets the favorites data service and passes the bound
 * request through unchanged, so lookups and checks happen inside that service. Reads and adds
 * return the service result as JSON, while moves and removals return an empty 200 once the service
 * call finishes.
 */
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Attributes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Asp.Versioning;

namespace Welletec.Polynom.Web.Api.V1.Data;

/// <summary>
/// Authorize and ApiVersion cover all actions. The namespace is file-scoped, unlike the sibling
/// controllers, which makes no difference at runtime.
/// </summary>
[Authorize]
[ApiVersion("1")]
public class FavoritesController : WebApiControllerBase
{
    public FavoritesController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : base(authorizationService, services)
    {
    }

    #region RdbLicenses


    /// <summary>
    /// GetById is declared to return a classifiable object rather than a favorites item, and the
    /// body returns the service result as is.
    /// </summary>
    [HttpPost("GetById")]
    public async Task<ActionResult<IClassifiableObject>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
    {
        var result = await (await GetApi(cancellationToken)).GetFavoritesDataService().GetByIdAsync(request, cancellationToken);
        return new JsonResult(result);
    }

    [HttpPost("GetByGroup")]
    public async Task<ActionResult<List<IFavoritesItem>>> GetByGroup(IIdentifierRequest request, CancellationToken cancellationToken)
    {
        var result = await (await GetApi(cancellationToken)).GetFavoritesDataService().GetByGroupAsync(request, cancellationToken);
        return new JsonResult(result);
    }

    [HttpPost("GetByCatalog")]
    public async Task<ActionResult<List<IFavoritesItem>>> GetByCatalog(CancellationToken cancellationToken)
    {
        // There is no request body, so which catalog's items are listed is determined inside the
        // API or the service, not by the caller.
        var result = await (await GetApi(cancellationToken)).GetFavoritesDataService().GetByCatalogAsync(cancellationToken);
        return new JsonResult(result);
    }

    [HttpPost("IsInFavorites")]
    public async Task<ActionResult<Boolean>> IsInFavorites(IIdentifierRequest request, CancellationToken cancellationToken)
    {
        // The boolean is written as a bare JSON true or false.
        var result = await (await GetApi(cancellationToken)).GetFavoritesDataService().IsInFavoritesAsync(request, cancellationToken);
        return new JsonResult(result);
    }

    [HttpPost("MoveToGroup")]
    public async Task<ActionResult> MoveToGroup(IMoveToRequest request, CancellationToken cancellationToken)
    {
        // MoveToGroupAsync returns nothing to relay, and an exception from it stops the action
        // before Ok.
        await (await GetApi(cancellationToken)).GetFavoritesDataService().MoveToGroupAsync(request, cancellationToken);
        return Ok();
    }

    [HttpPost("Add")]
    public async Task<ActionResult<IFavoritesItem>> Add(IAddToRequest request, CancellationToken cancellationToken)
    {
        var result = await (await GetApi(cancellationToken)).GetFavoritesDataService().AddAsync(request, cancellationToken);
        return new JsonResult(result);
    }

    [HttpPost("AddMany")]
    public async Task<ActionResult<List<IFavoritesItem>>> AddMany(IAddManyToRequest request, CancellationToken cancellationToken)
    {
        // The bulk request goes to the service in a single call rather than one AddAsync per item.
        var result = await (await GetApi(cancellationToken)).GetFavoritesDataService().AddManyAsync(request, cancellationToken);
        return new JsonResult(result);
    }

    [HttpPost("Remove")]
    public async Task<ActionResult> Remove(IIdentifierRequest request, CancellationToken cancellationToken)
    {
        await (await GetApi(cancellationToken)).GetFavoritesDataService().RemoveAsync(request, cancellationToken);
        return Ok();
    }

    [HttpPost("RemoveMany")]
    public async Task<ActionResult> RemoveMany(IRemoveManyRequest request, CancellationToken cancellationToken)
    {
        await (await GetApi(cancellationToken)).GetFavoritesDataService().RemoveManyAsync(request, cancellationToken);
        return Ok();
    }
    #endregion
}
