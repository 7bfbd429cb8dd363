using System.Threading.Channels;
using Proto;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.LinuxUpdater;
using Welletec.GARVANEX.LinuxUpdater.Actors;
using Welletec.GARVANEX.LinuxUpdater.Static;
using Xunit;

namespace Welletec.GARVANEX.Updater.Tests;

public class LinuxUpdaterTests
{
    static readonly ActorSystem System = new();

    static (ProtoParent Parent, PID Pid) Start(Func<IActor> child)
    {
        var parent = new ProtoParent(child);
        return (parent, System.Root.Spawn(Props.FromProducer(() => parent)));
    }

    [Fact]
    public async Task NewerDebOnConsole_IsDownloadedAndInstalled_WhenAgentIsMissing()
    {
        FakeTools.Reset("inactive");
        using var console = new ConsoleRoute("welletec-garvanex-agent_2.0.0_amd64.deb", "2.0.0");
        Program.MonitorHost = "127.0.0.1";
        Program.ConsolePort = console.Port;
        Program.DownloadedUpdatesPath = Directory.CreateTempSubdirectory("updates").FullName;

        var updater = System.Root.Spawn(Props.FromProducer(() => new UpdaterSupervisor(FileType.deb)));
        System.Root.Send(updater, new TellRequestSources());

        var package = Path.Combine(Program.DownloadedUpdatesPath, "welletec-garvanex-agent_2.0.0_amd64.deb");
        Assert.Equal($"apt-get install -y {package}", await FakeTools.WaitForCall("apt-get"));
        Assert.Equal(console.Package, File.ReadAllBytes(package));
        Assert.Contains("/api/download/find/welletec-garvanex-agent*deb", console.Requests);
    }

    [Fact]
    public async Task RepositoryListFromMonitor_GivesNewestAgentMsi()
    {
        using var console = new ConsoleRoute("none", "0.0");   // the console's find gives no package
        Program.MonitorHost = "127.0.0.1";
        Program.ConsolePort = console.Port;
        var repo = Directory.CreateTempSubdirectory("repo").FullName;
        var updates = Directory.CreateDirectory(Path.Combine(repo, "Updates")).FullName;
        foreach (var (name, version, code) in new[] { ("old", "1.2.0.0", "AF1FBC52-FF9F-41A3-8111-269B0CC0D909"),
                     ("new", "1.4.0.0", "AF1FBC52-FF9F-41A3-8111-269B0CC0D909"), ("other", "9.0.0.0", Guid.NewGuid().ToString()) })
        {
            File.WriteAllText(Path.Combine(updates, name + ".msi"), name);
            File.WriteAllText(Path.Combine(updates, name + ".json"),
                $$"""{"Name":"{{name}}","Version":{"Version":"{{version}}"},"FilePath":"/build/{{name}}.msi","ProductCode":"{{code}}"}""");
        }
        var (parent, pid) = Start(() => new UpdateChecker(FileType.msi));

        System.Root.Send(pid, new ToChild(new RESPONSEMONITOR_REPOSLIST { RepoDir = { repo, Path.Combine(repo, "missing") } }));

        var found = await parent.Next<NewVersion>();
        Assert.Equal((new Version(1, 4, 0, 0), true, Path.Combine(updates, "new.msi"), 3L), (found.Version, found.IsWinRepository, found.FileName, found.FileSize));
    }

    [Fact]
    public async Task AgentMsiInASubfolderOfUpdates_IsFound()
    {
        using var console = new ConsoleRoute("none", "0.0");
        Program.MonitorHost = "127.0.0.1";
        Program.ConsolePort = console.Port;
        var repo = Directory.CreateTempSubdirectory("repo").FullName;
        var agent = Directory.CreateDirectory(Path.Combine(repo, "Updates", "Agent")).FullName;
        File.WriteAllText(Path.Combine(agent, "agent.msi"), "agent");
        File.WriteAllText(Path.Combine(agent, "agent.json"),
            """{"Name":"agent","Version":{"Version":"1.5.0.0"},"FilePath":"/build/agent.msi","ProductCode":"AF1FBC52-FF9F-41A3-8111-269B0CC0D909"}""");
        var (parent, pid) = Start(() => new UpdateChecker(FileType.msi));

        System.Root.Send(pid, new ToChild(new RESPONSEMONITOR_REPOSLIST { RepoDir = { repo } }));

        var found = await parent.Next<NewVersion>();
        Assert.Equal((new Version(1, 5, 0, 0), Path.Combine(agent, "agent.msi"), 5L), (found.Version, found.FileName, found.FileSize));
    }

