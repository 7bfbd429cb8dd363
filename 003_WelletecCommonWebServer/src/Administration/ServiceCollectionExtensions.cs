/*
 * Registers the configuration validator, session store and repository maintenance service as
 * singletons, so their in-memory state is shared across the application.
 */
namespace Welletec.Common.Web.Server.Administration;

internal static class ServiceCollectionExtensions
{
    public static IServiceCollection AddAdministration(this IServiceCollection services)
    {
        services.AddSingleton<Configuration.ConfigurationValidator>();
        services.AddSingleton<SessionsRepository>();
        services.AddSingleton<RepositoryMaintenanceService>();

        return services;
    }
}
