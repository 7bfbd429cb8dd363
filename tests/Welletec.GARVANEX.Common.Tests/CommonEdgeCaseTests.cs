using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using Welletec.GARVANEX.Common.CommonExtensions;
using Welletec.GARVANEX.Common.Communications;
using Welletec.GARVANEX.Common.FileRepo;
using Welletec.GARVANEX.Common.Communications.PipeCommunication;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.Common.Tests;

public class CommonEdgeCaseTests
{
    [Fact]
    public async Task TwoPhaseLockerLetsExclusiveAndNewReaderThroughAfterGroupLeaves()
    {
        var locker = new TwoPhaseLocker();
        var (exclusive, second) = await Task.Run(async () =>
        {
            var first = await locker.LockParallelAsync();
            var e = locker.LockExclusiveAsync();      // waits for the reader group
            first.Dispose();                          // the group leaves
            var s = locker.LockParallelAsync();       // a new reader arrives at once
            return (e, s);
        });

        Assert.Same(exclusive, await Task.WhenAny(exclusive, Task.Delay(3000)));
        (await exclusive).Dispose();
        Assert.Same(second, await Task.WhenAny(second, Task.Delay(3000)));
        (await second).Dispose();
    }

    [Fact]
    public void FileAddressKeepsPathWithQuerySignsAndOldAddressesParse()
    {
        var url = ConsoleFileRepo.GetAddress("http://127.0.0.1:5000/api/files/", "Repo 1", "Скрипты/Tom & Jerry+1 #2 100%.sh", 10);
        var (repo, path, size) = ConsoleFileRepo.GetRelativePathFromAddress(url);
        Assert.Equal(("Repo 1", "Скрипты/Tom & Jerry+1 #2 100%.sh", 10L), (repo, path, size));
        Assert.Equal("http://127.0.0.1:5000/api/files/file?repoName=Repo 1&relativeFilePath=Скрипты/Tom %26 Jerry%2B1 %232 100%25.sh&fileSize=10", url);

        // an address stored before (no escaping) still parses to the same path
        Assert.Equal(("r", "Скрипты/a b.sh", 5L), ConsoleFileRepo.GetRelativePathFromAddress("http://h/api/files/file?repoName=r&relativeFilePath=Скрипты/a b.sh&fileSize=5"));
    }

    [Fact]
    public void EndpointConfigKeepsQuotesAndPortGoesAfterHost()
    {
        var ep = new HttpEndpoint("HttpsTest", false, true)
        {
            Url = "https://0.0.0.0:7443",
            Source = CERTIFICATE_SOURCE.create,
            FileCertificate = new SSLFileCertificate { FilePath = @"C:\certs\a.pem", PrivateKeyFilePath = "/etc/k.pem", Password = "pa\"ss" }
        };
        var (json, ok, message) = SSLCertificateService.AddHttpEndpoint("{ \"Kestrel\": { \"Endpoints\": { } } }", ep);
        Assert.True(ok, message);
        var cert = JsonNode.Parse(json)!["Kestrel"]!["Endpoints"]!["HttpsTest"]!["Certificate"]!;
        Assert.Equal("pa\"ss", (string?)cert["Password"]);
        Assert.Equal(@"C:\certs\a.pem", (string?)cert["Path"]);

        var http = new HttpEndpoint("Http", false, false) { Url = "http://localhost" };
        http.PortNumber = 8080;
        Assert.Equal("http://localhost:8080", http.Url);
    }

    [Fact]
    public async Task ContinuousTimerKeepsRunningAfterFailedRun()
    {
        int runs = 0;
        var timer = new ContinuousTimer("test", () =>
        {
            if (Interlocked.Increment(ref runs) == 1)
                throw new InvalidOperationException("first run fails");
            return Task.CompletedTask;
        }, TimeSpan.FromMilliseconds(50));
        timer.Start();
        for (int i = 0; i < 100 && Volatile.Read(ref runs) < 3; i++)
            await Task.Delay(50);
        await timer.StopAsync();
        Assert.True(runs >= 3, $"runs = {runs}");
    }