    [Fact]
    public async Task RepositoryDescriptorWithoutItsMsi_FallsBackToConsole()
    {
        using var console = new ConsoleRoute("Welletec.GARVANEX.Agent-1.3.msi", "1.3.0");
        Program.MonitorHost = "127.0.0.1";
        Program.ConsolePort = console.Port;
        var repo = Directory.CreateTempSubdirectory("repo").FullName;
        var updates = Directory.CreateDirectory(Path.Combine(repo, "Updates")).FullName;
        File.WriteAllText(Path.Combine(updates, "agent.json"),
            """{"Name":"agent","Version":{"Version":"1.4.0.0"},"FilePath":"/build/agent.msi","ProductCode":"AF1FBC52-FF9F-41A3-8111-269B0CC0D909"}""");
        var (parent, pid) = Start(() => new UpdateChecker(FileType.msi));

        System.Root.Send(pid, new ToChild(new RESPONSEMONITOR_REPOSLIST { RepoDir = { repo } }));

        var found = await parent.Next<NewVersion>();
        Assert.Equal((new Version(1, 3, 0), false, "Welletec.GARVANEX.Agent-1.3.msi"), (found.Version, found.IsWinRepository, found.FileName));
    }

    [Theory]
    [InlineData("1.5.0", "1.5.0", false)]   // same version: nothing is loaded
    [InlineData("1.4.9", "1.5.0", true)]
    [InlineData("1.10.0", "1.9.0", false)]  // numbers, not text
    [InlineData("2.0", "1.9.9", false)]
    public async Task Comparer_LoadsOnlyWhenAgentIsOlder(string agent, string offered, bool load)
    {
        var (parent, pid) = Start(() => new VersionComparer());
        // The agent isn't installed here, so the first offer is compared with 0.0 and loaded.
        System.Root.Send(pid, new ToChild(new NewVersion { Version = new Version(offered), FileName = "offer" }));
        Assert.Equal("offer", (await parent.Next<TellLoadFile>()).FileName);

        System.Root.Send(pid, new ToChild(new AGENT_MESSAGE { IsRequest = false, MessageType = "Version", Message = agent }));
        System.Root.Send(pid, new ToChild(new NewVersion { Version = new Version(offered), FileName = "next" }));
        Assert.Equal(load ? "offer" : "next", (await parent.Next<TellLoadFile>()).FileName);
    }

    [Theory]
    [InlineData(typeof(UpdateApplicatorDEB))]
    [InlineData(typeof(UpdateApplicatorRPM))]
    public async Task Applicator_InstallsOnlyAfterRunningAgentIsReady(Type applicator)
    {
        FakeTools.Reset("active");
        var toAgent = Channel.CreateUnbounded<(PID Target, object Message)>();
        var pid = System.Root.Spawn(Props.FromProducer(() => (IActor)Activator.CreateInstance(applicator)!)
            .WithSenderMiddleware(next => (context, target, envelope) =>
                target.Address == "127.0.0.1:7181" ? Task.FromResult(toAgent.Writer.TryWrite((target, envelope.Message))) : next(context, target, envelope)));
        var package = Path.Combine(Directory.CreateTempSubdirectory("updates").FullName, "agent.pkg");
        File.WriteAllText(package, "package");

        System.Root.Send(pid, new TellMakeUpdate { DownloadFilePath = package });

        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        var (agent, request) = await toAgent.Reader.ReadAsync(cts.Token);
        Assert.Equal("$1/AgentMessageDispather", agent.Id);
        Assert.IsType<REQUESTAGENT_READYFORUPDATE>(request);
        Assert.DoesNotContain(FakeTools.Calls(), c => c.Contains(" install "));

        System.Root.Send(pid, new RESPONSEAGENT_READYFORUPDATE());
        Assert.Equal($"apt-get install -y {package}", await FakeTools.WaitForCall("apt-get"));
    }

    [Fact]
    public async Task Applicator_AsksAgainWhenTheAgentGivesNoAnswerForAMinute()
    {
        FakeTools.Reset("active");
        var toAgent = Channel.CreateUnbounded<(PID Target, object Message)>();
        var pid = System.Root.Spawn(Props.FromProducer(() => new UpdateApplicatorDEB())
            .WithSenderMiddleware(next => (context, target, envelope) =>
                target.Address == "127.0.0.1:7181" ? Task.FromResult(toAgent.Writer.TryWrite((target, envelope.Message))) : next(context, target, envelope)));

        System.Root.Send(pid, new TellMakeUpdate { DownloadFilePath = "agent.pkg" });

        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(75));
        Assert.IsType<REQUESTAGENT_READYFORUPDATE>((await toAgent.Reader.ReadAsync(cts.Token)).Message);
        Assert.IsType<REQUESTAGENT_READYFORUPDATE>((await toAgent.Reader.ReadAsync(cts.Token)).Message);
        Assert.DoesNotContain(FakeTools.Calls(), c => c.Contains(" install "));
        await System.Root.StopAsync(pid);
    }
}
