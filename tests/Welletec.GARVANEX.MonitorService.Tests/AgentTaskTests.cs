using Xunit;
using System.Collections.Concurrent;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using Proto;
using Proto.Remote;
using Proto.Remote.GrpcNet;
using Welletec.GARVANEX.Agent;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX;
using Welletec.GARVANEX.Grpc;
using AgentProgram = Welletec.GARVANEX.Agent.Program;

namespace Welletec.GARVANEX.MonitorService.Tests;

/// <summary>
/// The monitor (its own host on 127.0.0.1:7180, a database made by 069's scripts) and the agent's dispatcher, task
/// executer and TaskMonitor on 127.0.0.1:7181, put together as their starts do (the agent as AgentWorker starts it,
/// its settings under a version of its own, 98.0, the common agent.json restored afterwards). Both run in this process,
/// so the agent's service provider also hands out the monitor's services (CommonData.ServiceProvider is shared).
/// </summary>
public sealed class MonitorAgentFixture : IAsyncLifetime
{
    private static readonly string CommonFile = AgentSettingsStorage.CommonConfigPath;
    private byte[]? _commonBackup;
    public string Db = "welletec_006_" + Guid.NewGuid().ToString("N");
    public NpgsqlConnectionStringBuilder Target = null!;
    private NpgsqlConnectionStringBuilder _server = null!;
    private IHost _host = null!;
    private ActorSystem _client = null!, _agent = null!;
    /// <summary>The tasks that reached the agent's dispatcher.</summary>
    public readonly BlockingCollection<TASK> Tasks = new();

    public object? Sql(string sql)
    {
        using var conn = new NpgsqlConnection(Target.ConnectionString);
        conn.Open();
        return new NpgsqlCommand(sql, conn).ExecuteScalar();
    }

    public async Task<object?> WaitFor(string sql, Func<object?, bool> done, int seconds = 30)
    {
        object? value = null;
        for (int i = 0; i < seconds * 10 && !done(value = Sql(sql)); i++) await Task.Delay(100);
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
        Program._clientrootcontext = null!;
        _host = Program.CreateHostBuilder(new[] { "--Monitor:Port=7180", $"--Monitor:SettingsFile={settings}" }).Build();
        await _host.StartAsync();
        for (int i = 0; i < 100 && Program._clientrootcontext == null; i++) await Task.Delay(100);

        _commonBackup = File.Exists(CommonFile) ? File.ReadAllBytes(CommonFile) : null;
        var loggerFactory = NullLoggerFactory.Instance;
        CommonData.AppVersion = new Version(98, 0, 0, 0);
        var monitor = _host.Services;
        var services = new ServiceCollection()
            .AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["Agent:Hostname"] = "127.0.0.1" }).Build())
            .AddSingleton<ILoggerFactory>(loggerFactory)
            .AddSingleton<IHostApplicationLifetime>(monitor.GetRequiredService<IHostApplicationLifetime>())
            .AddSingleton(sp => new AgentSettingsTwoStorage(NullLogger.Instance, CommonData.AppVersion))
            .AddSingleton<TaskMonitor>()
            .AddSingleton<AgentWorker>()
            .AddSingleton(_ => monitor.GetRequiredService<ITaskResultService>())
            .AddSingleton(_ => monitor.GetRequiredService<ITaskSendService>())
            .AddSingleton(_ => monitor.GetRequiredService<IRegInstallService>())
            .AddSingleton(_ => monitor.GetRequiredService<IRegisterService>())
            .BuildServiceProvider();
        CommonData.ServiceProvider = services;
        services.GetRequiredService<AgentSettingsTwoStorage>().VersionStorage.MonitorHost = "127.0.0.1";
        var worker = services.GetRequiredService<AgentWorker>();

        _client = new ActorSystem().WithRemote(RemoteConfig.BindTo("127.0.0.1", 0).WithProtoMessages(GarvanexReflection.Descriptor));
        await _client.Remote().StartAsync();
        AgentProgram._clientrootcontext = _client.Root.WithSenderMiddleware(AgentWorker.PropagateHeaders);
        _agent = new ActorSystem().WithRemote(RemoteConfig.BindTo("127.0.0.1", 7181).WithProtoMessages(GarvanexReflection.Descriptor));
        await _agent.Remote().StartAsync();
        var dispatcher = _agent.Root.SpawnNamed(Props.FromProducer(() => new AgentMessageDispather(worker))
            .WithReceiverMiddleware(next => (ctx, envelope) =>
            {
                if (envelope.Message is TASK task) Tasks.Add(task);
                return next(ctx, envelope);
            })
            .WithSenderMiddleware(AgentWorker.PropagateHeaders), "$1/AgentMessageDispather");
        await AgentProgram.StartProgram("Agent", dispatcher, _client);
    }

    public async Task DisposeAsync()
    {
        await _client.Remote().ShutdownAsync();
        await _agent.Remote().ShutdownAsync();
        await _host.StopAsync();
        Program._clientrootcontext = null!;
        DCTXCommon.GetInstallService?.Dispose();
        Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(AgentSettingsService.AgentSettings.ConfigPath))!, true);
        if (_commonBackup != null) File.WriteAllBytes(CommonFile, _commonBackup);
        else File.Delete(CommonFile);
        NpgsqlConnection.ClearAllPools();
        using var conn = new NpgsqlConnection(_server.ConnectionString);
        conn.Open();
        new NpgsqlCommand($"DROP DATABASE IF EXISTS {Db} WITH (FORCE)", conn).ExecuteNonQuery();
    }
}

