/*
 * Serves measure units over HTTP POST with the same split as the entity endpoints: anonymous reads
 * use a repository from GetAnonymousApi(StorageName), and authenticated writes use a data service
 * from GetApi. Unlike the entity controller, most actions unpack the request and pass single
 * fields (ObjectId, TypeId, Code) instead of the request object. Changing a request interface
 * therefore means changing the call here as well. Each action awaits one call and wraps the result
 * in JsonResult.
 */
using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureUnit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;


namespace Welletec.Polynom.Web.Api.V1.Data
{
    [Authorize]
    [ApiVersion("1")]
    public class MeasureUnitController : WebApiControllerBase
    {
        public MeasureUnitController(IPolynomAuthorizationService polynomAuthorizationService, IServiceProvider services) : base(polynomAuthorizationService, services)
        {
        }


        /// <summary>
        /// ObjectId and TypeId are both taken from the request and passed as separate arguments to
        /// the repository lookup.
        /// </summary>
        [HttpPost("GetById")]
        [AllowAnonymous]
        public async Task<ActionResult<IMeasureUnit>> GetById(IGetByIdMeasureUnitRequest request, CancellationToken cancellationToken)
        {
            var polynomApi = await PolynomAuthorizationService.GetAnonymousApi(request.StorageName, cancellationToken);
			var repository = polynomApi.GetMeasureUnitRepository();
			var measureUnit = await repository.GetByIdAsync(request.ObjectId, request.TypeId, cancellationToken);
            return new JsonResult(measureUnit);
        }

        /// <summary>
        /// Only request.Code reaches the repository; StorageName serves only to choose the
        /// anonymous API.
        /// </summary>
        [HttpPost("GetByCode")]
        [AllowAnonymous]
        public async Task<ActionResult<IMeasureUnit>> GetByCode(IGetByCodeMeasureUnitRequest request, CancellationToken cancellationToken)
        {
            var polynomApi = await PolynomAuthorizationService.GetAnonymousApi(request.StorageName, cancellationToken);
			var repository = polynomApi.GetMeasureUnitRepository();
			var measureUnit = await repository.GetByCodeAsync(request.Code, cancellationToken);
			return new JsonResult(measureUnit);
        }

        /// <summary>
        /// Passes request.ObjectId as the entity id to GetUnitsByEntityIdAsync and serializes the
        /// list it returns.
        /// </summary>
        [HttpPost("GetByEntity")]
        [AllowAnonymous]
        public async Task<ActionResult<List<IMeasureUnit>>> GetByEntity(IGetByEntityMeasureUnitRequest request, CancellationToken cancellationToken)
        {
            var polynomApi = await PolynomAuthorizationService.GetAnonymousApi(request.StorageName, cancellationToken);
			var repository = polynomApi.GetMeasureUnitRepository();
			var measureUnits = await repository.GetUnitsByEntityIdAsync(request.ObjectId, cancellationToken);
            return new JsonResult(measureUnits);
        }

        /// <summary>
        /// Needs an authenticated caller because it has no AllowAnonymous. Only ObjectId from the
        /// IIdentifierRequest is passed to CreateAsync.
        /// </summary>
        [HttpPost("Create")]
        public async Task<ActionResult<IMeasureUnit>> Create(IIdentifierRequest request, CancellationToken cancellationToken)
        {
	        var polynomApi = await GetApi(cancellationToken);
	        var measureUnitDataService = polynomApi.GetMeasureUnitDataService();
			var measureUnit = await measureUnitDataService.CreateAsync(request.ObjectId, cancellationToken);
            return new JsonResult(measureUnit);
        }

        /// <summary>
        /// Unlike the other unit actions, this passes the whole update request to the data service.
        /// </summary>
        [HttpPost("Update")]
        public async Task<ActionResult<IMeasureUnit>> Update(IUpdateMeasureUnitRequest request, CancellationToken cancellationToken)
        {
	        var polynomApi = await GetApi(cancellationToken);
	        var measureUnitDataService = polynomApi.GetMeasureUnitDataService();
			var measureUnit = await measureUnitDataService.UpdateAsync(request, cancellationToken);
            return new JsonResult(measureUnit);
        }

        /// <summary>
        /// Only ObjectId from the delete request reaches DeleteAsync, and any other fields are
        /// ignored here. Ok() follows only a completed delete.
        /// </summary>
        [HttpPost("Delete")]
        public async Task<ActionResult> Delete(IDeleteRequest request, CancellationToken cancellationToken)
        {
	        var polynomApi = await GetApi(cancellationToken);
	        var measureUnitDataService = polynomApi.GetMeasureUnitDataService();
			await measureUnitDataService.DeleteAsync(request.ObjectId, cancellationToken);
            return Ok();
        }
    }
}
