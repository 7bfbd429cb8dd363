/*
 * Exposes version 1 POST endpoints that list, add and remove the caller's recent items through the
 * recent-item data service that GetApi provides. Create and Delete both turn the incoming
 * identifier request into an identifiable object before calling the service. Neither returns data;
 * they answer with an empty 200.
 */
using System.Threading;
using System.Threading.Tasks;
using Asp.Versioning;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Extensions;
using Welletec.Polynom.Web.Api.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    [Authorize]
    [ApiVersion("1")]
    public class RecentItemController : WebApiControllerBase
    {
        /// <summary>
        /// Holds no state of its own; everything it needs comes from the base class.
        /// </summary>
        public RecentItemController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : base(authorizationService, services)
        {
        }

        #region RecentItemsController

        [HttpPost("Get")]
        public async Task<ActionResult<List<IRecentItem>>> Get(CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetRecentItemDataService();
            // The list comes back as a JsonResult, so it is always written as JSON whatever the
            // Accept header says.
            return new JsonResult(await service.GetRecentItems(cancellationToken));
        }

        [HttpPost("Create")]
        public async Task<ActionResult> Create(IIdentifierRequest identifier, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetRecentItemDataService();
            await service.AddRecentItem(identifier.ToIdentifiableObject(), cancellationToken);
            return Ok();
        }

        [HttpPost("Delete")]
        public async Task<ActionResult> Delete(IDeleteRequest identifier, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetRecentItemDataService();
            // The explicit cast throws InvalidCastException when the bound delete request does not
            // also implement IIdentifierRequest, and the conversion helper is only defined for
            // that type.
            await service.RemoveRecentItem(((IIdentifierRequest)identifier).ToIdentifiableObject(), cancellationToken);
            return Ok();
        }

        #endregion
    }
}
