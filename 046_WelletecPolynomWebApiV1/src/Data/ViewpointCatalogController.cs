using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Attributes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Viewpoint;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Welletec.Polynom.Web.Exceptions;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// Every action here requires a signed-in caller and is routed under API version 1.
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class ViewpointCatalogController : WebApiControllerBase
    {
        public ViewpointCatalogController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : base(authorizationService, services)
        {
        }

        /// <summary>
        /// Gets a viewpoint catalog related object by its identifier
        /// </summary>
        /// <param name="request">Related object identifier request</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("GetById")]
        public async Task<ActionResult<IViewpointCatalog>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
            // Unlike GetByUid, which passes only the id, the whole request is handed to the
            // service.
            return new JsonResult(await (await GetApi(cancellationToken)).GetViewpointCatalogDataService().GetByIdAsync(request, cancellationToken));
        }

        /// <summary>
        /// Gets a viewpoint catalog related object by its uid
        /// </summary>
        /// <param name="request">Identifier request</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("GetByUid")]
        public async Task<ActionResult<IViewpointCatalog>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
        {
            return new JsonResult(await (await GetApi(cancellationToken)).GetViewpointCatalogDataService().GetByUidAsync(request.Id, cancellationToken));
        }

        /// <summary>
        /// Gets a viewpoint catalog related object by its location
        /// </summary>
        /// <param name="location">Location</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("GetByLocation")]
        [Consumes("application/xml", "text/plain")]
        public async Task<ActionResult<IViewpointCatalog>> GetByLocation([FromBody]string location, CancellationToken cancellationToken = default)
        {
            // A body that is missing or fails to bind arrives as null, and it is rejected before
            // any service is resolved.
            if (location == null)
            {
                throw new RequestNullException();
            }
        
            // The location string is passed through as it is read from an XML or plain-text body;
            // no trimming or validation happens here.
            return new JsonResult(await (await GetApi(cancellationToken)).GetViewpointCatalogDataService().GetByLocationAsync(location, cancellationToken));
        }

        /// <summary>
        /// Gets default location of the viewpoint object
        /// </summary>
        /// <param name="request">Contained id of the object</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("GetDefaultLocation")]
        [Produces("application/xml")]
        [Obsolete("Deprecated in version 24. Use /api/v1/classification-object/get-location")]
        public async Task<ActionResult<string>> GetDefaultLocation(IGetDefaultLocation request, CancellationToken cancellationToken)
        {
            // The result is returned as the XML string produced by the data service, matching the
            // declared application/xml output.
            var result = await (await GetApi(cancellationToken)).GetViewpointCatalogDataService().GetDefaultLocationAsync(request, cancellationToken);
            return Ok(result);
        }

        /// <summary>
        /// Gets a viewpoint catalog related object by its reference
        /// </summary>
        /// <param name="request">Identifier request</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("GetByReference")]
        public async Task<ActionResult<IViewpointCatalog>> GetByReference(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            return new JsonResult(await (await GetApi(cancellationToken)).GetViewpointCatalogDataService().GetByReferenceAsync(request, cancellationToken));
        }

        /// <summary>
        /// Updates a viewpoint catalog related object
        /// </summary>
        /// <param name="request">Viewpoint catalog request</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("Update")]
        public async Task<ActionResult<IViewpointCatalog>> Update(IUpdateViewpointCatalogRequest request, CancellationToken cancellationToken)
        {
            return new JsonResult(await (await GetApi(cancellationToken)).GetViewpointCatalogDataService().UpdateAsync(request, cancellationToken));
        }
    }
}
