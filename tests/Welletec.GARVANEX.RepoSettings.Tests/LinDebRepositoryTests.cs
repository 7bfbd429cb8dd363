using System.Net;
using System.Net.Sockets;
using System.Text;
using Welletec.GARVANEX.LinRepo;

namespace Welletec.GARVANEX.RepoSettings.Tests;

/// <summary>A Debian repository served over HTTP on 127.0.0.1 by an HttpListener.</summary>
public sealed class LinDebRepositoryTests : IDisposable
{
    private readonly HttpListener _listener = new();
    private volatile string _packages = "";

    private const string Stanza1 = "Package: welletec-one\nVersion: 1.0\nArchitecture: amd64\nDescription: one\n";
    private const string Stanza2 = "Package: welletec-two\nVersion: 2.0\nArchitecture: amd64\nDescription: two\n";

    private string Start()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        string url = $"http://127.0.0.1:{port}";
        _listener.Prefixes.Add(url + "/");
        _listener.Start();
        _ = Task.Run(async () =>
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _listener.GetContextAsync(); } catch { return; }
                string body = ctx.Request.Url!.AbsolutePath switch
                {
                    "/" => "repository",
                    "/dists/" => "<html>\n<body>\n<a href=\"stable/\">stable/</a>\n</body>\n</html>\n",
                    "/dists/stable/Release" => "Suite: stable\nArchitectures: amd64\nComponents: main\n",
                    "/dists/stable/main/binary-amd64/Packages" => _packages,
                    _ => null!
                };
                ctx.Response.StatusCode = body is null ? 404 : 200;
                if (body is not null)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    await ctx.Response.OutputStream.WriteAsync(bytes);
                }
                ctx.Response.Close();
            }
        });
        return url;
    }

    [Fact]
    public async Task CheckupTimerReloadsThePackagesOnceTheIntervalIsOver()
    {
        string url = Start();
        _packages = Stanza1;
        var repo = new LinDebRepository(new LinuxDebRepositorySettings { URL = url, httpClient = new HttpClient() }, null, Path.GetTempPath());
        await repo.Connect("test");
        Assert.Equal(1, repo.PackagesCount);

        // A package is added on the server; the last read is older than GetDataMinInterval.
        _packages = Stanza1 + "\n" + Stanza2;
        repo.LastGetDataTime = DateTime.Now.AddMinutes(-repo.Settings!.GetDataMinInterval - 1);
        var ticked = new TaskCompletionSource();
        repo.CheckupTimerNotify += (_, _) => ticked.TrySetResult();
        repo.OnCheckupTimer();
        await ticked.Task.WaitAsync(TimeSpan.FromSeconds(30));
        Assert.Equal(2, repo.PackagesCount);
    }

    [Fact]
    public async Task RpmSettingsReadFromTheDatabaseFindTheirRepositoryEnabled()
    {
        // The settings service builds each row's settings from its id, name and stored parameters.
        string parameters = new LinuxRpmRepositorySettings { URL = Start() }.GetParameters();
        var settings = new LinuxRpmRepositorySettings(null!, 1, "rpm", parameters, true);
        Assert.True(await settings.GetEnabled("test", force: true), settings.DisabledMessage);
    }

    public void Dispose()
    {
        _listener.Close();
    }
}
