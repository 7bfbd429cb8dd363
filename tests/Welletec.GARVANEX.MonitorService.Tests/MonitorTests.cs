using Xunit;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.Hosting;
using Npgsql;
using Proto;
using Proto.Remote;
using Proto.Remote.GrpcNet;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.MonitorService.Tests;

/// <summary>
/// The monitor started by its own host builder on a database made by 069's scripts, driven over Proto.Remote by a
/// client that plays the agent (its dispatcher on 127.0.0.1:7181).
/// </summary>
public sealed class MonitorFixture : IAsyncLifetime
{
    public string Db = "welletec_006_" + Guid.NewGuid().ToString("N");
    public NpgsqlConnectionStringBuilder Target = null!;
    private NpgsqlConnectionStringBuilder _server = null!;
    private IHost _host = null!;
    public ActorSystem Agent = null!;
    public PID Monitor = null!;
    public readonly BlockingCollection<TASK> Tasks = new();

    public void Sql(string sql)
    {
        using var conn = new NpgsqlConnection(Target.ConnectionString);
        conn.Open();
        new NpgsqlCommand(sql, conn).ExecuteNonQuery();
    }

    public object? Scalar(string sql)
    {
        using var conn = new NpgsqlConnection(Target.ConnectionString);
        conn.Open();
        return new NpgsqlCommand(sql, conn).ExecuteScalar();
    }

    /// <summary>Waits (up to 15 s) until the query gives the value.</summary>
    public async Task<object?> WaitFor(string sql, Func<object?, bool> done)
    {
        object? value = null;
        for (int i = 0; i < 150 && !done(value = Scalar(sql)); i++) await Task.Delay(100);
        return value;
    }

    public async Task InitializeAsync()
    {
        var cs = Environment.GetEnvironmentVariable("WELLETEC_TEST_PG");
        Assert.False(string.IsNullOrEmpty(cs), "WELLETEC_TEST_PG is not set");
        _server = new NpgsqlConnectionStringBuilder(cs) { Database = "postgres" };
        using (var conn = new NpgsqlConnection(_server.ConnectionString))
        {
            conn.Open();
            new NpgsqlCommand($"CREATE DATABASE {Db}", conn).ExecuteNonQuery();
        }
        Target = new NpgsqlConnectionStringBuilder(cs) { Database = Db };
        foreach (var script in new[] { "actual_structure_tables.sql", "actual_structure_func.sql" })
            Sql(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sql", script)));
        Sql("SELECT update_db_struct('5.2.0.0')");

        string settings = Path.Combine(Path.GetTempPath(), Db + ".json");
        File.WriteAllText(settings, System.Text.Json.JsonSerializer.Serialize(new
        {
            PostgresSettings = new { Target.Host, Port = Target.Port.ToString(), Database = Db, Target.Username, Password = string.IsNullOrEmpty(Target.Password) ? "trust" : Target.Password }
        }));
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _host = Program.CreateHostBuilder(new[] { $"--Monitor:Port={port}", $"--Monitor:SettingsFile={settings}" }).Build();
        await _host.StartAsync();
        for (int i = 0; i < 100 && Program._clientrootcontext == null; i++) await Task.Delay(100);

        Agent = new ActorSystem().WithRemote(RemoteConfig.BindTo("127.0.0.1", 7181).WithProtoMessages(GarvanexReflection.Descriptor));
        await Agent.Remote().StartAsync();
        Agent.Root.SpawnNamed(Props.FromFunc(ctx =>
        {
            if (ctx.Message is TASK task) Tasks.Add(task);
            return Task.CompletedTask;
        }), "$1/AgentMessageDispather");
        Monitor = PID.FromAddress($"127.0.0.1:{port}", "$1/MonitorMessageDispatherM");
    }

    public async Task DisposeAsync()
    {
        await Agent.Remote().ShutdownAsync();
        await _host.StopAsync();
        NpgsqlConnection.ClearAllPools();
        using var conn = new NpgsqlConnection(_server.ConnectionString);
        conn.Open();
        new NpgsqlCommand($"DROP DATABASE IF EXISTS {Db} WITH (FORCE)", conn).ExecuteNonQuery();
    }
}

[Collection("Monitor")]
public class MonitorTests : IClassFixture<MonitorFixture>
{
    private readonly MonitorFixture _f;
    public MonitorTests(MonitorFixture f) => _f = f;

    private async Task<int> Register(string agentId)
    {
        _f.Agent.Root.Send(_f.Monitor, new REGISTER { AgentId = agentId, HostName = "127.0.0.1", State = HostState.Online, VersionCurrent = "5.2.0.0", OnStarup = true, PlatformID = 4, StateChangeAt = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.UtcNow) });
        return Convert.ToInt32(await _f.WaitFor($"SELECT id FROM host WHERE agentid = '{agentId}'", v => v is int));
    }

