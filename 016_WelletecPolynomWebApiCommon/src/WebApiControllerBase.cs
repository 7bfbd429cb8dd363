/*
 * Base for the API controllers: applies a versioned route template, JSON-only request and response
 * types, automatic API behaviour and the RequestValidation filter to every derived controller. The
 * authorization service and service provider come in through the constructor, and GetApi passes
 * the caller's cancellation token to the authorization service to obtain the API object.
 */
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.Common
{
    /// <summary>
    /// Базовый контроллер WebApi
    /// </summary>
    [Route("api/v{version:apiVersion}/[controller]"), ApiController, Consumes("application/json"), Produces("application/json"), RequestValidation]
    public class WebApiControllerBase : ControllerBase
    {
        /// <summary>
        /// Сервис авторизации
        /// </summary>
        protected IPolynomAuthorizationService PolynomAuthorizationService { get; }

        /// <summary>
        /// Объект сервис-провайдер.
        /// </summary>
        public IServiceProvider Services { get; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public WebApiControllerBase(IPolynomAuthorizationService polynomAuthorizationService, IServiceProvider services)
        {
            PolynomAuthorizationService = polynomAuthorizationService;
            Services = services;
        }

        /// <summary>
        /// Получение объекта API.
        /// </summary>
        protected async Task<IPolynomApi> GetApi(CancellationToken cancellationToken)
        {
            // Each call asks the authorization service again; the controller keeps no copy of the
            // API object.
            return await PolynomAuthorizationService.GetApi(cancellationToken);
        }
    }
}
