/*
 * Handles sign-in for the administration interface, where the only account is the super user named
 * in the server configuration. Login checks the login and password hash against that
 * configuration, then creates a session and an access-token record in SessionsRepository. It
 * returns a token from JwtFactory together with a refresh GUID. Refresh and Exchange issue a new
 * token record for the same session, and GetSession reports that session. Logout deletes it.
 * Protected actions find their token or session through identifiers that HttpContext extension
 * methods read from the current request, so every endpoint depends on records that Login wrote
 * earlier.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories.DataModels;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Server.Cryptography;
using Welletec.Common.Web.Swagger;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Security.Claims;

namespace Welletec.Common.Web.Server.Administration
{
    /// <summary>
    /// Контроллер аутентификации и деаутентификации пользователя.
    /// </summary>
    [Route("/api/administration/auth")]
    [ApiController]
    [SwaggerExclude]
    [SwaggerTag("Administration")]
    internal class AuthenticationController : ControllerBase
    {
        #region Methods

        /// <summary>
        /// Создает новый экземпляр контроллера аутентификации и деаутентификации пользователя.
        /// </summary>
        /// <param name="logger">Средство ведения журнала.</param>
        /// <param name="serverConfig">Конфигурация сервера.</param>
        /// <param name="sessionsRepository">Репозиторий сессий в БД.</param>
        /// <param name="cryptographicKeysSource">Источник ключей шифрования и подписи.</param>
        public AuthenticationController(ILogger<AuthenticationController> logger,
                                        ServerConfig serverConfig,
                                        SessionsRepository sessionsRepository,
                                        CryptographicKeysSource cryptographicKeysSource)
        {
            // ASP.NET Core supplies these dependencies when it creates the controller. They are
            // only stored here, and each action reads them without changing them.
            _Logger = logger;
            _ServerConfig = serverConfig;
            _SessionsRepository = sessionsRepository;
            _CryptographicKeysSource = cryptographicKeysSource;
        }


        /// <summary>
        /// Аутентифицирует пользоватиля по логину и паролю.
        /// </summary>
        /// <param name="request">Данные запроса аутентификации.</param>
        /// <param name="cancellationToken">Маркер отмены.</param>
        /// <returns>Результат аутентификации пользователя.</returns>
        /// <permission cref="ActionType.Login">Аутентификация пользователя в системе</permission>
        [HttpPost("login")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(204)]
        [ProducesResponseType(typeof(AuthErrorDto), 400)]
        [Action(ActionType.Login)]
        public async Task<ActionResult<AuthResponseDto>> Login([FromBody] AuthRequestDto request,
                                                                CancellationToken cancellationToken)
        {
            // An empty login and an empty password give the same
            // AuthenticationParametersAreNotSpecified error, and both are checked before any
            // configuration or repository access.
            if (string.IsNullOrEmpty(request.Login))
            {
                return BadRequest(new AuthErrorDto()
                {
                    Error = "invalid_request",
                    ErrorDescription = Resources.AuthenticationParametersAreNotSpecified
                });
            }

            if (string.IsNullOrEmpty(request.Password))
            {
                return BadRequest(new AuthErrorDto()
                {
                    Error = "invalid_request",
                    ErrorDescription = Resources.AuthenticationParametersAreNotSpecified
                });
            }

            // This is an exact, case-sensitive string comparison with the configured super-user
            // login. A wrong login and a wrong password both return InvalidLoginOrPassword, so the
            // response does not show which of the two failed.
            if (request.Login != _ServerConfig.Security.SuperUser)
            {
                return BadRequest(new AuthErrorDto()
                {
                    Error = "invalid_request",
                    ErrorDescription = Resources.InvalidLoginOrPassword
                });
            }

            // The plain password is never compared directly. Instead it goes through the same
            // PasswordHashGenerator.Create that ConfigurationController uses when it stores
            // SuperUserPassword. The match therefore depends on Create returning the same string
            // for the same password.
            string superUserPasswordHash = PasswordHashGenerator.Create(request.Password);

            if (superUserPasswordHash != _ServerConfig.Security.SuperUserPassword)
            {
                return BadRequest(new AuthErrorDto()
                {
                    Error = "invalid_request",
                    ErrorDescription = Resources.InvalidLoginOrPassword
                });
            }

            // A single timestamp feeds both CreationTime and ExpirationTime, so the two values are
            // exactly 10 minutes apart and ExpiresIn always comes out as 600.
            DateTime nowDateTime = DateTime.UtcNow;

            // The session keeps Guid.Empty as its user id. GetSession later returns that value as
            // the user Id and takes the login from configuration instead.
            var session = new Session()
            {
                Id = Guid.NewGuid(),
                UserId = Guid.Empty,
            };

            // The session is stored first so that the token's SessionId refers to an existing
            // record when Refresh, Exchange or GetSession later calls ReadAsync.
            await _SessionsRepository.CreateAsync(session, cancellationToken);

            var accessToken = new AccessToken
            {
                Id = Guid.NewGuid(),
                SessionId = session.Id,
                RefreshToken = Guid.NewGuid(),
                CreationTime = nowDateTime,
                ExpirationTime = nowDateTime.AddMinutes(10),
            };

            // Once the session exists, this write ignores the request's cancellation token, so a
            // cancelled request cannot leave a session without its token record.
            await _SessionsRepository.CreateAccessTokenAsync(accessToken, CancellationToken.None);

            // ExpiresIn is the gap between the two stored times in whole seconds: 10 minutes gives
            // 600. The "N" format writes the refresh GUID as 32 hex digits without hyphens, and
            // Refresh's Guid.TryParse accepts that form.
            var response = new AuthResponseDto()
            {
                AccessToken = JwtFactory.CreateForSuperUser(session, accessToken, _ServerConfig.Security.SuperUser, _CryptographicKeysSource.PrivateSecurityKey),
                ExpiresIn = (int)(accessToken.ExpirationTime - accessToken.CreationTime).TotalSeconds,
                RefreshToken = accessToken.RefreshToken.ToString("N"),
            };

            _Logger.LogInformation("Пользователь аутентифицировался в систему администрирования.");

            return Ok(response);
        }

        /// <summary>
        /// Деаутентифицирует пользователя и удаляет сессию.
        /// </summary>
        /// <param name="cancellationToken">Маркер отмены.</param>
        /// <returns>Результат деаутентификации пользователя.</returns>
        /// <permission cref="ActionType.Logout">Деаутентификация пользователя в системе</permission>
        [HttpPost("logout")]
        [Authorize(Roles = Roles.SuperUser)]
        [ProducesResponseType(204)]
        [ProducesResponseType(typeof(AuthErrorDto), 400)]
        [Action(ActionType.Logout)]
        public async Task<ActionResult> Logout(CancellationToken cancellationToken)
        {
            // GetSessionId returns Guid.Empty when the request carries no session identifier, and
            // that value is rejected here before anything is deleted.
            var sessionId = HttpContext.GetSessionId();

            if (sessionId == Guid.Empty)
            {
                return BadRequest(new AuthErrorDto()
                {
                    Error = "invalid_request",
                    ErrorDescription = Resources.SessionIdentifierIsNotSpecified
                });
            }

            // Deleting the session makes later Refresh, Exchange and GetSession calls for it fail
            // at the ReadAsync session lookup.
            await _SessionsRepository.DeleteAsync(sessionId, cancellationToken);

            _Logger.LogInformation("Пользователь деаутентифицировался из системы администрирования.");

            return NoContent();
        }

        /// <summary>
        /// Обновляет истекший токен доступа по refresh-токену.
        /// </summary>
        /// <param name="refreshToken">Refresh-токен.</param>
        /// <param name="cancellationToken">Маркер отмены.</param>
        /// <returns>Результат аутентификации пользователя.</returns>
        /// <permission cref="ActionType.UpdateAccessToken">Обновление токена доступа</permission>
        [HttpPost("refresh")]
        [Consumes("text/plain")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(AuthErrorDto), 400)]
        [ProducesResponseType(401)]
        [Action(ActionType.UpdateAccessToken)]
        public async Task<ActionResult<AuthResponseDto>> Refresh([FromBody] string refreshToken,
                                                                  CancellationToken cancellationToken)
        {
            // The refresh token arrives as the plain-text request body, and the current time is
            // taken once so the expiry check and the new token share it.
            var nowDateTime = DateTime.UtcNow;

            // A string that does not parse as a GUID in any format Guid.TryParse accepts is
            // rejected before the repository is queried.
            if (!Guid.TryParse(refreshToken, out var refreshTokenId))
            {
                return BadRequest(new AuthErrorDto()
                {
                    Error = "invalid_request",
                    ErrorDescription = Resources.RefreshTokenIsNotSpecifiedOrNotRecognized
                });
            }

            // The access-token record is found by its refresh GUID. Once Refresh has reissued a
            // token, the old GUID matches nothing, so each refresh token works only once.
            var accessToken = await _SessionsRepository.GetAccessTokenByRefreshTokenAsync(refreshTokenId, cancellationToken);

            if (accessToken == null)
            {
                return BadRequest(new AuthErrorDto()
                {
                    Error = "invalid_request",
                    ErrorDescription = Resources.RefreshTokenNotFound
                });
            }


            // Время жизни ссылки не должно превышать 3 дня.
            if (accessToken.ExpirationTime.AddDays(3) < nowDateTime)
            {
                // Удаляем устаревший токен.
                await _SessionsRepository.DeleteAccessTokenAsync(accessToken.Id, CancellationToken.None);

                // Refresh stays allowed for 3 days after the access token expired. For example, a
                // token that expired at 12:00 on day 1 can still be refreshed until 12:00 on day
                // 4. Past that point the record has already been deleted, so a retry with the same
                // refresh token gets RefreshTokenNotFound with status 400 instead of this 401.
                return Unauthorized(new AuthErrorDto()
                {
                    Error = "invalid_client",
                    ErrorDescription = Resources.RefreshTokenLifetimeExpired
                });
            }


            // The session is looked up after the age check. If it is gone, for example after
            // Logout, the request ends with 401 and the token record is left in place.
            var session = await _SessionsRepository.ReadAsync(accessToken.SessionId, cancellationToken);

            if (session == null)
            {
                return Unauthorized(new AuthErrorDto()
                {
                    Error = "invalid_request",
                    ErrorDescription = Resources.SessionNotFound
                });
            }

            // Старый токен доступа больше не может быть использован. Удаляем его и генерируем новый.
            await _SessionsRepository.DeleteAccessTokenAsync(accessToken.Id, CancellationToken.None);

            // The same object is reused, so SessionId is kept while Id, the refresh GUID and both
            // times are replaced. The old record was deleted above, so only this new one can be
            // found afterwards.
            accessToken.Id = Guid.NewGuid();
            accessToken.RefreshToken = Guid.NewGuid();
            accessToken.CreationTime = nowDateTime;
            accessToken.ExpirationTime = nowDateTime.AddMinutes(10);

            // The new record goes in with CancellationToken.None because the old record has
            // already been removed, and this write must finish for the session to keep a usable
            // token.
            await _SessionsRepository.CreateAccessTokenAsync(accessToken, CancellationToken.None);

            var response = new AuthResponseDto()
            {
                AccessToken = JwtFactory.CreateForSuperUser(session, accessToken, _ServerConfig.Security.SuperUser, _CryptographicKeysSource.PrivateSecurityKey),
                ExpiresIn = (int)(accessToken.ExpirationTime - accessToken.CreationTime).TotalSeconds,
                RefreshToken = accessToken.RefreshToken.ToString("N"),
            };

            // Unlike Login and Exchange, a successful refresh writes no log entry.
            return Ok(response);
        }

        /// <summary>
        /// Получает новый токен доступа по refresh-токену.
        /// </summary>
        /// <param name="cancellationToken">Маркер отмены.</param>
        /// <returns>Результат аутентификации пользователя.</returns>
        /// <permission cref="ActionType.ExchangeAccessToken">Запрос нового токена доступа</permission>
        [HttpPost("exchange")]
        [Authorize(Roles = Roles.SuperUser)]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(AuthErrorDto), 400)]
        [ProducesResponseType(401)]
        [Action(ActionType.ExchangeAccessToken)]
        public async Task<ActionResult<AuthResponseDto>> Exchange(CancellationToken cancellationToken)
        {
            // Exchange needs a valid super-user token in the request and takes that token's
            // identifier from HttpContext. Guid.Empty means none was found.
            var nowDateTime = DateTime.UtcNow;

            var accessTokenId = HttpContext.GetAccessTokenId();

            if (accessTokenId == Guid.Empty)
            {
                return BadRequest(new AuthErrorDto()
                {
                    Error = "invalid_request",
                    ErrorDescription = Resources.AccessTokenIdentifierIsNotSpecified
                });
            }

            // A token id that is present but has no stored record gives 400 here, whereas
            // GetSession answers the same case with 401.
            var accessToken = await _SessionsRepository.GetAccessTokenAsync(accessTokenId, cancellationToken);

            if (accessToken == null)
            {
                return BadRequest(new AuthErrorDto()
                {
                    Error = "invalid_request",
                    ErrorDescription = Resources.AccessTokenNotFound
                });
            }


            // Если время жизни токена истекло, просим аутентифицироваться заново.
            if (accessToken.ExpirationTime < nowDateTime)
            {
                // Exchange allows no grace period, unlike Refresh's 3 days: a token past
                // ExpirationTime is refused with 400, and the client has to log in again or use
                // Refresh.
                return BadRequest(new AuthErrorDto()
                {
                    Error = "invalid_client",
                    ErrorDescription = Resources.AccessTokenLifetimeExpired
                });
            }

            // The session must still exist, since the new token is issued for this same session
            // id.
            var session = await _SessionsRepository.ReadAsync(accessToken.SessionId, cancellationToken);

            if (session == null)
            {
                return BadRequest(new AuthErrorDto()
                {
                    Error = "invalid_request",
                    ErrorDescription = Resources.SessionNotFound
                });
            }

            // Генерируем новый токен доступа для той же сессии.
            accessToken.Id = Guid.NewGuid();
            // No delete call comes before this, unlike Refresh. The object only gets a new Id,
            // refresh GUID and times before it is saved, and SessionId stays the same.
            accessToken.RefreshToken = Guid.NewGuid();
            accessToken.CreationTime = nowDateTime;
            accessToken.ExpirationTime = nowDateTime.AddMinutes(10);

            // As in Login, this write does not depend on the request's cancellation token.
            await _SessionsRepository.CreateAccessTokenAsync(accessToken, CancellationToken.None);

            var response = new AuthResponseDto()
            {
                AccessToken = JwtFactory.CreateForSuperUser(session, accessToken, _ServerConfig.Security.SuperUser, _CryptographicKeysSource.PrivateSecurityKey),
                ExpiresIn = (int)(accessToken.ExpirationTime - accessToken.CreationTime).TotalSeconds,
                RefreshToken = accessToken.RefreshToken.ToString("N"),
            };

            // Successful Login and Exchange both write a log entry, each with its own message, so
            // the two ways of obtaining a token can be told apart.
            _Logger.LogInformation("Пользователь аутентифицировался в систему администрирования через обмен токена.");

            return Ok(response);
        }

        /// <summary>
        /// Возвращает сессию текущей аутентификации пользователя.
        /// </summary>
        /// <param name="cancellationToken">Маркер отмены.</param>
        /// <returns>Результат аутентификации пользователя.</returns>
        /// <permission cref="ActionType.GetSession">Получение сессии аутентификации пользователя</permission>
        [HttpPost("get-session")]
        [Authorize(Roles = Roles.SuperUser)]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(AuthErrorDto), 400)]
        [ProducesResponseType(typeof(AuthErrorDto), 401)]
        [Action(ActionType.GetSession)]
        public async Task<ActionResult<UserSessionDto>> GetSession(CancellationToken cancellationToken)
        {
            // GetSession runs the same checks as Exchange (identifier, stored token, expiry,
            // session) but changes nothing in the repository.
            var accessTokenId = HttpContext.GetAccessTokenId();

            if (accessTokenId == Guid.Empty)
            {
                return BadRequest(new AuthErrorDto()
                {
                    Error = "invalid_request",
                    ErrorDescription = Resources.AccessTokenIdentifierIsNotSpecified
                });
            }

            // The pattern match both tests for null and binds the result, so a missing record
            // becomes 401.
            if (await _SessionsRepository.GetAccessTokenAsync(accessTokenId, cancellationToken) is not AccessToken accessToken)
            {
                return Unauthorized(new AuthErrorDto()
                {
                    Error = "invalid_request",
                    ErrorDescription = Resources.AccessTokenNotFound
                });
            }


            // Если время жизни токена истекло, просим аутентифицироваться заново.
            if (accessToken.ExpirationTime < DateTime.UtcNow)
            {
                // Expiry is compared with the current UTC time. A token that passed ExpirationTime
                // even a moment ago is refused with 400.
                return BadRequest(new AuthErrorDto()
                {
                    Error = "invalid_client",
                    ErrorDescription = Resources.AccessTokenLifetimeExpired
                });
            }

            // The session is read by the SessionId stored on the token, not taken from the
            // request.
            if (await _SessionsRepository.ReadAsync(accessToken.SessionId, cancellationToken) is not Session session)
            {
                return BadRequest(new AuthErrorDto()
                {
                    Error = "invalid_request",
                    ErrorDescription = Resources.SessionNotFound
                });
            }

            // Id is the session's UserId, which Login sets to Guid.Empty, and Login comes from the
            // configured super-user name. Changing that configuration therefore changes the name
            // reported for sessions that already exist.
            var user = new UserDto()
            {
                Id = session.UserId,
                Login = _ServerConfig.Security.SuperUser
            };

            // Only the session id and the user are returned. Token times and the refresh token are
            // not part of this response.
            var response = new UserSessionDto()
            {
                Id = session.Id,
                User = user,
            };

            return Ok(response);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// These references are set once in the constructor and shared by every action of this
        /// controller instance.
        /// </summary>
        private readonly ILogger<AuthenticationController> _Logger;
        private readonly ServerConfig _ServerConfig;
        private readonly SessionsRepository _SessionsRepository;
        private readonly CryptographicKeysSource _CryptographicKeysSource;

        #endregion
    }
}
