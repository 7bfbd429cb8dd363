/*
 * Profile request carrying a whole parameter, which starts as an empty parameter rather than null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public record ProfilesParameterRequestDto : ProfilesRequestDto
{
    [JsonPropertyName("parameter")]
    public ProfileParameterDto Parameter { get; set; } = new ProfileParameterDto();
}
