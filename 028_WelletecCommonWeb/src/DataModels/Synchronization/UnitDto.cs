using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels.Synchronization;

/// <summary>
/// Описание подразделения.
/// </summary>
public record UnitDto : DataModels.UnitDto
{
    /// <summary>
    /// Id во внешней системе.
    /// </summary>
    [JsonPropertyName("externalId")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]  
    public string ExternalId { get; set; } = string.Empty;

    /// <summary>
    /// Id родительского подразделения во внешней системе.
    /// </summary>
    [JsonPropertyName("externalParentId")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string? ExternalParentId { get; set; }

    /// <summary>
    /// Список значений атрибутов.
    /// </summary>
    [JsonPropertyName("attributes")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<AttributeValueDto>? Attributes { get; set; }
}
