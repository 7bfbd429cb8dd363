/*
 * Publishes version 1 POST actions for restricted lists, covering lookups, owners, role items,
 * statistics and per-owner items. Every action follows the same two awaits: get the API object
 * from the base controller, then call the matching method on its restricted-list data service with
 * the bound request and the cancellation token. Queries and updates return the service result
 * through JsonResult. Owner changes and delete return an empty 200 once the service call
 * completes. Paging, validation and access rules beyond the class-level Authorize are all left to
 * the service.
 */
namespace Welletec.Polynom.Web.Api.V1.Data
{
    using System.Collections.Generic;
    using Asp.Versioning;
    using Welletec.Polynom.Web.Api.Common;
    using Welletec.Polynom.Web.Api.Core.Interfaces;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Models.RestrictedLists;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.RestrictedLists;
    using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
    using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;

    /// <summary>
    /// Every action inherits this Authorize, so unauthorized callers never reach GetApi.
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class RestrictedListController : WebApiControllerBase
    {
        /// <summary>
        /// The authorization service and provider are only passed through to the base class, which
        /// uses them to build the API object.
        /// </summary>
        public RestrictedListController(IPolynomAuthorizationService polynomAuthorizationService, IServiceProvider services)
            : base(polynomAuthorizationService, services)
        {
        }



        [HttpPost]
        [Route("GetById")]
        public async Task<ActionResult<IRestrictedList>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
            // GetApi is awaited before the service call because the service hangs off its result.
            // Passing the same token to both lets an aborted request stop either step.
            var data = await (await base.GetApi(cancellationToken)).GetRestrictedListDataService().GetByIdAsync(request, cancellationToken);
            // JsonResult fixes the response format to JSON regardless of the Accept header.
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("GetByCode")]
        public async Task<ActionResult<IRestrictedList>> GetByCode(IGetByCodeRequest request, CancellationToken cancellationToken)
        {
            var data = await (await base.GetApi(cancellationToken)).GetRestrictedListDataService().GetByCodeAsync(request, cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("GetByUser")]
        public async Task<ActionResult<PaginatedList<IRestrictedList>>> GetByUser(IGetByUserRestrictedListRequest request, CancellationToken cancellationToken)
        {
            // The result type is PaginatedList, so the page bounds come from the request and are
            // applied by the service, not by this controller.
            var data = await (await base.GetApi(cancellationToken)).GetRestrictedListDataService().GetByUserAsync(request, cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("GetAll")]
        public async Task<ActionResult<PaginatedList<IRestrictedList>>> GetAll(IGetAllRestrictedListRequest request, CancellationToken cancellationToken)
        {
            // GetAll here takes a request object carrying the paging settings, unlike
            // ReferenceController.GetAll, which takes no body.
            var data = await (await base.GetApi(cancellationToken)).GetRestrictedListDataService().GetAllAsync(request, cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("GetRoleItems")]
        public async Task<ActionResult<List<IIdentifiableObject>>> GetRoleItems(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // Role items, owners and statistics below all take the same IIdentifierRequest and
            // differ only in the service method they call.
            var data = await (await base.GetApi(cancellationToken)).GetRestrictedListDataService().GetRoleItemsAsync(request, cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("GetRoleItem")]
        public async Task<ActionResult<IRestrictedListRole>> GetRoleItem(IGetRoleItemRestrictedListRequest request, CancellationToken cancellationToken)
        {
            var data = await (await base.GetApi(cancellationToken)).GetRestrictedListDataService().GetRoleItemAsync(request, cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("GetOwners")]
        public async Task<ActionResult<List<IIdentifiableObject>>> GetOwners(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var data = await (await base.GetApi(cancellationToken)).GetRestrictedListDataService().GetOwnersAsync(request, cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("GetStatistics")]
        public async Task<ActionResult<List<IIdentifiableObject>>> GetStatistics(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var data = await (await base.GetApi(cancellationToken)).GetRestrictedListDataService().GetStatisticsAsync(request, cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("GetByGroupPropertyOwner")]
        public async Task<ActionResult<List<IRestrictedListGroupPropertyOwnerItem>>> GetByGroupPropertyOwner(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // The route name GetByGroupPropertyOwner maps to the service method
            // GetByPropertyOwnerAsync; renaming either side does not change the other.
            var data = await (await base.GetApi(cancellationToken)).GetRestrictedListDataService().GetByPropertyOwnerAsync(request, cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("Create")]
        public async Task<ActionResult<IRestrictedList>> Create(CancellationToken cancellationToken)
        {
            // Create binds no request at all, so the new list is built entirely from service-side
            // defaults and returned as JSON.
            var data = await (await base.GetApi(cancellationToken)).GetRestrictedListDataService().CreateAsync(cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("Update")]
        public async Task<ActionResult<IRestrictedList>> Update(IUpdateRestrictedListRequest request, CancellationToken cancellationToken)
        {
            var data = await (await base.GetApi(cancellationToken)).GetRestrictedListDataService().UpdateAsync(request, cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("AddOwner")]
        public async Task<ActionResult> AddOwner(IAddOwnerRestrictedListRequest request, CancellationToken cancellationToken)
        {
            // AddOwner and RemoveOwner expose no result from the service; success is signalled
            // only by the empty 200 below.
            await (await base.GetApi(cancellationToken)).GetRestrictedListDataService().AddOwnerAsync(request, cancellationToken);
            return Ok();
        }

        [HttpPost]
        [Route("RemoveOwner")]
        public async Task<ActionResult> RemoveOwner(IRemoveOwnerRestrictedListRequest request, CancellationToken cancellationToken)
        {
            await (await base.GetApi(cancellationToken)).GetRestrictedListDataService().RemoveOwnerAsync(request, cancellationToken);
            return Ok();
        }

        [HttpPost]
        [Route("UpdateRoleItem")]
        public async Task<ActionResult<IRestrictedListRole>> UpdateRoleItem(IUpdateRoleRestrictedListRequest request, CancellationToken cancellationToken)
        {
            // Unlike AddOwner, the role update returns the updated role item, so clients can read
            // back the stored state.
            var data = await (await base.GetApi(cancellationToken)).GetRestrictedListDataService().UpdateRoleItemAsync(request, cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("Delete")]
        public async Task<ActionResult> Delete(IDeleteRequest request, CancellationToken cancellationToken)
        {
            // Delete returns no body, and a failure inside DeleteAsync surfaces as an exception
            // rather than a status chosen here.
            await (await base.GetApi(cancellationToken)).GetRestrictedListDataService().DeleteAsync(request, cancellationToken);
            return Ok();
        }

        [HttpPost]
        [Route("SetItem")]
        public async Task<ActionResult<IRestrictedListGroupPropertyOwnerItem>> SetItem(ISetItemRestrictedListRequest request, CancellationToken cancellationToken)
        {
            // SetItem returns the per-owner item that the service stored, in the same shape that
            // GetByGroupPropertyOwner lists.
            var data = await (await base.GetApi(cancellationToken)).GetRestrictedListDataService().SetItemAsync(request, cancellationToken);
            return new JsonResult(data);
        }
    }
}
