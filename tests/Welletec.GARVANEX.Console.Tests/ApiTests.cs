using System.Net;
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Xunit;

namespace Welletec.GARVANEX.Console.Tests;

/// <summary>The console's HTTP API controllers in an in-process server over a web root of their own.</summary>
[Collection("CommonData.WebRootPath")]
public class ApiTests
{
    [Fact]
    public async Task Help_and_updater_answer_from_the_web_root()
    {
        string root = Path.Combine(Path.GetTempPath(), "welletec_console_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(root, "help"));
        Directory.CreateDirectory(Path.Combine(root, "download"));
        File.WriteAllText(Path.Combine(root, "help", "start.md"), "# Начало работы");
        CommonData.WebRootPath = root;

        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseTestServer();
        builder.Services.AddControllers().AddApplicationPart(typeof(Program).Assembly);
        await using var app = builder.Build();
        app.MapControllers();
        await app.StartAsync();
        var client = app.GetTestClient();

        var help = await client.GetAsync("/api/help/start.md");
        Assert.Equal(HttpStatusCode.OK, help.StatusCode);
        Assert.Contains("Начало работы", await help.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("/api/help/none.md")).StatusCode);

        var updater = await client.GetAsync("/api/updater/ext/msi");
        Assert.Equal(HttpStatusCode.OK, updater.StatusCode);
        Assert.Contains("Файл не найден", await updater.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("/api/updater/download/agent.msi")).StatusCode);
    }

    [Fact]
    public async Task Logfile_reads_only_the_console_temp_folder()
    {
        string root = Directory.CreateTempSubdirectory("welletec_console_").FullName;
        CommonData.TempPath = Directory.CreateDirectory(Path.Combine(root, "temp")).FullName;
        string log = Path.Combine(CommonData.TempPath, "task.log"), other = Path.Combine(root, "other.log");
        File.WriteAllText(log, "log line");
        File.WriteAllText(other, "other line");

        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseTestServer();
        builder.Services.AddControllers().AddApplicationPart(typeof(Program).Assembly);
        builder.Services.AddSingleton((SessionData)RuntimeHelpers.GetUninitializedObject(typeof(SessionData)));
        await using var app = builder.Build();
        app.MapControllers();
        await app.StartAsync();
        var client = app.GetTestClient();

        // The log dialog's link: the path with "|" for its separators, then the length.
        var inside = await client.GetAsync("/api/logfile/" + log.Replace("/", "|") + "/30000");
        Assert.Equal("log line", await inside.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("/api/logfile/" + other.Replace("/", "|") + "/30000")).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("/api/logfile/" + other.Replace("/", "|"))).StatusCode);
    }
}
