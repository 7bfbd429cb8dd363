using Bunit;
using Microsoft.Extensions.Logging.Abstractions;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Components;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.MonitorService;
using Xunit;

namespace Welletec.GARVANEX.Console.Tests;

/// <summary>
/// The schema's notices (task_result_status, task_command_state, host_insert, host_state) reaching the console's listening
/// engine: the task launcher and the host list follow what the monitor stores, with no callback from the monitor.
/// </summary>
[Collection("CommonData.WebRootPath")]
public class NotifyTests(ConsoleSession console) : IClassFixture<ConsoleSession>
{
    [Fact]
    public void Launcher_shows_the_host_state_the_monitor_stores()
    {
        int hostId = console.Host.HostId;
        int taskId = Convert.ToInt32(console.Sql("INSERT INTO task (commandtype, displayname, parameters, startat, adminname) VALUES (9, 'waiting script', '{}', LOCALTIMESTAMP, current_user) RETURNING id"));
        console.Sql($"INSERT INTO task_result (taskid, hostid, status) VALUES ({taskId}, {hostId}, 3)");
        // Opened from the host card's tasks tab, as HostTasks.LoadJob opens it.
        console.Session.area!.taskManager.CurrentTask = console.Host.GetHostTaskInfo(console.Session.pgEngine, taskId).First();
        var launcher = console.Ctx.Render<TaskLauncher>(p => p.Add(l => l.param, "load"));
        launcher.WaitForAssertion(() => Assert.Contains("Запланировано", launcher.Markup), TimeSpan.FromSeconds(20));

        Assert.Contains("Сохранено", launcher.Markup);

        // The monitor's engine stores the agent's answer and, on task_recount, counts the task's state.
        var monitor = new MonitorPGSQLEngine(new JsonSectionService<PostgresSettings>("PostgresSettings", console.Settings), NullLoggerFactory.Instance);
        try
        {
            monitor.UpdateCommand(taskId, hostId, CommandState.Succeeded, DateTime.Now, "hello");
            launcher.WaitForAssertion(() => Assert.Contains("Выполнено", launcher.Markup), TimeSpan.FromSeconds(20));
            launcher.WaitForAssertion(() => Assert.Contains("Завершено", launcher.Markup), TimeSpan.FromSeconds(20));
            Assert.DoesNotContain("Запланировано", launcher.Markup);
        }
        finally
        {
            monitor.Dispose();
        }
    }

    /// <summary>A batch of results also holding another task's result for the same host sets the host row by this task's only.</summary>
    [Fact]
    public void Launcher_host_row_takes_only_the_result_of_the_task_on_screen()
    {
        int hostId = console.Host.HostId;
        int NewTask() => Convert.ToInt32(console.Sql("INSERT INTO task (commandtype, displayname, parameters, startat, adminname) VALUES (9, 'waiting script', '{}', LOCALTIMESTAMP, current_user) RETURNING id"));
        int taskId = NewTask(), other = NewTask();
        console.Sql($"INSERT INTO task_result (taskid, hostid, status) VALUES ({taskId}, {hostId}, 3), ({other}, {hostId}, 3)");
        console.Session.area!.taskManager.CurrentTask = console.Host.GetHostTaskInfo(console.Session.pgEngine, taskId).First();
        var launcher = console.Ctx.Render<TaskLauncher>(p => p.Add(l => l.param, "load"));
        launcher.WaitForAssertion(() => Assert.Contains("Запланировано", launcher.Markup), TimeSpan.FromSeconds(20));

        // One transaction: both notices come in one batch, this task's first.
        console.Sql($"UPDATE task_result SET status = 4 WHERE taskid = {taskId}; UPDATE task_result SET status = 10 WHERE taskid = {other}");
        launcher.WaitForAssertion(() => Assert.Contains("Ошибка", launcher.Markup), TimeSpan.FromSeconds(20));
        Assert.DoesNotContain("Не выполнится", launcher.Markup);
    }

    [Fact]
    public void Host_list_follows_the_hosts_the_monitor_adds_and_their_state()
    {
        var hosts = console.Session.area!.hostList;
        int hostId = Convert.ToInt32(console.Sql("INSERT INTO host (agentid, hostname, state) VALUES ('agent-new', 'pc-new', 1) RETURNING id"));
        for (int i = 0; i < 100 && hosts.GetHost("agent-new") == null; i++) Thread.Sleep(100);
        Assert.Equal(hostId, hosts.GetHost("agent-new")?.HostId);

        console.Sql($"UPDATE host SET state = {(int)HostState.Lost} WHERE id = {hostId}");
        for (int i = 0; i < 100 && hosts.GetHost("agent-new")!.State != HostState.Lost; i++) Thread.Sleep(100);
        Assert.Equal(HostState.Lost, hosts.GetHost("agent-new")!.State);
    }
}
