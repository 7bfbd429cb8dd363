/*
 * Registers the identity context with dependency injection and provides a startup helper. The
 * helper builds a context through the design-time factory, outside the container, and migrates the
 * SQLite database. If migrating fails, it falls back to a full rebuild.
 */
using Welletec.Polynom.Web.Api.Identity.Core.Interfaces;
using Welletec.Polynom.Web.Env;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.DependencyInjection;

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;

#nullable disable

namespace Welletec.Polynom.Web.Api.Identity.Data;

public static class WebServerIdentityDataExtensions
{
    public static void AddWebServerDbContext(this IServiceCollection services)
    {
        // Lazy-loading proxies are enabled here, and OnConfiguring adds the SQLite provider to the
        // same options. The context and its options are scoped.
        services.AddDbContext<WebServerDbContext>(options => options.UseLazyLoadingProxies(), ServiceLifetime.Scoped, ServiceLifetime.Scoped);
        // Registering the interface with its own implementation type means that, within one scope,
        // resolving IWebServerDbContext and WebServerDbContext yields two separate context
        // instances.
        services.AddScoped<IWebServerDbContext, WebServerDbContext>();
    }

    /// <summary>
    /// Any exception from migrating leads to deleting the file with all users and tokens and
    /// rebuilding it from the migrations. Only a failure of that rebuild is printed and rethrown.
    /// </summary>
    public static void CreatedDb(string[] args)
    {
        var dbfactory = new WebServerDbContextFactory();

        using var db = dbfactory.CreateDbContext(args);

        try
        {
            db.Migrate();
        }
        catch (Exception)
        {
            try
            {
                db.ReCreate();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }
    }
}