[Collection("Monitor")]
public class AgentTaskTests : IClassFixture<MonitorAgentFixture>
{
    private readonly MonitorAgentFixture _f;
    public AgentTaskTests(MonitorAgentFixture f) => _f = f;

    /// <summary>
    /// A RunScript task put in the database reaches the agent; its result comes back through the agent's TaskMonitor and
    /// is stored, and the CommandSender that sent the task gets it too and stops (else its receive timeout would rewrite
    /// the stored result as not received).
    /// </summary>
    [Fact]
    public async Task TaskResultReachesItsSenderWhichStops()
    {
        int hostId = await Register();

        string parameters = new RunScriptParameter { ScriptName = "ok.sh", ScriptContent = "echo hello monitor" }.Serialize().Replace("'", "''");
        int taskId = Convert.ToInt32(_f.Sql($"INSERT INTO task (commandtype, displayname, parameters, startat) VALUES (9, 'script', '{parameters}', LOCALTIMESTAMP - interval '1 minute') RETURNING id"));
        _f.Sql($"INSERT INTO task_result (taskid, hostid, status) VALUES ({taskId}, {hostId}, 3)");
        _f.Sql($"NOTIFY task_result_cancelled, '{taskId} {hostId}'");

        Assert.Equal((int)CommandState.Succeeded, await _f.WaitFor($"SELECT status FROM task_result WHERE taskid = {taskId}", v => v is 5));
        Assert.Contains("hello monitor", (string)_f.Sql($"SELECT result FROM task_result WHERE taskid = {taskId}")!);

        Assert.True(_f.Tasks.TryTake(out var sent, 1000) && sent.TaskId == taskId);
        var senders = Program._clientrootcontext.System.ProcessRegistry;
        bool stopped = false;
        for (int i = 0; i < 100 && !(stopped = !senders.Find(id => id == sent!.SenderId).Any()); i++) await Task.Delay(100);
        Assert.True(stopped, $"CommandSender {sent!.SenderId} still waits for the result of task {taskId}");
        Assert.Equal(5, _f.Sql($"SELECT status FROM task_result WHERE taskid = {taskId}"));
    }

