/*
 * Profile request carrying a list of whole subtrees, each node possibly nesting further nodes and
 * parameters.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public record ProfilesTreeNodeRequestDto : ProfilesRequestDto
{
    [JsonPropertyName("nodes")]
    public List<ProfileTreeNodeDto> Nodes { get; set; } = new List<ProfileTreeNodeDto>();
}
