using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Config.Factory;
using Welletec.Polynom.Web.Api.Application.Core.Interfaces.RequestHandler;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;
using Welletec.Polynom.Web.Api.Data.Json;
using Welletec.Polynom.Web.Api.Data.Models.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using JsonOptions = Microsoft.AspNetCore.Http.Json.JsonOptions;

namespace Welletec.Polynom.Web.Api.Controllers.Common
{
    /// <summary>
    /// Api controller base.
    /// </summary>
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [RequestValidation]
    [Consumes("application/json")]
    [Produces("application/json")]
    public class WebApiControllerBase : ControllerBase
    {
        /// <summary>
        /// Forbidden for use as server ip address.
        /// </summary>
        private static List<string> _forbiddenIpAddresses = new()
        {
            "0.0.0.0",
            "127.0.0.1",
            "localhost",
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="WebApiControllerBase"/> class.
        /// </summary>
        /// <param name="polynomAuthorizationService"><see cref="IPolynomAuthorizationService"/>.</param>
        /// <param name="services">Services (dependency injection container).</param>
        public WebApiControllerBase(IPolynomAuthorizationService polynomAuthorizationService, IServiceProvider services)
        {
            // Both dependencies are kept unchecked; a null here fails only on first use.
            PolynomAuthorizationService = polynomAuthorizationService;
            Services = services;
        }

        /// <summary>
        /// Gets the json options.
        /// </summary>
        public JsonOptions JsonOptions
        {
            // Each access builds new options, so changes made by a caller never reach other
            // callers.
            get
            {
                return new JsonOptions
                {
                    SerializerOptions = 
                    {
                        PropertyNamingPolicy = System.Text.Json.JsonNamingPolicy.CamelCase,
                        PropertyNameCaseInsensitive = true,
                        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
                        ReadCommentHandling = System.Text.Json.JsonCommentHandling.Skip,
                        AllowTrailingCommas = true,
                        TypeInfoResolver = new PolymorphicTypeResolver()
                    },
                };
            }
        }

        protected IPolynomAuthorizationService PolynomAuthorizationService { get; }
        public IServiceProvider Services { get; }

        /// <summary>
        /// Gets the polynom api.
        /// </summary>
        /// <returns><see cref="IPolynomApi"/>.</returns>
        protected IPolynomApi GetApi()
        {
            return PolynomAuthorizationService.GetApi();
        }

        /// <summary>
        /// Gets the request handler.
        /// </summary>
        /// <typeparam name="THandler">The handler type.</typeparam>
        /// <returns>THandler handler.</returns>
        protected THandler GetRequestHandler<THandler>()
            where THandler : IRequestHandler
        {
            // Throws if THandler is not registered in the container.
            return Services.GetRequiredService<THandler>();
        }

        /// <summary>
        /// Срывает исключение, есди авторизация на сервере не пройдена.
        /// </summary>
        protected void CheckAuthorization()
        {
            // Throws when authorization on the server has not passed; the action then goes no
            // further.
            PolynomAuthorizationService.CheckAuthorization();
        }

        /// <summary>
        /// Gets AppServerConfiguration.
        /// </summary>
        /// <param name="cancellationToken">A cancellation token.</param>
        /// <returns>IAppServerConfiguration.</returns>
        protected async Task<IAppServerConfiguration> AppServerConfigurationAsync(CancellationToken cancellationToken)
        {
            // The configuration read and the interface lookup run on a pool thread; cancellation
            // only prevents a start, it does not interrupt a running lookup.
            var result = await Task.Run(() =>
            {
                // A missing service configuration is reported as FileNotFoundException.
                var configuration = ServiceConfigurationFactory.EnsureGet() ?? throw new FileNotFoundException();
                var ipAddresses = SystemTools.GetLocalIpAddress();

                // A wildcard or loopback address cannot be reached by clients, so the first local
                // address outside 192.168 is used instead; if every local address starts with
                // 192.168, Address becomes null.
                var address = IsIpAddressForbidden(configuration.Address)
                ? ipAddresses.FirstOrDefault(c => !c.StartsWith("192.168"))
                : configuration.Address;

                var result = new AppServerConfiguration()
                {
                    Address = address,
                    Port = configuration.Port,

                };
                return result;
            }, cancellationToken);

            return result;
        }

        /// <summary>
        /// Определяет по указанному ip адресу является ли он запрещенным для работы в качестве адреса сервера.
        /// </summary>
        /// <param name="ipAddress">IP адрес.</param>
        /// <returns>true, если ip адрес запрещен к использованию в качестве адреса получения подключений к серверу.</returns>
        private bool IsIpAddressForbidden(string ipAddress)
        {
            // Exact, case-sensitive match, so variants such as "LOCALHOST" or "::1" are not
            // treated as forbidden.
            return _forbiddenIpAddresses.Contains(ipAddress);
        }
    }
}
