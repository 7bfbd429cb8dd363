using System.Collections.Concurrent;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Welletec.GARVANEX.Common.REGULATOR;
using Welletec.GARVANEX.Common.Regulator;

namespace Welletec.GARVANEX.Common.Tests;

public class ProcessAndRegulatorTests
{
    // More than a pipe holds goes to stderr before anything is written to stdout.
    private const string FloodStderr = "head -c 200000 /dev/zero >&2; echo done";

    [Fact]
    public void RunnersSurviveFailedStartAndDrainBothPipes()
    {
        var failed = OrdinaryProcess.RunScript("/nonexistent/garvanex-test", "", 1, false);
        Assert.NotEqual(0, failed.exitCode);

        var script = Task.Run(() => OrdinaryProcess.RunScript("bash", $"-c \"{FloodStderr}\"", 1, false));
        Assert.True(script.Wait(TimeSpan.FromSeconds(30)));
        Assert.Equal(0, script.Result.exitCode);
        Assert.Equal("done", script.Result.output.Trim());

        var bash = Task.Run(() => CommonLinux.RunBashCommand(FloodStderr + "\""));
        Assert.True(bash.Wait(TimeSpan.FromSeconds(30)));
        Assert.Equal("done", bash.Result.Item1);
    }

    [Fact]
    public async Task ChildWithoutInputSeesEndOfInput()
    {
        var sw = Stopwatch.StartNew();
        var (code, _) = await OrdinaryProcess.ExecuteAsync("test", "cat", "", timeoutMsec: 20000);
        Assert.Equal(0, code);
        Assert.True(sw.Elapsed < TimeSpan.FromSeconds(10));

        bool timeout = false;
        var pw = new ProcessWrapper("test", "cat", "", 20, true);
        pw.TimeoutNotify += (s, e) => timeout = true;
        sw.Restart();
        await pw.StartProcessAsync();
        Assert.False(timeout);
        Assert.True(sw.Elapsed < TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task ProcessWrapperDeliversOutput()
    {
        var lines = new ConcurrentQueue<string>();
        var pw = new ProcessWrapper("test", "echo", "hello", 10, true);
        pw.OutputNotify += (s, e) => { if (s is string line) lines.Enqueue(line); };
        await pw.StartAsync();
        Assert.Contains("hello", lines);

        foreach (var (args, timeoutSec) in new[] { ($"-c \"{FloodStderr}\"", 10), ("-c \"echo done\"", 0) })
        {
            string output = null;
            bool timeout = false;
            var run = new ProcessWrapper("test", "bash", args, timeoutSec, true);
            run.OutputNotify += (s, e) => output = s as string;
            run.TimeoutNotify += (s, e) => timeout = true;
            run.StartProcess();
            Assert.False(timeout);
            Assert.Equal("done", output?.Trim());
        }
    }

    [Fact]
    public void OutColsGiveShortLinesFreshValues()
    {
        var cols = new OutCols(null, new (string name, int width)[] { ("pid", 4), ("args", 6), ("more", 3) });
        cols.ParseString("111 abcdefxyz");
        var parsed = cols.ParseString("22  x");
        Assert.Equal(new[] { "22", "x", "" }, parsed.Select(c => c.Value));
    }

    [Fact]
    public void AggregatorSendsNoDefaultValueAndStops()
    {
        var sent = new ConcurrentQueue<int>();
        var aggregator = new Aggregator<int>("test", (s, e) =>
        {
            foreach (var v in (HashSet<int>)((AggregatorEventArgs)e).EventData) sent.Enqueue(v);
        }, 30, 60, "user");
        aggregator.Add(5);
        Thread.Sleep(1500);
        // The first value at once, then the batch holding it.
        Assert.Equal(new[] { 5, 5 }, sent);
    }

    [Fact]
    public async Task TicketManagerShrinksAndIgnoresLateReturn()
    {
        var shrunk = new TicketManager<string>(3, 60, null);
        shrunk.TicketCount = 1;
        Assert.NotNull(await shrunk.GetTicket("a", 1));
        Assert.Null(await shrunk.GetTicket("b", 1));

        var manager = new TicketManager<string>(1, 1, null);
        var late = await manager.GetTicket("A", 5);
        await Task.Delay(1500); // A's lifetime runs out and the ticket is taken back
        Assert.NotNull(await manager.GetTicket("B", 5));
        Assert.False(manager.TicketBusy(late));
        manager.ReturnTicket(late);
        await Task.Delay(300);
        Assert.True(manager.TicketBusy("B"));
    }

    [Fact]
    public void SavingEndpointsKeepsEveryChange()
    {
        string json = "{ \"Kestrel\": { \"Endpoints\": { \"Http\": { \"Url\": \"http://0.0.0.0:5000\" } } } }";
        var endpoints = new List<HttpEndpoint>
        {
            new HttpEndpoint("Http", true, false) { Url = "http://0.0.0.0:5001" },
            new HttpEndpoint("Second", false, false) { Url = "http://0.0.0.0:5002" },
            new HttpEndpoint("Third", false, false) { Url = "http://0.0.0.0:5003" },
        };
        var saved = JObject.Parse(SSLCertificateService.GetConfigWithEndpoints(json, endpoints));
        Assert.Equal("http://0.0.0.0:5001", (string)saved.SelectToken("Kestrel.Endpoints.Http.Url"));
        Assert.Equal("http://0.0.0.0:5002", (string)saved.SelectToken("Kestrel.Endpoints.Second.Url"));
        Assert.Equal("http://0.0.0.0:5003", (string)saved.SelectToken("Kestrel.Endpoints.Third.Url"));
        Assert.All(endpoints, e => Assert.True(e.SavedInConfigFile));
    }

    [Fact]
    public void LikeAsMatchesAnEndThatAlsoOccursEarlier()
    {
        Assert.True("report.log.1.log".LikeAs("*.log"));
        Assert.True("abab".LikeAs("a*b"));
        Assert.False("abba".LikeAs("*b"));
    }
}
