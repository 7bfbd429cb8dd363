using System.Reflection;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Components;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Xunit;

namespace Welletec.GARVANEX.Console.Tests;

/// <summary>The task launcher in the build, and the monitor's callbacks reaching the console's handlers.</summary>
public class LauncherTests
{
    [Fact]
    public void Launcher_routes_stand_once_and_its_command_list_follows_the_OS()
    {
        var routes = typeof(Program).Assembly.GetTypes()
            .SelectMany(t => t.GetCustomAttributes<RouteAttribute>(false).Select(r => r.Template)).ToList();
        Assert.Empty(routes.GroupBy(r => r).Where(g => g.Count() > 1).Select(g => g.Key));
        Assert.Equal(new[] { "/console/computers/tasks/launcher", "/console/computers/tasks/launcher/{param}" },
            typeof(TaskLauncher).GetCustomAttributes<RouteAttribute>(false).Select(r => r.Template).Order());

        var commandList = typeof(TaskLauncher).GetMethod("commandList", BindingFlags.NonPublic | BindingFlags.Instance)!;
        var launcher = new TaskLauncher();
        var linux = (List<ConsoleCommandType?>)commandList.Invoke(launcher, new object[] { OpSystem.Linux })!;
        Assert.Equal(new ConsoleCommandType?[] { ConsoleCommandType.InstallProduct, ConsoleCommandType.UninstallProduct,
            ConsoleCommandType.RunScript, ConsoleCommandType.SetConfigFile }, linux);
        var windows = (List<ConsoleCommandType?>)commandList.Invoke(launcher, new object[] { OpSystem.Windows })!;
        Assert.Equal(8, windows.Count);
        Assert.Contains(ConsoleCommandType.WinRunScript, windows);
    }

    /// <summary>
    /// The breadcrumbs' home link (href "#") is "/#" to the browser: the router has a page there, so the link is no
    /// full reload of the same address (Blazor answers a link to an address without a page with one, and a reload of
    /// "/#" from "/#" only changes the hash, comes back as a link and loops).
    /// </summary>
    [Fact]
    public void Home_link_of_the_breadcrumbs_opens_a_page()
    {
        using var ctx = new BunitContext();
        var nav = ctx.Services.GetRequiredService<NavigationManager>();
        ctx.Render<Microsoft.AspNetCore.Components.Routing.Router>(p => p.Add(r => r.AppAssembly, typeof(Program).Assembly)
            .Add(r => r.Found, (Microsoft.AspNetCore.Components.RouteData d) => b => b.AddContent(0, "found"))
            .Add(r => r.NotFound, (RenderFragment)(b => b.AddContent(0, "not found"))));
        nav.NavigateTo("/#");
        typeof(NavigationManager).GetMethod("NotifyLocationChanged", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(nav, new object[] { true });
        Assert.DoesNotContain(((Bunit.TestDoubles.BunitNavigationManager)nav).History, h => h.Options.ForceLoad);
    }

    [Fact]
    public void Monitor_callbacks_reach_the_host_and_task_handlers()
    {
        var got = new List<(string evt, ConsoleCallbackType type, object? data)>();
        EventHandler On(string name) => (s, e) => got.Add((name, ((CONSOLECALLBACK)s!).Type, (e as DataEventArgs)?.EventData));
        EventHandler state = On("state"), sys = On("sys"), inst = On("inst"), cmd = On("cmd"), evt = On("event");
        MonitorNotificator.HostStateChangeNotify += state;
        MonitorNotificator.HostGetSysInfoChangeNotify += sys;
        MonitorNotificator.HostGetInstallationInfoChangeNotify += inst;
        MonitorNotificator.CommandCallbackNotify += cmd;
        MonitorNotificator.HostEventNotify += evt;
        try
        {
            foreach (var type in new[] { ConsoleCallbackType.HostUpdated, ConsoleCallbackType.SysSettingsUpdated,
                ConsoleCallbackType.InstalledProductsUpdated, ConsoleCallbackType.TaskUpdated, ConsoleCallbackType.EventRegistered })
                MonitorNotificator.Notify(new CONSOLECALLBACK { Type = type, HostId = 77, SecondaryId = 5 });
        }
        finally
        {
            MonitorNotificator.HostStateChangeNotify -= state;
            MonitorNotificator.HostGetSysInfoChangeNotify -= sys;
            MonitorNotificator.HostGetInstallationInfoChangeNotify -= inst;
            MonitorNotificator.CommandCallbackNotify -= cmd;
            MonitorNotificator.HostEventNotify -= evt;
        }
        Assert.Equal(new[] { ("state", ConsoleCallbackType.HostUpdated), ("sys", ConsoleCallbackType.SysSettingsUpdated),
            ("inst", ConsoleCallbackType.InstalledProductsUpdated), ("cmd", ConsoleCallbackType.TaskUpdated), ("event", ConsoleCallbackType.EventRegistered) },
            got.Where(g => (int?)g.data == 77).Select(g => (g.evt, g.type)));
    }
}

/// <summary>The launcher on the console's database, opened by a signed-in user with a Linux host chosen in the host list.</summary>
[Collection("CommonData.WebRootPath")]
public class LauncherSaveTests(ConsoleSession console) : IClassFixture<ConsoleSession>
{
    /// <summary>
    /// The timeline's "+" saves the task (SaveTaskAsync, in its own transaction, gives the task id) with its host, then
    /// saves the next step chained to it by prev_id; no save reports a failure.
    /// </summary>
    [Fact]
    public void Add_step_saves_the_task_and_then_its_next_step()
    {
        console.Host.PlatformID = PlatformID.Unix;
        console.Host.IsSelected = true;
        var launcher = console.Ctx.Render<TaskLauncher>();
        var add = launcher.FindComponents<MudIconButton>().Single(b => b.Instance.Icon!.Contains("M19 13h-6v6h-2v-6H5"));
        launcher.InvokeAsync(() => add.Find("button").Click());
        object? Chain() => console.Sql("SELECT (SELECT count(*) FROM task_result r WHERE r.taskid = prev.id) FROM task step " +
            "JOIN task prev ON prev.id = step.prev_id WHERE step.displayname = 'Этап составного задания'");
        launcher.WaitForAssertion(() => Assert.Equal(1L, Chain()), TimeSpan.FromSeconds(20));
        Assert.Empty(console.Ctx.Services.GetRequiredService<ISnackbar>().ShownSnackbars.Where(s => s.Severity == Severity.Error));
    }

