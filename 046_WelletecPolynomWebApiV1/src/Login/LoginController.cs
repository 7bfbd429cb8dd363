/*
 * Exposes version 1 HTTP endpoints for listing storages, reading the signed-in user and storage,
 * fetching single sign-on settings, and signing in, refreshing tokens and signing out. Sign-in,
 * token and sign-out work goes to the authorization service held by the base controller, while
 * user and storage details come from the API object returned by the base class's GetApi. SignIn
 * chooses between library, access-token and password sign-in, and falls back from token to
 * password only when credentials were sent. Failed operating-system sign-ins are logged before the
 * exception is passed on.
 */
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sessions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Login;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Welletec.Polynom.Web.Core.Interfaces;
using Welletec.Polynom.Web.Env;
using Welletec.Polynom.Web.Exceptions;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Polynom.Web.Api.V1.Login
{
    [ApiVersion("1")]
    public class LoginController : WebApiControllerBase
    {
        /// <summary>
        /// Used only by SignInBySystem to record context about a failed sign-in.
        /// </summary>
        private readonly ILogger<LoginController> _logger;
        /// <summary>
        /// Tells SignIn whether the current request already carries an access token.
        /// </summary>
        private readonly IHttpContextService _httpContextService;

        /// <summary>
        /// The authorization service and service provider go to the base controller, which exposes
        /// the former as PolynomAuthorizationService for the sign-in endpoints.
        /// </summary>
        public LoginController(ILogger<LoginController> logger, IHttpContextService httpContextService, IPolynomAuthorizationService authorizationService, IServiceProvider services)
            : base(authorizationService, services)
        {
            _logger = logger;
            _httpContextService = httpContextService;
        }

        /// <summary>
        /// Получить список описаний хранилищ
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>Список IStorageDefinition</returns>
        [HttpGet("StorageDefinitions")]
        public async Task<ActionResult<List<IStorageDefinition>>> StorageDefinitions(CancellationToken cancellationToken)
            => new JsonResult(
                await base.PolynomAuthorizationService.GetStorageDefinitionsAsync(cancellationToken));

        /// <summary>
        /// Информация о залогиненом пользователе. 
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>IUser</returns>
        [Authorize]
        [HttpGet("CurrentUserInfo")]
        public async Task<ActionResult<IUser>> CurrentUserInfo(CancellationToken cancellationToken)
        {
            // The API object from GetApi supplies CurrentUser here and StorageInfo in
            // CurrentStorageInfo.
            var api = await GetApi(cancellationToken);
            await Task.CompletedTask;
            return new JsonResult(api.CurrentUser);
        }

        /// <summary>
        /// Информация о текущем хранилище сессии, к которому был осуществлен вход 
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>IStorageInfo</returns>
        [Authorize]
        [HttpGet("CurrentStorageInfo")]
        public async Task<ActionResult<IStorageInfo>> CurrentStorageInfo(CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            await Task.CompletedTask;
            return new JsonResult(api.StorageInfo);
        }

        /// <summary>
        /// Информация о сервере авторизации. Оставлено для совместимости.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Настройки сервера авторизации</returns>
        [HttpGet("SsoInfo")]
        public async Task<ActionResult<ISsoSettingsResponse>> SsoInfo(CancellationToken cancellationToken)
        {
            await Task.CompletedTask;
            // Settings are fetched from the authorization service on each call; the controller
            // caches nothing.
            return new JsonResult(await PolynomAuthorizationService.GetSsoSettings(cancellationToken));
        }

        /// <summary>
        /// Вход по логину и паролю. Либо по Id пользователя, которые сесть в заголовке запроса.
        /// </summary>
        /// <param name="request">Данные для входа</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Токен сессии для указанного местоположения.</returns>
        [HttpPost("SignIn")]
        [NoValidate]
        public async Task<ActionResult<IAuthResponse>> SignIn([FromBody] ISignInRequest request, CancellationToken cancellationToken)
        {
#pragma warning disable ASP0021
            // In the library environment the request body is ignored and the service is called
            // with a null request.
            if (WebServerEnvironment.IsPolynomLibrary)
            {
                return new JsonResult(
                    await PolynomAuthorizationService.SignInLibraryAsync(null, cancellationToken));
            }

            IAuthResponse result;
            // With an access token present, token sign-in is tried first. For example, a rejected
            // token sent with a login and a password falls through to password sign-in, while the
            // same token sent with an empty password rethrows the UnauthorizedException.
            if (this._httpContextService.HasAccessToken)
            {
                try
                {
                    result = await PolynomAuthorizationService.SignInByAccessTokenAsync(request,
                        cancellationToken);
                }
                catch (UnauthorizedException)
                {
                    // Fallback needs both credentials to be non-blank, and whitespace-only values
                    // count as missing. Only UnauthorizedException is caught, so any other failure
                    // propagates unchanged.
                    if (string.IsNullOrWhiteSpace(request.Login) ||
                        string.IsNullOrWhiteSpace(request.Password))
                    {
                        // Rethrowing with throw; keeps the original stack trace of the token
                        // sign-in failure.
                        throw;
                    }

                    result = await PolynomAuthorizationService.SignInByPasswordAsync(request, cancellationToken);
                }
            }
            else
            {
                // Without an access token, the credentials in the body are the only way in.
                result = await PolynomAuthorizationService.SignInByPasswordAsync(request, cancellationToken);
            }

            return new JsonResult(result);
#pragma warning restore ASP0021
        }

        /// <summary>
        /// Вход по системному ползователю ОС
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>Токен аутентификации</returns>
        [Authorize(AuthenticationSchemes = "Negotiate")]
        [HttpPost("SignInBySystem")]
        public async Task<ActionResult<IAuthResponse>> SignInBySystem(ISignInBySystemRequest request,
            CancellationToken cancellationToken)
        {
            // Reached only after the Negotiate scheme has authenticated the caller.
            try
            {
                return new JsonResult(
                    await PolynomAuthorizationService.SignInBySystemAsync(request, cancellationToken));
            }
            catch (Exception)
            {
                // Any exception is logged at Information level with the requested storage id and
                // the identity's name and authentication type, then rethrown unchanged; the
                // null-conditional reads stop the logging from throwing on a null request or
                // identity.
                _logger.LogInformation(
                    $"StorageId: {request?.StorageId}\r\nIdentity name: {HttpContext.User.Identity?.Name}\r\nAuthentication type: {HttpContext.User.Identity?.AuthenticationType}");
                throw;
            }
        }

        /// <summary>
        /// Обновить токен доступа
        /// </summary>
        [HttpPatch("UpdateToken")]
        [Consumes("text/plain")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(401)]
        public async Task<ActionResult<IAuthResponse>> UpdateToken([FromBody] string refreshToken,
            CancellationToken cancellationToken)
            => new JsonResult(await PolynomAuthorizationService.UpdateTokenAsync(refreshToken, cancellationToken));

        /// <summary>
        /// Завершить сессию
        /// </summary>
        /// <param name="cancellationToken"></param>
        [HttpDelete("SignOut")]
        public async Task<IActionResult> SignOut(CancellationToken cancellationToken)
        {
            // The authorization service ends the session; the endpoint answers 200 with no body
            // once it completes.
            await PolynomAuthorizationService.SignOutAsync(cancellationToken);
            return Ok();
        }
    }
}
