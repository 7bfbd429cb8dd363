/*
 * Issues administrator access and refresh tokens from the authentication configuration. It also
 * manages a one-off registration password kept as a file in the server's auth data directory.
 * CreateRegistrationPassword writes a fresh refresh-token string to that file,
 * GetRegistrationPassword reads it back, and DeleteRegistrationPassword removes it.
 * GetRegistrationPassword needs the file to exist, so the password must be created first.
 */
using Microsoft.Extensions.Configuration;

using Welletec.Polynom.Web.Administrator.Core.Interfaces;
using Welletec.Polynom.Web.Administrator.Core.Models;
using Welletec.Polynom.Web.Conf;
using Welletec.Polynom.Web.Env;
using Welletec.Polynom.Web.Jwt;

namespace Welletec.Polynom.Web.Administrator.Identity;

/// <inheritdoc />
public class AdministratorJwtTokenService(IConfiguration configuration) : IAdministratorJwtTokenService
{
    private readonly IConfiguration _configuration = configuration;
    /// <summary>
    /// Recomputed on every access from WebServerEnvironment.AuthDataPath, always with the same file
    /// name.
    /// </summary>
    private string InterimPasswordFilePath => Path.Combine(WebServerEnvironment.AuthDataPath, "administrator.password");

    /// <summary>
    /// The configuration is re-read on every access. The lifetime properties replace non-positive
    /// values with defaults: a configured TokenExpires of 0 or -5 yields
    /// AuthenticationConst.TokenExpires, while 30 yields 30.
    /// </summary>
    private AuthenticationConf Conf
        => _configuration.GetAuthenticationConf();

    /// <inheritdoc cref="IAdministratorJwtTokenService.TokenExpires" />
    public int TokenExpires =>
        Conf.TokenExpires <= 0 ? AuthenticationConst.TokenExpires : Conf.TokenExpires;

    /// <inheritdoc cref="IAdministratorJwtTokenService.RefreshTokenExpires" />
    public int RefreshTokenExpires =>
        Conf.RefreshTokenExpires <= 0 ? AuthenticationConst.RefreshTokenExpires : Conf.RefreshTokenExpires;

    /// <inheritdoc cref="IAdministratorJwtTokenService.CreateToken" />
    public string CreateToken(AdministratorUser user)
        => JwtTokenTools.CreateAccessToken(Conf,
                                           JwtTokenTools.NormalizeId(Guid.NewGuid()),
                                           user.Uid,
                                           user.Login,
                                           null,
                                           null);

    /// <inheritdoc cref="IAdministratorJwtTokenService.CreateRefreshToken" />
    public string CreateRefreshToken()
        => JwtTokenTools.CreateRefreshToken();

    /// <inheritdoc cref="IAdministratorJwtTokenService.CreateRegistrationPassword()" />
    public void CreateRegistrationPassword()
        => File.WriteAllText(InterimPasswordFilePath, CreateRefreshToken());

    /// <inheritdoc cref="IAdministratorJwtTokenService.GetRegistrationPasswordPath"/>
    public string GetRegistrationPasswordPath()
        => InterimPasswordFilePath;

    /// <inheritdoc cref="IAdministratorJwtTokenService.GetRegistrationPassword()" />
    public string GetRegistrationPassword()
        => File.ReadAllText(InterimPasswordFilePath);

    /// <inheritdoc cref="IAdministratorJwtTokenService.DeleteRegistrationPassword()" />
    public void DeleteRegistrationPassword()
    {
        // The existence check makes the call do nothing when no password file is present, so it
        // can be repeated.
        if (File.Exists(InterimPasswordFilePath))
            File.Delete(InterimPasswordFilePath);
    }
}
