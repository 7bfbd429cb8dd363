/*
 * Serves tree-view data for many kinds of items as POST endpoints that take a JSON request object
 * and return the service result as JSON. Every action follows the same path: await the inherited
 * GetApi with the request's cancellation token, ask the returned object for one tree data service,
 * call one async method on it with fields taken from the request, and wrap the awaited result in a
 * JsonResult. Many trees are served as a trio of calls (a root level, one node by identity, and a
 * node's children), so a client loads the root and then expands nodes page by page. The controller
 * keeps no state of its own; each call depends only on GetApi and the request it receives.
 */
using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Extensions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Polynom.Web.Api.V1.Data;

/// <summary>
/// Under ASP.NET Core, a bare Authorize with no policy means every action here requires an
/// authenticated caller under the default policy. ApiVersion binds all of these routes to version
/// 1. Consumes and Produces limit request and response bodies to JSON, so a request sent with
/// another content type is rejected before the action runs.
/// </summary>
[Authorize]
[ApiVersion("1")]
[Consumes("application/json")]
[Produces("application/json")]
public class TreeController : WebApiControllerBase
{
    /// <summary>
    /// Both dependencies go straight to WebApiControllerBase and nothing is stored here, so every
    /// action reaches its data only through the inherited GetApi.
    /// </summary>
    public TreeController(
        IPolynomAuthorizationService authorizationService,
        IServiceProvider services)
        : base(authorizationService, services)
    {
    }

