/*
 * Builds the context outside dependency injection, for design-time tools and the startup helper.
 * The options are empty; OnConfiguring supplies the SQLite provider and path, so args has no
 * effect.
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

public class WebServerDbContextFactory : IDesignTimeDbContextFactory<WebServerDbContext>
{
    public WebServerDbContext CreateDbContext(string[] args)
    {
        var optionsBuilder = new DbContextOptionsBuilder<WebServerDbContext>();

        return new WebServerDbContext(optionsBuilder.Options);
    }
}
