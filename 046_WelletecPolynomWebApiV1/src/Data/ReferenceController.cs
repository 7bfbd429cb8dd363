/*
 * Exposes reference records as version 1 POST actions that share one pattern: await the API object
 * from the base controller, ask it for the reference data service, and forward the bound request
 * and the cancellation token to one service method. The controller does no checks of its own, so
 * the service decides what each request means and which errors are raised. Most results go back
 * through JsonResult. The default-location action uses content negotiation instead, and delete
 * sends an empty 200.
 */
namespace Welletec.Polynom.Web.Api.V1.Data
{
    using Asp.Versioning;
    using Welletec.Polynom.Web.Api.Common;
    using Welletec.Polynom.Web.Api.Core.Interfaces;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Reference;
    using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
    using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;

    /// <summary>
    /// Authorize on the class applies to every action below, so a caller who fails authorization is
    /// stopped before GetApi or any service is reached.
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class ReferenceController : WebApiControllerBase
    {
        /// <summary>
        /// Both dependencies go straight to the base constructor, which supplies the GetApi call
        /// that every action depends on.
        /// </summary>
        public ReferenceController(IPolynomAuthorizationService authorizationService, IServiceProvider services)
            : base(authorizationService, services)
        {
        }



        [HttpPost]
        [Route("GetById")]
        public async Task<ActionResult<IReference>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
            // GetApi must be awaited first because the data service is reached through the object
            // it returns. The same token is passed to both awaits, and ASP.NET Core binds a
            // CancellationToken parameter to the request-aborted signal, so a dropped connection
            // can cancel either step.
            var data = await (await base.GetApi(cancellationToken)).GetReferenceDataService().GetByIdAsync(request, cancellationToken);
            // JsonResult always writes JSON, whatever Accept header the client sent; the
            // IReference in the signature does not limit what gets serialized here.
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("GetByUid")]
        public async Task<ActionResult<IReference>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
        {
            // Forwards the whole uid request object to the service. RoleController passes only its
            // Id property.
            var data = await (await base.GetApi(cancellationToken)).GetReferenceDataService().GetByUidAsync(request, cancellationToken);
            return new JsonResult(data);
        }

        /// <summary>
        /// Consumes limits this action to XML or plain-text request bodies, and FromBody binds the
        /// entire body to the single location string rather than to a request object.
        /// </summary>
        [HttpPost]
        [Route("GetByLocation")]
        [Consumes("application/xml", "text/plain")]
        public async Task<ActionResult<IReference>> GetByLocation([FromBody] string location, CancellationToken cancellationToken = default)
        {
            // The token defaults to none, so the method can also be invoked directly without one;
            // the location string is handed to the service unchanged.
            var data = await (await base.GetApi(cancellationToken)).GetReferenceDataService().GetByLocationAsync(location, cancellationToken);
            return new JsonResult(data);
        }

        [Obsolete("Deprecated in version 24. Use /api/v1/classification-object/get-location")]
        [HttpPost]
        [Route("GetDefaultLocation")]
        [Produces("application/xml")]
        public async Task<ActionResult<string>> GetDefaultLocation(IGetDefaultLocation request, CancellationToken cancellationToken)
        {
            // The request type here is IGetDefaultLocation, not a request-suffixed interface like
            // the other actions use.
            var data = await (await base.GetApi(cancellationToken)).GetReferenceDataService().GetDefaultLocationAsync(request, cancellationToken);
            // Ok(data) leaves formatting to the MVC output formatters, narrowed by Produces to
            // application/xml, whereas every other action forces JSON.
            return Ok(data);
        }

        [HttpPost]
        [Route("GetOwnerReference")]
        public async Task<ActionResult<IReference>> GetOwnerReference(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var data = await (await base.GetApi(cancellationToken)).GetReferenceDataService().GetOwnerReferenceAsync(request, cancellationToken);
            return new JsonResult(data);
        }

        /// <summary>
        /// Takes no body at all; only the cancellation token reaches the service.
        /// </summary>
        [HttpPost]
        [Route("GetAll")]
        public async Task<ActionResult<List<IReference>>> GetAll(CancellationToken cancellationToken)
        {
            var data = await (await base.GetApi(cancellationToken)).GetReferenceDataService().GetAllAsync(cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("GetEntries")]
        public async Task<ActionResult<List<IClassifiableObject>>> GetEntries(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var data = await (await base.GetApi(cancellationToken)).GetReferenceDataService().GetEntriesAsync(request, cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("Create")]
        public async Task<ActionResult<IReference>> Create(ICreateReferenceRequest request, CancellationToken cancellationToken)
        {
            var data = await (await base.GetApi(cancellationToken)).GetReferenceDataService().CreateAsync(request, cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("Update")]
        public async Task<ActionResult<IReference>> Update(IUpdateReferenceRequest request, CancellationToken cancellationToken)
        {
            var data = await (await base.GetApi(cancellationToken)).GetReferenceDataService().UpdateAsync(request, cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("Delete")]
        public async Task<ActionResult> Delete(IDeleteRequest request, CancellationToken cancellationToken)
        {
            await (await base.GetApi(cancellationToken)).GetReferenceDataService().DeleteAsync(request, cancellationToken);
            // Nothing is returned from the service, so success is an empty 200. Any exception
            // thrown by DeleteAsync propagates instead of reaching this line.
            return Ok();
        }
    }
}
