using System.Text.Json.Serialization;

using Welletec.Common.Web.Swagger;

namespace Welletec.Common.Web.Server.Configuration.DataModels;

/// <summary>
/// Transfer copy of RepositoryConfig with the same JSON key, hidden from generated API docs.
/// </summary>
[SwaggerExclude]
public record RepositoryConfigDto
{
    /// <summary>
    /// Путь к корневому каталогу хранилища.
    /// </summary>
    [JsonPropertyName("location")]
    public string Location { get; set; }
}
