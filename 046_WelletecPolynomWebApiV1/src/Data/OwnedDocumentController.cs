/*
 * Returns lists of owned documents to authenticated callers; no action here is anonymous. Both
 * actions take the same IIdentifierRequest, get the owned-document data service through GetApi and
 * pass the whole request through. They differ only in which lookup they call, and the list is
 * serialized as returned.
 */
using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.DocumentOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    [Authorize]
    [ApiVersion("1")]
    public class OwnedDocumentController : WebApiControllerBase
    {
        public OwnedDocumentController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : base(authorizationService, services)
        {
        }
        /// <summary>
        /// Both endpoints take the same request shape, so only the service method chosen decides
        /// whether its id means an element group or an element.
        /// </summary>
        [HttpPost("GetByElementGroup")]
        public async Task<ActionResult<List<IOwnedDocument>>> GetByElementGroup(IIdentifierRequest request, CancellationToken cancellationToken)
        {
	        var polynomApi = await GetApi(cancellationToken);
	        var documentDataService = polynomApi.GetOwnedDocumentDataService();
			var documents = await documentDataService.GetByElementGroupAsync(request, cancellationToken);
            return new JsonResult(documents);
        }

        [HttpPost("GetByElement")]
        public async Task<ActionResult<List<IOwnedDocument>>> GetByElement(IIdentifierRequest request, CancellationToken cancellationToken)
        {
	        var polynomApi = await GetApi(cancellationToken);
	        var documentDataService = polynomApi.GetOwnedDocumentDataService();
			var documents = await documentDataService.GetByElementAsync(request, cancellationToken);
            return new JsonResult(documents);
        }
    }
}
