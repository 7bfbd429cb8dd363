/*
 * Exposes standard-size operations over HTTP POST: paged lookup by assortment, the path of an
 * item, the defined dimensions, designation templates (create, read, read with units, update) and
 * creating a standard size. Each action awaits GetApi from the base class, then calls one method
 * on the standard-sizes data service reached through it, passing the request and cancellation
 * token unchanged. The first three actions return their result through JsonResult, and the
 * template and create actions return it through Ok(result). Only the Ok(result) actions therefore
 * go through the configured output formatters and content negotiation.
 */
using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.StandardSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// The class-level attribute puts every action below behind authorization.
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class StandardSizesController : WebApiControllerBase
    {
        public StandardSizesController(IPolynomAuthorizationService authorizationService, IServiceProvider services)
            : base(authorizationService, services) { }

        [HttpPost("GetByAssortment")]
        public async Task<ActionResult<PaginatedList<IElement>>> GetByAssortment(IGetStandardSizeRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // Paging is carried by the request and the PaginatedList result; the controller
            // neither reads nor alters either.
            var result = await api.GetStandardSizesDataService().GetByAssortment(request, cancellationToken);

            return new JsonResult(result);
        }

        [HttpPost("GetPath")]
        public async Task<ActionResult<List<INamedObject>>> GetPath(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var result = await api.GetStandardSizesDataService().GetPathAsync(request, cancellationToken);

            return new JsonResult(result);
        }

        /// <summary>
        /// This is the only action with no request parameter; just the cancellation token is bound
        /// and passed on.
        /// </summary>
        [HttpPost("GetDefinedDimensions")]
        public async Task<ActionResult<List<IPropertyDefinitionBase>>> GetDefinedDimensions(CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var result = await api.GetStandardSizesDataService().GetDefinedDimensionsAsync(cancellationToken);

            return new JsonResult(result);
        }

        [HttpPost("CreateTemplate")]
        public async Task<ActionResult<IStandardsizeDesignationTemplate>> CreateTemplate(ICreateStandardsizeTemplateRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var result = await api.GetStandardSizesDataService().CreateTemplateAsync(request, cancellationToken);

            // Ok(result) wraps the value in an OkObjectResult, so unlike JsonResult the format
            // follows content negotiation, and with the default formatters a null result is sent
            // as 204 No Content.
            return Ok(result);
        }
        
        [HttpPost("GetTemplate")]
        public async Task<ActionResult<IStandardsizeDesignationTemplate>> GetTemplate(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var result = await api.GetStandardSizesDataService().GetTemplateAsync(request, cancellationToken);

            return Ok(result);
        }
        
        [HttpPost("GetTemplateWithUnits")]
        public async Task<ActionResult<IPropertyOwnerResponse>> GetTemplateWithUnits(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // This takes the same identifier request as GetTemplate but returns an
            // IPropertyOwnerResponse instead of the template type.
            var result = await api.GetStandardSizesDataService().GetTemplateWithUnitsAsync(request, cancellationToken);

            return Ok(result);
        }
        
        [HttpPost("UpdateTemplate")]
        public async Task<ActionResult<IStandardsizeDesignationTemplate>> UpdateTemplate(IUpdateStandardSizeTemplateRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The updated template goes back to the caller in the response.
            var result = await api.GetStandardSizesDataService().UpdateTemplateAsync(request, cancellationToken);

            return Ok(result);
        }
        
        [HttpPost("Create")]
        public async Task<ActionResult<IElement>> Create(ICreateStandardsizeRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The new standard size comes back as IElement, the same type the paged assortment
            // lookup yields.
            var result = await api.GetStandardSizesDataService().CreateAsync(request, cancellationToken);
            
            return Ok(result);
        }
    }
}
