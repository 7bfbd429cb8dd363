using Microsoft.Extensions.Configuration;

namespace Welletec.Polynom.Web.Conf;

/// <summary>
/// Reads the web server's settings sections; a missing section gives the defaults.
/// </summary>
public static class ConfigurationExtensions
{
    public static AuthenticationConf GetAuthenticationConf(this IConfiguration configuration) =>
        Get<AuthenticationConf>(configuration, AuthenticationConf.SectionName);

    public static SsoConf GetSsoConf(this IConfiguration configuration) =>
        Get<SsoConf>(configuration, SsoConf.SectionName);

    public static AppServerConf GetAppServerConf(this IConfiguration configuration) =>
        Get<AppServerConf>(configuration, AppServerConf.SectionName);

    public static ServerConf GetServerConf(this IConfiguration configuration) =>
        Get<ServerConf>(configuration, ServerConf.SectionName);

    private static T Get<T>(IConfiguration configuration, string section) where T : new() =>
        configuration.GetSection(section).Get<T>() ?? new T();
}
