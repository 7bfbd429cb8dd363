namespace Welletec.Polynom.Web.Jwt;

/// <summary>
/// Token lifetimes (minutes) used when the settings give none.
/// </summary>
public static class AuthenticationConst
{
    public const int TokenExpires = 60;

    public const int RefreshTokenExpires = 3 * 24 * 60;
}
