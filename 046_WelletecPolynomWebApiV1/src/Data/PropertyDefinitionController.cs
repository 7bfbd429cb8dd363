/*
 * Exposes property definitions over versioned HTTP POST endpoints: lookups, create and update,
 * maintenance of items and columns, moving between groups, usage queries and deletion. Every
 * action follows the same path. It awaits GetApi with the request's cancellation token, asks the
 * result for the property definition data service, and forwards either the whole request or
 * selected fields. Read, create and update actions wrap the service result in a JsonResult.
 * Command actions return an empty 200 OK once the awaited call completes. The controller keeps no
 * state of its own, so any ordering between calls is left to the data service.
 */
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Extensions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data;

/// <summary>
/// The class-level Authorize attribute applies to every action below, so each endpoint needs an
/// authenticated caller before GetApi is reached.
/// </summary>
[Authorize]
[ApiVersion("1")]
public class PropertyDefinitionController : WebApiControllerBase
{
    /// <summary>
    /// Only forwards the authorization service and service provider to WebApiControllerBase; GetApi
    /// is inherited from there.
    /// </summary>
    public PropertyDefinitionController(IPolynomAuthorizationService authorizationService, IServiceProvider services)
    : base(authorizationService, services)
    {
    }

    [HttpPost("GetById")]
    public async Task<ActionResult<Polynom.Web.Api.Data.Interfaces.Models.Search.IPropertyDefinitionWithItems>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
    {
        // The whole request object goes to GetByIdAsync, while GetByUid and GetByCode pass only a
        // single field. A change to the request shape therefore reaches the service here.
        return new JsonResult(await (await GetApi(cancellationToken)).GetPropertyDefinitionDataService().GetByIdAsync(request, cancellationToken));
    }

    [HttpPost("GetByUid")]
    public async Task<ActionResult<Polynom.Web.Api.Data.Interfaces.Models.Search.IPropertyDefinitionWithItems>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
    {
        // The same token goes to both GetApi and the service call, so a cancelled request can stop
        // before the data service is ever reached.
        return new JsonResult(await (await GetApi(cancellationToken)).GetPropertyDefinitionDataService().GetByUidAsync(request.Id, cancellationToken));
    }

    [HttpPost("GetByCode")]
    public async Task<ActionResult<Polynom.Web.Api.Data.Interfaces.Models.Search.IPropertyDefinitionWithItems>> GetByCode(IGetByCodeRequest request, CancellationToken cancellationToken)
    {
        return new JsonResult(await (await GetApi(cancellationToken)).GetPropertyDefinitionDataService().GetByCodeAsync(request.Code, cancellationToken));
    }

    [HttpPost("GetByAbsoluteCode")]
    public async Task<ActionResult<IPropertyDefinition>> GetByAbsoluteCode(IGetByAbsoluteCodeRequest request, CancellationToken cancellationToken)
    {
        // Unlike the three lookups above, this one is declared to return a plain
        // IPropertyDefinition rather than the with-items search model.
        return new JsonResult(await (await GetApi(cancellationToken)).GetPropertyDefinitionDataService().GetByAbsoluteCodeAsync(request, cancellationToken));
    }

    /// <summary>
    /// IgnoreApi removes the action from API Explorer metadata, such as generated OpenAPI
    /// documents. The route itself stays callable.
    /// </summary>
    [ApiExplorerSettings(IgnoreApi = true)]
    [HttpPost("GetByName")]
    public async Task<ActionResult<Polynom.Web.Api.Data.Interfaces.Models.Search.IPropertyDefinitionWithItems>> GetByName(IGetByNameRequest request, CancellationToken cancellationToken)
    {
        return new JsonResult(await (await GetApi(cancellationToken)).GetPropertyDefinitionDataService().GetByNameAsync(request, cancellationToken));
    }

    [HttpPost("GetByGroup")]
    public async Task<ActionResult<List<IPropertyDefinition>>> GetByGroup(IIdentifierRequest request, CancellationToken cancellationToken)
    {
        // ObjectId here names the group whose definitions are listed, not a property definition.
        return new JsonResult(await (await GetApi(cancellationToken)).GetPropertyDefinitionDataService().GetByGroupAsync(request.ObjectId, cancellationToken));
    }

    [HttpPost("Create")]
    public async Task<ActionResult<IPropertyDefinition>> Create(ICreatePropertyDefinitionRequest request, CancellationToken cancellationToken)
    {
        // The arguments are positional, so their order (GroupId, TypeId, Name, Description, Code,
        // MeasureEntityId) must keep matching CreateAsync's parameter list.
        return new JsonResult(await (await GetApi(cancellationToken))
            .GetPropertyDefinitionDataService()
            .CreateAsync(request.GroupId, request.TypeId, request.Name, request.Description, request.Code, request.MeasureEntityId, cancellationToken));
    }