    /// <summary>
    /// The ActionResult&lt;T&gt; type argument only documents the payload. The body returns a
    /// JsonResult, which is serialized from the runtime object it holds, so that object, not the
    /// declared generic type, shapes the JSON.
    /// </summary>
    [HttpPost("GetClassification")]
    public async Task<ActionResult<IPaginatedList<IClassificationTreeNode>>> GetClassification(IClassificationTreeRequest request, CancellationToken cancellationToken)
    {
        // The inner await obtains the API object for this request. The service getter is then
        // called on it synchronously, and the outer await runs the query. The same token reaches
        // both awaits, so an aborted request can stop either step. The root level forwards only
        // Options and the two filter fields, with no page number or size.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetClassificationTreeDataService()
                .GetClassificationTreeAsync(request.Options, request.FilterString, request.FilterOptions, cancellationToken));
    }

    /// <summary>
    /// Takes the same request type as GetClassificationNodeChildren but ignores StartIndex and
    /// EndIndex and calls a separate reference query instead.
    /// </summary>
    [HttpPost("GetClassificationReference")]
    public async Task<ActionResult<IPaginatedList<IClassificationTreeNode>>> GetClassificationReference(IClassificationNodeChildrenRequest request, CancellationToken cancellationToken)
    {
        // The arguments are positional and must follow the service signature. ParentNodeObject
        // names the starting node, and PageNumber and PageSize select one page of the result.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetClassificationTreeDataService()
                .GetClassificationReferenceAsync(
                    request.ParentNodeObject,
                    request.PageNumber,
                    request.PageSize,
                    request.Options,
                    request.FilterString,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Among the single-node lookups in this controller, this one alone takes an IGetByIdRequest.
    /// </summary>
    [HttpPost("GetClassificationNode")]
    public async Task<ActionResult<IClassificationTreeNode>> GetClassificationNode(IGetByIdRequest request, CancellationToken cancellationToken)
    {
        // The whole request is handed to the service instead of being unpacked or converted, so
        // the service decides which of its fields to read.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetClassificationTreeDataService()
                .GetClassificationNodeAsync(
                    request,
                    cancellationToken));
    }

    /// <summary>
    /// Differs from GetClassificationReference only in the query it calls and in also forwarding an
    /// index range.
    /// </summary>
    [HttpPost("GetClassificationNodeChildren")]
    public async Task<ActionResult<IPaginatedList<IClassificationTreeNode>>> GetClassificationNodeChildren(IClassificationNodeChildrenRequest request, CancellationToken cancellationToken)
    {
        // Forwards both a page window (PageNumber, PageSize) and an index range (StartIndex,
        // EndIndex). How the two combine is decided by the service; this action only passes them
        // on in this order.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetClassificationTreeDataService()
                .GetClassificationNodeChildrenAsync(
                    request.ParentNodeObject,
                    request.PageNumber,
                    request.PageSize,
                    request.StartIndex,
                    request.EndIndex,
                    request.Options,
                    request.FilterString,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Looks up OriginalObject below ParentObject in the classification tree.
    /// </summary>
    [HttpPost("FindNode")]
    public async Task<ActionResult<Task<IClassificationTreeNode>>> FindNode(IFindChildClassificationNodeRequest request, CancellationToken cancellationToken)
    {
        // The service call is awaited before wrapping, so the JsonResult carries the found node
        // itself.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetClassificationTreeDataService()
                .FindNodeAsync(request.ParentObject, request.OriginalObject, cancellationToken));
    }

    /// <summary>
    /// The scope actions pass their whole request object to the scope service, so a new field on a
    /// scope request reaches the service without any change here.
    /// </summary>
    [HttpPost("GetScopeClassificationFilterItems")]
    public async Task<ActionResult<IGetFilterItemsResponse>> GetScopeClassificationFilterItems(IScopeClassificationFilterItemsRequest request, CancellationToken cancellationToken)
    {
        // The result is an IGetFilterItemsResponse rather than a paginated node list.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetScopeClassificationTreeDataService()
                .GetFilterItemsAsync(request, cancellationToken));
    }

    /// <summary>
    /// Root of the scope classification tree; paging and filtering, if any, travel inside the
    /// request object.
    /// </summary>
    [HttpPost("GetScopeClassification")]
    public async Task<ActionResult<IPaginatedList<IClassificationTreeNode>>> GetScopeClassification(IScopeClassificationTreeRequest request, CancellationToken cancellationToken)
    {
        // Unlike GetClassification, no fields are picked out here; the service receives the
        // request as is.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetScopeClassificationTreeDataService()
                .GetScopeClassificationTreeAsync(request, cancellationToken));
    }

    /// <summary>
    /// Single-node lookup for the scope tree; identity fields stay inside the request that is
    /// passed on.
    /// </summary>
    [HttpPost("GetScopeClassificationNode")]
    public async Task<ActionResult<IClassificationTreeNode>> GetScopeClassificationNode(IScopeClassificationNodeRequest request, CancellationToken cancellationToken)
    {
        // The same scope service instance type answers filter items, root, node and children.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetScopeClassificationTreeDataService()
                .GetScopeClassificationTreeNodeAsync(request, cancellationToken));
    }

    /// <summary>
    /// Child listing for a scope node.
    /// </summary>
    [HttpPost("GetScopeClassificationNodeChildren")]
    public async Task<ActionResult<IPaginatedList<IClassificationTreeNode>>> GetScopeClassificationNodeChildren(IScopeClassificationNodeChildrenRequest request, CancellationToken cancellationToken)
    {
        // Forwards the full children request, so any paging it carries is read by the service.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetScopeClassificationTreeDataService()
                .GetScopeClassificationTreeNodeChildrenAsync(request, cancellationToken));
    }

    /// <summary>
    /// Unlike the classification root, the property-definition root is paged: PageNumber and
    /// PageSize are forwarded.
    /// </summary>
    [HttpPost("GetPropDefClassification")]
    public async Task<ActionResult<IPaginatedList<IPropertyTreeNode>>> GetPropDefClassification(IPropDefClassificationTreeRequest request, CancellationToken cancellationToken)
    {
        // The argument order is page number, page size, options, filter string, filter options,
        // then the token, and it must match the service signature.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetPropDefClassificationTreeDataService()
                .GetPropDefClassificationTreeAsync(
                    request.PageNumber,
                    request.PageSize,
                    request.Options,
                    request.FilterString,
                    request.FilterOptions, cancellationToken));
    }

    /// <summary>
    /// The node is identified by ObjectId and TypeId passed as two separate arguments rather than
    /// through ToIdentifiableObject.
    /// </summary>
    [HttpPost("GetPropDefClassificationNode")]
    public async Task<ActionResult<IPropertyTreeNode>> GetPropDefClassificationNode(IIdentifierRequest request, CancellationToken cancellationToken)
    {
        // Both identifiers come straight from the IIdentifierRequest.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetPropDefClassificationTreeDataService()
                .GetPropDefClassificationTreeNodeAsync(request.ObjectId, request.TypeId, cancellationToken));
    }

    /// <summary>
    /// Expands one property-definition node given as NodeObject.
    /// </summary>
    [HttpPost("GetPropDefClassificationNodeChildren")]
    public async Task<ActionResult<IPaginatedList<IPropertyTreeNode>>> GetPropDefClassificationNodeChildren(IPropDefClassificationTreeNodeChildrenRequest request, CancellationToken cancellationToken)
    {
        // Paging comes before Options and the filters, matching the root call's order.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetPropDefClassificationTreeDataService()
                .GetPropDefClassificationTreeNodeChildrenAsync(
                    request.NodeObject,
                    request.PageNumber,
                    request.PageSize,
                    request.Options,
                    request.FilterString,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// The concept service serves two trees, concept classification and concept property source,
    /// and each has a root, node and children endpoint.
    /// </summary>
    [HttpPost("GetConceptClassification")]
    public async Task<ActionResult<IPaginatedList<IConceptTreeNode>>> GetConceptClassification(IConceptClassificationTreeRequest request, CancellationToken cancellationToken)
    {
        // A paged root with the same argument order as the property-definition root.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetConceptTreeDataService()
                .GetConceptClassificationTreeAsync(
                    request.PageNumber,
                    request.PageSize,
                    request.Options,
                    request.FilterString,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Single concept classification node looked up by identifier.
    /// </summary>
    [HttpPost("GetConceptClassificationNode")]
    public async Task<ActionResult<IConceptTreeNode>> GetConceptClassificationNode(IIdentifierRequest request, CancellationToken cancellationToken)
    {
        // ToIdentifiableObject, from the Data.Extensions namespace, converts the identifier
        // request into the object the concept service takes.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetConceptTreeDataService()
                .GetConceptClassificationTreeNodeAsync(request.ToIdentifiableObject(), cancellationToken));
    }

    /// <summary>
    /// Children of a concept classification node, paged and filtered.
    /// </summary>
    [HttpPost("GetConceptClassificationNodeChildren")]
    public async Task<ActionResult<IPaginatedList<IConceptTreeNode>>> GetConceptClassificationNodeChildren(IConceptClassificationTreeNodeRequest request, CancellationToken cancellationToken)
    {
        // NodeObject comes first, followed by the usual paging, options and filter arguments.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetConceptTreeDataService()
                .GetConceptClassificationTreeNodeChildrenAsync(
                    request.NodeObject,
                    request.PageNumber,
                    request.PageSize,
                    request.Options,
                    request.FilterString,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Root of the concept property-source tree, served by the same concept service as the
    /// classification tree.
    /// </summary>
    [HttpPost("GetConceptPropertySource")]
    public async Task<ActionResult<IPaginatedList<IConceptTreeNode>>> GetConceptPropertySource(IConceptPropertySourceTreeRequest request, CancellationToken cancellationToken)
    {
        // Same argument list as GetConceptClassification; only the service method differs.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetConceptTreeDataService()
                .GetConceptPropertySourceTreeAsync(
                    request.PageNumber,
                    request.PageSize,
                    request.Options,
                    request.FilterString,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Single property-source node, identified the same way as in GetConceptClassificationNode.
    /// </summary>
    [HttpPost("GetConceptPropertySourceNode")]
    public async Task<ActionResult<IConceptTreeNode>> GetConceptPropertySourceNode(IIdentifierRequest request, CancellationToken cancellationToken)
    {
        // The identifier request is converted with ToIdentifiableObject before the call.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetConceptTreeDataService()
                .GetConceptPropertySourceTreeNodeAsync(request.ToIdentifiableObject(), cancellationToken));
    }

    /// <summary>
    /// Children of a property-source node.
    /// </summary>
    [HttpPost("GetConceptPropertySourceNodeChildren")]
    public async Task<ActionResult<IPaginatedList<IConceptTreeNode>>> GetConceptPropertySourceNodeChildren(IConceptPropertySourceTreeNodeChildrenRequest request, CancellationToken cancellationToken)
    {
        // Positional arguments in the same order as the concept classification children call.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetConceptTreeDataService()
                .GetConceptPropertySourceTreeNodeChildrenAsync(
                    request.NodeObject,
                    request.PageNumber,
                    request.PageSize,
                    request.Options,
                    request.FilterString,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// A single flat, paged list for one identifier. No node or children endpoint exists for this
    /// tree in this controller.
    /// </summary>
    [HttpPost("GetOwnConceptPropertySource")]
    public async Task<ActionResult<IPaginatedList<IConceptTreeNode>>> GetOwnConceptPropertySource(IOwnConceptPropertySourceRequest request, CancellationToken cancellationToken)
    {
        // Only Identifier and the paging fields are forwarded; there are no options or filters.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetOwnConceptPropertySourceTreeDataService()
                .GetOwnConceptPropertySourceTreeAsync(
                    request.Identifier,
                    request.PageNumber,
                    request.PageSize,
                    cancellationToken));
    }

    /// <summary>
    /// Declares one IEventLogTreeNode as its payload, not a paginated list.
    /// </summary>
    [HttpPost("GetEventLog")]
    public async Task<ActionResult<IEventLogTreeNode>> GetEventLog(IEventLogTreeRequest request, CancellationToken cancellationToken)
    {
        // This is the only action here that checks its request for null before use.
        if (request is null)
        {
            // Thrown before GetApi is called, so a request without a body never reaches the event
            // service.
            throw new RequestNullException();
        }

        // FilterString plus the From and To range pick the events. The fourth argument is fixed to
        // false, so clients cannot set it.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetEventTreeDataService()
                .GetTreeAsync(
                    request.FilterString,
                    request.From,
                    request.To,
                    false,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Declares a paginated list of event nodes, the reverse of the single-node/list pairing used
    /// by the other trees.
    /// </summary>
    [HttpPost("GetEventLogNode")]
    public async Task<ActionResult<IPaginatedList<IEventLogTreeNode>>> GetEventLogNode(IEventLogNodeRequest request, CancellationToken cancellationToken)
    {
        // The filter and the From–To range are sent again with each node request, so a client
        // expanding a node must resend the values it used for the root.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetEventTreeDataService()
                .GetNodeAsync(
                    request.ParentNodeObject,
                    request.FilterString,
                    request.From,
                    request.To,
                    request.FilterOptions,
                    request.PageNumber,
                    request.PageSize,
                    cancellationToken));
    }

    /// <summary>
    /// Paged root of the formula tree; declares plain ITreeNode items.
    /// </summary>
    [HttpPost("GetFormula")]
    public async Task<ActionResult<IPaginatedList<ITreeNode>>> GetFormula(IFormulaTreeRequest request, CancellationToken cancellationToken)
    {
        // Same argument order as the other paged roots: page number, page size, options, filter
        // string, filter options.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetFormulaTreeDataService()
                .GetFormulaTreeAsync(
                    request.PageNumber,
                    request.PageSize,
                    request.Options,
                    request.FilterString,
                    request.FilterOptions, 
                    cancellationToken));
    }

    /// <summary>
    /// Single formula node looked up by identifier.
    /// </summary>
    [HttpPost("GetFormulaNode")]
    public async Task<ActionResult<ITreeNode>> GetFormulaNode(IIdentifierRequest request, CancellationToken cancellationToken)
    {
        // Converted with ToIdentifiableObject, like the concept, favorites and security node
        // lookups.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetFormulaTreeDataService()
                .GetFormulaTreeNodeAsync(request.ToIdentifiableObject(), cancellationToken));
    }

    /// <summary>
    /// Children of one formula node.
    /// </summary>
    [HttpPost("GetFormulaNodeChildren")]
    public async Task<ActionResult<IPaginatedList<ITreeNode>>> GetFormulaNodeChildren(IFormulaTreeNodeChildrenRequest request, CancellationToken cancellationToken)
    {
        // NodeObject followed by paging, options and filters, in the service's positional order.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetFormulaTreeDataService()
                .GetFormulaTreeNodeChildrenAsync(
                    request.NodeObject,
                    request.PageNumber,
                    request.PageSize,
                    request.Options,
                    request.FilterString,
                    request.FilterOptions, 
                    cancellationToken));
    }

    /// <summary>
    /// The only viewpoint endpoint here. It takes a node, paging and a filter string.
    /// </summary>
    [HttpPost("GetViewpointNode")]
    public async Task<ActionResult<IPaginatedList<IClassificationTreeNode>>> GetViewpointNode(IViewpointTreeNodeRequest request, CancellationToken cancellationToken)
    {
        // Neither Options nor FilterOptions is forwarded, unlike most other tree calls.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetViewpointTreeDataService()
                .GetViewpointNodeAsync(
                    request.NodeObject,
                    request.PageNumber,
                    request.PageSize,
                    request.FilterString,
                    cancellationToken));
    }

    /// <summary>
    /// Root of the favorites tree; like the classification root, it is not paged.
    /// </summary>
    [HttpPost("GetFavorites")]
    public async Task<ActionResult<IPaginatedList<IFavoritesTreeNode>>> GetFavorites(IFavoritesTreeRequest request, CancellationToken cancellationToken)
    {
        // Only Options and the two filter fields are forwarded.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetFavoritesTreeDataService()
                .GetFavoritesTreeAsync(
                    request.Options,
                    request.FilterString,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Single favorites node looked up by identifier.
    /// </summary>
    [HttpPost("GetFavoritesNode")]
    public async Task<ActionResult<IFavoritesTreeNode>> GetFavoritesNode(IIdentifierRequest request, CancellationToken cancellationToken)
    {
        // The identifier request is converted before the call.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetFavoritesTreeDataService()
                .GetFavoritesTreeNodeAsync(request.ToIdentifiableObject(), cancellationToken));
    }

    /// <summary>
    /// Children of a favorites node, paged.
    /// </summary>
    [HttpPost("GetFavoritesNodeChildren")]
    public async Task<ActionResult<IPaginatedList<IFavoritesTreeNode>>> GetFavoritesNodeChildren(IFavoritesTreeNodeChildrenRequest request, CancellationToken cancellationToken)
    {
        // Same positional order as the other children calls that take NodeObject.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetFavoritesTreeDataService()
                .GetFavoritesTreeNodeChildrenAsync(
                    request.NodeObject,
                    request.PageNumber,
                    request.PageSize,
                    request.Options,
                    request.FilterString,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Lists the link tree for the element named by ElementId.
    /// </summary>
    [HttpPost("GetElementLinks")]
    public async Task<ActionResult<IPaginatedList<ILinkTreeNode>>> GetElementLinks(IElementLinksRequest request, CancellationToken cancellationToken)
    {
        // FilterString comes before the paging fields here, unlike most calls where paging comes
        // first. The arguments are positional, so if the service's parameters are reordered this
        // call must be edited to match.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetElementLinksTreeDataService()
                .GetElementLinksTreeAsync(
                    request.ElementId,
                    request.FilterString,
                    request.PageNumber,
                    request.PageSize,
                    request.Options,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// A link node is resolved from four identifiers: its own ObjectId and TypeId plus the
    /// ElementId and LinkDefinitionEndId that place it.
    /// </summary>
    [HttpPost("GetElementLinksNode")]
    public async Task<ActionResult<ILinkTreeNode>> GetElementLinksNode(ILinkTreeNodeRequest request, CancellationToken cancellationToken)
    {
        // The order of the four identifiers must match the service signature.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetElementLinksTreeDataService()
                .GetElementLinksTreeNodeAsync(
                    request.ObjectId,
                    request.TypeId,
                    request.ElementId,
                    request.LinkDefinitionEndId,
                    cancellationToken));
    }

    /// <summary>
    /// Children of a link node for one element and link-definition end.
    /// </summary>
    [HttpPost("GetElementLinksNodeChildren")]
    public async Task<ActionResult<IPaginatedList<ILinkTreeNode>>> GetElementLinksNodeChildren(IElementLinksNodeChildrenRequest request, CancellationToken cancellationToken)
    {
        // The element and link-end identifiers come first, then the filter, the node, the paging
        // fields, and finally options and filters.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetElementLinksTreeDataService()
                .GetElementLinksTreeNodeChildrenAsync(
                    request.ElementId,
                    request.LinkDefinitionEndId,
                    request.FilterString,
                    request.NodeObject,
                    request.PageNumber,
                    request.PageSize,
                    request.Options,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Linkable ends are served by the link-scopes service, which also answers the link-definition
    /// classification endpoints at the end of this controller.
    /// </summary>
    [HttpPost("GetElementLinkableEnds")]
    public async Task<ActionResult<IPaginatedList<ILinkScopeTreeNode>>> GetElementLinkableEnds(ILinkScopesTreeRequest request, CancellationToken cancellationToken)
    {
        // The root is not paged; ElementId and the filter fields are forwarded.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetLinkScopesTreeDataService()
                .GetElementLinkableEndsTreeAsync(
                    request.ElementId,
                    request.FilterString,
                    request.Options,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Single linkable-end node, placed by its ObjectId and TypeId and by the ElementId.
    /// </summary>
    [HttpPost("GetElementLinkableEndsNode")]
    public async Task<ActionResult<ILinkScopeTreeNode>> GetElementLinkableEndsNode(ILinkScopesNodeRequest request, CancellationToken cancellationToken)
    {
        // Three identifiers are passed positionally in this order.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetLinkScopesTreeDataService()
                .GetElementLinkableEndsTreeNodeAsync(
                    request.ObjectId,
                    request.TypeId,
                    request.ElementId,
                    cancellationToken));
    }

    /// <summary>
    /// Children of a linkable-end node.
    /// </summary>
    [HttpPost("GetElementLinkableEndsNodeChildren")]
    public async Task<ActionResult<IPaginatedList<ILinkScopeTreeNode>>> GetElementLinkableEndsNodeChildren(ILinkScopesTreeNodeChildrenRequest request, CancellationToken cancellationToken)
    {
        // NodeObject comes before ElementId, and FilterString follows the paging fields, an order
        // that differs from GetElementLinksNodeChildren.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetLinkScopesTreeDataService()
                .GetElementLinkableEndsTreeNodeChildrenAsync(
                    request.NodeObject,
                    request.ElementId,
                    request.PageNumber,
                    request.PageSize,
                    request.FilterString,
                    request.Options,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Runs a property search defined by OwnerScope, Condition and Values, and returns matches as
    /// tree nodes.
    /// </summary>
    [HttpPost("GetPropertySearch")]
    public async Task<ActionResult<IPaginatedList<IApplicableTreeNode>>> GetPropertySearch(IPropertySearchTreeRequest request, CancellationToken cancellationToken)
    {
        // The search root is not paged; only the criteria, options and filters go to the search
        // service.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetSearchTreeDataService()
                .GetSearchResultAsync(
                    request.OwnerScope,
                    request.Condition,
                    request.Values,
                    request.Options,
                    request.FilterString,
                    request.FilterOptions, 
                    cancellationToken));
    }

    /// <summary>
    /// Expands one node of a property-search result.
    /// </summary>
    [HttpPost("GetPropertySearchNodeChildren")]
    public async Task<ActionResult<IPaginatedList<IApplicableTreeNode>>> GetPropertySearchNodeChildren(IPropertySearchNodeChildrenRequest request, CancellationToken cancellationToken)
    {
        // The full search criteria travel again with NodeObject, so each expansion must carry the
        // same OwnerScope, Condition and Values as the root search. The page window and the index
        // range are forwarded as well.
        return new JsonResult(
            await (await GetApi(cancellationToken))
               .GetSearchTreeDataService()
               .GetSearchResultNodeChildrenAsync(
                   request.NodeObject,
                   request.OwnerScope,
                   request.Condition,
                   request.Values,
                   request.PageNumber,
                   request.PageSize,
                   request.StartIndex,
                   request.EndIndex,
                   request.Options,
                   request.FilterString,
                   request.FilterOptions,
                   cancellationToken));
    }

    /// <summary>
    /// Uses the search service to list elements that fit a given element and link-definition end.
    /// </summary>
    [HttpPost("GetCompabilityElements")]
    public async Task<ActionResult<IPaginatedList<IApplicableTreeNode>>> GetCompabilityElements(IGetCompabilityElementsTreeRequest request, CancellationToken cancellationToken)
    {
        // Not paged at the root; the element and link-end identifiers come before options and
        // filters.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetSearchTreeDataService()
                .GetCompabilityElementsAsync(
                    request.ElementId,
                    request.LinkDefinitionEndId,
                    request.Options,
                    request.FilterString,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Expands one node of the compatibility result.
    /// </summary>
    [HttpPost("GetCompabilityElementsNodeChildren")]
    public async Task<ActionResult<IPaginatedList<IApplicableTreeNode>>> GetCompabilityElementsNodeChildren(IGetCompabilityElementsTreeNodeRequest request, CancellationToken cancellationToken)
    {
        // Like the property-search children call, it forwards both PageNumber/PageSize and
        // StartIndex/EndIndex.
        return new JsonResult(
            await (await GetApi(cancellationToken))
               .GetSearchTreeDataService()
               .GetCompabilityElementsNodeChildrenAsync(
                   request.NodeObject,
                   request.ElementId,
                   request.LinkDefinitionEndId,
                   request.PageNumber,
                   request.PageSize,
                   request.StartIndex,
                   request.EndIndex,
                   request.Options,
                   request.FilterString,
                   request.FilterOptions, 
                   cancellationToken));
    }

    /// <summary>
    /// Paged root of the security tree; declares plain ITreeNode items.
    /// </summary>
    [HttpPost("GetSecurity")]
    public async Task<ActionResult<IPaginatedList<ITreeNode>>> GetSecurity(ISecurityTreeRequest request, CancellationToken cancellationToken)
    {
        // No Options argument is passed, only paging and the two filter fields.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetSecurityTreeDataService()
                .GetRootNodeAsync(
                    request.PageNumber,
                    request.PageSize,
                    request.FilterString,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Single security node looked up by identifier.
    /// </summary>
    [HttpPost("GetSecurityNode")]
    public async Task<ActionResult<ITreeNode>> GetSecurityNode(IIdentifierRequest request, CancellationToken cancellationToken)
    {
        // Converted with ToIdentifiableObject before the call.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetSecurityTreeDataService()
                .GetSecurityTreeNodeAsync(request.ToIdentifiableObject(), cancellationToken));
    }

    /// <summary>
    /// Children of a security node; the node arrives as ParentNodeObject rather than NodeObject.
    /// </summary>
    [HttpPost("GetSecurityNodeChildren")]
    public async Task<ActionResult<IPaginatedList<ITreeNode>>> GetSecurityNodeChildren(ISecurityTreeNodeChildrenRequest request, CancellationToken cancellationToken)
    {
        // Paging, then the filter string and filter options, with no Options argument.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetSecurityTreeDataService()
                .GetSecurityTreeNodeChildrenAsync(
                    request.ParentNodeObject,
                    request.PageNumber,
                    request.PageSize,
                    request.FilterString,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Paged root of the measure classification tree, without an Options argument.
    /// </summary>
    [HttpPost("GetMeasureClassification")]
    public async Task<ActionResult<IPaginatedList<IMeasureTreeNode>>> GetMeasureClassification(IMeasureTreeRequest request, CancellationToken cancellationToken)
    {
        // The argument order matches the security root: page number, page size, filter string,
        // filter options.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetMeasureTreeDataService()
                .GetMeasureClassificationTreeAsync(
                    request.PageNumber,
                    request.PageSize,
                    request.FilterString,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Single measure node looked up by ObjectId and TypeId passed separately.
    /// </summary>
    [HttpPost("GetMeasureClassificationNode")]
    public async Task<ActionResult<IMeasureTreeNode>> GetMeasureClassificationNode(IIdentifierRequest request, CancellationToken cancellationToken)
    {
        // Like the property-definition node lookup, the identifiers are not converted first.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetMeasureTreeDataService()
                .GetMeasureClassificationTreeNodeAsync(request.ObjectId, request.TypeId, cancellationToken));
    }

    /// <summary>
    /// Children of one measure node.
    /// </summary>
    [HttpPost("GetMeasureClassificationNodeChildren")]
    public async Task<ActionResult<IPaginatedList<IMeasureTreeNode>>> GetMeasureClassificationNodeChildren(IMeasureTreeNodeChildrenRequest request, CancellationToken cancellationToken)
    {
        // NodeObject, then paging and filters; Options is not part of this call.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetMeasureTreeDataService()
                .GetMeasureClassificationTreeNodeChildrenAsync(
                    request.NodeObject,
                    request.PageNumber,
                    request.PageSize,
                    request.FilterString,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Root of the link-definition classification tree, answered by the link-scopes service.
    /// </summary>
    [HttpPost("GetLinkDefClassification")]
    public async Task<ActionResult<IPaginatedList<ILinkScopeTreeNode>>> GetLinkDefClassification(ILinkDefClassificationTreeRequest request, CancellationToken cancellationToken)
    {
        // Not paged; only Options and the two filter fields are forwarded.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetLinkScopesTreeDataService()
                .GetLinkDefClassificationTreeAsync(
                    request.Options,
                    request.FilterString,
                    request.FilterOptions,
                    cancellationToken));
    }

    /// <summary>
    /// Single link-definition node looked up by ObjectId and TypeId.
    /// </summary>
    [HttpPost("GetLinkDefClassificationNode")]
    public async Task<ActionResult<ILinkScopeTreeNode>> GetLinkDefClassificationNode(IIdentifierRequest request, CancellationToken cancellationToken)
    {
        // The same link-scopes service as the linkable-ends endpoints.
        return new JsonResult(
            await (await GetApi(cancellationToken))
               .GetLinkScopesTreeDataService()
                .GetLinkDefClassificationTreeNodeAsync(request.ObjectId, request.TypeId, cancellationToken));
    }

    /// <summary>
    /// Declares the concrete PaginatedList rather than IPaginatedList. Because the body returns a
    /// JsonResult, the declared type does not change the response body.
    /// </summary>
    [HttpPost("GetLinkDefClassificationNodeChildren")]
    public async Task<ActionResult<PaginatedList<ILinkScopeTreeNode>>> GetLinkDefClassificationNodeChildren(ILinkDefClassificationTreeNodeChildrenRequest request, CancellationToken cancellationToken)
    {
        // NodeObject, paging, options and filters in the service's positional order.
        return new JsonResult(
            await (await GetApi(cancellationToken))
                .GetLinkScopesTreeDataService()
                .GetLinkDefClassificationTreeNodeChildrenAsync(
                    request.NodeObject,
                    request.PageNumber,
                    request.PageSize,
                    request.Options,
                    request.FilterString,
                    request.FilterOptions,
                    cancellationToken));
    }
}
