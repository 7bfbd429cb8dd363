using Bunit;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using MudBlazor.Services;
using Npgsql;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Components;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Console.Data.Services;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.RepoSettings;
using Xunit;

namespace Welletec.GARVANEX.Console.Tests;

/// <summary>
/// The console's services as Starter registers them, on a database of their own: the WorkSpace builds the schema as on
/// the console's first start, and postgres signs in as on the login page. A host with a run task and an event is stored
/// the way the monitor stores them.
/// </summary>
public sealed class ConsoleSession : IAsyncLifetime
{
    public readonly BunitContext Ctx = new();
    public readonly SessionData Session;
    public readonly HostModel Host;
    private readonly NpgsqlConnectionStringBuilder server, target;
    private readonly string root;
    /// <summary>The settings file (PostgresSettings of this database).</summary>
    public readonly string Settings;
    /// <summary>Where the popovers (menus) open.</summary>
    public readonly IRenderedComponent<MudPopoverProvider> Popovers;

    public ConsoleSession()
    {
        var cs = Environment.GetEnvironmentVariable("WELLETEC_TEST_PG");
        Assert.False(string.IsNullOrEmpty(cs), "WELLETEC_TEST_PG is not set");
        string db = "welletec_console_" + Guid.NewGuid().ToString("N");
        server = new NpgsqlConnectionStringBuilder(cs) { Database = "postgres" };
        target = new NpgsqlConnectionStringBuilder(cs) { Database = db };
        using (var admin = new NpgsqlConnection(server.ConnectionString)) { admin.Open(); new NpgsqlCommand($"CREATE DATABASE {db}", admin).ExecuteNonQuery(); }

        root = Path.Combine(Path.GetTempPath(), db);
        Directory.CreateDirectory(Path.Combine(root, "startsettings", "update"));
        File.Copy(Path.Combine(AppContext.BaseDirectory, "actual_structure.xml"), Path.Combine(root, "startsettings", "update", "actual_structure.xml"));
        string settings = Settings = Path.Combine(root, "ServerSettings.json");
        File.WriteAllText(settings, System.Text.Json.JsonSerializer.Serialize(new
        {
            PostgresSettings = new { target.Host, Port = target.Port.ToString(), Database = db, target.Username, target.Password }
        }));
        CommonData.AppVersion = typeof(Program).Assembly.GetName().Version;
        CommonData.RootPath = CommonData.WebRootPath = root;
        CommonData.TempPath = Directory.CreateDirectory(Path.Combine(root, "temp")).FullName;

        var services = Ctx.Services;
        services.AddLogging();
        services.AddHttpClient();
        services.AddMudServices();
        services.AddTransient(x => new JsonSectionService<PostgresSettings>("PostgresSettings", settings));
        services.AddSingleton<IPGSQL, ConsolePGSQLEngine>();
        services.AddSingleton<DBE>();
        services.AddSingleton<RepositorySettingsService>();
        services.AddSingleton<LinRepositoryService>();
        services.AddSingleton<WinRepositoryService>();
        services.AddSingleton<ConsoleFileRepoService>();
        services.AddSingleton<WorkSpace>();
        services.AddSingleton<IHostMonitoring>(sp => sp.GetRequiredService<WorkSpace>());
        services.AddTransient<JavaScriptService>();
        services.AddSingleton<Microsoft.Extensions.Configuration.IConfiguration>(new Microsoft.Extensions.Configuration.ConfigurationBuilder().Build());
        services.AddScoped<NotifyService>();
        services.AddScoped<SessionData>();
        services.AddScoped(sp => new Lazy<SessionData>(() => sp.GetRequiredService<SessionData>()));
        Ctx.JSInterop.Mode = JSRuntimeMode.Loose;

        // Started as the console starts it: it builds the schema from the structure file.
        Ctx.Services.GetRequiredService<WorkSpace>();
        Sql("INSERT INTO console_users (id, username, dbrole) SELECT oid, rolname, 'garvanexRuler' FROM pg_roles WHERE rolname = current_user");
        int hostId = Convert.ToInt32(Sql("INSERT INTO host (agentid, hostname, state) VALUES ('agent-card', 'pc-card', 1) RETURNING id"));
        int taskId = Convert.ToInt32(Sql("INSERT INTO task (commandtype, displayname, parameters, startat, command_state, adminname) VALUES (9, 'script on pc-card', '{}', LOCALTIMESTAMP, 5, current_user) RETURNING id"));
        Sql($"INSERT INTO task_result (taskid, hostid, status, requestat, result) VALUES ({taskId}, {hostId}, 5, LOCALTIMESTAMP, 'hello')");
        Sql($"INSERT INTO host_event (hostid, eventsource, eventlevel, message) VALUES ({hostId}, 1, 2, 'disk almost full')");

        MonitorNotificator.Notify(new CONSOLECALLBACK { Type = ConsoleCallbackType.HostUpdated, HostId = hostId });
        Session = Ctx.Services.GetRequiredService<SessionData>();
        Assert.True(Session.SignIn(target.Username!, target.Password ?? "", "test", out string error), error);
        for (int i = 0; i < 100 && Session.area!.hostList.GetHost("agent-card") == null; i++) Thread.Sleep(100);
        Host = Session.area!.hostList.GetHost("agent-card")!;
        Assert.NotNull(Host);
        // The providers the console's layout holds.
        Popovers = Ctx.Render<MudPopoverProvider>();
    }

