using Asp.Versioning;
using Welletec.Polynom.Web.Administrator.Api.Core;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Administrator.Api.Endpoints
{
    /// <inheritdoc />
    [ApiVersionNeutral]
    public class CommonController : AdministratorControllerBase
    {
        /// <inheritdoc />
        public CommonController(IServiceProvider services)
            : base(services)
        {
        }
    }
}