    [Fact]
    public void NumberSetRejectsTooLargeRangeAndConfigAcceptsFiveDigitPort()
    {
        Assert.False(NumberSet.TryParse("1-99999999999", out _));
        Assert.True(NumberSet.TryParse("1-10", out _));

        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        File.WriteAllText(file, """
            { "PostgresSettings": { "Port": "55432", "Host": "127.0.0.1", "Database": "garvanex", "Password": "", "EncryptedPassword": "" },
              "DetailedErrors": true, "ConsoleSettings": { "MonitorHost": "127.0.0.1" }, "MonitorSettings": { } }
            """);
        try
        {
            var (valid, error) = DBConfig.ValidateSettingsJson(file, false).Result;
            Assert.True(valid, error);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public async Task SocketServerDeliversEveryMessageOfOnePacket()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        var server = new SocketServer(port, "test");
        var connected = new TaskCompletionSource();
        var messages = new List<string>();
        var two = new TaskCompletionSource();
        server.OnClientConnect += (_, _) => connected.TrySetResult();
        server.OnReceiveMessage += (_, e) =>
        {
            lock (messages)
            {
                messages.Add(((ReceiveMessageInfo)e).Message);
                if (messages.Count == 2) two.TrySetResult();
            }
        };
        server.Start();
        try
        {
            using var client = new TcpClient();
            await client.ConnectAsync(IPAddress.Loopback, port);
            var stream = client.GetStream();
            await stream.WriteAsync(Encoding.UTF8.GetBytes("WelletecSocketClient_test_utf8"));
            Assert.Same(connected.Task, await Task.WhenAny(connected.Task, Task.Delay(3000)));

            await stream.WriteAsync(Encoding.UTF8.GetBytes("{\"a\":1}\n{\"b\":2}"));
            Assert.Same(two.Task, await Task.WhenAny(two.Task, Task.Delay(3000)));
            Assert.Equal(new[] { "{\"a\":1}", "{\"b\":2}" }, messages);
        }
        finally
        {
            server.Stop();
        }
    }

    // A fake smbclient/mount/kinit on PATH reports its arguments and its parent's command line (what
    // the process list shows) and keeps the password it got from PASSWD or its input.
    [Fact]
    public async Task ShareAndKerberosCommandsKeepPasswordOffCommandLine()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var oldPath = Environment.GetEnvironmentVariable("PATH");
        foreach (var name in new[] { "smbclient", "mount", "kinit" })
        {
            File.WriteAllText(Path.Combine(dir, name), "#!/bin/sh\necho \"argv: $* parent: $(tr '\\0' ' ' < /proc/$PPID/cmdline)\" | tee \"$0.out\"\n" +
                "pw=\"$PASSWD\"; [ -n \"$pw\" ] || read pw; printf %s \"$pw\" > \"$0.pw\"\n");
            File.SetUnixFileMode(Path.Combine(dir, name), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        }
        Environment.SetEnvironmentVariable("PATH", dir + ":" + oldPath);
        try
        {
            foreach (var password in new[] { "s3cret", "pa ss" })
            {
                var check = await BashUtils.CheckupMountPointEnabled("//h/s", "test", "u", password);
                Assert.True(check.success, check.output);
                Assert.Contains("argv: -L //h/s --user u", check.output);
                Assert.DoesNotContain(password, check.output);
                Assert.Equal(password, File.ReadAllText(Path.Combine(dir, "smbclient.pw")));

                var mount = await BashUtils.MountShare(dir, "//h/s", "u", password, "test");
                Assert.Contains("argv: -t cifs -o username=u,iocharset=utf8", mount.output);
                Assert.DoesNotContain(password, mount.output);
                Assert.Equal(password, File.ReadAllText(Path.Combine(dir, "mount.pw")));

                await BashUtils.GetKrbTicket("u", "dom", password);
                Assert.DoesNotContain(password, File.ReadAllText(Path.Combine(dir, "kinit.out")));
                Assert.Equal(password, File.ReadAllText(Path.Combine(dir, "kinit.pw")));
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", oldPath);
            Directory.Delete(dir, true);
        }
    }

    // The pipe carries protobuf messages and strings; a message naming any other type is not read.
    [Fact]
    public async Task NamedPipeReadsOnlyProtocolMessageTypes()
    {
        var name = "wt" + Guid.NewGuid().ToString("N");
        using var server = new NamedPipeServer(name);
        using var client = new NamedPipeClient(name);
        var received = new List<object>();
        var done = new TaskCompletionSource();
        var connected = new TaskCompletionSource();
        server.MessageReceived += (_, m) => { lock (received) received.Add(m); if (m is "done") done.TrySetResult(); };
        // The server replaces its first stream when it starts, so a client may first reach the old one;
        // the server's own event tells that the client reached the stream it reads.
        server.ClientConnected += (_, _) => connected.TrySetResult();
        server.Start();
        client.Connect();
        Assert.Same(connected.Task, await Task.WhenAny(connected.Task, Task.Delay(5000)));
        Assert.True(SpinWait.SpinUntil(() => client.IsConnected, 5000));

        await client.SendMessageAsync(new PlainNote { Text = "note" });
        await client.SendMessageAsync(new MONITORCHECK());
        await client.SendMessageAsync("done");
        Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(5000)));
        Assert.Collection(received, m => Assert.IsType<MONITORCHECK>(m), m => Assert.Equal("done", m));
        client.Disconnect();
        server.Stop();
    }

    public class PlainNote { public string Text { get; set; } = ""; }

    [Fact]
    public void CleanSelectRefusesSelectIntoAndWritingFunctions()
    {
        Assert.True("SELECT id, updated_at FROM task WHERE id = 1".IsCleanSelect());
        Assert.False("SELECT * INTO task_copy FROM task".IsCleanSelect());
        Assert.False("select nextval('task_id_seq')".IsCleanSelect());
        Assert.False("SELECT pg_terminate_backend(42)".IsCleanSelect());
    }
}
