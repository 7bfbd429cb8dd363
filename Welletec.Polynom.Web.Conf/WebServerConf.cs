using Welletec.Polynom.Web.Core.Interfaces;
using Welletec.Polynom.Web.Core.Settings;

namespace Welletec.Polynom.Web.Conf;

/// <summary>
/// Section "Authentication": signing keys and token lifetimes (minutes).
/// </summary>
public class AuthenticationConf : IAuthenticationSettings
{
    public const string SectionName = "Authentication";

    /// <summary>PEM file of the RSA private key; empty means a key file in the auth data folder.</summary>
    public string PrivateKeyPath { get; set; } = string.Empty;

    /// <summary>PEM file of the RSA public key; empty means the one beside the private key.</summary>
    public string PublicKeyPath { get; set; } = string.Empty;

    public int TokenExpires { get; set; }

    public int RefreshTokenExpires { get; set; }

    public string Issuer { get; set; } = "Welletec.Polynom.Web";

    public string Audience { get; set; } = "Welletec.Polynom.Web";
}

/// <summary>
/// Section "Sso": the single sign-on server.
/// </summary>
public class SsoConf : ISsoSettings
{
    public const string SectionName = "Sso";

    public bool Available { get; set; }

    public string Url { get; set; } = string.Empty;
}

/// <summary>
/// Section "AppServer": the Polynom application server the web server connects to.
/// </summary>
public class AppServerConf
{
    public const string SectionName = "AppServer";

    public string Address { get; set; } = "127.0.0.1";

    public string Port { get; set; } = "49001";
}

/// <summary>
/// Section "Server": the web server itself.
/// </summary>
public class ServerConf
{
    public const string SectionName = "Server";

    public string Identifier { get; set; } = Guid.Empty.ToString();
}
