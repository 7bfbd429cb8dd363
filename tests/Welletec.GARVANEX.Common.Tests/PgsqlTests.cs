using Npgsql;
using Welletec.GARVANEX.PGSQL;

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
}
