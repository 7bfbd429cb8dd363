/*
 * Authenticates web requests against the Polynom server and issues JWT bearer access tokens with
 * refresh tokens. Every sign-in path (password, the library's technical account, SSO access token,
 * Windows principal) gets or creates a per-session IPolynomApi in _polynomApiService under a
 * session id and logs it in. It then calls SaveAuthorizedDataAsync to upsert the local
 * IdentityUser and store a refresh token, runs full-text search preparation on a best-effort
 * basis, and builds the reply with CreateResponse. Later calls reach the session through GetApi,
 * which falls back to library or SSO sign-in when no live session is found. UpdateTokenAsync
 * rotates refresh tokens only while the Polynom session is still registered, and SignOutAsync
 * drops the session from that registry.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Welletec.Common.Web;
using Welletec.Common.Web.Extensions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sessions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Login;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Welletec.Polynom.Web.Api.Data.Models.Sessions;
using Welletec.Polynom.Web.Api.Data.Requests.Login;
using Welletec.Polynom.Web.Api.Data.Responses;
using Welletec.Polynom.Web.Api.Identity.Validation;
using Welletec.Polynom.Web.Api.Identity.Core.Interfaces;
using Welletec.Polynom.Web.Api.Identity.Core.Models;
using Welletec.Polynom.Web.Conf;
using Welletec.Polynom.Web.Core.Interfaces;
using Welletec.Polynom.Web.Env;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Jwt;
using Welletec.Polynom.Web.Localization.Resources;
using IUser = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IUser;
using FluentValidation;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Web.Api.Identity.Services;

/// <summary>
/// Сервис для выполнения операций, связанных с аутентификацией и идентификацией.
/// </summary>
public class PolynomAuthorizationService : IPolynomAuthorizationService
{
    /// <summary>
    /// Prefix placed before the encrypted Windows user name to build the login that
    /// SignInBySystemAsync sends to Polynom.
    /// </summary>
    private const string PrefixUserName = "{C38FB90B-FD75-4EF2-A1C2-AA91E9E6CAEC}";

    #region Private fields

    /// <summary>
    /// Объект для логгирования событий.
    /// </summary>
    private readonly ILogger<PolynomAuthorizationService> _logger;

    /// <summary>
    /// Конфигурация приложения.
    /// </summary>
    private readonly IConfiguration _configuration;

    /// <summary>
    /// Сервис для взаимодействия с сервером Polynom.
    /// </summary>
    private readonly IPolynomApiService _polynomApiService;

    /// <summary>
    /// Сервис для анонимного взаимодействия с сервером Polynom.
    /// </summary>
    private readonly IAnonymousPolynomApiService _anonymousPolynomApiService;

    /// <summary>
    /// Контекст базы данных.
    /// </summary>
    private readonly IWebServerDbContext _context;

    /// <summary>
    /// Валидатор для проверки корректности полей запроса входа в систему.
    /// </summary>
    private readonly IValidator<SignInRequest> _signInRequestValidator;

    /// <summary>
    /// Сервис для доступа к контексту текущего веб-запроса.
    /// </summary>
    private readonly IHttpContextService _httpContextService;

    /// <summary>
    /// Сервис для работы с JWT токенами.
    /// </summary>
    private readonly IJwtTokenService _jwtTokenService;

    /// <summary>
    /// Сервис подготовки к полнотекстовому поску.
    /// </summary>
    private readonly FullTextSearchPrepareService _fullTextSearchPrepareService;

    /// <summary>
    /// Сервис для работы с пользовательскими хранилищами.
    /// </summary>
    private readonly PolynomStorageService _polynomStorageService;

    #endregion

    #region Constructors
    /// <summary>
    /// Конструктор класса.
    /// </summary>
    /// <param name="logger">Объект для логгирования событий.</param>
    /// <param name="configuration">Конфигурация приложения.</param>
    /// <param name="polynomApiService">Сервис для взаимодействия с сервером Polynom.</param>
    /// <param name="anonymousPolynomApiService">Сервис для анонимного взаимодействия с сервером Polynom.</param>
    /// <param name="context">Контекст базы данных.</param>
    /// <param name="signInRequestValidator">Валидатор для проверки корректности полей запроса входа в систему.</param>
    /// <param name="httpContextService">Сервис для доступа к контексту текущего веб-запроса.</param>
    /// <param name="jwtTokenService">Сервис для работы с JWT токенами.</param>
    /// <param name="fullTextSearchPrepareService">Сервис подготовки к полнотекстовому поску.</param>
    public PolynomAuthorizationService(ILogger<PolynomAuthorizationService> logger,
        IConfiguration configuration,
        IPolynomApiService polynomApiService,
        IAnonymousPolynomApiService anonymousPolynomApiService,
        IWebServerDbContext context,
        IValidator<SignInRequest> signInRequestValidator,
        IHttpContextService httpContextService,
        IJwtTokenService jwtTokenService,
        FullTextSearchPrepareService fullTextSearchPrepareService)
    {
        _logger = logger;
        _configuration = configuration;
        _polynomApiService = polynomApiService;
        _context = context;
        _signInRequestValidator = signInRequestValidator;
        _httpContextService = httpContextService;
        _anonymousPolynomApiService = anonymousPolynomApiService;
        _jwtTokenService = jwtTokenService;
        _fullTextSearchPrepareService = fullTextSearchPrepareService;
        // Unlike the other dependencies, the storage service is not injected; each instance of
        // this service builds its own from the same configuration.
        _polynomStorageService = new PolynomStorageService(_configuration);
    }
    #endregion

    /// <summary>
    /// Returns the session id of the current request as-is; it may be null or empty, so every
    /// caller checks it before use.
    /// </summary>
    private string GetAuthSessionId()
    {
        return _httpContextService.SessionId;
    }

    /// <summary>
    /// Возвращает признак того, что для текущего веб-запроса есть открытая сессия.
    /// </summary>
    public bool IsAuthenticated
    {
        get
        {
            // All three checks must pass in this order: the request is authenticated, an API is
            // registered under its session id, and that API still holds a live Polynom session.
            if (!_httpContextService.IsAuthenticated)
            {
                return false;
            }

            if (!_polynomApiService.TryGet(_httpContextService.SessionId, out var polynomApi))
            {
                return false;
            }

            if (!polynomApi.HasSession)
            {
                return false;
            }

            return true;
        }
    }

    /// <inheritdoc />
    public async Task<IPolynomApi> GetApi(CancellationToken cancellationToken)
    {
        var authSessionId = GetAuthSessionId();
        // A missing session id fails here, before the registry is touched or any fallback sign-in
        // is attempted.
        if (string.IsNullOrEmpty(authSessionId))
        {
            throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);
        }

        return await GetApi(authSessionId, cancellationToken);
    }

    /// <summary>
    /// Resolves the API for a session in a fixed order: a cached live session, then library
    /// sign-in, then SSO sign-in, and otherwise SessionNotFound.
    /// </summary>
    private async Task<IPolynomApi> GetApi(string sessionId, CancellationToken cancellationToken)
    {
        // The fast path: a registered API is reused only while HasSession is true, so a registered
        // but expired session falls through to the fallbacks below.
        if (_polynomApiService.TryGet(sessionId, out IPolynomApi? polynomApi) && polynomApi is { HasSession: true })
        {
            return polynomApi;
        }

        // In library mode the technical account logs in under the same session id, and the API is
        // then looked up again under that id; SignInByPasswordAsync throws if that login yields no
        // session.
        if (WebServerEnvironment.IsPolynomLibrary)
        {
            //Для библиотеки, входим под учёткой, чтобы получить токен
            await SignInLibraryAsync(sessionId, cancellationToken);

            if (_polynomApiService.TryGet(sessionId, out polynomApi))
            {
                return polynomApi;
            }
        }

        // With SSO, SignInBySso logs in with the request's access token under the request's own
        // session id, and the result is then looked up under sessionId.
        if (_httpContextService.UseSso)
        {
            await SignInBySso(new SignInBySsoRequest(), cancellationToken);

            if (_polynomApiService.TryGet(sessionId, out polynomApi))
            {
                return polynomApi;
            }
        }

        // Reached when no live session exists and neither fallback applies or neither left an API
        // registered under the id.
        throw new UnauthorizedException(ErrorStrings.SessionNotFound);
    }

    /// <inheritdoc />
    public void CheckAuthorization()
    {
        if (!IsAuthenticated)
        {
            throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);
        }
    }

    /// <summary>
    /// Возвращает объект, содержащий основную информацию о пользователе по его идентификатору.
    /// </summary>
    /// <param name="uid">Идентификатор пользователя.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    private async Task<IdentityUser?> GetIdentityUserAsync(string uid, CancellationToken cancellationToken)
    {
        // Returns the first local user whose Uid equals the Polynom user id, or null when there is
        // none.
        return await _context.Users.Where(i => i.Uid == uid).FirstOrDefaultAsync(cancellationToken);
    }

    /// <summary>
    /// Создаёт ответ на запрос аутентификации.
    /// </summary>
    /// <param name="user">Объект с информацией о пользователе.</param>
    /// <param name="api">API сервер Polynom.</param>
    /// <param name="refreshToken">Refresh токен.</param>
    private AuthResponse CreateResponse(IUser user, IPolynomApi api, RefreshToken refreshToken)
    {
        // Both the Polynom session id and the user id are normalized with JwtTokenTools before
        // they go into the access token, and the token is created with two empty lists.
        var sessionId = JwtTokenTools.NormalizeId(api.SessionId);
        var id = JwtTokenTools.NormalizeId(user.Id);
        var accessToken = _jwtTokenService.CreateAccessToken(sessionId, id, user.Login, new List<string>(),
            new List<string>());

        return CreateResponse(accessToken, refreshToken.Token);
    }

    /// <summary>
    /// Создаёт ответ на запрос аутентификации.
    /// </summary>
    /// <param name="accessToken">Доступ токен.</param>
    /// <param name="refreshToken">Refresh токен.</param>
    private AuthResponse CreateResponse(string accessToken, string refreshToken)
    {
        // TokenType is always "Bearer" and ExpiresIn always comes from the token service, so every
        // sign-in response has the same shape.
        var response = new AuthResponse
        {
            AccessToken = accessToken,
            TokenType = "Bearer",
            ExpiresIn = _jwtTokenService.TokenExpires,
            RefreshToken = refreshToken
        };

        return response;
    }

    /// <summary>
    /// Возвращает параметры аутентификации.
    /// </summary>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    public async Task<ISsoSettingsResponse> GetSsoSettings(CancellationToken cancellationToken)
    {
        await Task.CompletedTask;
        // When the configured SSO section maps to null, an empty SsoSettingsResponse is returned
        // so callers never receive null.
        var settings = _configuration.GetSsoConf().ToSsoSettingsResponse() ??
                       new SsoSettingsResponse();
        return settings;
    }

    /// <summary>
    /// Возвращает список хранилищ доступных для текущего пользователя.
    /// </summary>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    public async Task<List<IStorageDefinition>> GetStorageDefinitionsAsync(CancellationToken cancellationToken)
    {
        // The synchronous enumeration runs on the thread pool; the cancellation token only stops
        // the work if it is cancelled before the task starts.
        return await Task.Run(() => _polynomStorageService.GetSessionDefinitions()
            .Select(i => StorageDefinitionMapper.ToStorageDefinition(i))
            .ToList(), cancellationToken);
    }

    /// <summary>
    /// Возвращает полную информацию о текущем пользователе.
    /// </summary>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    public async Task<IUser?> GetCurrentUserAsync(CancellationToken cancellationToken = default)
    {
        await Task.CompletedTask;
        // GetApi throws UnauthorizedException when there is no session, so a null result here only
        // means the API has no current user.
        var api = await GetApi(cancellationToken);
        return api.CurrentUser;
    }

    /// <summary>
    /// Сохраняет данные об авторизованном пользователе в локальную базу данных веб-сервера.
    /// Данные содержат пользователя, параметры быстрых запросов из хранилища Polynom.
    /// </summary>
    /// <param name="user">Клиент Polynom с данными о пользователе и параметрах после авторизации.</param>
    /// <param name="useSso">Признак того, что необходимо использовать SSO вход.</param>
    /// <param name="api">API сервер Polynom.</param>
    /// <param name="storageId">Идентификатор хранилища на сервере Polynom.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    private async Task<RefreshToken> SaveAuthorizedDataAsync(IUser user, bool useSso, IPolynomApi api,
        Guid storageId, CancellationToken cancellationToken)
    {
        // Upserts the local user that matches the Polynom user and issues a new refresh token for
        // it; any failure is logged and rethrown as UnauthorizedException.
        try
        {
            var identityUser = await GetIdentityUserAsync(user.Id, cancellationToken);
            if (identityUser == null)
            {
                identityUser = new IdentityUser
                {
                    Uid = user.Id,
                    Login = user.Login,
                    IsAdministrator = user.IsAdministrator,
                    UseSso = useSso
                };
                _context.Users.Add(identityUser);
                // A new user is written at once, so the row exists before CreateRefreshToken is
                // called for it.
                await _context.SaveChangesAsync(cancellationToken);
            }
            else
            {
                // The existing row is overwritten with the current Polynom data, and UseSso
                // records which path this latest sign-in used.
                identityUser.Uid = user.Id;
                identityUser.Login = user.Login;
                identityUser.IsAdministrator = user.IsAdministrator;
                identityUser.UseSso = useSso;
                _context.Users.Update(identityUser);
            }

            var refreshToken = _jwtTokenService.CreateRefreshToken(identityUser, api.SessionId, storageId);
            // Saves the user update together with any changes the token service made in the same
            // context.
            await _context.SaveChangesAsync(cancellationToken);

            return refreshToken;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            // The original exception is wrapped, so callers only ever see UnauthorizedException
            // from this method.
            throw new UnauthorizedException(ex);
        }
    }

    /// <summary>
    /// Пересоздаёт RefreshToken.
    /// </summary>
    /// <param name="identityUser">Пользователь.</param>
    /// <param name="sessionId">Идентификатор сессии Polynom.</param>
    /// <param name="storageId">Идентификатор хранилища Polynom.</param>
    /// <param name="currentRefreshToken">Текущий токен обновления.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    private async Task<string> RecreateRefreshTokenAsync(IdentityUser identityUser, string sessionId, string storageId, RefreshToken currentRefreshToken, CancellationToken cancellationToken)
    {
        // Stored storage ids are strings; Guid.Parse throws FormatException for a malformed value,
        // and UpdateTokenAsync does not catch that exception.
        return await RecreateRefreshTokenAsync(identityUser, sessionId, Guid.Parse(storageId), currentRefreshToken,
            cancellationToken);
    }

    /// <summary>
    /// Пересоздаёт RefreshToken.
    /// </summary>
    /// <param name="identityUser">Пользователь.</param>
    /// <param name="sessionId">Идентификатор сессии Polynom.</param>
    /// <param name="storageId">Идентификатор хранилища Polynom.</param>
    /// <param name="currentRefreshToken">Текущий токен обновления.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    private async Task<string> RecreateRefreshTokenAsync(IdentityUser identityUser, string sessionId, Guid storageId, RefreshToken currentRefreshToken, CancellationToken cancellationToken)
    {
        // The new token is created first because its CreatedByIp and Token are copied onto the old
        // one, which chains each revoked token to its successor.
        var newRefreshToken = _jwtTokenService.CreateRefreshToken(identityUser, sessionId, storageId);

        currentRefreshToken.Revoked = DateTime.UtcNow;
        currentRefreshToken.RevokedByIp = newRefreshToken.CreatedByIp;
        currentRefreshToken.ReplacedByToken = newRefreshToken.Token;
        _context.RefreshTokens.Update(currentRefreshToken);

        // The revocation and the new token are saved by a single SaveChangesAsync call.
        await _context.SaveChangesAsync(cancellationToken);

        return newRefreshToken.Token;
    }

    /// <summary>
    /// Входит в соединение с хранилищем, используя указанный учётные данные.
    /// </summary>
    /// <param name="request">Данные запроса входа в систему.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    public async Task<IAuthResponse> SignInByPasswordAsync(ISignInRequest request, CancellationToken cancellationToken)
    {
        // The cast needs the concrete SignInRequest, and another ISignInRequest implementation
        // throws InvalidCastException; validation runs before any call to Polynom.
        var webRequest = (SignInRequest)request;
        _signInRequestValidator.ValidateAndThrowArgumentException(webRequest);

        // The storage id must parse as a Guid; the 32-digit "N" form produced by
        // SignInLibraryAsync is accepted.
        if (!Guid.TryParse(request.StorageId, out var storageUid))
        {
            throw new UnauthorizedException(ErrorStrings.InvalidStorageId);
        }

        // A null or None client type becomes ClientTypes.Client, and any other value is passed
        // through unchanged.
        var clientType = request.ClientType is null or ClientTypes.None
            ? ClientTypes.Client
            : request.ClientType.GetValueOrDefault(ClientTypes.Client);
        // An empty module name falls back to UiStrings.DefaultModuleName.
        var moduleName = string.IsNullOrEmpty(request.ModuleName)
            ? UiStrings.DefaultModuleName
            : request.ModuleName;
        // The API is created under the session id carried in the request, which is the id GetApi
        // later uses to find it.
        var api = _polynomApiService.Create(webRequest.SessionId);
        await api.LoginAsync(storageUid, request.Login, request.Password, true, clientType, moduleName, false,
            cancellationToken);
        // A login that returns without a session fails with an UnauthorizedException that carries
        // no message.
        if (!api.HasSession)
        {
            throw new UnauthorizedException();
        }

        // An InvalidObjectFault raised while reading the user or building the response is reported
        // as SessionTerminatedError.
        try
        {
            var user = api.CurrentUser;
            var refreshTokenData = await SaveAuthorizedDataAsync(user, false, api, storageUid, cancellationToken);

            // Full-text preparation errors are only logged, so sign-in still succeeds when
            // preparation fails.
            try
            {
                //Заполняем список слов для полнотекстового поиска
                await _fullTextSearchPrepareService.StartPrepareAsync(api);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Message}", ex.Message);
            }

            return CreateResponse(user, api, refreshTokenData);
        }
        catch (FaultException<InvalidObjectFault> ex)
        {
            _logger.LogError(ex, "{Message}", ex.Message);

            throw new UnauthorizedException(ErrorStrings.SessionTerminatedError);
        }
    }

    /// <summary>
    /// Входит в соединение с хранилищем под технологической учётной записью.
    /// </summary>
    public async Task<IAuthResponse> SignInLibraryAsync(string? sessionId, CancellationToken cancellationToken = default)
    {
        // Only the first storage definition is used; an empty list is reported as
        // InvalidStorageId.
        var storage = (await GetStorageDefinitionsAsync(cancellationToken)).FirstOrDefault();
        if (storage == null)
        {
            throw new UnauthorizedException(ErrorStrings.InvalidStorageId);
        }

        // The session id and the credentials fall back to built-in defaults when the caller or the
        // "Library" configuration section leaves them unset; the storage id is formatted with "N"
        // so it passes the Guid check later.
        SignInRequest request = new()
        {
            SessionId = sessionId ?? "72d168ebebb148349e9cd9f978ad7a8a",
            StorageId = storage.StorageId.ToString("N"),
            Login = _configuration["Library:Login"] ?? "admin",
            Password = _configuration["Library:Password"] ?? "<password>",
            ClientType = ClientTypes.Client,
            ModuleName = "Библиотека"
        };
        // Goes through the full password path, including validation, login, the local user upsert
        // and refresh-token creation.
        return await SignInByPasswordAsync(request, cancellationToken);
    }

    /// <summary>
    /// Входит в соединение с хранилищем, используя указанный токен доступа.
    /// </summary>
    /// <param name="request">Данные запроса входа в систему.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    public async Task<IAuthResponse> SignInByAccessTokenAsync(ISignInBySsoRequest? request,
        CancellationToken cancellationToken)
    {
        // In SSO mode the whole call is delegated to SignInBySso and the code below never runs.
        if (_httpContextService.UseSso)
        {
            return await SignInBySso(request, cancellationToken);
        }

        //Попытка использовать уже полученный ранее access token
        var sessionId = _httpContextService.SessionId;
        // Without a session id there is nothing to reuse, so the call fails with InvalidSessioId.
        if (string.IsNullOrEmpty(sessionId))
        {
            throw new UnauthorizedException(ErrorStrings.InvalidSessioId);
        }

        // Reuses a session that is already logged in, taking the storage id from the API rather
        // than from the request.
        if (_polynomApiService.TryGet(sessionId, out var api))
        {
            if (api.HasSession)
            {
                try
                {
                    var user = api.CurrentUser;
                    var refreshTokenData =
                        await SaveAuthorizedDataAsync(user, false, api, api.StorageId, cancellationToken);

                    try
                    {
                        //Заполняем список слов для полнотекстового поиска
                        await _fullTextSearchPrepareService.StartPrepareAsync(api);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "{Message}", ex.Message);
                    }

                    return CreateResponse(user, api, refreshTokenData);
                }
                catch (FaultException<InvalidObjectFault> ex)
                {
                    _logger.LogError(ex, "{Message}", ex.Message);

                    throw new UnauthorizedException(ErrorStrings.SessionTerminatedError);
                }
            }

            // A registered API whose session is gone is removed before the failure, so the next
            // sign-in starts with a fresh API.
            _polynomApiService.Remove(sessionId);
        }

        // Reached when no API is registered for the session or its session had ended.
        throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);
    }

    /// <summary>
    /// Входит в соединение с хранилищем, используя кеширование access token.
    /// Требуется использовать только для SSO.
    /// </summary>
    /// <param name="request">Данные запроса входа в систему.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    private async Task<IAuthResponse> SignInBySso(ISignInBySsoRequest? request,
        CancellationToken cancellationToken = default)
    {
        // SSO sign-in keys everything by the session id of the current request; an empty id fails
        // at once.
        var sessionId = _httpContextService.SessionId;
        if (string.IsNullOrEmpty(sessionId))
        {
            throw new UnauthorizedException(ErrorStrings.InvalidSessioId);
        }

        // The outer catches turn every failure into UnauthorizedException, including the
        // UnauthorizedException thrown inside, which the general catch rewraps using only its
        // message.
        try
        {
            //Попытка использовать уже полученный ранее access token
            if (_polynomApiService.TryGet(sessionId, out var polynomApi) &&
                polynomApi.HasSession)
            {
                // A live cached session is reused without a new login; the user is saved with
                // useSso set to true and full-text preparation is not started on this path.
                var user = polynomApi.CurrentUser;
                var refreshToken = await SaveAuthorizedDataAsync(user, true, polynomApi, polynomApi.StorageId,
                    cancellationToken);
                return CreateResponse(user, polynomApi, refreshToken);
            }

            // Any stale API is dropped before a new one is created under the same session id.
            _polynomApiService.Remove(sessionId);
            // The storage comes from the name in the request context, which is mapped to an id by
            // the storage service.
            var storageName = _httpContextService.StorageName;
            if (string.IsNullOrEmpty(storageName))
            {
                throw new UnauthorizedException(ErrorStrings.StorageNameCannotBeEmpty);
            }

            var storageId = _polynomStorageService.GetStorageId(storageName);
            // The access token is read from the request context; the request object supplies only
            // the client type and the module name.
            var accessToken = _httpContextService.AccessToken;
            if (string.IsNullOrEmpty(accessToken))
            {
                throw new UnauthorizedException(ErrorStrings.InvalidAccessToken);
            }

            // The request may be null here; the null-conditional checks then select
            // ClientTypes.Client and UiStrings.DefaultModuleName.
            var clientType = request?.ClientType is null or ClientTypes.None
                ? ClientTypes.Client
                : request.ClientType.GetValueOrDefault(ClientTypes.Client);
            var moduleName = string.IsNullOrEmpty(request?.ModuleName)
                ? UiStrings.DefaultModuleName
                : request.ModuleName;
            polynomApi = _polynomApiService.Create(sessionId);
            try
            {
                // A failed login is logged and rethrown with its message; the outer general catch
                // then logs it again and rewraps it.
                await polynomApi.LoginAsync(storageId, accessToken, clientType, moduleName, cancellationToken);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Message}", ex.Message);
                throw new UnauthorizedException(ex.Message);
            }

            // The API is removed when login leaves it without a session, so the registry keeps no
            // entry that has no session.
            if (!polynomApi.HasSession)
            {
                _polynomApiService.Remove(sessionId);
                throw new UnauthorizedException();
            }

            {
                var user = polynomApi.CurrentUser;
                var refreshTokenData =
                    await SaveAuthorizedDataAsync(user, true, polynomApi, storageId, cancellationToken);

                try
                {
                    //Заполняем список слов для полнотекстового поиска
                    await _fullTextSearchPrepareService.StartPrepareAsync(polynomApi);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "{Message}", ex.Message);
                }

                return CreateResponse(user, polynomApi, refreshTokenData);
            }
        }
        catch (FaultException<InvalidObjectFault> ex)
        {
            _logger.LogError(ex, "{Message}", ex.Message);

            throw new UnauthorizedException(ErrorStrings.SessionTerminatedError);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{Message}", ex.Message);

            throw new UnauthorizedException(ex.Message);
        }
    }

    /// <summary>
    /// Входит в соединение с хранилищем, используя данные Windows аутентификации текущего запроса.
    /// Требуется использовать только для обычного входа в систему без SSO.
    /// </summary>
    /// <param name="request">Данные запроса входа в систему.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    public async Task<IAuthResponse> SignInBySystemAsync(ISignInBySystemRequest request,
        CancellationToken cancellationToken = default)
    {
        // A missing storage id and an unparseable one both produce InvalidStorageId.
        if (string.IsNullOrEmpty(request.StorageId))
        {
            throw new UnauthorizedException(ErrorStrings.InvalidStorageId);
        }

        if (!Guid.TryParse(request.StorageId, out var storageId))
        {
            throw new UnauthorizedException(ErrorStrings.InvalidStorageId);
        }

        // The Windows principal name is required; its absence raises ArgumentNullException instead
        // of UnauthorizedException.
        var userName = _httpContextService.PrincipalUserName;
        if (string.IsNullOrEmpty(userName))
        {
            throw new ArgumentNullException(nameof(_httpContextService.PrincipalUserName));
        }

        var clientType = request.ClientType is null or ClientTypes.None
            ? ClientTypes.Client
            : request.ClientType.GetValueOrDefault(ClientTypes.Client);
        var moduleName = string.IsNullOrEmpty(request.ModuleName)
            ? UiStrings.DefaultModuleName
            : request.ModuleName;
        // The login is the constant prefix followed by the encrypted principal name, and it is
        // sent with a fixed password literal.
        var login = PrefixUserName +
                    CryptographyTools.EncryptText(userName);
        // Unlike the other paths, the API is created with a null session id instead of the
        // request's.
        var polynomApi = _polynomApiService.Create(null);
        await polynomApi.LoginAsync(storageId, login, "1", true, clientType, moduleName, true, cancellationToken);
        if (!polynomApi.HasSession)
        {
            throw new UnauthorizedException();
        }

        try
        {
            var user = polynomApi.CurrentUser;
            // The user is saved with useSso false, the same as in password sign-in.
            var refreshTokenData = await SaveAuthorizedDataAsync(user, false, polynomApi, storageId, cancellationToken);

            try
            {
                //Заполняем список слов для полнотекстового поиска
                await _fullTextSearchPrepareService.StartPrepareAsync(polynomApi);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Message}", ex.Message);
            }

            return CreateResponse(user, polynomApi, refreshTokenData);
        }
        catch (FaultException<InvalidObjectFault> ex)
        {
            _logger.LogError(ex, "{Message}", ex.Message);

            throw new UnauthorizedException(ErrorStrings.SessionTerminatedError);
        }
    }

    /// <summary>
    /// Отправка запроса на обновдление access токена на сервер SSO.
    /// </summary>
    /// <param name="accessToken">Доступ токен.</param>
    /// <param name="refreshToken">Refresh токен.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    private async Task<IAuthResponse> RequestSsoUpdateTokenAsync(string accessToken, string refreshToken, CancellationToken cancellationToken)
    {
        // An empty refresh token fails before any HTTP call is made.
        if (string.IsNullOrEmpty(refreshToken))
        {
            throw new UnauthorizedException(ErrorStrings.InvalidRefreshToken);
        }

        try
        {
            var ssoConf = _configuration.GetSsoConf();
            // A new HttpClient is created for each call and disposed on return; its base address
            // is the SSO URL from configuration.
            using var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(ssoConf.Url);
            // The current access token goes in the bearer header and the refresh token is sent as
            // the raw text/plain body of a PATCH to "api/auth".
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var url = UrlBuilder.Parse("api/auth");
            var content = new StringContent(refreshToken, System.Text.Encoding.UTF8, "text/plain");
            using var response = await httpClient.PatchAsync((string)url, content, cancellationToken);
            // A non-success status throws HttpRequestException, which the catch below logs and
            // rethrows.
            response.EnsureSuccessStatusCode();
            var responseModel =
                await response.Content.ReadFromJsonAsync<AuthResponse>(cancellationToken: cancellationToken);
            // An empty or null JSON body is treated as unauthorized.
            return responseModel ?? throw new UnauthorizedException();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{Message}", ex.Message);
            // The exception is rethrown unchanged, keeping its original type and stack trace.
            throw;
        }
    }

    /// <summary>
    /// Обновление jwt токена при наличии refresh токена.
    /// </summary>
    /// <param name="refreshToken">Refresh токен.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    public async Task<IAuthResponse> UpdateTokenAsync(string refreshToken,
        CancellationToken cancellationToken)
    {
        // An empty refresh token is rejected before the database is queried.
        if (string.IsNullOrEmpty(refreshToken))
        {
            throw new UnauthorizedException(ErrorStrings.InvalidRefreshToken);
        }

        try
        {
            // Finds the user that owns the given refresh token; a token that belongs to no user is
            // reported as InvalidRefreshToken.
            var identityUser = await _context.Users
                .Where(i => i.RefreshTokens.Any(t => t.Token == refreshToken))
                .FirstOrDefaultAsync(cancellationToken);
            if (identityUser == null)
            {
                throw new UnauthorizedException(ErrorStrings.InvalidRefreshToken);
            }

            // Picks the matching token from that user's collection; Single throws if more than one
            // token matches.
            var refreshTokenData = identityUser.RefreshTokens.Single(x => x.Token == refreshToken);
            // A token counts as expired when Expires is at or before the current UTC time, so a
            // token checked at exactly its expiry instant is rejected.
            if (refreshTokenData.Expires <= DateTime.UtcNow)
            {
                throw new UnauthorizedException(ErrorStrings.InvalidRefreshToken);
            }

            // A token that is already revoked, for example one replaced by an earlier rotation,
            // cannot be used again.
            if (refreshTokenData.Revoked != null)
            {
                throw new UnauthorizedException(ErrorStrings.InvalidRefreshToken);
            }

            // Refresh works only while the Polynom session recorded in the token is still
            // registered; otherwise the call fails with no message.
            if (!_polynomApiService.Contains(refreshTokenData.SessionId))
            {
                throw new UnauthorizedException();
            }

            // Rotation revokes the presented token and returns a new one for the same session and
            // storage.
            var newRefreshToken = await RecreateRefreshTokenAsync(identityUser, refreshTokenData.SessionId,
                refreshTokenData.StorageId, refreshTokenData, cancellationToken);
            // The access token reuses the stored session id and the user's Uid as they are, and
            // only AccessToken and RefreshToken are set in this response.
            var newAccessToken = _jwtTokenService.CreateAccessToken(refreshTokenData.SessionId, identityUser.Uid,
                identityUser.Login, new List<string>(), new List<string>());
            AuthResponse response = new()
            {
                AccessToken = newAccessToken,
                RefreshToken = newRefreshToken
            };

            return response;
        }
        catch (FaultException<InvalidObjectFault> ex)
        {
            _logger.LogError(ex, ex.Message);
            // Here an InvalidObjectFault maps to SessionTerminated, a different message from the
            // SessionTerminatedError used by the sign-in paths.
            throw new UnauthorizedException(ErrorStrings.SessionTerminated);
        }
    }

    /// <summary>
    /// Разрывает соединение с хранилищем.
    /// </summary>
    /// <param name="sessionId">Идентификатор сессии.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    private async Task SignOutAsync(string? sessionId,
        CancellationToken cancellationToken = default)
    {
        // A null or empty session id makes sign-out a no-op.
        if (string.IsNullOrEmpty(sessionId))
        {
            return;
        }

        // Sign-out only removes the API from the registry; this method makes no call to the
        // Polynom server.
        _polynomApiService.Remove(sessionId);
        await Task.CompletedTask;
    }

    /// <summary>
    /// Разрывает соединение с хранилищем.
    /// </summary>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    public async Task SignOutAsync(CancellationToken cancellationToken = default)
    {
        // Signing out without a live session does nothing and does not throw.
        if (!IsAuthenticated)
        {
            return;
        }

        var id = GetAuthSessionId();
        await SignOutAsync(id, cancellationToken);
    }

    /// <summary>
    /// Возвращает анонимный API.
    /// </summary>
    /// <param name="storageName">Имя хранилища.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    public async Task<IAnonymousPolynomApi> GetAnonymousApi(string storageName,
        CancellationToken cancellationToken = default)
    {
        await Task.CompletedTask;
        // A storage name in the request context takes priority over both the current session and
        // the parameter.
        if (!string.IsNullOrWhiteSpace(_httpContextService.StorageName))
        {
            return _anonymousPolynomApiService.GetApi(_httpContextService.StorageName);
        }

        // Otherwise the storage of the current session is used, looked up by its id to get the
        // display name.
        var sessionId = GetAuthSessionId();
        if (!string.IsNullOrEmpty(sessionId))
        {
            try
            {
                // GetApi may trigger a library or SSO sign-in here as a side effect.
                var api = await GetApi(sessionId, cancellationToken);
                var sessionDefinition = _polynomStorageService.GetSessionDefinitionById(api.StorageId);
                return _anonymousPolynomApiService.GetApi(sessionDefinition.DisplayName);
            }
            catch (Exception ex)
            {
                // Any failure while resolving through the session is only logged as a warning, and
                // the parameter is tried next.
                _logger.LogWarning(ex, "{Message}", ex.Message);
            }
        }

        // The parameter is the last resort; an empty or whitespace name produces
        // BadRequestException.
        if (string.IsNullOrWhiteSpace(storageName))
        {
            throw new BadRequestException(ErrorStrings.InvalidStorageName);
        }

        return _anonymousPolynomApiService.GetApi(storageName);
    }
}
