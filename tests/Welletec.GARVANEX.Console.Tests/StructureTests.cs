using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Console.Data.DBUpdate;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.MonitorService;
using Welletec.GARVANEX.PGSQL.PgHealth;
using Welletec.GARVANEX.RepoSettings;
using Xunit;

namespace Welletec.GARVANEX.Console.Tests;

/// <summary>
/// A database made as the console's start makes it (ActualStructure.UpdateActualDBStruct: 069's scripts, then the
/// components of actual_structure.xml through update_db_struct), used through the console's engine.
/// </summary>
public sealed class ConsoleDatabaseFixture : IDisposable
{
    public readonly string Db = "welletec_console_" + Guid.NewGuid().ToString("N");
    public readonly NpgsqlConnectionStringBuilder Target;
    private readonly NpgsqlConnectionStringBuilder _server;
    public readonly ConsolePGSQLEngine Engine;

    public ConsoleDatabaseFixture()
    {
        var cs = Environment.GetEnvironmentVariable("WELLETEC_TEST_PG");
        Assert.False(string.IsNullOrEmpty(cs), "WELLETEC_TEST_PG is not set");
        _server = new NpgsqlConnectionStringBuilder(cs) { Database = "postgres" };
        using (var admin = new NpgsqlConnection(_server.ConnectionString)) { admin.Open(); new NpgsqlCommand($"CREATE DATABASE {Db}", admin).ExecuteNonQuery(); }
        Target = new NpgsqlConnectionStringBuilder(cs) { Database = Db };

        Engine = new ConsolePGSQLEngine("test", Settings(), NullLoggerFactory.Instance, immediatelyConnect: true, fullFunctionally: true);
        Assert.True(Engine.Enabled, Engine.PostgresExceptionMessage);
        // The steps of UpdateActualDBStruct, with the structure file from the test's folder.
        Assert.Equal((true, ""), ActualStructure.UpdateActualMetadata(Engine));
        Assert.Equal((true, ""), ActualStructure.DeserializeFromXMLToDatabase(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "actual_structure.xml")), Engine));
        Engine.ExecuteNoQuery("SELECT update_db_struct('1.0.0.0')");
        Assert.True(ActualStructure.GetUpdateStructureSuccess(Engine), Engine.GetActualStructureUpdateError());
    }

    public PostgresSettings Settings() =>
        new(Target.Host, Target.Port, Db, Target.Username, string.IsNullOrEmpty(Target.Password) ? "trust" : Target.Password);

    public object? Sql(string sql)
    {
        using var conn = new NpgsqlConnection(Target.ConnectionString);
        conn.Open();
        return new NpgsqlCommand(sql, conn).ExecuteScalar();
    }

    public void Dispose()
    {
        Engine.Dispose();
        NpgsqlConnection.ClearAllPools();
        using var admin = new NpgsqlConnection(_server.ConnectionString);
        admin.Open();
        new NpgsqlCommand($"DROP DATABASE IF EXISTS {Db} WITH (FORCE)", admin).ExecuteNonQuery();
    }
}

public class StructureTests : IClassFixture<ConsoleDatabaseFixture>
{
    private readonly ConsoleDatabaseFixture _f;
    public StructureTests(ConsoleDatabaseFixture f) => _f = f;

