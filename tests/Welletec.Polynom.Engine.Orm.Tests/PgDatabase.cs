using Npgsql;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.Tests;

/// <summary>
/// A database of its own on the throwaway server (WELLETEC_TEST_PG), made and dropped with the
/// engine's own tools.
/// </summary>
public sealed class PgDatabase : IDisposable
{
    private readonly NpgsqlConnectionStringBuilder _settings;
    private readonly IDatabaseTools _serverTools;

    public PgDatabase()
    {
        var connectionString = System.Environment.GetEnvironmentVariable("WELLETEC_TEST_PG")
            ?? throw new InvalidOperationException("WELLETEC_TEST_PG is not set.");
        _settings = new NpgsqlConnectionStringBuilder(connectionString);
        Name = $"welletec_orm_{Guid.NewGuid():N}";
        _serverTools = DatabaseToolsFactory.Create(CreateDriver("postgres", null, null));
        _serverTools.CreateDatabase(Name, null, null);
    }

    public string Name { get; }

    public IDriver CreateDriver(string schema, string host = null) => CreateDriver(Name, schema, host);

    private IDriver CreateDriver(string database, string schema, string host = null) =>
        DriverFactory.Create(DbmsTypes.PostgreSql, host ?? _settings.Host, _settings.Port, database, false,
            _settings.Username, string.IsNullOrEmpty(_settings.Password) ? "postgres" : _settings.Password, schema);

    public void Dispose()
    {
        NpgsqlConnection.ClearAllPools();
        _serverTools.DropDatabase(Name);
    }
}

[CollectionDefinition("pg")]
public class PgCollection : ICollectionFixture<PgDatabase>;
