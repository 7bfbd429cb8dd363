using System.Collections.Generic;
using System.Text.Json.Serialization;

using Welletec.Extensions;

namespace Welletec.Common.Web.DataModels.Synchronization;

/// <summary>
/// User data transfer object.
/// </summary>
public record UserDto : DataModels.UserDto
{
    /// <summary>
    /// Starts empty rather than null, and WhenWritingDefault skips only null for a string, so an
    /// unset ExternalId is still written as "".
    /// </summary>
    private string externalId = string.Empty;

    /// <summary>
    /// These stay null until set and are then left out of the JSON; an empty list is still written,
    /// so the two can be told apart.
    /// </summary>
    private PasswordDataDto passwordData;

    private List<AttributeValueDto> attributes;

    private List<string> roles;

    private List<string> posts;

    /// <summary>
    /// Gets or sets the user's external ID.
    /// </summary>
    [JsonPropertyName("externalId")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string ExternalId
    {
        get => externalId;
        set => externalId = value;
    }

    /// <summary>
    /// Gets or sets the password data.
    /// </summary>
    [JsonPropertyName("passwordData")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public PasswordDataDto PasswordData
    {
        get => passwordData;
        set => passwordData = value;
    }

    /// <summary>
    /// Gets or sets the attributes.
    /// </summary>
    [JsonPropertyName("attributes")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<AttributeValueDto> Attributes
    {
        get => attributes;
        set => attributes = value;
    }

    /// <summary>
    /// Gets or sets the IDs of the associated roles.
    /// </summary>
    [JsonPropertyName("roles")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<string> Roles
    {
        get => roles;
        set => roles = value;
    }

    /// <summary>
    /// Gets or sets the IDs of the associated posts.
    /// </summary>
    [JsonPropertyName("posts")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<string> Posts
    {
        get => posts;
        set => posts = value;
    }
}
