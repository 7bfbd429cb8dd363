using System.Text.Json.Serialization;
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Repositories;

/// <summary>
/// Класс RepositoryProcessDto описывает свойства объекта, содержащего информацию о процессе в котором будет недоступно хранилище данных.
/// </summary>
public record RepositoryProcessDto
{
    /// <summary>
    /// The JSON names state and message are the client contract. Message is never null when it is
    /// left unset.
    /// </summary>
    [JsonPropertyName("state")]
    public ProcessState State { get; set; }

    [JsonPropertyName("message")]
    public string Message { get; set; } = string.Empty;
}
