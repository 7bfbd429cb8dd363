using System.Net;
using System.Net.Sockets;
using System.Threading.Channels;
using Proto;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Welletec.GARVANEX.Updater.Tests;

/// <summary>The console's updater HTTP route on 127.0.0.1: find/{template} answers a package, download/{file} its bytes.</summary>
sealed class ConsoleRoute : IDisposable
{
    readonly HttpListener _listener = new();
    public int Port { get; }
    public List<string> Requests { get; } = new();
    public byte[] Package { get; } = Guid.NewGuid().ToByteArray();

    public ConsoleRoute(string fileName, string version)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0); probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
        _listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
        _listener.Start();
        _ = Task.Run(async () =>
        {
            while (_listener.IsListening)
            {
                var ctx = await _listener.GetContextAsync();
                var path = Uri.UnescapeDataString(ctx.Request.Url!.AbsolutePath);
                lock (Requests) Requests.Add(path);
                var body = path.StartsWith("/api/download/find/")
                    ? System.Text.Encoding.UTF8.GetBytes($$"""{"$id":"1","FileName":"{{fileName}}","RelativeFileName":"{{fileName}}","VersionString":"{{version}}","FileSize":{{Package.Length}}}""")
                    : path.StartsWith("/api/download/download/") ? Package : null;
                ctx.Response.StatusCode = body == null ? 404 : 200;
                if (body != null) await ctx.Response.OutputStream.WriteAsync(body);
                ctx.Response.Close();
            }
        });
    }

    public void Dispose() => _listener.Close();
}

/// <summary>Fake systemctl and package managers first on PATH: systemctl prints the state file, the others log their call.</summary>
static class FakeTools
{
    public static readonly string Dir = Directory.CreateTempSubdirectory("updater-tools").FullName;
    public static string Log => Path.Combine(Dir, "calls.log");

    static FakeTools()
    {
        File.WriteAllText(Path.Combine(Dir, "systemctl"), $"#!/bin/sh\ncat '{Dir}/state'\n");
        foreach (var tool in new[] { "apt-get", "apt", "dpkg", "rpm", "dnf", "yum" })
            File.WriteAllText(Path.Combine(Dir, tool), $"#!/bin/sh\necho \"{tool} $*\" >> '{Log}'\n");
        foreach (var file in Directory.GetFiles(Dir)) File.SetUnixFileMode(file, (UnixFileMode)0b111_101_101);
        Environment.SetEnvironmentVariable("PATH", Dir + ":" + Environment.GetEnvironmentVariable("PATH"));
    }

    public static void Reset(string serviceState)
    {
        File.WriteAllText(Path.Combine(Dir, "state"), serviceState + "\n");
        File.Delete(Log);
    }

    public static string[] Calls() => File.Exists(Log) ? File.ReadAllLines(Log) : [];

    public static async Task<string> WaitForCall(string prefix)
    {
        for (var i = 0; i < 100; i++, await Task.Delay(100))
            if (Calls().FirstOrDefault(c => c.StartsWith(prefix)) is { } call) return call;
        throw new TimeoutException("no call " + prefix + ": " + string.Join("; ", Calls()));
    }
}

/// <summary>Message to pass on to the child under test.</summary>
record ToChild(object Message);

/// <summary>Parent of the Proto.Actor under test: passes ToChild on, keeps what the child sends its parent.</summary>
sealed class ProtoParent(Func<Proto.IActor> child) : Proto.IActor
{
    public Channel<object> Received { get; } = Channel.CreateUnbounded<object>();
    Proto.PID? _child;

    public Task ReceiveAsync(Proto.IContext context)
    {
        switch (context.Message)
        {
            case Proto.Started: _child = context.Spawn(Proto.Props.FromProducer(() => child())); break;
            case ToChild m: context.Send(_child!, m.Message); break;
            case { } m when m.GetType().Namespace?.StartsWith("Proto") != true:
                Received.Writer.TryWrite(context.Message!); break;
        }
        return Task.CompletedTask;
    }

    public Task<T> Next<T>() => Received.Next<T>();
}

/// <summary>Parent of the Akka actor under test: passes ToChild on, keeps what the child sends its parent.</summary>
sealed class AkkaParent : Akka.Actor.ReceiveActor
{
    public AkkaParent(Akka.Actor.Props child, Channel<object> received)
    {
        var actor = Context.ActorOf(child);
        Receive<ToChild>(m => actor.Tell(m.Message, Self));
        ReceiveAny(m => received.Writer.TryWrite(m));
    }
}

static class ChannelExtensions
{
    public static async Task<T> Next<T>(this Channel<object> received)
    {
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        while (true) if (await received.Reader.ReadAsync(cts.Token) is T t) return t;
    }
}
