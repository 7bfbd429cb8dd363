/*
 * Exposes the event log as POST endpoints. Each action resolves the API object through the
 * inherited GetApi, asks it for the event-log data service, awaits one service call and writes the
 * outcome as JSON. Actions that target a specific record take an identifier request, which is
 * converted to an identifiable object before the call. The controller holds no state of its own,
 * and the same cancellation token flows into both GetApi and the service call.
 */
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Attributes;
using Welletec.Polynom.Web.Api.Data.Extensions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc.ViewFeatures;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// Authorize applies to every action below, so an unauthenticated caller is rejected before any
    /// action body runs. ApiVersion ties these routes to version 1.
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class EventLogController : WebApiControllerBase
    {
        /// <summary>
        /// Only forwards the authorization service and service provider to the base class. The
        /// controller keeps no fields.
        /// </summary>
        public EventLogController(IPolynomAuthorizationService polynomAuthorizationService, IServiceProvider services) : base(polynomAuthorizationService, services)
        {

        }


        #region EventLog

        [HttpPost("GetRoot")]
        public async Task<ActionResult<IEventLogRoot>>GetRoot(CancellationToken cancellationToken)
        {
            // Two awaits are needed: the inner one obtains the API object and the outer one waits
            // for the root query. JsonResult then writes JSON regardless of the request's Accept
            // header.
            var result = await (await GetApi(cancellationToken)).GetEventLogDataService().Root(cancellationToken);
            return new JsonResult(result);
        }

        [HttpPost("GetSessionRecordsGroup")]
        public async Task<ActionResult<ISessionRecordsGroup>> GetSessionRecordsGroup(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // ToIdentifiableObject converts the posted identifier into the form the group lookup
            // expects.
            var result = await (await GetApi(cancellationToken)).GetEventLogDataService().GetSessionRecordGroup(request.ToIdentifiableObject(),  cancellationToken);
            return new JsonResult(result);
        }

        [HttpPost("GetSessionRecords")]
        public async Task<ActionResult<List<ISessionRecordsGroup>>>GetSessionRecords(CancellationToken cancellationToken)
        {
            var result = await (await GetApi(cancellationToken)).GetEventLogDataService().SessionRecords(cancellationToken);
            return new JsonResult(result);
        }

        [HttpPost("GetTransactionRecordsGroup")]
        public async Task<ActionResult<ITransactionRecordsGroup>> GetTransactionRecordsGroup(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var result = await (await GetApi(cancellationToken)).GetEventLogDataService().GetTransactionRecordGroup(request.ToIdentifiableObject(), cancellationToken);
            return new JsonResult(result);
        }

        [HttpPost("GetTransactionRecords")]
        public async Task<ActionResult<List<ITransactionRecordsGroup>>>GetTransactionRecords(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // Unlike GetSessionRecords, transaction records are scoped by a posted identifier.
            var result = await (await GetApi(cancellationToken)).GetEventLogDataService().TransactionRecords(request.ToIdentifiableObject(), cancellationToken);
            return new JsonResult(result);
        }

        [HttpPost("GetEventRecord")]
        public async Task<ActionResult<IEventRecord>> GetEventRecord(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var result = await (await GetApi(cancellationToken)).GetEventLogDataService().GetEventRecord(request.ToIdentifiableObject(), cancellationToken);
            return new JsonResult(result);
        }

        [HttpPost("GetEventRecords")]
        public async Task<ActionResult<List<IEventRecord>>>GetEventRecords(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var result = await (await GetApi(cancellationToken)).GetEventLogDataService().EventRecords(request.ToIdentifiableObject(), cancellationToken);
            return new JsonResult(result);
        }

        [HttpPost("Clear")]
        public async Task<ActionResult>Clear(CancellationToken cancellationToken)
        {
            // Ok is reached only after Clear completes. An exception from the service propagates
            // instead of producing the 200.
            await (await GetApi(cancellationToken)).GetEventLogDataService().Clear( cancellationToken);
            return Ok();
        }

        #endregion
    }
}
