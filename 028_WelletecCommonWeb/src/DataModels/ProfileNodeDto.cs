/*
 * JSON shape of one profile node: just its name, empty by default.
 */
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public record ProfileNodeDto
{
    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;
}
