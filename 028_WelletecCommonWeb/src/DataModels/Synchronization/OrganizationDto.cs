using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels.Synchronization;

/// <summary>
/// Описание списков объектов.
/// </summary>
public record OrganizationDto
{
    /// <summary>
    /// Список основных атрибутов.
    /// </summary>
    [JsonPropertyName("attributes")]
    public List<AttributeDto>? Attributes { get; set; }

    /// <summary>
    /// Список ролей.
    /// </summary>
    [JsonPropertyName("roles")]
    public List<RoleDto>? Roles { get; set; }

    /// <summary>
    /// Список пользователей.
    /// </summary>
    [JsonPropertyName("users")]
    public List<UserDto>? Users { get; set; }

    /// <summary>
    /// Список подразделений.
    /// </summary>
    [JsonPropertyName("units")]
    public List<UnitDto>? Units { get; set; }

    /// <summary>
    /// Список моделей должностей.
    /// </summary>
    [JsonPropertyName("posts")]
    public List<PostDto>? Posts { get; set; }
}