    /// <summary>
    /// "Остановить" on a composite made by "+" once it runs (its steps held by the job monitor as a send holds them, its
    /// first step no longer saved) stops the chain (composite_status 14).
    /// </summary>
    [Fact]
    public void Stop_stops_a_running_composite()
    {
        console.Host.PlatformID = PlatformID.Unix;
        console.Host.IsSelected = true;
        object? before = console.Sql("SELECT COALESCE(max(id), 0) FROM task");
        var launcher = console.Ctx.Render<TaskLauncher>();
        var add = launcher.FindComponents<MudIconButton>().Single(b => b.Instance.Icon!.Contains("M19 13h-6v6h-2v-6H5"));
        launcher.InvokeAsync(() => add.Find("button").Click());
        object? step = null;
        launcher.WaitForAssertion(() => Assert.NotNull(step = console.Sql($"SELECT s.id FROM task s JOIN task_result r ON r.taskid = s.prev_id WHERE s.prev_id > {before}")), TimeSpan.FromSeconds(20));
        int head = Convert.ToInt32(console.Sql($"SELECT prev_id FROM task WHERE id = {step}"));
        var jobs = console.Ctx.Services.GetRequiredService<WorkSpace>().JobMonitor;
        jobs.Add(head, JobState.Sending);
        jobs.Add((int)step!, JobState.Sending);
        Thread.Sleep(1100); // the launcher reads the chain again at most once a second
        console.Sql($"UPDATE task_result SET status = 2 WHERE taskid = {head}");
        IRenderedComponent<MudFab>? stop = null;
        launcher.WaitForAssertion(() => stop = launcher.FindComponents<MudFab>().Single(f => f.Instance.Label == "Остановить"), TimeSpan.FromSeconds(20));
        launcher.InvokeAsync(() => stop!.Find("button").Click());
        launcher.WaitForAssertion(() => Assert.Equal(14, console.Sql($"SELECT composite_status FROM composite WHERE taskid = {head}")), TimeSpan.FromSeconds(20));
    }

