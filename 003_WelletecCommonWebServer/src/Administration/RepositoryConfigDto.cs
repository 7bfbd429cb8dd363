using System.Text.Json.Serialization;
using Welletec.Common.Web.Swagger;

using JetBrains.Annotations;

namespace Welletec.Common.Web.Server.Administration;

/// <summary>
/// Настройки хранилища для управления конфигурацией сервера.
/// </summary>
[SwaggerExclude]
public record RepositoryConfigDto
{
    /// <summary>
    /// Полный путь к папке с репозиторием для управления конфигурацией.
    /// </summary>
    [JsonPropertyName("location")]
    [CanBeNull]
    public string Location { get; set; }
}
