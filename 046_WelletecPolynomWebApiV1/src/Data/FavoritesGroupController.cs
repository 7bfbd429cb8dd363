/*
 * Handles favorites groups through POST endpoints: lookup by id or uid, listing all groups or
 * those under a given group, and create, update, delete and bulk delete. Every action resolves the
 * API with GetApi, takes the favorites group data service from it, and forwards the bound request
 * and the cancellation token. Queries, create and update answer with the service result as JSON.
 * The two delete actions answer with an empty 200 after the service returns.
 */
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Attributes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Favorites;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Asp.Versioning;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// All actions require an authorized caller and belong to API version 1.
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class FavoritesGroupController : WebApiControllerBase
    {
        /// <summary>
        /// Dependencies go straight to WebApiControllerBase, and nothing is stored here.
        /// </summary>
        public FavoritesGroupController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : base(authorizationService, services)
        {

        }
        #region RdbLicenses


        [HttpPost("GetById")]
        public async Task<ActionResult<IFavoritesGroup>>GetById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
            var result = await (await GetApi(cancellationToken)).GetFavoritesGroupDataService().GetByIdAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        [HttpPost("GetByUid")]
        public async Task<ActionResult<IFavoritesGroup>>GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
        {
            // The whole uid request is forwarded here, unlike the catalog controller, which passes
            // only request.Id.
            var result = await (await GetApi(cancellationToken)).GetFavoritesGroupDataService().GetByUidAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        [HttpPost("GetAll")]
        public async Task<ActionResult<List<IFavoritesGroup>>>GetAll(CancellationToken cancellationToken)
        {
            var result = await (await GetApi(cancellationToken)).GetFavoritesGroupDataService().GetAllAsync(cancellationToken);
            return new JsonResult(result);
        }

        [HttpPost("GetByGroup")]
        public async Task<ActionResult<List<IFavoritesGroup>>>GetByGroup(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // This returns groups for the posted identifier, whereas
            // FavoritesController.GetByGroup returns favorites items.
            var result = await (await GetApi(cancellationToken)).GetFavoritesGroupDataService().GetByGroupAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        [HttpPost("Create")]
        public async Task<ActionResult<IFavoritesGroup>>Create(ICreateFavoritesGroupRequest request, CancellationToken cancellationToken)
        {
            // Create and Update answer with the group object returned by the service, not with the
            // posted request.
            var result = await (await GetApi(cancellationToken)).GetFavoritesGroupDataService().CreateAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        [HttpPost("Update")]
        public async Task<ActionResult<IFavoritesGroup>> Update(IUpdateFavoritesGroupRequest request, CancellationToken cancellationToken)
        {
            var result = await (await GetApi(cancellationToken)).GetFavoritesGroupDataService().UpdateAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        [HttpPost("Delete")]
        public async Task<ActionResult>Delete(IDeleteRequest request, CancellationToken cancellationToken)
        {
            await (await GetApi(cancellationToken)).GetFavoritesGroupDataService().DeleteAsync(request, cancellationToken);
            return Ok();
        }

        [HttpPost("DeleteMany")]
        public async Task<ActionResult>DeleteMany(IDeleteManyRequest request, CancellationToken cancellationToken)
        {
            // DeleteMany hands the whole request to the service in one call. If that call throws,
            // no Ok response is sent.
            await (await GetApi(cancellationToken)).GetFavoritesGroupDataService().DeleteManyAsync(request, cancellationToken);
            return Ok();
        }
        #endregion
    }
}