    public object? Sql(string sql)
    {
        using var conn = new NpgsqlConnection(target.ConnectionString);
        conn.Open();
        return new NpgsqlCommand(sql, conn).ExecuteScalar();
    }

    public Task InitializeAsync() => Task.CompletedTask;

    public async Task DisposeAsync()
    {
        await Ctx.DisposeAsync();
        NpgsqlConnection.ClearAllPools();
        using var admin = new NpgsqlConnection(server.ConnectionString);
        admin.Open();
        new NpgsqlCommand($"DROP DATABASE IF EXISTS {target.Database} WITH (FORCE)", admin).ExecuteNonQuery();
        Directory.Delete(root, true);
    }
}

/// <summary>A host's card and its tabs, and the processes page, rendered as a signed-in user opens them.</summary>
[Collection("CommonData.WebRootPath")]
public class HostPageTests(ConsoleSession console) : IClassFixture<ConsoleSession>
{
    [Fact]
    public void Card_opened_from_the_host_list_shows_the_chosen_host()
    {
        var card = OpenCard();
        Assert.Contains("pc-card (Доступен)", card.Markup);
    }

    [Fact]
    public void Tasks_tab_lists_the_host_tasks_without_a_saved_period()
    {
        var card = OpenCard();
        card.InvokeAsync(() => card.FindAll(".mud-tab")[1].Click());
        card.WaitForAssertion(() => Assert.Contains("script on pc-card", card.Markup));
    }

    [Fact]
    public void Events_tab_with_its_period_picker_lists_the_host_events()
    {
        var card = OpenCard();
        card.InvokeAsync(() => card.FindAll(".mud-tab")[2].Click());
        card.WaitForAssertion(() => Assert.Contains("disk almost full", card.Markup));
    }

    /// <summary>
    /// A host picked in the host list for a task (Hosts with the task, as the launcher's Computers hands it on) joins
    /// the task as its own row: a result the launcher gives that row does not reach the next task that picks the host.
    /// </summary>
    [Fact]
    public void A_host_picked_for_a_task_shows_no_earlier_task_result()
    {
        var workSpace = console.Ctx.Services.GetRequiredService<WorkSpace>();
        HostModel Pick()
        {
            var job = TaskModel.GetTaskModel(workSpace, console.Session, false);
            var hosts = console.Ctx.Render<Hosts>(p => p.Add(h => h.job, job));
            hosts.InvokeAsync(() => hosts.FindAll("tbody tr").First(r => r.TextContent.Contains(console.Host.HostFullName)).Click());
            return job.HostList.GetHost(console.Host.HostId)!;
        }
        Pick().HostTaskCommandState = TaskCommandState.Completed;
        Assert.Equal(TaskCommandState.UNKNOW, Pick().HostTaskCommandState);
    }

