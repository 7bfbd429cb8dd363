/*
 * Registers the administrator database context for dependency injection and, at start-up, migrates
 * its SQLite schema, deleting and rebuilding the database when migration fails.
 */
using Welletec.Polynom.Web.Administrator.Core.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Welletec.Polynom.Web.Administrator.Data;

public static class AdministratorIdentityDataExtensions
{
    public static void AddWebAdministratorDbContext(this IServiceCollection services)
    {
        services.AddDbContext<WebAdministratorDbContext>(options => { options.UseLazyLoadingProxies(); });
        services.AddScoped<IWebAdministratorDbContext, WebAdministratorDbContext>();
    }

    public static void CreatedDb(string[] args)
    {
        var factory = new WebAdministratorDbContextFactory();

        // The factory's context takes its provider and file path from OnConfiguring, and the using
        // disposes it after both attempts.
        using var context = factory.CreateDbContext(args);
        try
        {
            context.Migrate();
        }
        catch (Exception)
        {
            try
            {
                // Any exception from Migrate leads here, and rebuilding deletes all stored data;
                // if it also fails, the error is printed and rethrown.
                context.ReCreate();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }
    }
}
