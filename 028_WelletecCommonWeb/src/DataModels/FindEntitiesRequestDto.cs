/*
 * Request body for finding entities, serialized with System.Text.Json; Ids and Types are left out
 * of the JSON when null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public class FindEntitiesRequestDto
{
    [JsonPropertyName("ids"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<Guid>? Ids { get; set; }

    /// <summary>
    /// Defaults to an empty string, so "filter" is always written even when no filter is set.
    /// </summary>
    [JsonPropertyName("filter")]
    public string Filter { get; set; } = string.Empty;

    [JsonPropertyName("types"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<string>? Types { get; set; }
}