    /// <summary>
    /// The packages an agent reports, stored by the monitor's engine, are on the host card (GetInstalledProducts) and in
    /// the product tree (installed_total_table); on a database where only the monitor's tables hold them, the console's
    /// start-up migration carries them over.
    /// </summary>
    [Fact]
    public async Task Installed_products_the_monitor_stores_reach_the_host_card()
    {
        int hostId = Convert.ToInt32(_f.Sql("INSERT INTO host (agentid, hostname, platformid, state) VALUES ('agent-products', '127.0.0.1', 4, 1) RETURNING id"));
        string settings = Path.Combine(Path.GetTempPath(), _f.Db + ".json");
        File.WriteAllText(settings, System.Text.Json.JsonSerializer.Serialize(new { PostgresSettings = new { _f.Target.Host, Port = _f.Target.Port.ToString(), Database = _f.Db, _f.Target.Username, Password = string.IsNullOrEmpty(_f.Target.Password) ? "trust" : _f.Target.Password } }));
        var monitor = new MonitorPGSQLEngine(new JsonSectionService<PostgresSettings>("PostgresSettings", settings), NullLoggerFactory.Instance, false);
        Assert.Equal(hostId, monitor.GetCache("agent-products").HostId);
        var now = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.UtcNow);
        var products = new INSTALLED_PRODUCTS { AgentId = "agent-products", HostName = "127.0.0.1" };
        foreach (var (name, version) in new[] { ("dpkg", "1.21.22"), ("bash", "5.2.15-2+b7") })
            products.Items.Add(new INSTALLED_PRODUCT { ProductName = name, ProductVersion = version, ProductCode = Guid.NewGuid().ToString(), UpgradeCode = Guid.Empty.ToString(), PackageCode = Guid.Empty.ToString(), IsX64 = true, Installer = Installer.Native, InstallDate = now, ObtainedAt = now, Features = new(), Patches = new() });
        Assert.True(monitor.RegisterInstallations(products));
        monitor.Dispose();
        File.Delete(settings);

        var card = _f.Engine.GetInstalledProducts(hostId, (bool?)null, null);
        Assert.Equal(new[] { "bash", "dpkg" }, card.Select(r => r[6].DBString()));
        Assert.Equal(("5.2.15-2+b7", 5, 2), (card[0][7].DBString(), card[0][14].DBInt(), card[0][15].DBInt()));
        // Neither package is a complex product, whatever its minor version.
        Assert.DoesNotContain(_f.Engine.GetInstalledProducts(hostId).Items, p => p.IsWelletecComplexProduct);
        var tree = await _f.Engine.ReadAllProductsAsync();
        var dpkg = Assert.Single(tree, p => p.Name == "dpkg");
        Assert.True(dpkg.IsUnix);
        Assert.Equal(new[] { hostId }, _f.Engine.SearchProduct(new ProductConditions { InstalledHashes = dpkg.GetProduct()!.InstalledHashes }, true)!.Select(r => r[0].DBInt()));