    [Fact]
    public async Task AgentRegistrationSettingsAndEventsAreStored()
    {
        int hostId = await Register("agent-reg");
        Assert.True(hostId > 0);
        _f.Agent.Root.Send(_f.Monitor, new SYS_SETTINGS { AgentId = "agent-reg", HostName = "127.0.0.1", OSName = "Debian GNU/Linux", ProcessorCount = 2 });
        _f.Agent.Root.Send(_f.Monitor, new EVENT { AgentId = "agent-reg", HostName = "127.0.0.1", Message = "installed", EventAt = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.UtcNow) });
        Assert.Equal("Debian GNU/Linux", await _f.WaitFor($"SELECT osname FROM host_syssettings WHERE hostid = {hostId}", v => v is string));
        Assert.Equal(1L, await _f.WaitFor($"SELECT count(*) FROM host_event WHERE hostid = {hostId}", v => v is 1L));

        var products = new INSTALLED_PRODUCTS { AgentId = "agent-reg", HostName = "127.0.0.1" };
        products.Items.Add(new INSTALLED_PRODUCT { ProductName = "dpkg", ProductVersion = "1.21.22", ProductCode = Guid.NewGuid().ToString("B").ToUpper(), UpgradeCode = Guid.Empty.ToString("B"), PackageCode = Guid.Empty.ToString("B"), InstallDate = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.UtcNow), ObtainedAt = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.UtcNow) });
        _f.Agent.Root.Send(_f.Monitor, products);
        Assert.Equal("1.21.22", await _f.WaitFor($"SELECT productversion FROM host_instproduct WHERE hostid = {hostId} AND productname = 'dpkg'", v => v is string));
    }

    [Fact]
    public async Task PingIsAnsweredWithPong()
    {
        var pong = await _f.Agent.Root.RequestAsync<MONITOR_PONG>(_f.Monitor, new MONITOR_PING { Hostname = "127.0.0.1", Port = 7181, Dispatcher = "$1/AgentMessageDispather" }, TimeSpan.FromSeconds(10));
        Assert.Equal("$1/MonitorMessageDispatherM", pong.Dispatcher);
    }

    [Fact]
    public async Task ScheduledTaskIsSentOnNotifyAndItsResultStored()
    {
        int hostId = await Register("agent-task");
        _f.Sql("INSERT INTO task (commandtype, displayname, parameters, startat) VALUES (9, 'script', '{}', LOCALTIMESTAMP - interval '1 minute')");
        int taskId = Convert.ToInt32(_f.Scalar("SELECT max(id) FROM task"));
        _f.Sql($"INSERT INTO task_result (taskid, hostid, status) VALUES ({taskId}, {hostId}, 3)");
        _f.Sql($"NOTIFY task_result_cancelled, '{taskId} {hostId}'");

        TASK? sent = null;
        var deadline = DateTime.Now.AddSeconds(15);
        while (DateTime.Now < deadline && (sent == null || sent.TaskId != taskId))
            _f.Tasks.TryTake(out sent, 500);
        Assert.Equal(taskId, sent?.TaskId);

        _f.Agent.Root.Send(_f.Monitor, new COMMANDRESPONSE { TaskId = taskId, AgentId = "agent-task", State = CommandState.Failed, Result = "exit 3" });
        Assert.Equal((int)CommandState.Failed, await _f.WaitFor($"SELECT status FROM task_result WHERE taskid = {taskId}", v => v is 4));
        Assert.Equal("exit 3", _f.Scalar($"SELECT result FROM task_result WHERE taskid = {taskId}"));
    }

    /// <summary>
    /// A running task cancelled on its host (as the console's SetHostState stores it) frees the host: the schema's
    /// task_result_cancelled notice makes the monitor send the host's task that waited, and task_recount makes it count
    /// the cancelled task's state (command_state 5: every host has its result).
    /// </summary>
    [Fact]
    public async Task CancelledTaskFreesTheHostForItsWaitingTaskAndItsStateIsCounted()
    {
        int hostId = await Register("agent-cancel");
        int running = Convert.ToInt32(_f.Scalar("INSERT INTO task (commandtype, displayname, parameters, startat) VALUES (9, 'running', '{}', LOCALTIMESTAMP - interval '2 minute') RETURNING id"));
        int waiting = Convert.ToInt32(_f.Scalar("INSERT INTO task (commandtype, displayname, parameters, startat) VALUES (9, 'waiting', '{}', LOCALTIMESTAMP - interval '1 minute') RETURNING id"));
        _f.Sql($"INSERT INTO task_result (taskid, hostid, status) VALUES ({running}, {hostId}, 2), ({waiting}, {hostId}, 3)");
        Assert.Equal(2, await _f.WaitFor($"SELECT command_state FROM task WHERE id = {running}", v => v is 2));

        _f.Sql($"UPDATE public.task_result SET status = 9, result = 'Завершено принудительно' WHERE taskid = {running} AND hostid = {hostId}");
        TASK? sent = null;
        var deadline = DateTime.Now.AddSeconds(15);
        while (DateTime.Now < deadline && sent?.TaskId != waiting)
            _f.Tasks.TryTake(out sent, 500);
        Assert.Equal(waiting, sent?.TaskId);
        Assert.Equal(5, await _f.WaitFor($"SELECT command_state FROM task WHERE id = {running}", v => v is 5));
    }
}
