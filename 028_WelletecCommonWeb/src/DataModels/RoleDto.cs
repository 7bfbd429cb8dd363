/*
 * Role data as JSON, where every optional field is omitted when null.
 */
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public record RoleDto
{
    [JsonPropertyName("id")] public Guid Id { get; set; } = Guid.Empty;
    [JsonPropertyName("name")] public string Name { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to an empty string rather than null, so "description" is written unless it is set
    /// to null explicitly.
    /// </summary>
    [JsonPropertyName("description"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public string? Description { get; set; } = string.Empty;
    /// <summary>
    /// Nullable, so an unset flag is omitted instead of being sent as false.
    /// </summary>
    [JsonPropertyName("isSystem"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public bool? IsSystem { get; set; }
    /// <summary>
    /// Record equality compares these lists by reference, not by their contents.
    /// </summary>
    [JsonPropertyName("attributes"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public List<AttributeValueDto>? Attributes { get; set; }
    [JsonPropertyName("assignedTo"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public List<EntityDto>? AssignedTo { get; set; }
}
