/*
 * Manages permissions over HTTP POST for authenticated callers only; no action allows anonymous
 * access and none takes a storage name. Every action gets its API from GetApi, asks it for the
 * permission data service and awaits one call. The result is wrapped in JsonResult, or Ok() is
 * returned for deletes. The reads differ in input: GetAll and GetByLogin take no body, GetById
 * passes the full request, and GetItemsById unpacks ObjectId and TypeId.
 */
using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    [Authorize]
    [ApiVersion("1")]
    public class PermissionController : WebApiControllerBase
    {
        public PermissionController(IPolynomAuthorizationService polynomAuthorizationService, IServiceProvider services) : base(polynomAuthorizationService, services)
        {
        }


        /// <summary>
        /// Takes no body; the data service decides the whole result set from the cancellation token
        /// alone.
        /// </summary>
        [HttpPost("GetAll")]
        public async Task<ActionResult<List<IPermission>>> GetAll(CancellationToken cancellationToken)
        {
	        var polynomApi = await GetApi(cancellationToken);
	        var permissionDataService = polynomApi.GetPermissionDataService();
			var permissions = await permissionDataService.GetAllAsync(cancellationToken);
            return new JsonResult(permissions);
        }
        
        [HttpPost("GetById")]
        public async Task<ActionResult<IPermission>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
	        var polynomApi = await GetApi(cancellationToken);
	        var permissionDataService = polynomApi.GetPermissionDataService();
            var permission = await permissionDataService.GetByIdAsync(request, cancellationToken);
            return new JsonResult(permission);
        }

        /// <summary>
        /// Only the cancellation token is passed to GetByLoginAsync, so the login it selects by is
        /// not taken from the request body.
        /// </summary>
        [HttpPost("GetByLogin")]
        public async Task<ActionResult<List<IPermission>>> GetByLogin(CancellationToken cancellationToken)
        {
	        var polynomApi = await GetApi(cancellationToken);
	        var permissionDataService = polynomApi.GetPermissionDataService();
			var permissions = await permissionDataService.GetByLoginAsync(cancellationToken);
            return new JsonResult(permissions);
        }

        /// <summary>
        /// Uses the same IGetByIdRequest as GetById but passes ObjectId and TypeId separately. It
        /// returns a list of IPermissionItem instead of one IPermission.
        /// </summary>
        [HttpPost("GetItemsById")]
        public async Task<ActionResult<List<IPermissionItem>>> GetItemsById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
	        var polynomApi = await GetApi(cancellationToken);
	        var permissionDataService = polynomApi.GetPermissionDataService();
			var permissions = await permissionDataService.GetItemsById(request.ObjectId, request.TypeId, cancellationToken);
            return new JsonResult(permissions);
        }

        /// <summary>
        /// Gets no input; the service builds the new permission itself, and that permission is
        /// serialized back.
        /// </summary>
        [HttpPost("Create")]
        public async Task<ActionResult<IPermission>> Create(CancellationToken cancellationToken)
        {
	        var polynomApi = await GetApi(cancellationToken);
	        var permissionDataService = polynomApi.GetPermissionDataService();
			var permission = await permissionDataService.CreateAsync(cancellationToken);
            return new JsonResult(permission);
        }

        [HttpPost("Update")]
        public async Task<ActionResult<IPermission>> Update(IUpdatePermissionRequest request, CancellationToken cancellationToken)
        {
	        var polynomApi = await GetApi(cancellationToken);
	        var permissionDataService = polynomApi.GetPermissionDataService();
			var permission = await permissionDataService.UpdateAsync(request, cancellationToken);
            return new JsonResult(permission);
        }

        /// <summary>
        /// Only request.ObjectId is forwarded. Ok() with no body follows a completed DeleteAsync.
        /// </summary>
        [HttpPost("Delete")]
        public async Task<ActionResult> Delete(IDeleteRequest request, CancellationToken cancellationToken)
        {
	        var polynomApi = await GetApi(cancellationToken);
	        var permissionDataService = polynomApi.GetPermissionDataService();
			await permissionDataService.DeleteAsync(request.ObjectId, cancellationToken);
            return Ok();
        }
    }
}
