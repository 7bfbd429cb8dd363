using Npgsql;
using Welletec.GARVANEX.WinRepo.PGSQL;

namespace Welletec.GARVANEX.RepoSettings.Tests;

/// <summary>The Windows repository's own engine against the test PostgreSQL (WELLETEC_TEST_PG).</summary>
public class WinRepoPGSQLEngineTests
{
    [Fact]
    public void CommandsOnThePostgresDatabaseReturnTheirConnectionInSharedMode()
    {
        var cs = Environment.GetEnvironmentVariable("WELLETEC_TEST_PG");
        Assert.False(string.IsNullOrEmpty(cs), "WELLETEC_TEST_PG is not set");
        // A pool of one connection: a command that keeps its connection leaves none for the next.
        var engine = new WinRepoPGSQLEngine(new NpgsqlConnectionStringBuilder(cs) { MaxPoolSize = 1, Timeout = 3 }.ConnectionString) { UseUnifiedConnection = true };
        engine.ExecuteNoQuery(new NpgsqlCommand("SELECT 1"), true);
        Assert.Null(engine.PostgresExceptionMessage);
        Assert.Equal(1, engine.ExecuteScalar(new NpgsqlCommand("SELECT 1"), true));
        Assert.Equal(1, engine.ExecuteScalar(new NpgsqlCommand("SELECT 1"), true));
    }
}
