/*
 * Profile request adding a node name to the inherited product, user and path.
 */
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public record ProfilesNodeRequestDto : ProfilesRequestDto
{
    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;
}
