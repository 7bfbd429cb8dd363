/*
 * Recursive JSON shape of a profile subtree: a named node, its child nodes and its parameters.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public record ProfileTreeNodeDto
{
    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// Both lists start empty, so a node built in code with no children serializes arrays, not
    /// null.
    /// </summary>
    [JsonPropertyName("nodes")]
    public List<ProfileTreeNodeDto> Nodes { get; set; } = new List<ProfileTreeNodeDto>();
    [JsonPropertyName("parameters")]
    public List<ProfileParameterDto> Parameters { get; set; } = new List<ProfileParameterDto>();
}
