using System;

namespace Welletec.Common.Web.Server;

/// <summary>
/// All properties are init-only, so marking a session used means making a copy with "with";
/// CreatedAt defaults to local time at creation.
/// </summary>
internal record ChangePasswordSession
{
    /// <summary>
    /// Идентификатор польователя в Welletec.Common
    /// </summary>
    public Guid UserId { get; init; }
    /// <summary>
    /// Пароль польователя в Welletec.Common
    /// </summary>
    public string Password { get; init; } = string.Empty;
    /// <summary>
    /// Когда сгенерирован
    /// </summary>
    public DateTime CreatedAt { get; init; } = DateTime.Now;
    /// <summary>
    /// Флаг завершения Update-транзакции
    /// </summary>
    public bool IsUsed { get; init; } = false;
};
