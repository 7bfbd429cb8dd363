/*
 * Serves three read-only POST endpoints that return product information, the application server
 * configuration and the plugin list. Each action awaits one call on the injected common data
 * service and returns the result as JSON. Unlike the classification object controller, it does not
 * call GetApi, so no per-request API object is built before the call.
 */
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// The class-level Authorize is overridden by AllowAnonymous on every action, so all three
    /// endpoints currently answer unauthenticated callers.
    /// </summary>
    [ApiVersion("1")]
    [Authorize]
    public class CommonController : WebApiControllerBase
    {
        /// <summary>
        /// Comes from dependency injection through the constructor and is the only source these
        /// actions read from.
        /// </summary>
        private readonly ICommonDataService _commonDataService;

        public CommonController(IPolynomAuthorizationService authorizationService,
            IServiceProvider services,
            ICommonDataService commonDataService)
            : base(authorizationService, services)
        {
            _commonDataService = commonDataService;
        }        

        /// <summary>
        /// Получить информацию о ПО
        /// </summary>
        /// <param name="cancellationToken">Токен отмены задачи</param>
        /// <returns>Информация о ПО</returns>
        [AllowAnonymous]
        [HttpPost("GetAbout")]
        public async Task<ActionResult<IAboutResponse>> GetAbout(CancellationToken cancellationToken)
        {
            // JsonResult serializes the value as it is returned rather than through content
            // negotiation, so the response is always JSON.
            return new JsonResult(await _commonDataService.About(cancellationToken));
        }


        /// <summary>
        /// Получить параметры конфигурации сервера приложений
        /// </summary>
        /// <param name="cancellationToken">Токен отмены задачи</param>
        /// <returns>См. <see cref="IAppServerConfiguration"/></returns>
        [AllowAnonymous]
        [HttpPost("GetAppServerConfiguration")]
        public async Task<ActionResult<IAppServerConfiguration>> GetAppServerConfiguration(CancellationToken cancellationToken)
        {
            return new JsonResult(await _commonDataService.GetAppServerConfiguration(cancellationToken));
        }

        /// <summary>
        /// Получить список плагинов
        /// </summary>
        /// <param name="cancellationToken">Токен отмены задачи</param>
        /// <returns>Список плагинов <see cref="List{IPluginInfoResponse}"/></returns>
        [AllowAnonymous]
        [HttpPost("GetPluginsList")]
        public async Task<ActionResult<List<IPluginInfoResponse>>> GetPluginsList(CancellationToken cancellationToken)
        {
            return new JsonResult(await _commonDataService.GetPluginsList(cancellationToken));
        }
    }
}
