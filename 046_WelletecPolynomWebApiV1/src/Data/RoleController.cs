/*
 * Serves version 1 read-only role lookups by id, by uid and as a full list, each resolving the
 * role data service through the API object from the base controller. The uid lookup forwards only
 * the request's Id. The full list is returned through Ok, so MVC content negotiation picks its
 * format.
 */
namespace Welletec.Polynom.Web.Api.V1.Data
{
    using System.Collections.Generic;
    using Asp.Versioning;
    using Welletec.Polynom.Web.Api.Common;
    using Welletec.Polynom.Web.Api.Core.Interfaces;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
    using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;

    [Authorize]
    [ApiVersion("1")]
    public class RoleController : WebApiControllerBase
    {
        public RoleController(IPolynomAuthorizationService authorizationService, IServiceProvider services)
            : base(authorizationService, services)
        {
        }




        [HttpPost]
        [Route("GetById")]
        public async Task<ActionResult<IRole>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
            // GetApi is awaited first because the role service comes from its result; the token
            // flows into both awaits.
            var data = await (await base.GetApi(cancellationToken)).GetRoleDataService().GetByIdAsync(request, cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("GetByUid")]
        public async Task<ActionResult<IRole>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
        {
            // Only request.Id reaches GetByUidAsync, so any other fields on the uid request are
            // ignored here.
            var data = await (await base.GetApi(cancellationToken)).GetRoleDataService().GetByUidAsync(request.Id, cancellationToken);
            return new JsonResult(data);
        }

        [HttpPost]
        [Route("GetAll")]
        public async Task<ActionResult<List<IRole>>> GetAll(CancellationToken cancellationToken)
        {
            var data = await (await base.GetApi(cancellationToken)).GetRoleDataService().GetAllAsync(cancellationToken);
            // Ok(data) lets the configured output formatters and the Accept header choose the
            // format, unlike the JsonResult used by the two lookups above.
            return Ok(data);
        }
    }
}
