/*
 * Defines the EF Core context over an SQLite file holding administrator users and their refresh
 * tokens, with helpers that apply migrations or delete and rebuild the database. The provider and
 * connection string are set in OnConfiguring, so the context works both from the DI registration
 * and from the design-time factory, whose options are empty.
 */
using Welletec.Polynom.Web.Administrator.Core.Interfaces;
using Welletec.Polynom.Web.Administrator.Core.Models;
using Welletec.Polynom.Web.Administrator.Data.Config;
using Welletec.Polynom.Web.Env;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace Welletec.Polynom.Web.Administrator.Data;

public sealed class WebAdministratorDbContext : DbContext, IWebAdministratorDbContext
{
    private static readonly string DbName = "WebAdministratorData.db";

    /// <summary>
    /// Evaluated on every access, giving for example Filename=&lt;auth data
    /// dir&gt;/WebAdministratorData.db, where the directory is the value returned by
    /// AuthDataPath.EnsureDirectory().
    /// </summary>
    private static string DbConnectionString => "Filename=" + Path.Combine(
        WebServerEnvironment.AuthDataPath.EnsureDirectory(),
        DbName);

    public WebAdministratorDbContext(DbContextOptions<WebAdministratorDbContext> options) : base(options)
    {
    }

    public DbSet<AdministratorUser> AdministratorUsers { get; set; } = null!;
    public DbSet<AdministratorRefreshToken> AdministratorRefreshTokens { get; set; } = null!;

    public void Migrate()
    {
        Database.Migrate();
    }

    public async Task MigrateAsync(CancellationToken cancellationToken = default)
    {
        await Database.MigrateAsync(cancellationToken);
    }

    public void ReCreate()
    {
        // Deleting first drops the stale schema; the migrations then build it again, so the next
        // start's Migrate finds their history.
        Database.EnsureDeleted();
        Database.Migrate();
    }

    public async Task ReCreateAsync(CancellationToken cancellationToken = default)
    {
        await Database.EnsureDeletedAsync(cancellationToken);
        await Database.MigrateAsync(cancellationToken);
    }

    protected override void OnConfiguring(DbContextOptionsBuilder options)
    {
        // Both events are logged instead of receiving their default handling; the command timeout
        // below is in seconds.
        options.ConfigureWarnings(b =>
        {
            b.Log(CoreEventId.ManyServiceProvidersCreatedWarning);
            b.Log(RelationalEventId.MultipleCollectionIncludeWarning);
        });

        options.UseSqlite(DbConnectionString, opts => { opts.CommandTimeout(30); });
    }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        // Each entity's mapping lives in its own configuration class.
        new AdministratorUserConfiguration().Configure(builder.Entity<AdministratorUser>());
        new AdministratorRefreshTokenConfiguration().Configure(builder.Entity<AdministratorRefreshToken>());

        base.OnModelCreating(builder);
    }
}
