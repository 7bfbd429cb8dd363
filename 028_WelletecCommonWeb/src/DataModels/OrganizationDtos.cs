// Organization DTOs (users, units, posts, attributes, search) used by 003 and 001.
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public record UserDto
{
    [JsonPropertyName("id")] public Guid Id { get; set; } = Guid.Empty;
    [JsonPropertyName("login")] public string Login { get; set; } = string.Empty;
    [JsonPropertyName("password"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public string? Password { get; set; }
    [JsonPropertyName("firstName")] public string FirstName { get; set; } = string.Empty;
    [JsonPropertyName("middleName")] public string MiddleName { get; set; } = string.Empty;
    [JsonPropertyName("lastName")] public string LastName { get; set; } = string.Empty;
    [JsonPropertyName("description")] public string Description { get; set; } = string.Empty;
    [JsonPropertyName("email")] public string? Email { get; set; }
    [JsonPropertyName("phone")] public string? Phone { get; set; }
    [JsonPropertyName("photo"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public byte[]? Photo { get; set; }
    [JsonPropertyName("status")] public UserStatus Status { get; set; }
    [JsonPropertyName("isExternal")] public bool IsExternal { get; set; }
    [JsonPropertyName("mfa")] public byte Mfa { get; set; }
    [JsonPropertyName("isActive")] public bool IsActive { get; set; }
    [JsonPropertyName("attributes"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public List<AttributeValueDto>? Attributes { get; set; }
}

public record UnitDto
{
    [JsonPropertyName("id")] public Guid Id { get; set; } = Guid.Empty;
    [JsonPropertyName("name")] public string Name { get; set; } = string.Empty;
    [JsonPropertyName("description")] public string? Description { get; set; }
    [JsonPropertyName("parentId")] public Guid? ParentId { get; set; }
    [JsonPropertyName("code")] public string? Code { get; set; }
    [JsonPropertyName("phone")] public string? Phone { get; set; }
    [JsonPropertyName("webPage")] public string? WebPage { get; set; }
    [JsonPropertyName("path"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public List<UnitDto>? Path { get; set; }
    [JsonPropertyName("attributes"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public List<AttributeValueDto>? Attributes { get; set; }
}

public record PostDto
{
    [JsonPropertyName("id")] public Guid Id { get; set; } = Guid.Empty;
    [JsonPropertyName("unitId")] public Guid UnitId { get; set; }
    [JsonPropertyName("name")] public string Name { get; set; } = string.Empty;
    [JsonPropertyName("description")] public string? Description { get; set; }
    [JsonPropertyName("code")] public string? Code { get; set; }
    [JsonPropertyName("isManagerial")] public bool IsManagerial { get; set; }
    [JsonPropertyName("canHaveDeputies")] public bool CanHaveDeputies { get; set; }
    [JsonPropertyName("path"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public List<UnitDto>? Path { get; set; }
    [JsonPropertyName("attributes"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public List<AttributeValueDto>? Attributes { get; set; }
    [JsonPropertyName("users"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public List<UserDto>? Users { get; set; }
}

public record AttributeDto
{
    [JsonPropertyName("name")] public string Name { get; set; } = string.Empty;
    [JsonPropertyName("description")] public string? Description { get; set; }
    [JsonPropertyName("applicability")] public byte Applicability { get; set; }
}

public record AttributeValueDto
{
    [JsonPropertyName("name")] public string Name { get; set; } = string.Empty;
    [JsonPropertyName("value")] public string Value { get; set; } = string.Empty;
}

public record EntityDto
{
    [JsonPropertyName("id")] public Guid Id { get; set; }
    [JsonPropertyName("type")] public EntityType Type { get; set; }
    [JsonPropertyName("name")] public string Name { get; set; } = string.Empty;
}

public record EntitiesDto
{
    [JsonPropertyName("users")] public List<UserDto> Users { get; set; } = [];
    [JsonPropertyName("posts")] public List<PostDto> Posts { get; set; } = [];
    [JsonPropertyName("roles")] public List<RoleDto> Roles { get; set; } = [];
    [JsonPropertyName("units")] public List<UnitDto> Units { get; set; } = [];
}

public record FindUsersRequestDto
{
    [JsonPropertyName("filter")] public string Filter { get; set; } = string.Empty;
    [JsonPropertyName("ids"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public List<Guid>? Ids { get; set; }
    [JsonPropertyName("statuses"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public List<UserStatus>? Statuses { get; set; }
}

public record FindUnitsRequestDto
{
    [JsonPropertyName("filter")] public string Filter { get; set; } = string.Empty;
    [JsonPropertyName("ids"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public List<Guid>? Ids { get; set; }
}

public record FindRolesRequestDto
{
    [JsonPropertyName("filter")] public string Filter { get; set; } = string.Empty;
    [JsonPropertyName("ids"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public List<Guid>? Ids { get; set; }
}

public record UpdateUserPasswordRequestDto
{
    [JsonPropertyName("currentPassword")] public string? CurrentPassword { get; set; }
    [JsonPropertyName("newPassword")] public string NewPassword { get; set; } = string.Empty;
}
