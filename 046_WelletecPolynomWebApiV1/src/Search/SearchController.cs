/*
 * Exposes version 1 POST endpoints for general search, property-based search with stored
 * conditions, ticket search and duplicate handling. Every action first awaits the base class's
 * GetApi to get the API object, then forwards request fields to one of its services:
 * SearchService, the property-search data service, the ticket data service or the duplicate data
 * service. Lookups return their results as JSON, and actions that only change data answer 200 with
 * no body. The controller holds no state of its own between calls.
 */
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;
using Welletec.Polynom.Web.Api.Data.Responses;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;

namespace Welletec.Polynom.Web.Api.V1.Search
{
    [ApiVersion("1")]
    public class SearchController : WebApiControllerBase
    {
        /// <summary>
        /// Takes no dependencies beyond those the base controller needs.
        /// </summary>
        public SearchController(IPolynomAuthorizationService authorizationService, IServiceProvider services)
            : base(authorizationService, services)
        {
        }

        /// <summary>
        /// Reports search status; the status call on SearchService is synchronous, and its value is
        /// wrapped in a SearchStatusResponse.
        /// </summary>
        [HttpPost("GetStatus")]
        public async Task<ActionResult<ISearchStatusResponse>> GetStatus(CancellationToken cancellationToken = default)
        {
            await Task.CompletedTask;
            var api = await GetApi(cancellationToken);
            var status = api.SearchService.GetStatus();
            return Ok(new SearchStatusResponse(status));
        }

        /// <summary>
        /// Runs a general search through SearchService, passing the whole request and returning a
        /// paginated list of result items.
        /// </summary>
        [HttpPost("ExecuteSearch")]
        public async Task<ActionResult<IPaginatedList<ISearchResultItem>>> ExecuteSearch(ISearchRequest request, CancellationToken cancellationToken)
        {
            await Task.CompletedTask;
            var service = await GetApi(cancellationToken);
            return new JsonResult(await service.SearchService.SearchAsync(request, cancellationToken));
        }

        /// <summary>
        /// Returns the condition the property-search service treats as the default; no request body
        /// is read.
        /// </summary>
        [HttpPost("GetDefaultSearchCondition")]
        public async Task<ActionResult<ISearchCondition>> GetDefaultSearchCondition(CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var result = await api.GetPropertySearchDataService().GetDefaultSearchConditionAsync(cancellationToken);
            return Ok(result);
        }

        /// <summary>
        /// Looks up one search condition by the identifier in the request.
        /// </summary>
        [HttpPost("GetSearchCondition")]
        public async Task<ActionResult<ISearchCondition>> GetSearchCondition(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            return new JsonResult(await api.GetPropertySearchDataService().GetSearchConditionAsync(request, cancellationToken));
        }

        /// <summary>
        /// Lists comparing conditions for the given identifier.
        /// </summary>
        [HttpPost("GetComparingConditions")]
        public async Task<ActionResult<List<IComparingCondition>>> GetComparingConditions(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            return new JsonResult(await api.GetPropertySearchDataService().GetComparingConditions(request, cancellationToken));
        }

        /// <summary>
        /// Lists saved search conditions as named objects; no request body is read.
        /// </summary>
        [HttpPost("GetStoredConditions")]
        public async Task<ActionResult<List<INamedObject>>> GetStoredConditions(CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            return new JsonResult(await api.GetPropertySearchDataService().GetStoredConditionsListAsync(cancellationToken));
        }

        /// <summary>
        /// Reads one saved condition by identifier.
        /// </summary>
        [HttpPost("GetStoredCondition")]
        public async Task<ActionResult<IStoredCondition>> GetStoredCondition(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            return new JsonResult(await api.GetPropertySearchDataService().GetStoredConditionAsync(request, cancellationToken));
        }

        /// <summary>
        /// Property search inside a single owner scope; the request's condition, values, paging and
        /// fast-search flag are passed through unchanged, so page numbering follows the data
        /// service's convention.
        /// </summary>
        [HttpPost("ExecutePropertySearch")]
        public async Task<ActionResult<IPaginatedList<IPropertySearchResultObject>>> ExecutePropertySearch(IPropertySearchRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            return new JsonResult(await api.GetPropertySearchDataService().GetSearchResultAsync(request.OwnerScope,
                request.Condition, request.Values, request.PageNumber, request.PageSize, request.FastSearch, cancellationToken));
        }

