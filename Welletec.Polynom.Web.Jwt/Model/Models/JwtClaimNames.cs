namespace Welletec.Polynom.Web.Jwt.Model.Models;

/// <summary>
/// Claims the web server's access tokens carry.
/// </summary>
public static class JwtClaimNames
{
    public const string SessionId = "sid";
    public const string UserUid = "sub";
    public const string Login = "unique_name";
    public const string Role = "role";
    public const string Post = "post";
}