    [HttpPost("Update")]
    public async Task<ActionResult<IPropertyDefinition>> Update(IUpdatePropertyDefinitionRequest request, CancellationToken cancellationToken)
    {
        // Passes both TypeId and Type, plus ObjectId to pick the definition; the order must match
        // UpdateAsync's parameters.
        return new JsonResult(await (await GetApi(cancellationToken))
            .GetPropertyDefinitionDataService()
            .UpdateAsync(request.ObjectId, request.TypeId, request.Type, request.Name, request.Description, request.Code, request.MeasureEntityId, cancellationToken));
    }

    [HttpPost("AddItem")]
    public async Task<ActionResult> AddItem(IAddItemRequest request, CancellationToken cancellationToken)
    {
        // An item value is carried in four typed slots (string, integer, double, bool) with a
        // description, and they are forwarded unchanged for the service to interpret.
        await (await GetApi(cancellationToken)).GetPropertyDefinitionDataService().AddItemAsync(request.Identifier, request.StringValue, request.IntegerValue, request.DoubleValue, request.BoolValue, request.Description, cancellationToken);
        return Ok();
    }

    [HttpPost("RemoveItem")]
    public async Task<ActionResult> RemoveItem(IRemoveItemRequest request, CancellationToken cancellationToken)
    {
        // Sends the same four value slots as AddItem but no description.
        await (await GetApi(cancellationToken)).GetPropertyDefinitionDataService().RemoveItemAsync(request.Identifier, request.StringValue, request.IntegerValue, request.DoubleValue, request.BoolValue, cancellationToken);
        return Ok();
    }

    [HttpPost("AddColumn")]
    public async Task<ActionResult> AddColumn(IAddColumnRequest request, CancellationToken cancellationToken)
    {
        // Identifier picks the property definition and ColumnIdentifier the column being attached.
        await (await GetApi(cancellationToken)).GetPropertyDefinitionDataService().AddColumnAsync(request.Identifier, request.ColumnIdentifier, cancellationToken);
        return Ok();
    }

    [HttpPost("RemoveColumn")]
    public async Task<ActionResult> RemoveColumn(IRemoveColumnRequest request, CancellationToken cancellationToken)
    {
        await (await GetApi(cancellationToken)).GetPropertyDefinitionDataService().RemoveColumnAsync(request.Identifier, request.ColumnIdentifier, cancellationToken);
        return Ok();
    }

    [HttpPost("UpdateColumn")]
    public async Task<ActionResult> UpdateColumn(IUpdateColumnRequest request, CancellationToken cancellationToken)
    {
        // Unlike add and remove, the whole request is handed over, so UpdateColumnAsync reads
        // whatever fields it needs.
        await (await GetApi(cancellationToken)).GetPropertyDefinitionDataService().UpdateColumnAsync(request, cancellationToken);
        return Ok();
    }

    [HttpPost("GetMoveToGroup")]
    public async Task<ActionResult<bool>> GetMoveToGroup(IGetMoveToGroupPropertyDefinitionGroupRequest request,
        CancellationToken cancellationToken)
    {
        // Only asks CanMoveToGroupAsync whether the move is allowed and returns the bool as JSON;
        // nothing is moved. A null Group throws a NullReferenceException before the service is
        // called.
        return new JsonResult(await (await GetApi(cancellationToken)).GetPropertyDefinitionDataService().CanMoveToGroupAsync(request.Identifier, request.Group.ObjectId, cancellationToken));
    }

    [HttpPost("SetMoveToGroup")]
    public async Task<ActionResult> SetMoveToGroup(ISetMoveToGroupPropertyDefinitionGroupRequest request,
        CancellationToken cancellationToken)
    {
        // Performs the move that GetMoveToGroup only checks; this endpoint does not call
        // CanMoveToGroupAsync itself.
        await (await GetApi(cancellationToken)).GetPropertyDefinitionDataService().MoveToGroupAsync(request.Identifier, request.Group.ObjectId, cancellationToken);
        return Ok();
    }

    [HttpPost("GetUsage")]
    public async Task<ActionResult<IPropertyDefinitionUsage>> GetUsage(IIdentifierRequest request, CancellationToken cancellationToken)
    {
        // Ok(value) goes through output formatter content negotiation, whereas the other read
        // actions use JsonResult, which always writes JSON.
        return Ok(await (await GetApi(cancellationToken)).GetPropertyDefinitionDataService().GetPropertyDefinitionUsageAsync(request.ObjectId, request.TypeId, cancellationToken));
    }

    [HttpPost("Delete")]
    public async Task<ActionResult> Delete(IDeleteRequest request, CancellationToken cancellationToken)
    {
        // ToIdentifiableObject from the Data.Extensions namespace converts the delete request into
        // the identifiable object that DeleteAsync expects.
        await (await GetApi(cancellationToken)).GetPropertyDefinitionDataService().DeleteAsync(request.ToIdentifiableObject(), cancellationToken);
        return Ok();
    }
}
