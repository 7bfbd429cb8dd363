using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;

namespace Welletec.Polynom.Web.Api.Data.Responses;

/// <summary>
/// The tokens a sign-in returns, named as OAuth names them.
/// </summary>
public class AuthResponse : IAuthResponse
{
    [JsonPropertyName("access_token")]
    public string AccessToken { get; set; }

    [JsonPropertyName("refresh_token")]
    public string RefreshToken { get; set; }

    [JsonPropertyName("token_type")]
    public string TokenType { get; set; } = "Bearer";

    [JsonPropertyName("expires_in")]
    public int ExpiresIn { get; set; }
}

public class SsoSettingsResponse : ISsoSettingsResponse
{
    public bool Available { get; set; }

    public string Url { get; set; } = string.Empty;
}

public class SearchStatusResponse : ISearchStatusResponse
{
    public SearchStatusResponse(Interfaces.Enums.SearchStatusEnum status)
    {
        Status = status;
    }

    public Interfaces.Enums.SearchStatusEnum Status { get; set; }
}