    /// <summary>
    /// "Удалить этап" on step 2 of three while the page shows step 3 relinks the chain; the page then shows two steps and
    /// the next save (the step switch's autosave) keeps step 3 chained to step 1 (its composite row and step 1's stay).
    /// </summary>
    [Fact]
    public void Deleting_a_step_not_on_screen_then_saving_keeps_the_relinked_chain()
    {
        console.Host.PlatformID = PlatformID.Unix;
        console.Host.IsSelected = true;
        object? before = console.Sql("SELECT COALESCE(max(id), 0) FROM task");
        var launcher = console.Ctx.Render<TaskLauncher>();
        IEnumerable<IRenderedComponent<MudMenu>> Steps() => launcher.FindComponents<MudMenu>().Where(m => m.FindComponents<MudTimelineItem>().Any());
        foreach (int steps in new[] { 2, 3 })
        {
            var add = launcher.FindComponents<MudIconButton>().Single(b => b.Instance.Icon?.Contains("M19 13h-6v6h-2v-6H5") == true);
            launcher.InvokeAsync(() => add.Find("button").Click());
            launcher.WaitForAssertion(() => Assert.Equal(steps, Steps().Count()), TimeSpan.FromSeconds(20));
        }
        int head = Convert.ToInt32(console.Sql($"SELECT min(id) FROM task WHERE id > {before}"));
        int last = Convert.ToInt32(console.Sql($"SELECT max(id) FROM task WHERE id > {before}"));
        Assert.Equal(3L, console.Sql($"SELECT count(*) FROM composite WHERE composite_id = {head}"));

        var second = Steps().ElementAt(1);
        launcher.InvokeAsync(() => second.Instance.OpenMenuAsync(EventArgs.Empty));
        console.Popovers.WaitForAssertion(() => Assert.Single(console.Popovers.FindAll(".mud-menu-item"), i => i.TextContent.Contains("Удалить этап")));
        console.Popovers.InvokeAsync(() => console.Popovers.FindAll(".mud-menu-item").Single(i => i.TextContent.Contains("Удалить этап")).Click());
        launcher.WaitForAssertion(() => Assert.Equal(2, Steps().Count()), TimeSpan.FromSeconds(20));

        // The step switch saves the step on screen (its autosave) before it opens step 1.
        launcher.InvokeAsync(() => Steps().First().FindComponent<MudIconButton>().Find("button").Click());
        launcher.WaitForAssertion(() => Assert.Equal(Color.Primary, Steps().First().FindComponent<MudTimelineItem>().Instance.Color), TimeSpan.FromSeconds(20));
        Assert.Equal(head, console.Sql($"SELECT prev_id FROM task WHERE id = {last}"));
        Assert.Equal(2, console.Sql($"SELECT stepnum FROM composite WHERE taskid = {last} AND composite_id = {head}"));
        Assert.Equal(2L, console.Sql($"SELECT count(*) FROM composite WHERE composite_id = {head}"));
        Assert.Empty(console.Ctx.Services.GetRequiredService<ISnackbar>().ShownSnackbars.Where(s => s.Severity == Severity.Error));
    }

    /// <summary>
    /// Transition conditions chosen (right-click a step's dot → "Условия перехода…", "Завершено с ошибкой" ticked, OK) for
    /// step 1 while the page shows step 2 are stored on step 1 only: the next save of step 2 (the step switch's autosave)
    /// keeps its own. Those chosen for the step on screen are saved with it.
    /// </summary>
    [Fact]
    public void Conditions_chosen_for_another_step_stay_off_the_step_on_screen()
    {
        console.Host.PlatformID = PlatformID.Unix;
        console.Host.IsSelected = true;
        object? before = console.Sql("SELECT COALESCE(max(id), 0) FROM task");
        var dialogs = console.Ctx.Render<MudDialogProvider>();
        var launcher = console.Ctx.Render<TaskLauncher>();
        IEnumerable<IRenderedComponent<MudMenu>> Steps() => launcher.FindComponents<MudMenu>().Where(m => m.FindComponents<MudTimelineItem>().Any());
        var add = launcher.FindComponents<MudIconButton>().Single(b => b.Instance.Icon?.Contains("M19 13h-6v6h-2v-6H5") == true);
        launcher.InvokeAsync(() => add.Find("button").Click());
        launcher.WaitForAssertion(() => Assert.Equal(2, Steps().Count()), TimeSpan.FromSeconds(20));
        int first = Convert.ToInt32(console.Sql($"SELECT min(id) FROM task WHERE id > {before}"));
        int second = Convert.ToInt32(console.Sql($"SELECT max(id) FROM task WHERE id > {before}"));
        object? Stored(int id) => console.Sql($"SELECT array_to_string(next_step_enable_status, ',') FROM task WHERE id = {id}");
        object? own = Stored(second);
        void Tick(string status)
        {
            var step = Steps().First();
            launcher.InvokeAsync(() => step.Instance.OpenMenuAsync(EventArgs.Empty));
            console.Popovers.WaitForAssertion(() => Assert.Single(console.Popovers.FindAll(".mud-menu-item"), i => i.TextContent.Contains("Условия перехода")));
            console.Popovers.InvokeAsync(() => console.Popovers.FindAll(".mud-menu-item").Single(i => i.TextContent.Contains("Условия перехода")).Click());
            dialogs.WaitForAssertion(() => Assert.Single(dialogs.FindComponents<MudCheckBox<bool>>(), c => c.Markup.Contains(status)));
            dialogs.InvokeAsync(() => dialogs.FindComponents<MudCheckBox<bool>>().Single(c => c.Markup.Contains(status)).Find("input").Change(true));
            dialogs.InvokeAsync(() => dialogs.FindComponents<MudButton>().Single(b => b.Markup.Contains("OK")).Find("button").Click());
        }
        void Open(int step)
        {
            launcher.InvokeAsync(() => Steps().ElementAt(step).FindComponent<MudIconButton>().Find("button").Click());
            launcher.WaitForAssertion(() => Assert.Equal(Color.Primary, Steps().ElementAt(step).FindComponent<MudTimelineItem>().Instance.Color), TimeSpan.FromSeconds(20));
        }

        Tick("Завершено с ошибкой");
        launcher.WaitForAssertion(() => Assert.Equal("5,6,4", Stored(first)), TimeSpan.FromSeconds(20));
        Open(0);
        Assert.Equal(own, Stored(second));

        Tick("Завершено принудительно");
        launcher.WaitForAssertion(() => Assert.Equal("5,6,4,9", Stored(first)), TimeSpan.FromSeconds(20));
        Open(1);
        Assert.Equal("5,6,4,9", Stored(first));
        Assert.Equal(own, Stored(second));
        Assert.Empty(console.Ctx.Services.GetRequiredService<ISnackbar>().ShownSnackbars.Where(s => s.Severity == Severity.Error));
    }

