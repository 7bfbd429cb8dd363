using System.Threading.Channels;
using Akka.Actor;
using Welletec.GARVANEX.Updater._4._8.Actors;
using Welletec.GARVANEX.Updater._4._8.Actors.ActorMessages;
using Xunit;
using Updater48 = Welletec.GARVANEX.Updater_4_8.Program;

namespace Welletec.GARVANEX.Updater.Tests;

public class Updater48Tests
{
    static readonly ActorSystem System = ActorSystem.Create("tests");

    [Fact]
    public async Task Checker_AsksConsoleForRepositoriesAndNewestMsi()
    {
        using var console = new ConsoleRoute("Welletec.GARVANEX.Agent-1.3.msi", "1.3.0");
        Updater48.MonitorHost = "127.0.0.1";
        Updater48.ConsolePort = console.Port;
        var updates = Directory.CreateDirectory(Path.Combine(Directory.CreateTempSubdirectory("repo").FullName, "Updates")).FullName;
        var msi = Path.Combine(updates, "agent.msi");
        File.WriteAllText(msi, "msi");
        File.WriteAllText(Path.Combine(updates, "agent.json"),
            $$"""{"Name":"agent","Version":{"Version":"1.4.0.0"},"ShareFilePath":"{{msi}}","ProductCode":"AF1FBC52-FF9F-41A3-8111-269B0CC0D909"}""");
        var received = Channel.CreateUnbounded<object>();
        var parent = System.ActorOf(Props.Create(() => new AkkaParent(Props.Create(() => new AgentUpdateCheker(NLog.LogManager.LogFactory)), received)));

        parent.Tell(new ToChild(new CheckNewAgentVersion()));
        var request = await received.Next<SocketRequest>();
        Assert.True(request.IsMonitor);
        Assert.Equal("REPO_LIST", request.Request);
        parent.Tell(new ToChild(new SocketRespose { Response = $"{{\"$id\":\"1\",\"$values\":[\"{Path.GetDirectoryName(updates)}\"]}}" }));

        var found = await received.Next<FindNewAgentVersion>();
        Assert.Equal((new Version(1, 4, 0, 0), true, msi), (found.Version, found.IsWinRepository, found.FileName));
        Assert.Contains("/api/download/find/Welletec.GARVANEX.Agent*.msi", console.Requests);
    }

    [Fact]
    public async Task Loader_DownloadsStablePackageFromConsole()
    {
        using var console = new ConsoleRoute("Welletec.GARVANEX.Agent.msi", "1.3.0");
        Updater48.MonitorHost = "127.0.0.1";
        Updater48.ConsolePort = console.Port;
        Updater48.DownloadedUpdatesPath = Directory.CreateTempSubdirectory("updates").FullName;
        var received = Channel.CreateUnbounded<object>();
        var parent = System.ActorOf(Props.Create(() => new AkkaParent(Props.Create(() => new FileLoader(NLog.LogManager.LogFactory)), received)));

        parent.Tell(new ToChild(new DownloadFile { FileName = "stable/Welletec.GARVANEX.Agent.msi", FileSize = console.Package.Length }));

        var install = await received.Next<InstallProgram>();
        Assert.Equal(Path.Combine(Updater48.DownloadedUpdatesPath, "Welletec.GARVANEX.Agent.msi"), install.Path);
        Assert.Equal(console.Package, File.ReadAllBytes(install.Path));
        Assert.Contains("/api/download/download/stable§Welletec.GARVANEX.Agent.msi", console.Requests);
    }

    [Fact]
    public async Task Checker_FallsBackToConsole_WhenRepositoryInstallerIsMissing()
    {
        using var console = new ConsoleRoute("Welletec.GARVANEX.Agent-1.3.msi", "1.3.0");
        Updater48.MonitorHost = "127.0.0.1";
        Updater48.ConsolePort = console.Port;
        var updates = Directory.CreateDirectory(Path.Combine(Directory.CreateTempSubdirectory("repo").FullName, "Updates")).FullName;
        File.WriteAllText(Path.Combine(updates, "agent.json"),
            $$"""{"Name":"agent","Version":{"Version":"1.4.0.0"},"ShareFilePath":"{{Path.Combine(updates, "agent.msi")}}","ProductCode":"AF1FBC52-FF9F-41A3-8111-269B0CC0D909"}""");
        var received = Channel.CreateUnbounded<object>();
        var parent = System.ActorOf(Props.Create(() => new AkkaParent(Props.Create(() => new AgentUpdateCheker(NLog.LogManager.LogFactory)), received)));

        parent.Tell(new ToChild(new CheckNewAgentVersion()));
        await received.Next<SocketRequest>();
        parent.Tell(new ToChild(new SocketRespose { Response = $"{{\"$id\":\"1\",\"$values\":[\"{Path.GetDirectoryName(updates)}\"]}}" }));

        var found = await received.Next<FindNewAgentVersion>();
        Assert.Equal((new Version(1, 3, 0), false, "Welletec.GARVANEX.Agent-1.3.msi"), (found.Version, found.IsWinRepository, found.FileName));
    }

    [Fact]
    public async Task Loader_SavesPackageUnderItsFileName_FromAVersionFolder()
    {
        using var console = new ConsoleRoute("Welletec.GARVANEX.Agent.msi", "2.0.0");
        Updater48.MonitorHost = "127.0.0.1";
        Updater48.ConsolePort = console.Port;
        Updater48.DownloadedUpdatesPath = Directory.CreateTempSubdirectory("updates").FullName;
        var received = Channel.CreateUnbounded<object>();
        var parent = System.ActorOf(Props.Create(() => new AkkaParent(Props.Create(() => new FileLoader(NLog.LogManager.LogFactory)), received)));

        parent.Tell(new ToChild(new DownloadFile { FileName = "stable/2.0/Welletec.GARVANEX.Agent.msi", FileSize = console.Package.Length }));

        var install = await received.Next<InstallProgram>();
        Assert.Equal(Path.Combine(Updater48.DownloadedUpdatesPath, "Welletec.GARVANEX.Agent.msi"), install.Path);
        Assert.Equal(console.Package, File.ReadAllBytes(install.Path));
    }

    [Fact]
    public async Task ExeInstaller_Finishes_WhenTheInstallerWritesMuchOutput()
    {
        var installer = Path.Combine(Directory.CreateTempSubdirectory("installer").FullName, "dotnet-runtime.exe");
        File.WriteAllText(installer, "#!/bin/sh\nhead -c 200000 /dev/zero | tr '\\0' e >&2\nhead -c 200000 /dev/zero | tr '\\0' o\nexit 0\n");
        File.SetUnixFileMode(installer, (UnixFileMode)0b111_101_101);
        var received = Channel.CreateUnbounded<object>();
        var parent = System.ActorOf(Props.Create(() => new AkkaParent(Props.Create(() => new ExeInstaller(NLog.LogManager.LogFactory)), received)));

        parent.Tell(new ToChild(new InstallProgram { Path = installer }));

        await received.Next<DotnetWasInstalled>();
    }
}
