/*
 * Request body for finding posts: the filter text is always written, while a null Ids list is
 * dropped from the JSON.
 */
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public record FindPostsRequestDto
{
    [JsonPropertyName("filter")]
    public string Filter { get; set; } = string.Empty;

    [JsonPropertyName("ids"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<Guid>? Ids { get; set; }
}