        // A database where the monitor stored the products before they were carried over.
        _f.Sql("DELETE FROM host_installed_product");
        using (var conn = await _f.Engine.GetFreelanceConnection(10))
        {
            Assert.True(_f.Engine.NeedMigration(conn!));
            Assert.Equal((true, ""), await _f.Engine.InstalledMigrationAsync(conn!));
        }
        Assert.Equal(2, _f.Engine.GetInstalledProducts(hostId, (bool?)null, null).Count);
    }

    /// <summary>
    /// A repository saved by the console keeps who added it (repos.notes); PostgreSQL's health is collected from its
    /// statistics into pg_health and read back as the performance page reads it.
    /// </summary>
    [Fact]
    public async Task Repository_is_saved_and_database_health_is_collected()
    {
        var repo = new WinRepositoryFolderSettings { Name = "winrepo" };
        int id = _f.Engine.SaveRepositorySettings(repo, "admin");
        Assert.True(id > 0, _f.Engine.PostgresExceptionMessage);
        Assert.StartsWith("Добавил admin", (string)_f.Sql($"SELECT notes FROM repos WHERE id = {id}")!);

        var health = new PgHealthMonitor(_f.Engine.ConnectionManager, null);
        var report = await health.CollectMetrics();
        Assert.NotNull(report);
        Assert.InRange(report!.HealthScore, 0, 100);
        Assert.InRange(report.CacheHitRatio, 0.01, 100);
        Assert.InRange(report.ConnectionsUsage, 0.01, 100);
        Assert.Contains(await health.GetHealthMetrics(), m => m.CheckTime == report.CheckTime && m.HealthScore == report.HealthScore);
    }

    /// <summary>
    /// Composite tasks as the launcher makes them (each next step a task whose prev_id is the step before): composite_chain
    /// and the composite rows follow the chain as steps are added and deleted (the next step linked to the one before, as
    /// DeleteStepAsync does; a lone head is a plain task again), a status set on one step is the chain's, and the notices
    /// carry '&lt;head&gt; &lt;status&gt;' (task_composite_restart when it runs again after a stop) and '&lt;taskid&gt;'.
    /// </summary>
    [Fact]
    public void Composite_chain_follows_prev_id_and_its_status_is_notified()
    {
        int Step(int prev) => Convert.ToInt32(_f.Sql($"INSERT INTO task (displayname, prev_id) VALUES ('step', {prev}) RETURNING id"));
        string Chain(int id) => (string)_f.Sql("SELECT COALESCE(string_agg(concat_ws(':', c.id, c.head, c.step, s.stepnum, s.composite_status), ' ' ORDER BY c.step), '') " +
                                               $"FROM composite_chain({id}) c LEFT JOIN composite s ON s.taskid = c.id AND s.composite_id = c.head")!;
        int a = Step(0);
        Assert.Equal("", Chain(a));
        int b = Step(a), c = Step(b);
        Assert.Equal($"{a}:{a}:1:1:-1 {b}:{a}:2:2:-1 {c}:{a}:3:3:-1", Chain(b));

        using var conn = new NpgsqlConnection(_f.Target.ConnectionString);
        conn.Open();
        var notices = new List<string>();
        conn.Notification += (_, e) => notices.Add($"{e.Channel} {e.Payload}");
        new NpgsqlCommand("LISTEN task_composite_status; LISTEN task_composite_restart; LISTEN task_next_step_enabled", conn).ExecuteNonQuery();
        _f.Sql($"UPDATE composite SET composite_status = 14 WHERE composite_id = {a}");
        _f.Sql($"UPDATE composite SET composite_status = 2 WHERE taskid = {c}");
        _f.Sql($"UPDATE task SET next_step_enabled = true WHERE id = {b}");
        while (conn.Wait(1000)) { }
        Assert.Equal(new[] { $"task_composite_status {a} 14", $"task_composite_restart {a} 2", $"task_next_step_enabled {b}" }, notices);

        _f.Sql($"DELETE FROM task WHERE id = {b}; UPDATE task SET prev_id = {a} WHERE id = {c}");
        Assert.Equal($"{a}:{a}:1:1:2 {c}:{a}:2:2:2", Chain(c));
        _f.Sql($"DELETE FROM task WHERE id = {c}");
        Assert.Equal("", Chain(a));
        Assert.Equal(0L, _f.Sql($"SELECT count(*) FROM composite WHERE taskid = {a}"));
    }

    /// <summary>
    /// As a step's results come in, its next_step_enabled tells whether next_step_enable_percento % of its hosts completed
    /// it successfully or with warning (task_next_step_enabled, which the monitor's composite ruler listens to, as it turns
    /// true); once every host has its result and the share is not reached, the later steps will not be done (10: their
    /// results, runstate and recounted command_state) and the chain is completed.
    /// </summary>
    [Fact]
    public void Next_step_is_enabled_by_the_share_of_successful_results()
    {
        int[] hosts = new[] { 1, 2 }.Select(i => Convert.ToInt32(_f.Sql($"INSERT INTO host (agentid) VALUES ('agent-step-{i}') RETURNING id"))).ToArray();
        (int, int) Chain(int percento)
        {
            int head = Convert.ToInt32(_f.Sql($"INSERT INTO task (displayname, next_step_enable_percento) VALUES ('step', {percento}) RETURNING id"));
            int next = Convert.ToInt32(_f.Sql($"INSERT INTO task (displayname, prev_id) VALUES ('step', {head}) RETURNING id"));
            _f.Sql($"INSERT INTO task_result (taskid, hostid) SELECT t, h FROM unnest(ARRAY[{head}, {next}]) t, unnest(ARRAY[{string.Join(",", hosts)}]) h");
            return (head, next);
        }
        void Result(int task, int host, int status) => _f.Sql($"UPDATE task_result SET status = {status} WHERE taskid = {task} AND hostid = {host}");
        object? Enabled(int task) => _f.Sql($"SELECT next_step_enabled FROM task WHERE id = {task}");
        object? Results(int task) => _f.Sql($"SELECT string_agg(status::text, ' ' ORDER BY hostid) FROM task_result WHERE taskid = {task}");

        var (a, b) = Chain(50);
        using var conn = new NpgsqlConnection(_f.Target.ConnectionString);
        conn.Open();
        var notices = new List<string>();
        conn.Notification += (_, e) => notices.Add($"{e.Channel} {e.Payload}");
        new NpgsqlCommand("LISTEN task_next_step_enabled", conn).ExecuteNonQuery();
        Result(a, hosts[0], 4);
        Assert.Equal(false, Enabled(a));
        Result(a, hosts[1], 5);
        Assert.Equal(true, Enabled(a));
        while (conn.Wait(1000)) { }
        Assert.Equal(new[] { $"task_next_step_enabled {a}" }, notices);
        Assert.Equal("-1 -1", Results(b));

        var (c, d) = Chain(60);
        Result(c, hosts[0], 5);
        Result(c, hosts[1], 4);
        Assert.Equal(false, Enabled(c));
        Assert.Equal("10 10", Results(d));
        Assert.Equal(5, _f.Sql($"SELECT composite_status FROM composite WHERE taskid = {c}"));
        _f.Sql("SELECT recalc_task(false)");
        Assert.Equal("10 10", _f.Sql($"SELECT concat_ws(' ', runstate, (SELECT command_state FROM task WHERE id = {d})) FROM task_runstate WHERE taskid = {d}"));
    }

    /// <summary>
    /// A composite step's results set as the console sets a host's state (SetHostState, which runs recalc_task), one 4 and
    /// one 5 on two hosts, are counted in its state_count where TaskInfo reads them (hosts, successful, with error), so
    /// the step reads HasError (its dot and "Есть ошибки" badge).
    /// </summary>
    [Fact]
    public void Step_results_are_counted_and_a_failed_one_is_an_error()
    {
        int[] hosts = new[] { 1, 2 }.Select(i => Convert.ToInt32(_f.Sql($"INSERT INTO host (agentid) VALUES ('agent-count-{i}') RETURNING id"))).ToArray();
        int head = Convert.ToInt32(_f.Sql("INSERT INTO task (displayname, startat) VALUES ('step', LOCALTIMESTAMP) RETURNING id"));
        int next = Convert.ToInt32(_f.Sql($"INSERT INTO task (displayname, startat, prev_id) VALUES ('step', LOCALTIMESTAMP, {head}) RETURNING id"));
        _f.Sql($"INSERT INTO task_result (taskid, hostid) SELECT t, h FROM unnest(ARRAY[{head}, {next}]) t, unnest(ARRAY[{string.Join(",", hosts)}]) h");
        _f.Engine.SetHostState(head, hosts[0], (int)TaskCommandState.Faulted);
        _f.Engine.SetHostState(head, hosts[1], (int)TaskCommandState.Completed);

        var row = _f.Engine.ExecuteReader(TaskInfo.GetTaskInfoSelect("", $" WHERE task.id = {head} ")).Result.Single();
        var step = new CompositeTaskStep(head, 1) { TaskInfoResult = new TaskInfoResult { TaskInfo = TaskInfo.ParseTaskInfo(row) } };
        Assert.Equal((2, 1, 1, 0), (step.TaskInfo.HostCount, step.TaskInfo.SuccessCount, step.TaskInfo.FaultyCount, step.TaskInfo.WarningsCount));
        Assert.True(step.HasError);
    }
}
