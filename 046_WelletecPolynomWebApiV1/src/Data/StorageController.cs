/*
 * Reads and writes storage settings over HTTP POST behind class-level authorization; each action
 * awaits GetApi and then calls the storage data service reached through it.
 */
using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.StorageSettings;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    [Authorize]
    [ApiVersion("1")]
    public class StorageController : WebApiControllerBase
    {
        public StorageController(IPolynomAuthorizationService authorizationService, System.IServiceProvider services)
            : base(authorizationService, services) { }
        
        [HttpPost("GetStorageSettings")]
        public async Task<ActionResult<object>> GetStorageSettings(CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The read is declared as ActionResult<object>, so the signature says nothing about
            // the shape; JsonResult serializes whatever the service returns.
            var result = await api.GetStorageDataService().GetStorageSettings(cancellationToken);

            return new JsonResult(result);
        }

        [HttpPost("SetStorageSettings")]
        public async Task<ActionResult<IStorageSettingsResponse>> SetStorageSettings(ISetStorageSettingsRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The whole request goes to SetStorageSettings, and its IStorageSettingsResponse
            // result is sent back as JSON.
            var result = await api.GetStorageDataService().SetStorageSettings(request, cancellationToken);

            return new JsonResult(result);
        }
    }
}
