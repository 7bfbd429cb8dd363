/*
 * Registers the administrator API's services in the dependency injection container.
 * ConfigureAdministratorApi is the only public entry point. It first adds identity, then maps the
 * storage and session repositories and the configuration and part-library services to their
 * interfaces, then adds request validators, and last the request handlers. Each registration made
 * here is scoped, so a DI scope gets one shared instance of each type.
 */
using Welletec.Polynom.Web.Administrator.Api.Core;
using Welletec.Polynom.Web.Administrator.Api.Handlers;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Services;
using Welletec.Polynom.Web.Administrator.Api.Repositories;
using Welletec.Polynom.Web.Administrator.Api.Service;
using Welletec.Polynom.Web.Administrator.Api.Validation.Requests;
using Welletec.Polynom.Web.Administrator.Identity;
using Microsoft.Extensions.DependencyInjection;

namespace Welletec.Polynom.Web.Administrator.Api
{
    /// <summary>
    /// AdministratorApiExtensions
    /// </summary>
    public static class AdministratorApiExtensions
    {
        /// <summary>
        /// Handlers are registered by their concrete class with no interface, so consumers must
        /// inject these classes directly. Replacing one means changing this registration.
        /// </summary>
        private static void AddAdministratorRequestHandlers(this IServiceCollection services)
        {
            services.AddScoped<AuthRequestHandler>();
            services.AddScoped<CommonRequestHandler>();
            services.AddScoped<StorageRequestHandler>();
            services.AddScoped<SessionRequestHandler>();
            services.AddScoped<EventRequestHandler>();
            services.AddScoped<ExternalAuthorizationHandler>();
            services.AddScoped<PartLibRequestHandler>();
        }

        /// <summary>
        /// ConfigureAdministratorApi
        /// </summary>
        /// <param name="services">Коллекция служб приложения.</param>
        public static void ConfigureAdministratorApi(this IServiceCollection services)
        {
            // Called as a plain static method rather than with extension syntax. Identity
            // registrations are added before everything else in this collection.
            AdministratorIdentityExtensions.AddAdministratorIdentity(services);
            services.AddScoped<IStorageRepository, StorageRepository>();
            services.AddScoped<ISessionRepository, SessionRepository>();
            services.AddScoped<IConfigurationService, ConfigurationService>();
            services.AddScoped<IPartLibService, PartLibService>();

            // Order only matters if the same service type is registered twice, because the later
            // registration is the one resolved for a single instance.
            services.AddWebAdministratorValidation();
            services.AddAdministratorRequestHandlers();
        }
    }
}
