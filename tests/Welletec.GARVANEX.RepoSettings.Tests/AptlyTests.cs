using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Welletec.GARVANEX.LinRepo;

namespace Welletec.GARVANEX.RepoSettings.Tests;

/// <summary>
/// The Aptly class against a real `aptly api serve` on 127.0.0.1 (Debian's aptly package), with a
/// temporary root folder; the package is built with dpkg-deb.
/// </summary>
public sealed class AptlyTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("welletec_aptly_").FullName;
    private Process? _aptly;

    private static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    private static void Run(string file, string args)
    {
        using var p = Process.Start(new ProcessStartInfo(file, args) { RedirectStandardOutput = true, RedirectStandardError = true })!;
        Assert.True(p.WaitForExit(30000));
        Assert.True(p.ExitCode == 0, $"{file} {args}: {p.StandardError.ReadToEnd()}");
    }

    private async Task<int> StartAptly()
    {
        int port = FreePort();
        string config = Path.Combine(_dir, "aptly.conf");
        File.WriteAllText(config, $"{{\"rootDir\": \"{Path.Combine(_dir, "root")}\", \"gpgDisableSign\": true, \"gpgDisableVerify\": true}}");
        _aptly = Process.Start(new ProcessStartInfo("aptly", $"api serve -listen=127.0.0.1:{port} -no-lock -config={config}")
        { RedirectStandardOutput = true, RedirectStandardError = true })!;
        using var client = new HttpClient();
        for (int i = 0; i < 100; i++)
        {
            try { if ((await client.GetAsync($"http://127.0.0.1:{port}/api/version")).IsSuccessStatusCode) return port; }
            catch (HttpRequestException) { }
            await Task.Delay(100);
        }
        throw new TimeoutException("aptly api did not start");
    }

    private string BuildDeb()
    {
        string pkg = Path.Combine(_dir, "pkg");
        Directory.CreateDirectory(Path.Combine(pkg, "DEBIAN"));
        File.WriteAllText(Path.Combine(pkg, "DEBIAN", "control"),
            "Package: welletec-test\nVersion: 1.2-3\nArchitecture: amd64\nMaintainer: Test <t@example.org>\nDescription: test package\n");
        string deb = Path.Combine(_dir, "welletec-test_1.2-3_amd64.deb");
        Run("dpkg-deb", $"--build {pkg} {deb}");
        return deb;
    }

    private Aptly Repo(int port) =>
        new(new LinuxDebRepositorySettings { URL = "http://127.0.0.1", Port = port.ToString() }, null!, Path.Combine(_dir, "tmp"));

    [Fact]
    public async Task PackagesAreUploadedListedPublishedAndRemoved()
    {
        int port = await StartAptly();
        var aptly = Repo(port);
        Assert.Equal(HttpStatusCode.Created, (await aptly.AddRepo("wtest")).StatusCode);

        using var content = new MultipartFormDataContent();
        content.Add(new ByteArrayContent(File.ReadAllBytes(BuildDeb())), "file", "welletec-test_1.2-3_amd64.deb");
        Assert.True((await aptly.UploadToRepo("wtest", "up", content)).IsSuccessStatusCode);
        Assert.True((await aptly.AddToRepo("wtest", "up")).IsSuccessStatusCode);

        Assert.Equal(1, await aptly.GetPackages(true));
        Assert.True(aptly.ApiEnabled);
        await aptly.GetRepoPackages("wtest", "test");
        var listed = Assert.Single(aptly.GetAptlyPackages("welletec test"));
        Assert.Equal(("welletec-test", "1.2-3", "amd64"), (listed.Name, listed.Version, listed.Architecture));
        var deb = Assert.IsType<DebianPackage>(Assert.Single(aptly.packages));
        Assert.Equal("welletec-test", deb.Name);

        // The repository is published once (the code re-publishes an existing publication).
        using (var client = new HttpClient())
        {
            var first = await client.PostAsync($"http://127.0.0.1:{port}/api/publish/:.", new StringContent(
                "{\"SourceKind\":\"local\",\"Sources\":[{\"Component\":\"main\",\"Name\":\"wtest\"}],\"Distribution\":\"wtest\",\"Architectures\":[\"amd64\",\"i386\"],\"Signing\":{\"Skip\":true}}",
                System.Text.Encoding.UTF8, "application/json"));
            Assert.True(first.IsSuccessStatusCode, await first.Content.ReadAsStringAsync());
        }
        var publish = await aptly.UpdatePublishedRepo("wtest");
        Assert.True(publish.IsSuccessStatusCode, await publish.Content.ReadAsStringAsync());

        Assert.True((await aptly.DeleteDEB("wtest", listed.Key)).IsSuccessStatusCode);
        await aptly.GetRepoPackages("wtest", "test");
        Assert.Empty(aptly.GetAptlyPackages(""));
    }

    [Fact]
    public async Task UnreachableAptlyGivesNoPackages()
    {
        var aptly = Repo(FreePort());
        Assert.Equal(0, await aptly.GetPackages(true));
        Assert.False(aptly.ApiEnabled);
        Assert.Equal(HttpStatusCode.NotModified, (await aptly.AddRepo("wtest")).StatusCode);
    }

    [Fact]
    public async Task AddressThatCarriesTheApiPortReachesAptly()
    {
        int port = await StartAptly();
        var aptly = new Aptly(new LinuxDebRepositorySettings { URL = $"http://127.0.0.1:{port}", Port = port.ToString() }, null!, Path.Combine(_dir, "tmp"));
        Assert.Equal(0, await aptly.GetPackages(true));
        Assert.True(aptly.ApiEnabled);
        Assert.Equal($"http://127.0.0.1:{port}", aptly.ApiAddress);
    }

    [Fact]
    public void FilterThatIsNoValidPatternGivesNoError()
    {
        var aptly = Repo(FreePort());
        aptly.AptlyPackages = new[] { new AptlyPackage { Package = "welletec-test" } };
        Assert.Empty(aptly.GetAptlyPackages("welletec["));
        Assert.Single(aptly.GetAptlyPackages("welletec"));
    }

    [Fact]
    public async Task EnabledRepositoryIsCheckedAgainOnceItsIntervalIsOver()
    {
        // Last checked 55 s ago with a one-minute interval: the first call answers from that check,
        // the one 6 s later asks the (closed) URL again.
        var settings = new LinuxDebRepositorySettings(null!, new HttpClient())
        {
            URL = $"http://127.0.0.1:{FreePort()}", Enabled = true, CheckupEnabledMinInterval = 1, CheckupTime = DateTime.Now.AddSeconds(-55)
        };
        Assert.True(await settings.GetEnabled("test"));
        await Task.Delay(TimeSpan.FromSeconds(6));
        Assert.False(await settings.GetEnabled("test"));
    }

    public void Dispose()
    {
        if (_aptly is { HasExited: false })
        {
            _aptly.Kill(true);
            _aptly.WaitForExit(5000);
        }
        _aptly?.Dispose();
        try { Directory.Delete(_dir, true); } catch { }
    }
}
