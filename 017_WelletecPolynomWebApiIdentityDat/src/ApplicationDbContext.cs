using System.Data;
using Welletec.Polynom.Web.Api.Identity.Core.Interfaces;
using Welletec.Polynom.Web.Api.Identity.Core.Models;
using Welletec.Polynom.Web.Api.Identity.Data.Config;
using Welletec.Polynom.Web.Env;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;

#nullable disable

namespace Welletec.Polynom.Web.Api.Identity.Data;

public class SqlitePragmaInterceptor : DbConnectionInterceptor
{
    readonly ILogger<SqlitePragmaInterceptor> _logger;

    public SqlitePragmaInterceptor(ILogger<SqlitePragmaInterceptor> logger = null)
    {
        _logger = logger;
    }

    public override async Task ConnectionOpenedAsync(System.Data.Common.DbConnection connection, ConnectionEndEventData eventData, CancellationToken cancellationToken = default)
    {
        await base.ConnectionOpenedAsync(connection, eventData, cancellationToken);

        if (connection is not Microsoft.Data.Sqlite.SqliteConnection sqlite || sqlite.State != ConnectionState.Open)
            return;

        try
        {
            (string pragma, string logValue)[] pragmas =
            [
                ("PRAGMA journal_mode=WAL", "WAL"),
                ("PRAGMA synchronous=NORMAL", null),
                ("PRAGMA cache_size=-64000", null),
                ("PRAGMA temp_store=MEMORY", null),
            ];

            foreach (var (pragma, _) in pragmas)
            {
                using var command = sqlite.CreateCommand();
                command.CommandText = pragma;

                await command.ExecuteNonQueryAsync(cancellationToken);
            }
        }
        catch (Exception ex)
        {
            _logger?.LogWarning(ex, "Failed to apply SQLite PRAGMA settings");
        }
    }
}

public partial class WebServerDbContext : DbContext, IWebServerDbContext
{
    public static readonly string DbName = "WebServerData.db";
    /// <summary>
    /// Computed once, when the type is first used. It is a writable static and DbConnectionString
    /// reads it on each OnConfiguring, so assigning it before a context is configured moves that
    /// context to another file.
    /// </summary>
    public static string DbPath = Path.Combine(WebServerEnvironment.AuthDataPath.EnsureDirectory(true), DbName);

    static string DbConnectionString => $"Filename={DbPath}";

    public WebServerDbContext(DbContextOptions<WebServerDbContext> options)
        : base(options)
    {
    }

    public virtual DbSet<IdentityUser> Users { get; set; }

    public virtual DbSet<RefreshToken> RefreshTokens { get; set; }

    public IDbContextTransaction BeginTransaction(IsolationLevel isolationLevel) =>
        Database.BeginTransaction(isolationLevel);

    /// <summary>
    /// Uses RepeatableRead for every transaction started through this overload.
    /// </summary>
    public Task<IDbContextTransaction> BeginTransactionAsync(CancellationToken cancellationToken = default) =>
        Database.BeginTransactionAsync(IsolationLevel.RepeatableRead, cancellationToken);

    public Task<IDbContextTransaction> BeginTransactionAsync(IsolationLevel isolationLevel, CancellationToken cancellationToken = default) =>
        Database.BeginTransactionAsync(IsolationLevel.RepeatableRead, cancellationToken);

    public void Migrate() => Database.Migrate();

    public async Task MigrateAsync(CancellationToken cancellationToken = default) =>
        await Database.MigrateAsync(cancellationToken);

    /// <summary>
    /// Deletes the whole database file, including all users and tokens, then builds the schema by
    /// applying the migrations, so the next start's Migrate finds their history.
    /// </summary>
    public void ReCreate()
    {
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
        // Both events are set to Log, so neither is raised as an exception when it occurs.
        options.ConfigureWarnings(b => {
            b.Log(CoreEventId.ManyServiceProvidersCreatedWarning);
            b.Log(RelationalEventId.MultipleCollectionIncludeWarning);
        });
        options.UseSqlite(DbConnectionString, opts =>
        {
            opts.CommandTimeout(30);
        });
        options.AddInterceptors(new SqlitePragmaInterceptor());
    }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        // The entity configurations are applied through the partial hook before the base call.
        OnModelCreatingPartial(builder);
        base.OnModelCreating(builder);
    }

    partial void OnModelCreatingPartial(ModelBuilder modelBuilder);
}

partial class WebServerDbContext
{
    partial void OnModelCreatingPartial(ModelBuilder builder)
    {
        new IdentityUserConfiguration().Configure(builder.Entity<IdentityUser>());
        new RefreshTokenConfiguration().Configure(builder.Entity<RefreshToken>());
    }
}
