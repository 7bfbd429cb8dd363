using Npgsql;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.PGSQL.PgHealth;

namespace Welletec.GARVANEX.Common.Tests;

/// <summary>
/// PGSQLEngine on a database of its own, made by the shipped structure scripts
/// (actual_structure_tables.sql, actual_structure_func.sql, then update_db_struct as the console does).
/// </summary>
public class PgsqlTests
{
    private static NpgsqlConnectionStringBuilder Server()
    {
        var cs = Environment.GetEnvironmentVariable("WELLETEC_TEST_PG");
        Assert.False(string.IsNullOrEmpty(cs), "WELLETEC_TEST_PG is not set");
        return new NpgsqlConnectionStringBuilder(cs);
    }

    private static void Run(NpgsqlConnectionStringBuilder b, string sql)
    {
        using var conn = new NpgsqlConnection(b.ConnectionString);
        conn.Open();
        using var cmd = new NpgsqlCommand(sql, conn);
        cmd.ExecuteNonQuery();
    }

    [Fact]
    public async Task EngineReadsAndWritesHostsAndTasks()
    {
        var server = Server();
        string db = "welletec_069_" + Guid.NewGuid().ToString("N");
        Run(new NpgsqlConnectionStringBuilder(server.ConnectionString) { Database = "postgres" }, $"CREATE DATABASE {db}");
        var target = new NpgsqlConnectionStringBuilder(server.ConnectionString) { Database = db };
        PGSQLEngine? engine = null;
        try
        {
            foreach (var script in new[] { "actual_structure_tables.sql", "actual_structure_func.sql" })
                Run(target, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sql", script)));
            Run(target, "SELECT update_db_struct('5.2.0.0')");

            // The engine needs a password to connect; a trust-auth server ignores it.
            var settings = new PostgresSettings(target.Host, target.Port, db, target.Username, string.IsNullOrEmpty(target.Password) ? "trust" : target.Password);
            engine = new PGSQLEngine("test", settings, null, immediatelyConnect: true, fullFunc: true, simpleManager: true);
            Assert.True(engine.Enabled, engine.PostgresExceptionMessage);

            // Hosts are written as the monitor registers them, with parameters.
            var insertHost = new NpgsqlCommand("INSERT INTO host (agentid, hostname, platformid, state) VALUES (@a, @h, 4, 1) RETURNING id");
            insertHost.Parameters.AddWithValue("a", "agent-1");
            insertHost.Parameters.AddWithValue("h", "pc1.corp.local");
            int hostId = (int)engine.ExecuteScalar(insertHost).value;
            engine.ExecuteNoQuery("INSERT INTO task (displayname, commandtype, adminname, startat) VALUES ('Установка', 15, 'admin', LOCALTIMESTAMP)");
            int taskId = engine.GetInt("SELECT max(id) FROM task") ?? 0;
            engine.ExecuteNoQuery($"INSERT INTO task_result (taskid, hostid, status, result) VALUES ({taskId}, {hostId}, 5, 'ok')");

            var hosts = engine.GetHosts();
            Assert.Single(hosts);
            Assert.Equal("pc1.corp.local", hosts[0][3].DBString());
            Assert.Equal(hostId, (await engine.GetHostAsync(hostId))![0][0].DBInt());

            var result = engine.GetTaskResult(taskId);
            Assert.Equal(5, result.Single()[6].DBInt());
            Assert.Equal(taskId, engine.GetCompletedTasks().Single()[0].DBInt());
            // The console reads tasks through TaskInfo's own select.
            var info = TaskInfo.ParseTaskInfo(engine.GetDBData(TaskInfo.GetTaskInfoSelect(taskCondition: $"WHERE task.id = {taskId}"), "test").Single());
            Assert.Equal(("Установка", TaskRunState.Completed, 1), (info.Displayname, info.RunState, info.TotalHostCount));
            Assert.Equal(taskId, await engine.CheckinTaskIDAsync(taskId, "admin"));
            Assert.Equal(0, await engine.CheckinTaskIDAsync(taskId, "other"));

            await engine.SaveTaskCommentsAsync(taskId, "it's done");
            Assert.Equal("it's done", engine.GetString($"SELECT comments FROM task WHERE id = {taskId}"));

            int groupId = engine.GetInt("INSERT INTO \"group\" (name) VALUES ('Office') RETURNING id") ?? 0;
            using (var conn = await engine.GetFreelanceConnection(10))
                Assert.True(engine.AddHostsIntoGroup(new[] { hostId }, groupId, conn));
            Assert.Equal(new List<int> { hostId }, await engine.GetGroupHosts(groupId));
            Assert.Equal(groupId, engine.GetGroupIdByName("office"));

            // The launch journal keeps the version as a four-character code.
            engine.UpdateVersion(new VersionInfo("5.2.0.0"));
            Assert.NotEmpty(engine.GetLastConnectVersion(new VersionInfo("5.2.0.0"), "production"));

            // A user's last test today, while another user has started one after it.
            int? ivanovTest = engine.StartTest("ivanov");
            engine.StartTest("petrov");
            Assert.Equal(ivanovTest, engine.LastTestId("ivanov"));

            Assert.True(engine.DeleteHost(hostId));
            Assert.Empty(engine.GetHosts());
            Assert.Equal(0, engine.GetInt("SELECT count(*) FROM task_result"));
        }
        finally
        {
            engine?.Dispose();
            NpgsqlConnection.ClearAllPools();
            Run(new NpgsqlConnectionStringBuilder(server.ConnectionString) { Database = "postgres" }, $"DROP DATABASE IF EXISTS {db} WITH (FORCE)");
        }
    }

    [Fact]
    public async Task EngineWorksOnADatabaseWithCapitalsInItsName()
    {
        var server = Server();
        string db = "Welletec_069_" + Guid.NewGuid().ToString("N");
        string role = "reader_" + Guid.NewGuid().ToString("N");
        var admin = new NpgsqlConnectionStringBuilder(server.ConnectionString) { Database = "postgres" };
        Run(admin, $"CREATE DATABASE \"{db}\"");
        // The database's own time zone differs from this machine's by a few hours.
        int localHours = (int)Math.Truncate(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours);
        int otherHours = localHours > 5 ? localHours - 5 : localHours + 5;
        Run(admin, $"ALTER DATABASE \"{db}\" SET timezone TO '{(otherHours >= 0 ? "+" : "")}{otherHours}'");
        var target = new NpgsqlConnectionStringBuilder(server.ConnectionString) { Database = db };
        PGSQLEngine? engine = null;
        try
        {
            foreach (var script in new[] { "actual_structure_tables.sql", "actual_structure_func.sql" })
                Run(target, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sql", script)));
            Run(target, "SELECT update_db_struct('5.2.0.0')");
            Run(target, $"CREATE ROLE {role} LOGIN; GRANT CONNECT ON DATABASE \"{db}\" TO {role}");
            Run(target, "INSERT INTO console_settings (parameter, parametervalue, personal, username) VALUES ('theme', 'dark', true, 'admin'), ('pagesize', '50', true, 'admin')");

            var settings = new PostgresSettings(target.Host, target.Port, db, target.Username, string.IsNullOrEmpty(target.Password) ? "trust" : target.Password);
            engine = new PGSQLEngine("test", settings, null, immediatelyConnect: true, fullFunc: true, simpleManager: true);
            Assert.True(engine.Enabled, engine.PostgresExceptionMessage);

            // The database takes this machine's time zone, and a new session reports it.
            using (var con = engine.GetConnection("test"))
                Assert.True(engine.UpdateDBTimezone(db, out var tzMessage, con), tzMessage);

            // A query given the caller's transaction sees that transaction's rows.
            using (var con = engine.GetConnection("test"))
            using (var trans = con.Connection.BeginTransaction())
            {
                using (var insert = new NpgsqlCommand("INSERT INTO host (agentid, hostname, platformid, state) VALUES ('agent-2', 'pc2.corp.local', 4, 1)", con.Connection, trans))
                    insert.ExecuteNonQuery();
                var rows = await engine.GetDBDataAsync("SELECT hostname FROM host", con.Connection, trans);
                Assert.Equal("pc2.corp.local", Assert.Single(rows)[0].DBString());
                trans.Rollback();
            }

            // Every personal setting is copied for a user who has none yet.
            var userSettings = engine.GetAppSettings("ivanov").Where(r => r[11].DBString() == "ivanov").Select(r => r[0].DBString()).OrderBy(n => n);
            Assert.Equal(new[] { "pagesize", "theme" }, userSettings);

            Assert.NotEmpty(engine.GetDBData(engine.BigTables(), "test"));
            Assert.True(await engine.RevokeAllAsync(role));
        }
        finally
        {
            engine?.Dispose();
            NpgsqlConnection.ClearAllPools();
            Run(admin, $"DROP DATABASE IF EXISTS \"{db}\" WITH (FORCE)");
            Run(admin, $"DROP ROLE IF EXISTS {role}");
        }
    }

    [Fact]
    public void SeqScanReportFlagsATableWithoutIndexes()
    {
        var server = Server();
        string db = "welletec_069_" + Guid.NewGuid().ToString("N");
        var admin = new NpgsqlConnectionStringBuilder(server.ConnectionString) { Database = "postgres" };
        Run(admin, $"CREATE DATABASE {db}");
        var target = new NpgsqlConnectionStringBuilder(server.ConnectionString) { Database = db };
        try
        {
            // 1001 sequential scans of a table that has no index; the session's end sends them to the statistics.
            Run(target, "CREATE TABLE notes (txt text); DO $$ BEGIN FOR i IN 1..1001 LOOP PERFORM count(*) FROM notes; END LOOP; END $$");
            using var conn = new NpgsqlConnection(target.ConnectionString);
            conn.Open();
            string? status = null;
            for (int i = 0; i < 50 && status == null; i++, Thread.Sleep(200))
                status = new NpgsqlCommand($"SELECT status FROM ({new PgStat(null!).GetQuery("seq_scan").TrimEnd(';', ' ', '\r', '\n')}) r WHERE tablename = 'notes' AND seq_scan > 1000", conn).ExecuteScalar() as string;
            Assert.Equal("❌ Нужен индекс", status);
        }
        finally
        {
            NpgsqlConnection.ClearAllPools();
            Run(admin, $"DROP DATABASE IF EXISTS {db} WITH (FORCE)");
        }
    }

    private sealed class ListeningEngine(PostgresSettings settings) : PGSQLEngine("test", settings, null, immediatelyConnect: true, fullFunc: true, simpleManager: true)
    {
        public NpgsqlConnection? Listener => ListenerConn;
        public void StopListening() => cancelListenersTokenSource.Cancel();
        private bool _busy;
        // After the first pass's last LISTEN a query still runs, so its wait fails at once while the connection stays open.
        protected override async Task ListenNotifyAsync(string notifyName, NpgsqlConnection connection)
        {
            await base.ListenNotifyAsync(notifyName, connection);
            if (notifyName != "db_warning" || _busy) return;
            _busy = true;
            _ = new NpgsqlCommand("SELECT pg_sleep(1)", connection).ExecuteNonQueryAsync();
        }
    }

    [Fact]
    public async Task ListenerConnectionStillOpenAfterAWaitErrorIsClosed()
    {
        var server = Server();
        string db = "welletec_069_" + Guid.NewGuid().ToString("N");
        var admin = new NpgsqlConnectionStringBuilder(server.ConnectionString) { Database = "postgres" };
        Run(admin, $"CREATE DATABASE {db}");
        var target = new NpgsqlConnectionStringBuilder(server.ConnectionString) { Database = db };
        ListeningEngine? engine = null;
        try
        {
            foreach (var script in new[] { "actual_structure_tables.sql", "actual_structure_func.sql" })
                Run(target, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sql", script)));
            engine = new ListeningEngine(new PostgresSettings(target.Host, target.Port, db, target.Username, string.IsNullOrEmpty(target.Password) ? "trust" : target.Password));
            NpgsqlConnection? first = null;
            for (int i = 0; i < 50 && first?.State != System.Data.ConnectionState.Open; i++, await Task.Delay(100))
                first = engine.Listener;
            // The pass after the failed wait replaces the first listener connection.
            for (int i = 0; i < 100 && (engine.Listener == first || engine.Listener?.State != System.Data.ConnectionState.Open); i++)
                await Task.Delay(100);
            Assert.NotSame(first, engine.Listener);
            Assert.Equal(System.Data.ConnectionState.Closed, first!.State);
            engine.StopListening();
        }
        finally
        {
            engine?.Dispose();
            NpgsqlConnection.ClearAllPools();
            Run(admin, $"DROP DATABASE IF EXISTS {db} WITH (FORCE)");
        }
    }

    private sealed class SimpleManagerAtLastTicket : SimpleConnectionManager
    {
        public SimpleManagerAtLastTicket(NpgsqlConnection conn, string cs) : base("test", conn, cs, null) { _ticketId = 10000000; }
        public int Returned => _returnedTickets;
    }

    private sealed class AdvancedManagerAtLastTicket : AdvancedConnectionManager
    {
        public AdvancedManagerAtLastTicket(NpgsqlConnection conn, string cs) : base("test", conn, cs, null) { _ticketId = 10000000; }
        public int Returned => _returnedTickets;
    }

    [Fact]
    public void ConnectionTakenWhenTheTicketCounterWrapsIsReleased()
    {
        var cs = new NpgsqlConnectionStringBuilder(Server().ConnectionString) { Database = "postgres" }.ConnectionString;
        using var conn = new NpgsqlConnection(cs);
        conn.Open();
        ConnectionManager[] managers = [new SimpleManagerAtLastTicket(conn, cs), new AdvancedManagerAtLastTicket(conn, cs)];
        foreach (var manager in managers)
        {
            var result = manager.GetConnection("test");
            Assert.True(result.IsSuccess);
            manager.ReturnConnection(result, "test");
            // The ticket goes back to the manager, as it does for every other id.
            Assert.Equal(1, manager is SimpleManagerAtLastTicket simple ? simple.Returned : ((AdvancedManagerAtLastTicket)manager).Returned);
            manager.Dispose();
        }
    }
}
