/*
 * Issues access and refresh tokens for the api. Token building is delegated to JwtTokenTools with
 * the authentication configuration, which is read again on every property access. Lifetimes fall
 * back to AuthenticationConst defaults when the configured value is zero or negative.
 * CreateRefreshToken only stages the new token and the updated user in the database context;
 * nothing is saved here, so the caller must save the same scoped context afterwards.
 */
using System;
using System.Collections.Generic;

using Welletec.Polynom.Web.Api.Identity.Core.Interfaces;
using Welletec.Polynom.Web.Api.Identity.Core.Models;
using Welletec.Polynom.Web.Conf;
using Welletec.Polynom.Web.Core.Interfaces;
using Welletec.Polynom.Web.Env;
using Welletec.Polynom.Web.Jwt;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Web.Api.Identity.Services;

/// <summary>
/// Сервис работы с токенами доступа api.
/// </summary>
public class JwtTokenService : IJwtTokenService
{
    #region Конструктор

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="configuration">Конфигурация.</param>
    /// <param name="httpContextService">Сервис контекста http.</param>
    /// <param name="dbContext">Основной контекст работы с БД.</param>
    /// <param name="logger">Служба логирования.</param>
    public JwtTokenService(IConfiguration configuration,
        IHttpContextService httpContextService, IWebServerDbContext dbContext, ILogger<JwtTokenService> logger)
    {
        _configuration = configuration;
        _httpContextService = httpContextService;
        _dbContext = dbContext;
        _logger = logger;
    }

    #endregion

    #region Поля

    /// <summary>
    /// Сервис контекста http.
    /// </summary>
    private readonly IHttpContextService _httpContextService;

    /// <summary>
    /// Конфигурация.
    /// </summary>
    private readonly IConfiguration _configuration;

    /// <summary>
    /// Основной контекст работы с БД.
    /// </summary>
    private readonly IWebServerDbContext _dbContext;

    /// <summary>
    /// Служба логирования.
    /// </summary>
    private readonly ILogger<JwtTokenService> _logger;

    #endregion

    #region Свойства

    /// <summary>
    /// Конфигурация.
    /// </summary>
    private AuthenticationConf Config => _configuration.GetAuthenticationConf();

    /// <summary>
    /// Время жизни токена авторизации в минутах.
    /// </summary>
    public int TokenExpires => Config.TokenExpires <= 0
        ? AuthenticationConst.TokenExpires : Config.TokenExpires;

    /// <summary>
    /// Время жизни токена обновления в минутах.
    /// </summary>
    public int RefreshTokenExpires => Config.RefreshTokenExpires <= 0
        ? AuthenticationConst.RefreshTokenExpires : Config.RefreshTokenExpires;

    #endregion

    #region Методы

    /// <summary>
    /// Создает токен обращения к API.
    /// </summary>
    /// <param name="sessionId">Id сессии.</param>
    /// <param name="userUid">GUID пользователя.</param>
    /// <param name="login">Логин пользователя.</param>
    /// <param name="rolesIds">Идентификаторы ролей.</param>
    /// <param name="postIds">Идентификаторы должностей.</param>
    /// <returns>токен обращения к API.</returns>
    public string CreateAccessToken(string sessionId, string userUid,
        string login, IEnumerable<string> rolesIds, IEnumerable<string> postIds)
    {
        // Under the library environment the session id is not passed on, so GenerateLibraryToken
        // builds the token from the user data only.
        if (WebServerEnvironment.IsPolynomLibrary)
        {
            return JwtTokenTools.GenerateLibraryToken(Config, userUid, login, rolesIds, postIds);
        }

        return JwtTokenTools.CreateAccessToken(Config, sessionId, userUid, login, rolesIds, postIds);
    }

    /// <summary>
    /// Создает класс обновления токена.
    /// </summary>
    /// <param name="user">Пользователь.</param>
    /// <param name="sessionId">Id сессии.</param>
    /// <param name="storageId">Идентификатор обрабатываемого хранилища.</param>
    /// <returns>Класс обновления токена.</returns>
    public RefreshToken CreateRefreshToken(IdentityUser user, string sessionId, Guid storageId)
    {
        // Expiry is computed from RefreshTokenExpires. For example, a configured value of 0 falls
        // back to AuthenticationConst.RefreshTokenExpires minutes after now. The storage id is
        // normalized before it is stored, and the caller's remote IP is recorded.
        var refreshToken = new RefreshToken
        {
            SessionId = sessionId,
            StorageId = JwtTokenTools.NormalizeId(storageId),
            Token = JwtTokenTools.CreateRefreshToken(),
            Expires = DateTime.UtcNow.AddMinutes(RefreshTokenExpires),
            Created = DateTime.UtcNow,
            CreatedByIp = _httpContextService.GetRemoteIpAddress(),
            UserId = user.Id,
            IdentityUser = user
        };
        // The token is added both to the user's collection and to the RefreshTokens set, and the
        // user is marked as updated. This makes the context track the new row and its
        // relationship, but none of it is persisted by this method.
        user.RefreshTokens.Add(refreshToken);
        _dbContext.RefreshTokens.Add(refreshToken);
        _dbContext.Users.Update(user);

        // The returned instance is the tracked entity, so its Token value is what the client
        // receives and what is later stored.
        return refreshToken;
    }
    #endregion
}
