/*
 * Registers the identity services with the dependency-injection container, all as scoped, so each
 * request scope gets its own instances that share that scope's other scoped services.
 */
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Identity.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Requests.Login;
using Welletec.Polynom.Web.Api.Identity.Services;
using Welletec.Polynom.Web.Api.Identity.Validation;
using FluentValidation;
using Welletec.Polynom.Web.Api.Plugins.Core;
using Microsoft.Extensions.DependencyInjection;
namespace Welletec.Polynom.Web.Api.Identity;

/// <summary>
/// Расширения идентификации api.
/// </summary>
public static class ApiIdentityExtensions
{
    /// <summary>
    /// Регистрирует в свегтсе зависимостей id services.
    /// </summary>
    /// <param name="services">сервис коллекции завсисмостей.</param>
    public static void ConfigureIdentity(this IServiceCollection services)
    {
        services.AddScoped<IPolynomAuthorizationService, PolynomAuthorizationService>();
        // Plugins resolve IPluginAuthorizationService, and the adapter wraps the
        // IPolynomAuthorizationService registered just above, so both interfaces act on the same
        // scoped instance.
        services.AddScoped<IPluginAuthorizationService, PluginAuthorizationServiceAdapter>();
        services.AddScoped<RefreshTokenCleanupService>();
        services.AddScoped<IPasswordHashGenerator, PasswordHashGenerator>();
        services.AddScoped<IJwtTokenService, JwtTokenService>();
        services.AddScoped<FullTextSearchPrepareService>();
        // Binds SignInRequestValidation as the FluentValidation validator for sign-in requests.
        services.AddScoped<IValidator<SignInRequest>, SignInRequestValidation>();
    }
}
