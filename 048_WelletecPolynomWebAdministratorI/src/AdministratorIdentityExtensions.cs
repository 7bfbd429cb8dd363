using Microsoft.Extensions.DependencyInjection;

using Welletec.Polynom.Web.Administrator.Core.Interfaces;

namespace Welletec.Polynom.Web.Administrator.Identity;
/// <summary>
/// Расширения для регистрации Identity.
/// </summary>
public static class AdministratorIdentityExtensions
{
    /// <summary>
    /// Регистрация идентификации в контейнере зависимостей.
    /// </summary>
    public static void AddAdministratorIdentity(this IServiceCollection services)
    {
        // Scoped lifetime gives each request its own instance, so a cached current user never
        // carries over between requests.
        services.AddScoped<IAdministratorAuthenticationService, AdministratorAuthenticationService>();
        services.AddScoped<IAdministratorJwtTokenService, AdministratorJwtTokenService>();
    }
}
