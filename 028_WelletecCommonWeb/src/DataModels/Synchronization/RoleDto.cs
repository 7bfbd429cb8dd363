using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels.Synchronization;

/// <summary>
/// Описание роли.
/// </summary>
public record RoleDto : DataModels.RoleDto
{
    /// <summary>
    /// Id во внешней системе.
    /// </summary>
    [JsonPropertyName("externalId")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string ExternalId { get; set; } = string.Empty;

    /// <summary>
    /// Список значений атрибутов.
    /// </summary>
    [JsonPropertyName("attributes")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<AttributeValueDto>? Attributes { get; set; }
}
