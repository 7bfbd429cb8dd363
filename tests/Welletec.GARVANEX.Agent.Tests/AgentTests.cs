using System.Collections.Concurrent;
using Google.Protobuf;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Proto;
using Proto.Remote;
using Proto.Remote.GrpcNet;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX;
using Welletec.GARVANEX.DCTX.Comparers;
using Welletec.GARVANEX.Grpc;
using Xunit;

namespace Welletec.GARVANEX.Agent.Tests;

/// <summary>
/// The agent's dispatcher, executers and collectors on this machine, talking over Proto.Remote to a stand-in monitor
/// on 127.0.0.1:7180 that confirms task results as the monitor does. The agent keeps its settings where it reads them
/// (/etc/welletec/garvanex), under a version of its own (99.0); the common agent.json is restored afterwards.
/// </summary>
public sealed class AgentFixture : IAsyncLifetime
{
    private static readonly string CommonFile = AgentSettingsStorage.CommonConfigPath;
    private byte[]? _commonBackup;
    private ActorSystem _monitor = null!, _client = null!, _agent = null!;
    public readonly BlockingCollection<object> Received = new();
    public PID Dispatcher = null!;

    public void Send(object message) => _agent.Root.Send(Dispatcher, message);

    public T Wait<T>(Func<T, bool>? match = null, int seconds = 30) where T : class
    {
        var deadline = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < deadline)
            if (Received.TryTake(out var m, 500) && m is T t && (match == null || match(t)))
                return t;
        throw new TimeoutException(typeof(T).Name);
    }

    public async Task InitializeAsync()
    {
        _commonBackup = File.Exists(CommonFile) ? File.ReadAllBytes(CommonFile) : null;
        _monitor = new ActorSystem().WithRemote(RemoteConfig.BindTo("127.0.0.1", 7180).WithProtoMessages(GarvanexReflection.Descriptor));
        await _monitor.Remote().StartAsync();
        _monitor.Root.SpawnNamed(Props.FromFunc(ctx =>
        {
            if (ctx.Message is IMessage message)
            {
                Received.Add(message);
                // The monitor confirms a task result by returning it to its sender.
                if (message is COMMANDRESPONSE && ctx.Sender != null) ctx.Send(ctx.Sender, message);
            }
            return Task.CompletedTask;
        }), "$1/MonitorMessageDispatherM");
        _monitor.Root.SpawnNamed(Props.FromFunc(ctx => { if (ctx.Message is IMessage m) Received.Add(m); return Task.CompletedTask; }), "$1/MonitorMessageDispatherH");

        var loggerFactory = NullLoggerFactory.Instance;
        CommonData.LoggerFactory = loggerFactory;
        CommonData.AppVersion = new Version(99, 0, 0, 0);
        var services = new ServiceCollection()
            .AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["Agent:Hostname"] = "127.0.0.1" }).Build())
            .AddSingleton<ILoggerFactory>(loggerFactory)
            .AddSingleton<IHostApplicationLifetime, ApplicationLifetime>()
            .AddSingleton(sp => new AgentSettingsTwoStorage(NullLogger.Instance, CommonData.AppVersion))
            .AddSingleton<TaskMonitor>()
            .AddSingleton<AgentWorker>()
            .BuildServiceProvider();
        CommonData.ServiceProvider = services;
        services.GetRequiredService<AgentSettingsTwoStorage>().VersionStorage.MonitorHost = "127.0.0.1";
        var worker = services.GetRequiredService<AgentWorker>();

        _client = new ActorSystem().WithRemote(RemoteConfig.BindTo("127.0.0.1", 0).WithProtoMessages(GarvanexReflection.Descriptor));
        await _client.Remote().StartAsync();
        Program._clientrootcontext = _client.Root.WithSenderMiddleware(AgentWorker.PropagateHeaders);
        _agent = new ActorSystem().WithRemote(RemoteConfig.BindTo("127.0.0.1", 0).WithProtoMessages(GarvanexReflection.Descriptor));
        await _agent.Remote().StartAsync();
        Dispatcher = _agent.Root.Spawn(Props.FromProducer(() => new AgentMessageDispather(worker)).WithSenderMiddleware(AgentWorker.PropagateHeaders));
        await Program.StartProgram("Agent", Dispatcher, _client);
    }

    public async Task DisposeAsync()
    {
        await _client.Remote().ShutdownAsync();
        await _agent.Remote().ShutdownAsync();
        await _monitor.Remote().ShutdownAsync();
        DCTXCommon.GetInstallService?.Dispose();
        Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(AgentSettingsService.AgentSettings.ConfigPath))!, true);
        if (_commonBackup != null) File.WriteAllBytes(CommonFile, _commonBackup);
        else File.Delete(CommonFile);
    }

    private sealed class ApplicationLifetime : IHostApplicationLifetime
    {
        public CancellationToken ApplicationStarted => CancellationToken.None;
        public CancellationToken ApplicationStopping => CancellationToken.None;
        public CancellationToken ApplicationStopped => CancellationToken.None;
        public void StopApplication() { }
    }
}

public class AgentTests : IClassFixture<AgentFixture>
{
    private readonly AgentFixture _f;
    public AgentTests(AgentFixture f) => _f = f;

    private static string OsRelease(string key) =>
        File.ReadAllLines("/etc/os-release").Select(l => l.Split('=', 2)).First(p => p[0] == key)[1].Trim('"');

