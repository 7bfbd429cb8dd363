using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses;

/// <summary>
/// The tokens a sign-in returns.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Responses.AuthResponse))]
public interface IAuthResponse
{
    string AccessToken { get; set; }

    string RefreshToken { get; set; }

    string TokenType { get; set; }

    int ExpiresIn { get; set; }
}

/// <summary>
/// Whether sign-in through the single sign-on server is offered, and its address.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Responses.SsoSettingsResponse))]
public interface ISsoSettingsResponse
{
    bool Available { get; set; }

    string Url { get; set; }
}

/// <summary>
/// The state of the background search.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Responses.SearchStatusResponse))]
public interface ISearchStatusResponse
{
    Enums.SearchStatusEnum Status { get; set; }
}