        /// <summary>
        /// Fetches a single property-search result object by identifier instead of a page.
        /// </summary>
        [HttpPost("ExecutePropertySearchItem")]
        public async Task<ActionResult<IPropertySearchResultObject>> ExecutePropertySearchItem(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            return new JsonResult(await api.GetPropertySearchDataService().GetSearchResultItemAsync(request, cancellationToken));
        }

        /// <summary>
        /// Same search over grouped owner scopes; unlike ExecutePropertySearch, the fast-search
        /// argument is always false, whatever the request holds.
        /// </summary>
        [HttpPost("ExecutePropertySearchComplexScopes")]
        public async Task<ActionResult<IPaginatedList<IPropertySearchResultObject>>> ExecutePropertySearchComplexScopes(IPropertySearchComplexScopesRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            return new JsonResult(await api.GetPropertySearchDataService().GetComplexOwnerScopeSearchResultAsync(request.GroupedOwnerScope,
                request.Condition, request.Values, request.PageNumber, request.PageSize, false, cancellationToken));
        }

        /// <summary>
        /// Ticket search by free text with paging; ticket summaries come back as a plain list, not
        /// a paginated wrapper.
        /// </summary>
        [HttpPost("ExecuteTicketSearch")]
        public async Task<ActionResult<List<Api.Data.Interfaces.Models.Tickets.ITicketBaseInfo>>> ExecuteTicketSearch(IExecuteSearchTicketRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);

            return new JsonResult(await api.GetTicketDataService().SearchAsync(request.SearchText, request.PageNumber,
                request.PageSize, cancellationToken));
        }

        /// <summary>
        /// Saves the condition and its values under a name for the given owner scope, then answers
        /// 200 with no body.
        /// </summary>
        [HttpPost("CreateStoredCondition")]
        public async Task<ActionResult> CreateStoredCondition(ICreateStoredConditionRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            await api.GetPropertySearchDataService().SaveSearchConditionsAsync(request.Name, request.OwnerScope, request.Condition, request.Values, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Deletes a saved condition by identifier and answers 200 without returning the deleted
        /// condition.
        /// </summary>
        [HttpPost("DeleteStoredCondition")]
        public async Task<ActionResult<IStoredCondition>> DeleteStoredCondition(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            await api.GetPropertySearchDataService().DeleteStoredConditionAsync(request, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Pages through compability elements for an element id and a link definition end id,
        /// passing the paging values unchanged.
        /// </summary>
        [HttpPost("GetCompabilityElements")]
        public async Task<ActionResult<IPaginatedList<IPropertySearchResultObject>>> GetCompabilityElements(IGetCompabilityElementsRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            return new JsonResult(await api.GetPropertySearchDataService().GetCompabilityElementsAsync(request.ElementId, request.LinkDefinitionEndId, request.PageNumber, request.PageSize, cancellationToken));
        }

        /// <summary>
        /// Finds duplicates of the source element within the owner scope.
        /// </summary>
        [HttpPost("GetDuplicates")]
        public async Task<ActionResult<List<ISearchDuplicateItem>>> GetDuplicates(IGetDuplicatesRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            return new JsonResult(await api.GetDuplicateDataService().GetDuplicateSearchResultAsync(request.OwnerScope, request.SourceElement, cancellationToken));
        }

        /// <summary>
        /// Replaces the listed duplicate items; the response carries no body.
        /// </summary>
        [HttpPost("ReplaceDuplicates")]
        public async Task<ActionResult> ReplaceDuplicates(IReplaceDuplicatesRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            await api.GetDuplicateDataService().ReplaceDuplicatesAsync(request.DuplicateItems, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Merges duplicates, passing values, elements, properties, documents, links and view
        /// points to the duplicate service in that order.
        /// </summary>
        [HttpPost("JoinDuplicates")]
        public async Task<ActionResult> JoinDuplicates(IJoinDuplicatesRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            await api.GetDuplicateDataService().JoinDuplicatesAsync(request.Values, request.Elements, request.Properties, request.Documents, request.Links, request.ViewPoints, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Deletes the listed duplicate items; the response carries no body.
        /// </summary>
        [HttpPost("DeleteDuplicates")]
        public async Task<ActionResult> DeleteDuplicates(IDeleteDuplicatesRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            await api.GetDuplicateDataService().DeleteDuplicatesAsync(request.DuplicateItems, cancellationToken);
            return Ok();
        }
    }
}