    /// <summary>
    /// A step's failure notified (task_command_state) within a second of the chain's last read still shows on its dot with
    /// no click: the read the once-a-second limit skips happens once the second has passed.
    /// </summary>
    [Fact]
    public void A_failure_notified_within_a_second_of_the_last_read_shows_on_its_step()
    {
        console.Host.PlatformID = PlatformID.Unix;
        console.Host.IsSelected = true;
        object? before = console.Sql("SELECT COALESCE(max(id), 0) FROM task");
        var launcher = console.Ctx.Render<TaskLauncher>();
        IEnumerable<IRenderedComponent<MudMenu>> Steps() => launcher.FindComponents<MudMenu>().Where(m => m.FindComponents<MudTimelineItem>().Any());
        var add = launcher.FindComponents<MudIconButton>().Single(b => b.Instance.Icon?.Contains("M19 13h-6v6h-2v-6H5") == true);
        launcher.InvokeAsync(() => add.Find("button").Click());
        launcher.WaitForAssertion(() => Assert.Equal(2, Steps().Count()), TimeSpan.FromSeconds(20));
        int head = Convert.ToInt32(console.Sql($"SELECT min(id) FROM task WHERE id > {before}"));
        Color Badge() => Steps().First().FindComponent<MudBadge>().Instance.Color;

        Thread.Sleep(1100); // the next notice reads the chain
        console.Sql($"UPDATE task SET command_state = 2, state_count = '{{1,0,0,1,0,0,0,0,0,0}}' WHERE id = {head}");
        launcher.WaitForAssertion(() => Assert.Equal(Color.Warning, Badge()), TimeSpan.FromSeconds(20));
        console.Sql($"UPDATE task SET command_state = 5, state_count = '{{1,0,1,0,0,0,0,0,0,0}}' WHERE id = {head}");
        launcher.WaitForAssertion(() => Assert.Equal(Color.Error, Badge()), TimeSpan.FromSeconds(20));

        // Step 1 failed, so step 2 will not be done (its results 10, as the monitor's ruler sets them, recounted): its
        // own page names that state.
        int next = Convert.ToInt32(console.Sql($"SELECT max(id) FROM task WHERE id > {before}"));
        console.Sql($"UPDATE task_result SET status = 10 WHERE taskid = {next}; SELECT recalc_task(false)");
        launcher.InvokeAsync(() => Steps().ElementAt(1).FindComponent<MudIconButton>().Find("button").Click());
        launcher.WaitForAssertion(() => Assert.Contains("<b>Не будет выполнено</b>", launcher.Markup), TimeSpan.FromSeconds(20));
    }

    /// <summary>The task editor refuses a script task without a script and shows why in its summary.</summary>
    [Fact]
    public async Task Editor_shows_why_a_script_task_without_a_script_is_refused()
    {
        var workSpace = console.Ctx.Services.GetRequiredService<WorkSpace>();
        var job = TaskModel.GetTaskModel(workSpace, console.Session, false);
        job.OS = OpSystem.Linux;
        job.ConsoleCommandType = ConsoleCommandType.RunScript;
        job.Parameter = job.GetParameter(ConsoleCommandType.RunScript);
        var core = console.Ctx.Render<TaskCore>(p => p.Add(c => c.job, job).Add(c => c.selData, new LauncherData(false, workSpace)));
        Assert.False(await core.InvokeAsync(() => core.Instance.Validate()));
        core.WaitForAssertion(() => Assert.Contains("Не задан скрипт для выполнения", core.Find(".validation-errors").TextContent));
    }
}
