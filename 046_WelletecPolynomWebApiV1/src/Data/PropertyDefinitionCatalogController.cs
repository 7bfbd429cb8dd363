/*
 * Reads property definition catalogs for authenticated callers through the data service obtained
 * from GetApi; it has no write actions and no anonymous ones. The three actions pick a catalog by
 * id, by uid or with no criteria. Each one serializes whatever its single awaited service call
 * returns, without checking for null.
 */
using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    [Authorize]
    [ApiVersion("1")]
    public class PropertyDefinitionCatalogController : WebApiControllerBase
    {
        public PropertyDefinitionCatalogController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : base(authorizationService, services)
        {
        }
        /// <summary>
        /// The whole request goes to GetByIdAsync, while GetByUid below passes only request.Id, so
        /// the two lookups depend on different parts of their requests.
        /// </summary>
        [HttpPost("GetById")]
        public async Task<ActionResult<IPropertyDefinitionCatalog>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
	        var api = await GetApi(cancellationToken);
	        var propertyDefinitionCatalogDataService = api.GetPropertyDefinitionCatalogDataService();
			var propertyDefinitionCatalog = await propertyDefinitionCatalogDataService.GetByIdAsync(request, cancellationToken);
            return new JsonResult(propertyDefinitionCatalog);
        }

        [HttpPost("GetByUid")]
        public async Task<ActionResult<IPropertyDefinitionCatalog>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
        {
	        var api = await GetApi(cancellationToken);
	        var propertyDefinitionCatalogDataService = api.GetPropertyDefinitionCatalogDataService();
			var propertyDefinitionCatalog = await propertyDefinitionCatalogDataService.GetByUidAsync(request.Id, cancellationToken);
            return new JsonResult(propertyDefinitionCatalog);
        }

        /// <summary>
        /// Takes no body and passes only the cancellation token, so the data service alone decides
        /// which catalog comes back.
        /// </summary>
        [HttpPost("Get")]
        public async Task<ActionResult<IPropertyDefinitionCatalog>> Get(CancellationToken cancellationToken)
        {
	        var api = await GetApi(cancellationToken);
	        var propertyDefinitionCatalogDataService = api.GetPropertyDefinitionCatalogDataService();
			var propertyDefinitionCatalog = await propertyDefinitionCatalogDataService.GetAsync(cancellationToken);
            return new JsonResult(propertyDefinitionCatalog);
        }
    }
}
