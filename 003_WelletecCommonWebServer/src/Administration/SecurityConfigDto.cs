using System.Text.Json.Serialization;
using Welletec.Common.Web.Swagger;

using JetBrains.Annotations;

namespace Welletec.Common.Web.Server.Administration;

/// <summary>
/// Настройки системы безопасности.
/// </summary>
[SwaggerExclude]
public record SecurityConfigDto
{
    /// <summary>
    /// Максимально допустимое количество неудачных попыток авторизации пользователя в административный интерфейс.
    /// </summary>
    [JsonPropertyName("maximumFaultLoginAttempts")]
    public uint MaximumFaultLoginAttempts { get; set; } = 3;

    /// <summary>
    /// Количество дней неактивности учетной записи пользователя, после которых запись блокируется.
    /// </summary>
    [JsonPropertyName("maximumInactivityDays")]
    public uint MaximumInactivityDays { get; set; } = 14;

    /// <summary>
    /// Имя учетной записи суперпользователя.
    /// </summary>
    [JsonPropertyName("superUser")]
    public string SuperUser { get; set; } = string.Empty;

    /// <summary>
    /// Пароль учетной записи суперпользователя.
    /// </summary>
    [JsonPropertyName("superUserPassword")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    [CanBeNull]
    public string? SuperUserPassword { get; set; }

    /// <summary>
    /// Параметры сложности паролей учетных записей пользователей.
    /// </summary>
    [JsonPropertyName("passwords")]
    public PasswordsConfigDto Passwords { get; set; } = new();
}
