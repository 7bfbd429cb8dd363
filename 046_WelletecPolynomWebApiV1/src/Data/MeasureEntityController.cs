/*
 * Exposes measure entities over HTTP POST: the read actions are open to anonymous callers and the
 * write actions need an authenticated caller. Each action first gets an API object, then asks it
 * for a repository (reads) or a data service (writes) and awaits one call on it. Reads get their
 * API from PolynomAuthorizationService.GetAnonymousApi, keyed by the request's StorageName. Writes
 * use the base class GetApi, which gets only the cancellation token. Results are wrapped in
 * JsonResult as they come back, so a null or empty result is not turned into another status code
 * here.
 */
using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureEntity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;


namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// [Authorize] covers every action, and each [AllowAnonymous] below overrides it for one
    /// action. Removing one of those limits that action to signed-in callers.
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class MeasureEntityController : WebApiControllerBase
    {
        public MeasureEntityController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : base(authorizationService, services)
        {
        }


        /// <summary>
        /// Passes the whole request to the repository, which reads the id fields itself;
        /// StorageName is used here only to pick the anonymous API.
        /// </summary>
        [HttpPost("GetById")]
        [AllowAnonymous]
        public async Task<ActionResult<IMeasureEntity>> GetById(IGetByIdMeasureEntityRequest request,
            CancellationToken cancellationToken)
        {
            var polynomApi = await PolynomAuthorizationService
                .GetAnonymousApi(request.StorageName, cancellationToken);
            var repository = polynomApi.GetMeasureEntityRepository();
            var entity = await repository.GetByIdAsync(request, cancellationToken);
            return new JsonResult(entity);
        }

        [HttpPost("GetByUid")]
        [AllowAnonymous]
        public async Task<ActionResult<IMeasureEntity>> GetByUid(IGetByUidMeasureEntityRequest request,
            CancellationToken cancellationToken)
        {
            var polynomApi = await PolynomAuthorizationService
                .GetAnonymousApi(request.StorageName, cancellationToken);
            var repository = polynomApi.GetMeasureEntityRepository();
            var entity = await repository.GetByUidAsync(request, cancellationToken);
            return new JsonResult(entity);
        }

        [HttpPost("GetByCode")]
        [AllowAnonymous]
        public async Task<ActionResult<IMeasureEntity>> GetByCode(IGetByCodeMeasureEntityRequest request,
            CancellationToken cancellationToken)
        {
            var polynomApi = await PolynomAuthorizationService
                .GetAnonymousApi(request.StorageName, cancellationToken);
            var repository = polynomApi.GetMeasureEntityRepository();
            var entity = await repository.GetByCodeAsync(request, cancellationToken);
            return new JsonResult(entity);
        }

        /// <summary>
        /// The request is used only for its StorageName. GetAllAsync gets no filter, so every
        /// entity the repository yields is serialized.
        /// </summary>
        [HttpPost("GetAll")]
        [AllowAnonymous]
        public async Task<ActionResult<List<IMeasureEntity>>> GetAll(IGetAllMeasureEntityRequest request,
            CancellationToken cancellationToken)
        {
            var api = await PolynomAuthorizationService
                .GetAnonymousApi(request.StorageName, cancellationToken);
            var measureEntityRepository = api.GetMeasureEntityRepository();
            var entities = await measureEntityRepository.GetAllAsync(cancellationToken);
            return new JsonResult(entities);
        }

        /// <summary>
        /// Unlike the reads, this needs an authenticated caller and goes through GetApi instead of
        /// a storage name. The data service builds the entity with no input from a request body.
        /// </summary>
        [HttpPost("Create")]
        public async Task<ActionResult<IMeasureEntity>> Create(CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var measureEntityDataService = api.GetMeasureEntityDataService();
            var entity = await measureEntityDataService.CreateAsync(cancellationToken);
            return new JsonResult(entity);
        }

        [HttpPost("Update")]
        public async Task<ActionResult<IMeasureEntity>> Update(IUpdateMeasureEntityRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var measureEntityDataService = api.GetMeasureEntityDataService();
            var entity = await measureEntityDataService.UpdateAsync(request, cancellationToken);
            return new JsonResult(entity);
        }

        /// <summary>
        /// Ok() is reached only after DeleteAsync completes, so a failure inside it propagates
        /// instead of producing a 200. The success response has no body.
        /// </summary>
        [HttpPost("Delete")]
        public async Task<ActionResult> Delete(IDeleteRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var measureEntityDataService = api.GetMeasureEntityDataService();
            await measureEntityDataService.DeleteAsync(request, cancellationToken);
            return Ok();
        }
    }
}
