using System.Text.Json.Serialization;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Swagger;

namespace Welletec.Common.Web.Server.Administration;

/// <summary>
/// Настройки сервера.
/// </summary>
[SwaggerExclude]
public record ServerConfigDto
{
    /// <summary>
    /// Настройки хранилища для управления конфигурацией сервера.
    /// </summary>
    [JsonPropertyName("repository")]
    public RepositoryConfigDto Repository { get; set; } = new();

    /// <summary>
    /// Настройки системы аутентификации администраторов.
    /// </summary>
    [JsonPropertyName("authentication")]
    public AuthenticationConfigDto Authentication { get; set; } = new();

    /// <summary>
    /// Настройки системы безопасности.
    /// </summary>
    [JsonPropertyName("security")]
    public SecurityConfigDto Security { get; set; } = new();

    /// <summary>
    /// Настройки системы межсерверной синхронизации данных.
    /// </summary>
    [JsonPropertyName("synchronization")]
    public SynchronizationConfigDto Synchronization { get; set; } = new();
}
