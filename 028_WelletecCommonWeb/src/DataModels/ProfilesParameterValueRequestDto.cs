/*
 * Profile request carrying only a parameter value as a string, without name or type.
 */
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public record ProfilesParameterValueRequestDto : ProfilesRequestDto
{
    [JsonPropertyName("value")]
    public string Value { get; set; } = string.Empty;
}
