using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Asp.Versioning;
using Welletec.Polynom.Web.Administrator.Api.Core;
using Welletec.Polynom.Web.Administrator.Api.Handlers;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Responses.Auth;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Administrator.Api.Endpoints
{
    /// <inheritdoc />
    [ApiVersionNeutral]
    public class AuthController : AdministratorControllerBase
    {
        /// <inheritdoc />
        public AuthController(IServiceProvider services)
            : base(services)
        {
        }
        
        /// <summary>
        /// Выполнить регистрацию администратора
        /// </summary>
        /// <param name="request">Данные регистрации</param>
        /// <param name="cancellationToken">Токен проверки отмены задачи</param>
        [HttpPost("SignUp")]
        [Consumes("application/json")]
        public async Task<IActionResult> SignUp(
            IAdministratorSignUpRequest request,
            CancellationToken cancellationToken)
        {
            // The controller holds no logic; all checks, including authorization, are left to
            // AuthRequestHandler.
            await this.GetRequestHandler<AuthRequestHandler>().SignUp(request, cancellationToken);

            return Ok();
        }
        
        /// <summary>
        /// Выполнить вход администратора
        /// </summary>
        /// <param name="request">Данные входа</param>
        /// <param name="cancellationToken">Токен проверки отмены задачи</param>
        /// <remarks>Для последующей аутентификации требуется получить из ответа Cookie, эта куки будет автоматически устанавливаться с каждым запросом</remarks>
        [HttpPost("SignIn")]
        [Consumes("application/json")]
        [Produces("application/json")]
        public async Task<ActionResult<IAdministratorSignInResponse>> SignIn(
            IAdministratorSignInRequest request,
            CancellationToken cancellationToken)
        {
            // The handler's result is wrapped in JsonResult; the cookie the client needs for later
            // requests has to be set along the way.
            return new JsonResult(await this.GetRequestHandler<AuthRequestHandler>()
                .SignIn(request, cancellationToken));
        }
        
        /// <summary>
        /// Выполнить выход администратора
        /// </summary>
        /// <param name="cancellationToken">Токен проверки отмены задачи</param>
        [HttpDelete("SignOut")]
        public async Task<IActionResult> SignOut(CancellationToken cancellationToken)
        {
            // The route uses HTTP DELETE, so clients must call it with that verb and not GET.
            await this.GetRequestHandler<AuthRequestHandler>().SignOut(cancellationToken);

            return Ok();
        }

        /// <summary>
        /// Обновить токены администратора
        /// </summary>
        /// <param name="refreshToken">Refresh token</param>
        /// <param name="cancellationToken">Токен проверки отмены задачи</param>
        /// <remarks>Для последующей аутентификации требуется получить из ответа Cookie, эта куки будет автоматически устанавливаться с каждым запросом</remarks>
        [HttpPatch("UpdateToken")]
        [Consumes("text/plain")]
        [Produces("application/json")]
        [ProducesResponseType((int)HttpStatusCode.OK)]
        [ProducesResponseType((int)HttpStatusCode.Unauthorized)]
        public async Task<ActionResult<IAdministratorSignInResponse>> UpdateToken([FromBody] string refreshToken, CancellationToken cancellationToken)
        {
            // The refresh token comes as the raw text/plain body, not as JSON. The 401 response is
            // declared for a token that is rejected.
            return new JsonResult(await this.GetRequestHandler<AuthRequestHandler>()
                .UpdateToken(refreshToken, cancellationToken));
        }
        
        /// <summary>
        /// Проверить аутентифицирован ли администратор
        /// </summary>
        /// <param name="cancellationToken">Токен проверки отмены задачи</param>
        /// <returns>Признак аутентификации администратора</returns>
        [HttpGet("Registered")]
        [Produces("application/json")]
        public async Task<ActionResult<IRegisteredResponse>> Registered(CancellationToken cancellationToken)
        {
            // This needs no signed-in administrator before the call, so a client can find out
            // whether to show sign-up or sign-in.
            return new JsonResult(await this.GetRequestHandler<AuthRequestHandler>().Registered(cancellationToken));
        }

        /// <summary>
        /// Получить корректный путь до файла пароля БД
        /// </summary>
        /// <param name="cancellationToken">Токен проверки отмены задачи</param>
        /// <returns>Путь до файла для записи пароля</returns>
        [HttpGet("GetRegistrationPasswordPath")]
        [Produces("application/json")]
        public async Task<ActionResult<IRegistrationPasswordPathResponse>> GetRegistrationPasswordPath(CancellationToken cancellationToken)
        {
            // Returns where the database password file should be written, for use during
            // registration.
            return new JsonResult(await this.GetRequestHandler<AuthRequestHandler>().GetRegistrationPasswordPath(cancellationToken));
        }
    }
}