    /// <summary>
    /// The "Загрузить список ПК" view shows its result, and a host added there by name changes the task's host list as
    /// a host picked in the list does, so the launcher takes it in.
    /// </summary>
    [Fact]
    public void Hosts_added_by_name_show_the_result_and_change_the_task_host_list()
    {
        var job = TaskModel.GetTaskModel(console.Ctx.Services.GetRequiredService<WorkSpace>(), console.Session, false);
        int changes = 0;
        job.HostListChangedNotify += (_, _) => changes++;
        var upload = console.Ctx.Render<HostListUpload>(p => p.Add(u => u.job, job));
        void Add(string names)
        {
            upload.Find("textarea").Change(names);
            upload.InvokeAsync(() => upload.FindAll("button").First(b => b.TextContent.Contains("Добавить в задание")).Click());
        }
        Add("no-such-host");
        upload.WaitForAssertion(() => Assert.Contains("не найдены: no-such-host", upload.Markup));
        Assert.Equal(0, changes);
        Add(console.Host.HostName);
        upload.WaitForAssertion(() => Assert.Contains("Добавлено: 1", upload.Markup));
        Assert.Equal(1, changes);
        Assert.NotNull(job.HostList.GetHost(console.Host.HostId));
    }

    /// <summary>
    /// The log-file dialog a task result opens previews the log's first lines, each on its own line, once it has read
    /// them.
    /// </summary>
    [Fact]
    public void Log_file_dialog_previews_the_log_line_by_line()
    {
        string log = Path.Combine(CommonData.TempPath, "task.log");
        File.WriteAllLines(log, ["Installing on pc-card", "Done"]);
        var dialogs = console.Ctx.Render<MudDialogProvider>();
        var service = console.Ctx.Services.GetRequiredService<IDialogService>();
        dialogs.InvokeAsync(() => service.ShowAsync<LogFileDialog>("Log", new DialogParameters { { "LogFilePath", log } }));
        dialogs.WaitForAssertion(() => Assert.StartsWith("Installing on pc-card" + Environment.NewLine + "Done", dialogs.Find("pre").TextContent));
    }

    private IRenderedComponent<HostInfo> OpenCard()
    {
        console.Session.area!.hostList.SetCurrentHost(console.Host);
        return console.Ctx.Render<HostInfo>();
    }

    [Fact]
    public void Processes_page_lists_the_running_GARVANEX_processes()
    {
        var page = console.Ctx.Render<OurProcesses>();
        // This test run is one of them (its command line names Welletec.GARVANEX.Console.Tests).
        string[] Row() => page.FindAll("tr").Select(row => row.Children.Select(cell => cell.TextContent).ToArray())
            .FirstOrDefault(cells => cells[0] == Environment.ProcessId.ToString()) ?? [];
        page.WaitForAssertion(() => Assert.NotEmpty(Row()), TimeSpan.FromSeconds(20));
        var cells = Row();
        Assert.Equal(System.Diagnostics.Process.GetCurrentProcess().ProcessName, cells[1]);
        Assert.StartsWith(cells[2], File.ReadAllText("/proc/self/cmdline").Replace('\0', ' '));
        Assert.Equal(Environment.UserName, cells[3]);
        Assert.NotEmpty(cells[4]);
        // Each figure under its header: memory, virtual memory (ps's vsz), then CPU%.
        Assert.EndsWith("B", cells[6]);
        Assert.True(double.TryParse(cells[7], out _), cells[7]);
    }
}
