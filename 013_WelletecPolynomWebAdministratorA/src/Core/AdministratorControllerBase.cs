/*
 * Base class for the administrator API controllers. It routes each controller under
 * api/administrator/{controller name}, requires JSON in and out, and lets derived actions fetch
 * their request handler from the injected service provider.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Core.Interfaces;
using Welletec.Polynom.Web.Api.Common;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Administrator.Api.Core
{
    [Route("api/administrator/[controller]")]
    [ApiController]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ApiExplorerSettings(GroupName = "administrator")]
    [RequestValidation]
    public class AdministratorControllerBase : ControllerBase
    {
        public AdministratorControllerBase(IServiceProvider services)
        {
            Services = services;
        }

        public IServiceProvider Services { get; }

        protected THandler GetRequestHandler<THandler>()
            where THandler : IRequestHandler
        {
            // GetRequiredService throws if the handler type is not registered, so a missing
            // registration fails the request rather than returning null.
            return Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<THandler>(Services);
        }
    }
}
