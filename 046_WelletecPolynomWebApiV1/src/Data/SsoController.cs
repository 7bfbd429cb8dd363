using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// This class carries no [Authorize] attribute of its own, unlike the other controllers here.
    /// </summary>
    [ApiVersion("1")]
    public class SsoController : WebApiControllerBase
    {
        public SsoController(IPolynomAuthorizationService polynomAuthorizationService, IServiceProvider services)
            : base(polynomAuthorizationService, services) { }
        
        [HttpPost("GetSettings")]
        public async Task<ActionResult<ISsoSettingsResponse>> GetSettings(CancellationToken cancellationToken)
        {
            // This await only satisfies the async signature.
            await Task.CompletedTask;
            // The token is handed to GetSsoSettings, and the settings it gives are serialized
            // directly as JSON.
            return new JsonResult(await PolynomAuthorizationService.GetSsoSettings(cancellationToken));
        }
    }
}
