namespace Welletec.Polynom.Web.Core.Interfaces;

/// <summary>
/// Публикатор токена доступа.
/// </summary>
public enum AccessTokenPublishers
{
    /// <summary>
    /// Не определено.
    /// </summary>
    None,

    /// <summary>
    /// Публикуется через опубликованный эндпоинт приложения.
    /// </summary>
    Polynom,

    /// <summary>
    /// Публикуется через авторизацию попытки пользователя.
    /// </summary>
    Sso,
}

/// <summary>
/// Интерфейс сервиса для работы с HTTP.
/// </summary>
public interface IHttpContextService
{
    /// <summary>
    /// Получить IP адрес запроса.
    /// </summary>
    /// <returns>IP адрес запроса.</returns>
    string GetRemoteIpAddress();

    /// <summary>
    /// Признак того, аутентифицирован ли пользователь.
    /// </summary>
    bool IsAuthenticated { get; }

    /// <summary>
    /// Признак наличия токена доступа.
    /// </summary>
    bool HasAccessToken { get; }

    /// <summary>
    /// Публикатор токена доступа.
    /// </summary>
    AccessTokenPublishers? AccessTokenPublisher { get; }

    /// <summary>
    /// Признак использования SSO.
    /// </summary>
    bool UseSso { get; }

    /// <summary>
    /// Токен доступа.
    /// </summary>
    string AccessToken { get; }

    /// <summary>
    /// Уникальный идентификатор пользователя.
    /// </summary>
    string UserUid { get; }

    /// <summary>
    /// Имя пользователя.
    /// </summary>
    string PrincipalUserName { get; }

    /// <summary>
    /// Идентификатор сессии авторизации.
    /// </summary>
    string SessionId { get; }

    /// <summary>
    /// Используемое имя хранилища данных.
    /// </summary>
    string StorageName { get; }
}
