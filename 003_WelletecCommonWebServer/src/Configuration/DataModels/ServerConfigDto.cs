/*
 * Mirrors the four server sections as public records with the same JSON keys, each created by
 * default so a missing key leaves a default section rather than null.
 */
using Welletec.Common.Web.Swagger;

using System.Text.Json.Serialization;

namespace Welletec.Common.Web.Server.Configuration.DataModels;

[SwaggerExclude]
public record ServerConfigDto
{
    [JsonPropertyName("repository")]
    public RepositoryConfigDto Repository { get; set; } = new();
    [JsonPropertyName("authentication")]
    public AuthenticationConfigDto Authentication { get; set; } = new();
    [JsonPropertyName("security")]
    public SecurityConfigDto Security { get; set; } = new();
    [JsonPropertyName("synchronization")]
    public SynchronizationConfigDto Synchronization { get; set; } = new();
}
