using Npgsql;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.WinRepo.Settings;

namespace Welletec.GARVANEX.RepoSettings.Tests;

/// <summary>Repository settings kept in public.repos of a database of its own (schema from 069/sql).</summary>
public class RepoSettingsPgTests
{
    private static void Run(string cs, string sql, params (string, object)[] args)
    {
        using var conn = new NpgsqlConnection(cs);
        conn.Open();
        using var cmd = new NpgsqlCommand(sql, conn);
        foreach (var (n, v) in args) cmd.Parameters.AddWithValue(n, v);
        cmd.ExecuteNonQuery();
    }

    [Fact]
    public void SettingsStoredInPostgresAreReadBack()
    {
        var cs = Environment.GetEnvironmentVariable("WELLETEC_TEST_PG");
        Assert.False(string.IsNullOrEmpty(cs), "WELLETEC_TEST_PG is not set");
        var server = new NpgsqlConnectionStringBuilder(cs);
        string db = "welletec_052_" + Guid.NewGuid().ToString("N");
        Run(new NpgsqlConnectionStringBuilder(cs) { Database = "postgres" }.ConnectionString, $"CREATE DATABASE {db}");
        var target = new NpgsqlConnectionStringBuilder(cs) { Database = db };
        PGSQLEngine? engine = null;
        try
        {
            foreach (var script in new[] { "actual_structure_tables.sql", "actual_structure_func.sql" })
                Run(target.ConnectionString, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sql", script)));

            // The console stores GetParameters() of a settings object as the row's parameters.
            var deb = new LinuxDebRepositorySettings { URL = "http://127.0.0.1:8080", Port = "8081", Manageable = true };
            deb.SourceList.Add(new LinuxDebRepositorySource { Distribution = "stable", Components = "main" });
            const string insert = "INSERT INTO public.repos (name, repotype, unixdata, parameters, use, black_label) VALUES (@n, @t, true, @p, true, @b)";
            Run(target.ConnectionString, insert, ("n", "aptly"), ("t", (int)REPO_TYPE.LINUX_DEB_REPOSITORY), ("p", deb.GetParameters()), ("b", false));
            Run(target.ConnectionString, insert, ("n", "gone"), ("t", (int)REPO_TYPE.LINUX_DEB_REPOSITORY), ("p", deb.GetParameters()), ("b", true));
            var win = new WinRepositoryFolderSettings();
            win.RepoFolder.iPath.SetLocation("/srv/winrepo");
            Run(target.ConnectionString, insert, ("n", "win"), ("t", (int)REPO_TYPE.WINDOWS), ("p", win.GetParameters()), ("b", false));

            var settings = new PostgresSettings(target.Host, target.Port, db, target.Username, string.IsNullOrEmpty(target.Password) ? "trust" : target.Password);
            engine = new PGSQLEngine("test", settings, null, immediatelyConnect: true, fullFunc: true, simpleManager: true);
            Assert.True(engine.Enabled, engine.PostgresExceptionMessage);
            var dbe = new DBE(new JsonSectionService<PostgresSettings>("Postgres", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json")), engine, null);

            var service = new RepositorySettingsService(dbe, null!);
            // The labelled (removed) row is not read.
            Assert.Equal(2, service.ReposSettings.Count);
            var read = Assert.IsType<LinuxDebRepositorySettings>(service.ReposSettings.Values.Single(s => s.Name == "aptly"));
            Assert.Equal(("http://127.0.0.1:8080", "8081", true), (read.URL, read.Port, read.Manageable));
            Assert.Equal("stable", read.SourceList.Single().Distribution);
            Assert.Same(read, service.Find(read.Id));

            // The Windows repository page reads its folder from the first WINDOWS row.
            var winRepo = new WinRepoSettings();
            winRepo.GetInitialSettings(target.ConnectionString);
            Assert.Equal(Path.Combine("/srv/winrepo", "DATA", "WIN64"), winRepo.RepoLocation);
        }
        finally
        {
            engine?.Dispose();
            NpgsqlConnection.ClearAllPools();
            Run(new NpgsqlConnectionStringBuilder(cs) { Database = "postgres" }.ConnectionString, $"DROP DATABASE IF EXISTS {db} WITH (FORCE)");
        }
    }
}
