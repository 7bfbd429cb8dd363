// Authentication DTOs used by 003 AuthenticationController, 001 AuthenticationClient.
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public record AuthRequestDto
{
    [JsonPropertyName("login")] public string? Login { get; set; }
    [JsonPropertyName("password")] public string? Password { get; set; }
    [JsonPropertyName("isEncrypted")] public bool? IsEncrypted { get; set; }
    [JsonPropertyName("productsKitId")] public Guid? ProductsKitId { get; set; }
    [JsonPropertyName("auth2Response"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public Auth2ResponseDto? Auth2Response { get; set; }
    [JsonPropertyName("auth2RegistrationResponse"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public Auth2RegistrationResponseDto? Auth2RegistrationResponse { get; set; }
}

public record AuthResponseDto
{
    [JsonPropertyName("access_token")] public string AccessToken { get; set; } = string.Empty;
    [JsonPropertyName("expires_in")] public int ExpiresIn { get; set; }
    [JsonPropertyName("refresh_token")] public string RefreshToken { get; set; } = string.Empty;
}

public record AuthErrorDto
{
    [JsonPropertyName("error")] public string Error { get; set; } = string.Empty;
    [JsonPropertyName("error_description")] public string? ErrorDescription { get; set; }
}

public record AuthChangePasswordRequestDto
{
    [JsonPropertyName("sessionId")] public Guid SessionId { get; set; }
    [JsonPropertyName("newPassword")] public string NewPassword { get; set; } = string.Empty;
}

public record AuthNewPasswordRequestDto
{
    [JsonPropertyName("sessionId")] public Guid SessionId { get; set; }
}

public record Auth2RequestDto
{
    [JsonPropertyName("sessionId")] public Guid SessionId { get; set; }
    [JsonPropertyName("payload")] public string Payload { get; set; } = string.Empty;
    [JsonPropertyName("certificateThumbprint")] public string CertificateThumbprint { get; set; } = string.Empty;
}

public record Auth2ResponseDto
{
    [JsonPropertyName("sessionId")] public Guid SessionId { get; set; }
    [JsonPropertyName("signedPayload")] public string SignedPayload { get; set; } = string.Empty;
}

public record Auth2RegistrationRequestDto
{
    [JsonPropertyName("sessionId")] public Guid SessionId { get; set; }
    [JsonPropertyName("payload")] public string Payload { get; set; } = string.Empty;
    [JsonPropertyName("expiredAt")] public DateTime ExpiredAt { get; set; }
}

public record Auth2RegistrationResponseDto
{
    [JsonPropertyName("sessionId")] public Guid SessionId { get; set; }
    [JsonPropertyName("certificate")] public string Certificate { get; set; } = string.Empty;
    [JsonPropertyName("signedPayload")] public string SignedPayload { get; set; } = string.Empty;
}

public record UserSessionDto
{
    [JsonPropertyName("id")] public Guid Id { get; set; }
    [JsonPropertyName("user")] public UserDto User { get; set; } = new();
    [JsonPropertyName("roles")] public List<RoleDto> Roles { get; set; } = [];
    [JsonPropertyName("posts")] public List<PostDto> Posts { get; set; } = [];
    [JsonPropertyName("productsKit"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public ProductsKitDto? ProductsKit { get; set; }
}

public class PasswordDataDto
{
    [JsonPropertyName("algorithm")] public string Algorithm { get; set; } = string.Empty;
    [JsonPropertyName("salt")] public string Salt { get; set; } = string.Empty;
    [JsonPropertyName("iterations")] public int Iterations { get; set; }
}

public record ProblemDetailsDto
{
    [JsonPropertyName("type")] public string? Type { get; set; }
    [JsonPropertyName("title")] public string? Title { get; set; }
    [JsonPropertyName("status")] public int? Status { get; set; }
    [JsonPropertyName("errors")] public Dictionary<string, string[]>? Errors { get; set; }
}
