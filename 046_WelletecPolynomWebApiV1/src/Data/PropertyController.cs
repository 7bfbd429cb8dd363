/*
 * Declares no actions of its own. It carries only the [Authorize] and version-1 attributes and
 * passes its constructor arguments on to WebApiControllerBase.
 */
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    [Authorize]
    [ApiVersion("1")]
    public class PropertyController : WebApiControllerBase
    {
        public PropertyController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : base(authorizationService, services)
        {
        }
    }
}