    [Fact]
    public void SystemSettingsAreCollectedFromOsReleaseAndSent()
    {
        _f.Send(new SIMPLE_TASK { Type = CommandType.CmdGetSysSettings });
        var sys = _f.Wait<SYS_SETTINGS>();
        Assert.Equal((OsRelease("PRETTY_NAME"), OsRelease("VERSION_ID")), (sys.OSName, sys.OSVersion));
        Assert.Equal(AgentSettingsService.AgentId, sys.AgentId);
        Assert.True(sys.ProcessorCount > 0);
    }

    [Fact]
    public void CoreCountIsTheCpuCoresOfCpuinfoNotASumOverProcessors()
    {
        var cores = uint.Parse(File.ReadAllLines("/proc/cpuinfo").First(l => l.StartsWith("cpu cores")).Split(':')[1].Trim());
        _f.Send(new SIMPLE_TASK { Type = CommandType.CmdGetSysSettings });
        Assert.Equal(cores, _f.Wait<SYS_SETTINGS>().ProcessorsCoreCount);
    }

    [Fact]
    public void InstalledProductsAreTheInstalledDpkgPackages()
    {
        var dpkg = CXE.Execute("bash", "-c \"dpkg -l | grep -P '^(ii)' | awk '{print $2}'\"").stdout.Split('\n', StringSplitOptions.RemoveEmptyEntries);
        _f.Send(new SIMPLE_TASK { Type = CommandType.CmdGetInstallationInfo });
        var products = _f.Wait<INSTALLED_PRODUCTS>(p => !p.Difference, 60);
        Assert.Equal(dpkg.Length, products.Items.Count);
        Assert.Contains(products.Items, p => p.ProductName == "dpkg" && p.ProductVersion.Length > 0);
    }

    [Fact]
    public void ScriptTasksRunAndTheirResultsAndErrorsComeBack()
    {
        _f.Send(new TASK { TaskId = 1001, Type = CommandType.RunScript, Parameters = new RunScriptParameter { ScriptName = "ok.sh", ScriptContent = "echo hello $1" , ScriptArguments = "agent" }.Serialize() });
        var ok = _f.Wait<COMMANDRESPONSE>(r => r.TaskId == 1001 && r.State != CommandState.Inprogress);
        Assert.Equal(CommandState.Succeeded, ok.State);
        Assert.Equal("hello agent", System.Text.Json.JsonSerializer.Deserialize<CommandResult>(ok.Result)!.Value!.ToString());

        _f.Send(new TASK { TaskId = 1002, Type = CommandType.RunScript, Parameters = new RunScriptParameter { ScriptName = "fail.sh", ScriptContent = "echo broken >&2; exit 3" }.Serialize() });
        var failed = _f.Wait<COMMANDRESPONSE>(r => r.TaskId == 1002 && r.State != CommandState.Inprogress);
        Assert.Equal(CommandState.Failed, failed.State);
        var error = System.Text.Json.JsonSerializer.Deserialize<CommandResult>(failed.Result)!;
        Assert.Equal(2, error.Type);
        Assert.Contains("3: broken", error.Value!.ToString());
    }

    [Fact]
    public void NewAgentIdIsKeptAndRegistered()
    {
        string old = AgentSettingsService.AgentId;
        _f.Send(new COMMAND_SET_NEW_AGENTID());
        var register = _f.Wait<REGISTER>(r => r.AgentId != old);
        Assert.Equal(AgentSettingsService.AgentId, register.AgentId);
        Assert.Equal(register.AgentId, AgentSettingsService.AgentSettings.JustGet("AgentId"));
    }

    [Fact]
    public void ATaskRefusedForAnUpdateLeavesTheActiveTaskCounterAsItWas()
    {
        var system = new ActorSystem();
        var replies = new BlockingCollection<COMMANDRESPONSE>();
        var probe = system.Root.Spawn(Props.FromFunc(ctx => { if (ctx.Message is COMMANDRESPONSE r) replies.Add(r); return Task.CompletedTask; }));
        int before = Program.ActiveTaskCounter;
        Program.LockExecutersForUpdate = true;
        try
        {
            system.Root.Spawn(Props.FromProducer(() => new Actors.CommandExecuter(null!, new TASK { TaskId = 1003 }, probe, AgentSettingsService.AgentSettings, NullLoggerFactory.Instance)));
            Assert.True(replies.TryTake(out var refused, 10000));
            Assert.Equal(CommandState.CmdFailed, refused.State);
            Thread.Sleep(500);
            Assert.Equal(before, Program.ActiveTaskCounter);
        }
        finally { Program.LockExecutersForUpdate = false; }
    }
}

/// <summary>The DCTX inventory's product comparer and checksum helpers, on products made here.</summary>
public class InventoryComparerTests
{
    private static INSTALLED_PRODUCT Product(INSTALLED_PATCH patch)
        => new INSTALLED_PRODUCT { ProductName = "dpkg", ProductVersion = "1.21", Patches = new INSTALLED_PATCHES { Items = { patch } } };

    [Fact]
    public void APatchWithoutAnInstallDateDiffersFromItsDatedScan()
    {
        var dated = new INSTALLED_PATCH { PatchCode = "KB1", InstallDate = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(new DateTime(2024, 5, 6, 0, 0, 0, DateTimeKind.Utc)) };
        var comparer = new ProductComparerFull();
        Assert.False(comparer.Equals(Product(new INSTALLED_PATCH { PatchCode = "KB1" }), Product(dated)));
        Assert.True(comparer.Equals(Product(new INSTALLED_PATCH { PatchCode = "KB1" }), Product(new INSTALLED_PATCH { PatchCode = "KB1" })));
    }

    [Fact]
    public void A64BitChecksumIsWrittenInSixteenHexDigits()
        => Assert.Equal("6C40DF5F0B497347", CrcCalculator.Compute64("123456789").Crc64ToHexString());
}
