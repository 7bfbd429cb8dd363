/*
 * Exposes property definition groups over versioned, authorized HTTP POST endpoints: lookup by id
 * or uid, listing the whole catalog or a group's children, and create, update, single delete and
 * bulk delete. Each action awaits GetApi with the request's cancellation token, takes the group
 * data service from the result and forwards the request or some of its fields. Queries and
 * mutations that produce a group return a JsonResult, while deletions return an empty 200 OK.
 */
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinitionGroup;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data;

[Authorize]
[ApiVersion("1")]
public class PropertyDefinitionGroupController : WebApiControllerBase
{
    /// <summary>
    /// Holds no fields; both dependencies go to WebApiControllerBase, which supplies GetApi.
    /// </summary>
    public PropertyDefinitionGroupController(IPolynomAuthorizationService authorizationService, IServiceProvider services)
    : base(authorizationService, services)
    {
    }

    [HttpPost("GetById")]
    public async Task<ActionResult<IPropertyDefinitionGroup>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
    {
        // The whole request goes to GetByIdAsync, whereas GetByUid forwards only request.Id.
        return new JsonResult(await (await GetApi(cancellationToken)).GetPropertyDefinitionGroupDataService().GetByIdAsync(request, cancellationToken));
    }

    [HttpPost("GetByUid")]
    public async Task<ActionResult<IPropertyDefinitionGroup>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
    {
        return new JsonResult(await (await GetApi(cancellationToken)).GetPropertyDefinitionGroupDataService().GetByUidAsync(request.Id, cancellationToken));
    }

    [HttpPost("GetAllInCatalog")]
    public async Task<ActionResult<List<IPropertyDefinitionGroup>>> GetAllInCatalog(CancellationToken cancellationToken)
    {
        // Takes no request model; the token is the only input besides the caller's identity.
        return new JsonResult(await (await GetApi(cancellationToken)).GetPropertyDefinitionGroupDataService().GetAllInCatalogAsync(cancellationToken));
    }

    [HttpPost("GetByGroup")]
    public async Task<ActionResult<List<IPropertyDefinitionGroup>>> GetByGroup(IIdentifierRequest request, CancellationToken cancellationToken)
    {
        // request.ObjectId is the parent group whose groups are listed.
        return new JsonResult(await (await GetApi(cancellationToken)).GetPropertyDefinitionGroupDataService().GetByGroupAsync(request.ObjectId, cancellationToken));
    }

    [HttpPost("Create")]
    public async Task<ActionResult<IPropertyDefinitionGroup>> Create(ICreatePropertyDefinitionGroupRequest request, CancellationToken cancellationToken)
    {
        // The new group is placed under request.Parent and named request.GroupName; no other
        // request fields reach CreateAsync.
        return new JsonResult(await (await GetApi(cancellationToken))
            .GetPropertyDefinitionGroupDataService()
            .CreateAsync(request.Parent, request.GroupName, cancellationToken));
    }

    [HttpPost("Update")]
    public async Task<ActionResult<IPropertyDefinitionGroup>> Update(IUpdatePropertyDefinitionGroupRequest request, CancellationToken cancellationToken)
    {
        return new JsonResult(await (await GetApi(cancellationToken))
            .GetPropertyDefinitionGroupDataService()
            .UpdateGroupAsync(request, cancellationToken));
    }

    [HttpPost("Delete")]
    public async Task<ActionResult> Delete(IDeleteRequest request, CancellationToken cancellationToken)
    {
        await (await GetApi(cancellationToken))
            .GetPropertyDefinitionGroupDataService()
            .DeleteGroupAsync(request.ObjectId, cancellationToken);
        return Ok();
    }

    [HttpPost("DeleteMany")]
    public async Task<ActionResult> DeleteMany(IDeleteManyPropertyDefinitionGroupsRequest request, CancellationToken cancellationToken)
    {
        // All ids in GroupIds go to the service in one call; handling of an empty or partly
        // invalid list rests with DeleteManyGroupsAsync.
        await (await GetApi(cancellationToken)).GetPropertyDefinitionGroupDataService().DeleteManyGroupsAsync(request.GroupIds, cancellationToken);
        return Ok();
    }
}