    /// <summary>
    /// A two-step composite task saved as the launcher saves it (the second step a task whose prev_id is the first, each
    /// with the host's result row -1) and sent as the launcher sends it (its first step to the monitor) runs on the agent
    /// step after step: the second step is sent once the first one's result is stored (by the monitor's composite ruler,
    /// whose default conditions let a successful step go on), and the composite ends completed.
    /// </summary>
    [Fact]
    public async Task CompositeTaskRunsItsStepsOneAfterTheOther()
    {
        int hostId = await Register();
        var steps = SaveComposite(new[] { hostId }, "", "echo composite step 1", "echo composite step 2");
        var composite = CompositeInfo.GetCompositeTask(steps[1]);
        Assert.Equal(steps[0], composite.StartTaskId);
        Assert.Equal(steps, composite.Steps.Select(s => s.TaskId));
        Assert.True(composite.CompositeStatus.NoStarted());

        Start(steps[0], hostId);
        Assert.Equal(5, await _f.WaitFor($"SELECT composite_status FROM composite WHERE taskid = {steps[0]}", v => v is 5, 60));
        Assert.Equal(steps, Sent(steps));
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(5, _f.Sql($"SELECT status FROM task_result WHERE taskid = {steps[i]}"));
            Assert.Contains($"composite step {i + 1}", (string)_f.Sql($"SELECT result FROM task_result WHERE taskid = {steps[i]}")!);
        }
        Assert.Equal(TaskRunState.Completed, CompositeInfo.GetCompositeTask(steps[0]).CompositeStatus);
    }

    /// <summary>
    /// The first step's conditions (the launcher's CompositeStepConditionsDialog) decide whether a host goes on: with the
    /// default ones a failed first step (the script exits 3: result 4) keeps the second step from the host, whose result
    /// ends 10 ("will not be done"), so the composite ends; with "Завершено с ошибкой" ticked (4 in next_step_enable_status)
    /// the failed step goes on. Either way the monitor counts the failed step's result in its state_count (recalc_task on
    /// task_recount), so the step reads HasError; a step that will not be done has runstate and command_state 10 (Hopeless).
    /// </summary>
    [Fact]
    public async Task AFailedStepGoesOnOnlyWhenItsStatusIsTicked()
    {
        int hostId = await Register();
        foreach (var (conditions, second) in new[] { ("", 10), ("next_step_enable_status = '{5,6,4}'", 5) })
        {
            var steps = SaveComposite(new[] { hostId }, conditions, "exit 3", "echo composite step 2");
            Start(steps[0], hostId);
            Assert.Equal(5, await _f.WaitFor($"SELECT composite_status FROM composite WHERE taskid = {steps[0]}", v => v is 5, 60));
            Assert.Equal(4, _f.Sql($"SELECT status FROM task_result WHERE taskid = {steps[0]}"));
            Assert.Equal(1, await _f.WaitFor($"SELECT state_count[3] FROM task WHERE id = {steps[0]}", v => v is 1));
            var failed = CompositeInfo.GetCompositeTask(steps[0]).Steps[0];
            Assert.Equal((1, 0, 1), (failed.TaskInfo.HostCount, failed.TaskInfo.SuccessCount, failed.TaskInfo.FaultyCount));
            Assert.True(failed.HasError);
            Assert.Equal(second, _f.Sql($"SELECT status FROM task_result WHERE taskid = {steps[1]}"));
            Assert.Equal(second, await _f.WaitFor($"SELECT command_state FROM task WHERE id = {steps[1]}", v => Equals(v, second)));
            Assert.Equal(second, _f.Sql($"SELECT runstate FROM task_runstate WHERE taskid = {steps[1]}"));
            Assert.Equal(second == 10, CompositeInfo.GetCompositeTask(steps[0]).Steps[1].Hopeless);
            Assert.Equal(second == 5 ? steps : steps.Take(1), Sent(steps));
        }
    }

    /// <summary>With an interval of 3 seconds after the first step, the second one is sent to the host once it has passed.</summary>
    [Fact]
    public async Task TheNextStepWaitsForTheInterval()
    {
        int hostId = await Register();
        var steps = SaveComposite(new[] { hostId }, "next_step_time_offset = 3", "echo composite step 1", "echo composite step 2");
        Start(steps[0], hostId);
        Assert.Equal(5, await _f.WaitFor($"SELECT composite_status FROM composite WHERE taskid = {steps[0]}", v => v is 5, 60));
        // Counted from the first step's requestat (when it was sent); the ruler reads that time in whole seconds.
        Assert.InRange(Convert.ToDouble(_f.Sql($"SELECT extract(epoch FROM (SELECT requestat FROM task_result WHERE taskid = {steps[1]}) - (SELECT requestat FROM task_result WHERE taskid = {steps[0]}))")), 2.5, 30);
        Assert.Equal(steps, Sent(steps));
    }

    /// <summary>
    /// With 100 % asked (next_step_enable_percento) of the first step on two hosts, the host that has done it is not sent
    /// the second step until the other host's result makes the share: then the schema's task_next_step_enabled makes the
    /// ruler move both (the other, offline, host's step waits: 3).
    /// </summary>
    [Fact]
    public async Task TheNextStepWaitsForItsPercentage()
    {
        int hostId = await Register();
        int other = Convert.ToInt32(_f.Sql("INSERT INTO host (agentid, hostname, state) VALUES ('agent-offline', 'offline', -1) RETURNING id"));
        var steps = SaveComposite(new[] { hostId, other }, "next_step_enable_percento = 100", "echo composite step 1", "echo composite step 2");
        Start(steps[0], hostId);
        Assert.Equal(5, await _f.WaitFor($"SELECT status FROM task_result WHERE taskid = {steps[0]} AND hostid = {hostId}", v => v is 5));
        await Task.Delay(2000);
        Assert.Equal(-1, _f.Sql($"SELECT status FROM task_result WHERE taskid = {steps[1]} AND hostid = {hostId}"));

        _f.Sql($"UPDATE task_result SET status = 5 WHERE taskid = {steps[0]} AND hostid = {other}");
        Assert.Equal(5, await _f.WaitFor($"SELECT status FROM task_result WHERE taskid = {steps[1]} AND hostid = {hostId}", v => v is 5));
        Assert.Equal(3, await _f.WaitFor($"SELECT status FROM task_result WHERE taskid = {steps[1]} AND hostid = {other}", v => v is 3));
        Assert.Equal(steps, Sent(steps));
        // The composite ends, else it would keep the host's other tasks back.
        _f.Sql($"UPDATE task_result SET status = 5 WHERE hostid = {other}");
    }

    /// <summary>
    /// A composite task saved as the launcher saves it (each next step a task whose prev_id is the step before, each with
    /// the hosts' result rows -1; conditions, a SET list, on the first step).
    /// </summary>
    private List<int> SaveComposite(int[] hostIds, string conditions, params string[] scripts)
    {
        var steps = new List<int>();
        foreach (var script in scripts)
        {
            string parameters = new RunScriptParameter { ScriptName = $"step{steps.Count + 1}.sh", ScriptContent = script }.Serialize().Replace("'", "''");
            steps.Add(Convert.ToInt32(_f.Sql($"INSERT INTO task (commandtype, displayname, parameters, startat, command_state, prev_id) VALUES (9, 'step {steps.Count + 1}', '{parameters}', LOCALTIMESTAMP, -1, {(steps.Count == 0 ? 0 : steps[^1])}) RETURNING id")));
            foreach (int hostId in hostIds)
                _f.Sql($"INSERT INTO task_result (taskid, hostid, status) VALUES ({steps[^1]}, {hostId}, -1)");
        }
        if (conditions != "") _f.Sql($"UPDATE task SET {conditions} WHERE id = {steps[0]}");
        return steps;
    }

    /// <summary>The steps that reached the agent (taken from the tasks that reached it since the last take).</summary>
    private List<int> Sent(List<int> steps)
    {
        var sent = new List<int>();
        while (_f.Tasks.TryTake(out var task, 500)) sent.Add(task.TaskId);
        return sent.Where(steps.Contains).ToList();
    }

    /// <summary>Sends the first step to the monitor for the host, as the launcher sends it.</summary>
    private void Start(int head, int hostId)
    {
        var task = new TASK { TaskId = head, Type = CommandType.RunScript, Parameters = (string)_f.Sql($"SELECT parameters FROM task WHERE id = {head}")!, Send = true, Save = true, StartAt = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.UtcNow) };
        task.Hosts.Add(hostId);
        AgentProgram._clientrootcontext.Send(PID.FromAddress("127.0.0.1:7180", "$1/MonitorMessageDispatherH"), task);
    }

    private async Task<int> Register()
    {
        var monitor = PID.FromAddress("127.0.0.1:7180", "$1/MonitorMessageDispatherM");
        AgentProgram._clientrootcontext.Send(monitor, new REGISTER { AgentId = AgentSettingsService.AgentId, HostName = "127.0.0.1", State = HostState.Online, VersionCurrent = "98.0.0.0", PlatformID = 4, StateChangeAt = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.UtcNow) });
        return Convert.ToInt32(await _f.WaitFor($"SELECT id FROM host WHERE agentid = '{AgentSettingsService.AgentId}'", v => v is int));
    }
}
