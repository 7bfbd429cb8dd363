using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels.Synchronization;

/// <summary>
/// Описание модели должности.
/// </summary>
public record PostDto : DataModels.PostDto
{
    /// <summary>
    /// Id во внешней системе.
    /// </summary>
    [JsonPropertyName("externalId")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string ExternalId { get; set; } = string.Empty;

    /// <summary>
    /// Id головного подразделения во внешней системе.
    /// </summary>
    [JsonPropertyName("externalOrgUnitId")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string ExternalOrgUnitId { get; set; } = string.Empty;

    /// <summary>
    /// Список значений атрибутов.
    /// </summary>
    [JsonPropertyName("attributes")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<AttributeValueDto>? Attributes { get; set; }

    /// <summary>
    /// Идентификаторы ролей.
    /// </summary>
    [JsonPropertyName("roles")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<string>? Roles { get; set; }

    /// <summary>
    /// Список идентификаторов замещающих моделей должностей.
    /// </summary>
    [JsonPropertyName("deputies")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<string>? Deputies { get; set; }
}
