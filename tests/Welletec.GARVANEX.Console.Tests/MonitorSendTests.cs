using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Grpc.Net.Client;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using Proto;
using Proto.Remote;
using Proto.Remote.GrpcNet;
using Welletec.GARVANEX.Console.Communication;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Xunit;
using Monitor = Welletec.GARVANEX.MonitorService.Program;

namespace Welletec.GARVANEX.Console.Tests;

/// <summary>
/// The launcher's send path: the monitor (006, its own host on a database made by 069's scripts) sends MONITORCHECK to
/// the ConsoleMonitorChecker that the console's supervisor starts, which sets the monitor status the start button waits
/// for; the console's Communicator.SendTask then reaches the monitor, which stores the task's state.
/// </summary>
public class MonitorSendTests
{
    [Fact]
    public async Task Monitor_check_sets_the_status_and_a_sent_task_reaches_the_monitor()
    {
        var cs = Environment.GetEnvironmentVariable("WELLETEC_TEST_PG");
        Assert.False(string.IsNullOrEmpty(cs), "WELLETEC_TEST_PG is not set");
        string db = "welletec_console_" + Guid.NewGuid().ToString("N");
        var server = new NpgsqlConnectionStringBuilder(cs) { Database = "postgres" };
        var target = new NpgsqlConnectionStringBuilder(cs) { Database = db };
        object? Sql(string sql)
        {
            using var conn = new NpgsqlConnection(target.ConnectionString);
            conn.Open();
            return new NpgsqlCommand(sql, conn).ExecuteScalar();
        }
        using (var admin = new NpgsqlConnection(server.ConnectionString)) { admin.Open(); new NpgsqlCommand($"CREATE DATABASE {db}", admin).ExecuteNonQuery(); }
        foreach (var script in new[] { "actual_structure_tables.sql", "actual_structure_func.sql" })
            Sql(ResourceService.GetScript(script));
        Sql("SELECT update_db_struct('5.2.0.0')");
        // A saved task for an agent that is offline: the monitor keeps it waiting (status 3) until the agent registers.
        int hostId = Convert.ToInt32(Sql("INSERT INTO host (agentid, hostname, state) VALUES ('agent-launcher', 'pc-launcher', -1) RETURNING id"));
        int taskId = Convert.ToInt32(Sql("INSERT INTO task (commandtype, displayname, parameters, startat, command_state) VALUES (9, 'launcher', '{}', LOCALTIMESTAMP, 0) RETURNING id"));
        Sql($"INSERT INTO task_result (taskid, hostid, status) VALUES ({taskId}, {hostId}, -1)");

        int monitorPort = FreePort();
        // The console addresses the monitor at MonitorHost:7180; its connections are led to the test monitor's port.
        var options = new GrpcChannelOptions
        {
            HttpHandler = new SocketsHttpHandler
            {
                ConnectCallback = async (ctx, ct) =>
                {
                    var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
                    await socket.ConnectAsync(IPAddress.Loopback, ctx.DnsEndPoint.Port == 7180 ? monitorPort : ctx.DnsEndPoint.Port, ct);
                    return new NetworkStream(socket, true);
                }
            }
        };
        var console = new ActorSystem().WithRemote(RemoteConfig.BindTo("127.0.0.1", 0).WithChannelOptions(options).WithProtoMessages(GarvanexReflection.Descriptor));
        await console.Remote().StartAsync();
        var workSpace = (WorkSpace)RuntimeHelpers.GetUninitializedObject(typeof(WorkSpace));
        Program._console = console.Root;
        Program.MonitorHost = "127.0.0.1";
        console.Root.SpawnNamed(Props.FromProducer(() => new ConsoleSupervisor(workSpace, NullLoggerFactory.Instance)), "$1");

        string settings = Path.Combine(Path.GetTempPath(), db + ".json");
        File.WriteAllText(settings, System.Text.Json.JsonSerializer.Serialize(new
        {
            PostgresSettings = new { target.Host, Port = target.Port.ToString(), Database = db, target.Username, Password = string.IsNullOrEmpty(target.Password) ? "trust" : target.Password }
        }));
        var monitor = Monitor.CreateHostBuilder(new[] { $"--Monitor:Port={monitorPort}", $"--Monitor:ConsoleAddress={console.Address}", $"--Monitor:SettingsFile={settings}" }).Build();
        Assert.NotEqual(true, workSpace.MonitorStatus);
        await monitor.StartAsync();
        try
        {
            for (int i = 0; i < 200 && workSpace.MonitorStatus != true; i++) await Task.Delay(100);
            Assert.True(workSpace.MonitorStatus);
            Assert.Equal(-1, Sql($"SELECT status FROM task_result WHERE taskid = {taskId}"));

            var task = new TASK { TaskId = taskId, Type = CommandType.RunScript, Parameters = "{}", Send = true, Save = true, StartAt = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.UtcNow) };
            task.Hosts.Add(hostId);
            Communicator.SendTask(task);
            object? status = null;
            for (int i = 0; i < 200 && (status = Sql($"SELECT status FROM task_result WHERE taskid = {taskId}")) is -1; i++) await Task.Delay(100);
            Assert.Equal((int)CommandState.Wait, status);
        }
        finally
        {
            await monitor.StopAsync();
            await console.Remote().ShutdownAsync();
            NpgsqlConnection.ClearAllPools();
            using var admin = new NpgsqlConnection(server.ConnectionString);
            admin.Open();
            new NpgsqlCommand($"DROP DATABASE IF EXISTS {db} WITH (FORCE)", admin).ExecuteNonQuery();
        }
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
