using Welletec.Common.Web.Swagger;
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.Server.Configuration.DataModels;

/// <summary>
/// Mirrors SecurityConfig without the administrator credentials. An omitted inactivity limit
/// becomes 14 days here, while SecurityConfig leaves it at zero.
/// </summary>
[SwaggerExclude]
public record SecurityConfigDto
{
    /// <summary>
    /// Минимальная длина пароля.
    /// </summary>
    [JsonPropertyName("minimumPasswordLength")]
    public uint MinimumPasswordLength { get; set; }
    /// <summary>
    /// Максимально количество попыток входа.
    /// </summary>
    [JsonPropertyName("maximumFaultLoginAttempts")]
    public uint MaximumFaultLoginAttempts { get; set; }
    /// <summary>
    /// Максимальное количество дней неактивности.
    /// </summary>
    [JsonPropertyName("maximumInactivityDays")]
    public uint MaximumInactivityDays { get; set; } = 14;
}
