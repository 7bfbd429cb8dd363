using Welletec.GARVANEX.Agent.Grpc;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX;
using Microsoft.Extensions.Logging;
using Proto;
using Welletec.GARVANEX.Grpc;
using System.Diagnostics;
using Google.Protobuf.Collections;
using Welletec.GARVANEX.Agent.LinuxScripts;

namespace Welletec.GARVANEX.Agent
{
    /// <summary>
    /// Исполнитель заданий
    /// </summary>
    public class CommandExecuter : IActor
    {
        private TASK task;
        private PID sender;
        private AgentSettingsStorage agentSettings;
        private IContext taskcontext;
        private readonly ILogger logger;
        private EventLog log {  get; set; }

        public CommandExecuter(TASK c, PID sender, AgentSettingsStorage agentSettings, ILoggerFactory loggerFactory)
        {
            task = c;
            this.sender = sender;
            this.agentSettings = agentSettings;
            logger = loggerFactory.CreateLogger<CommandExecuter>();

            // The System event log is opened only on Windows; on other platforms log stays null
            // and every later use is inside the same platform check.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                log = new EventLog("System");
            }
        }

        private void log_EntryWritten(object logsender, EntryWrittenEventArgs e)
        {
            // Only System log entries with instance id 1074 are treated as a restart; each such
            // entry sends one more COMMANDRESPONSE for this task.
            if (e.Entry.InstanceId == 1074)
            {
                CommonData.LogWarning($"!!! Инициирована перезагрузка компьютера.");
                // taskcontext is set only when Started is handled, so entries written before that
                // send nothing.
                taskcontext?.Send(sender, new COMMANDRESPONSE
                {
                    State = CommandState.SrvSendResultName,
                    Result = $"Инициирована перезагрузка компьютера",
                    TaskId = task.TaskId,
                    AgentId = agentSettings.AgentId,
                });
            }
        }

        private void ProgressEvent_TaskEvent(object tasksender, ProgressEventArgs e)
        {
            // ProgressEvent is a shared static event, so every running executer receives every
            // progress notice; only notices for this task's TaskId are forwarded.
            if (e.TaskId == task.TaskId)
            {
                taskcontext?.Send(sender, new COMMANDRESPONSE
                {
                    State = CommandState.TaskForwarded,
                    TaskId = task.TaskId,
                    AgentId = agentSettings.AgentId,
                });
            }
        }

        public Task ReceiveAsync(IContext context)
        {
            try
            {
                // The counter is raised for every message, and the finally block lowers it again
                // for every message, so it stays raised only while a message is being handled.
                Program.ActiveTaskCounter += 1; 
                switch (context.Message)
                {
                    case Started:
                        taskcontext = context;
                        ProgressEvent.TaskEvent += ProgressEvent_TaskEvent;

                        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                        {
                            log.EnableRaisingEvents = true;
                            log.EntryWritten += log_EntryWritten;
                        }

                        var task_compare = new COMMANDRESPONSE
                        {
                            State = CommandState.NewCommand,
                            TaskId = task.TaskId,
                            AgentId = agentSettings.AgentId,
                        };

                        // While an agent update is pending, the task is not run: a Failed response
                        // is sent in place of NewCommand and the actor stops at once.
                        if (Program.LockExecutersForUpdate)
                        {
                            CommonData.LogInfo($"Задание в данный момент не может быть выполнено, т.к. запланирован процесс обновления Агента. Подождите 10 минут.");
                            task_compare.State = CommandState.Failed;
                            task_compare.Result = $"Задание в данный момент не может быть выполнено, т.к. запланирован процесс обновления Агента. Подождите 10 минут.";
                            context.Send(sender, task_compare);
                            context.Stop(context.Self);
                            return Task.CompletedTask;
                        }
                        // NewCommand is sent before the work starts, so the sender learns the task
                        // was accepted even if the command runs for a long time.
                        context.Send(sender, task_compare);
                        // The timer starts after NewCommand is sent, and ExecutionTime also
                        // includes the one-second pause below.
                        var now = DateTime.Now;
                        switch (task.Type)
                        {
                            case CommandType.AgGetSysInfo:
                                task_compare = DCTXCommon.Executer.CommandGetSysinfo(task_compare);
                                break;
                            case CommandType.AgGetNetInfo:
                                task_compare = DCTXCommon.Executer.CommandGetNetinfo(task_compare);
                                break;
                            case CommandType.AgGetVideoInfo:
                                task_compare = DCTXCommon.Executer.CommandGetVideoinfo(task_compare);
                                break;
                            case CommandType.AgGetInstalledPkg:
                                task_compare = DCTXCommon.Executer.CommandGetInstallationinfo(task_compare);
                                break;
                            case CommandType.AgInstallPkg:
                            case CommandType.AgForceInstallPkg:
                                task_compare = DCTXCommon.Executer.CommandInstallProduct(task_compare, task.Parameters);
                                break;
                            case CommandType.AgUninstallPkg:
                            case CommandType.AgForceUninstallPkg:
                                task_compare = DCTXCommon.Executer.CommandUninstallProduct(task_compare, task.Parameters);
                                break;
                            case CommandType.AgReinstallPkg:
							case CommandType.AgForceReinstallPkg:
								task_compare = DCTXCommon.Executer.CommandReinstallProduct(task_compare, task.Parameters);
                                break;
                            case CommandType.AgReconfigurePkg:
							case CommandType.AgForceReconfigurePkg:
								task_compare = DCTXCommon.Executer.CommandReconfigureProduct(task_compare, task.Parameters);
                                break;
                            case CommandType.AgInstallPatch:
							case CommandType.AgForceInstallPatch:
								task_compare = DCTXCommon.Executer.CommandInstallPatch(task_compare, task.Parameters);
                                break;
                            case CommandType.AgRunScript:
							case CommandType.AgForceRunScript:
								task_compare = DCTXCommon.Executer.CommandRunScript(task_compare, task.Parameters);
                                break;
                            case CommandType.AgRunProgram:
							case CommandType.AgForceRunProgram:
								task_compare = DCTXCommon.Executer.CommandRunExe(task_compare, task.Parameters);
                                break;
                            case CommandType.AgMoveFiles:
							case CommandType.AgForceMoveFiles:
								task_compare = DCTXCommon.Executer.CommandCopyFiles(task_compare, task.Parameters);
                                break;
                            case CommandType.AgSetSettings:
                                task_compare = DCTXCommon.Executer.CommandSetConfig(task_compare, task.Parameters);
                                break;
                            case CommandType.AgRemoveSettings:
                                task_compare = DCTXCommon.Executer.CommandRemoveConfig(task_compare, task.Parameters);
                                break;
                            // An unrecognised type runs nothing, and the response still carries
                            // the NewCommand state set above.
                            default:
                                break;
                        }

                        logger?.LogInformation($"Результат выполнения {task.Type}: {task_compare.State}");
                        Thread.Sleep(1000);
                        // Whole seconds, rounded by Convert.ToInt64: a run of 2.6 s, plus the 1 s
                        // pause, is reported as 4.
                        task_compare.ExecutionTime = Convert.ToInt64((DateTime.Now - now).TotalSeconds);
                        logger?.LogInformation("Результат отправляется " + agentSettings.MonitorHost + ":7180");
                        context.Send(sender, task_compare);
                        // These pauses block the actor's thread; together with the one above they
                        // add six seconds to every task that is run.
                        Thread.Sleep(5000);

						// After each task, the agent sends its ILive registration record to the
						// monitor dispatcher at MonitorHost port 7180.
						Program._clientrootcontext.Send(PID.FromAddress(agentSettings.MonitorHost + ":7180", "$1/MonitorMessageDispatherM"), AgentSchedulerRegister.GetRegisterInfo(HostState.ILive, "ILive"));

                        context.Stop(context.Self);

                        break;
                    case Stopped:
                        // The handlers attached in Started are removed here; without this the
                        // static ProgressEvent would keep a reference to this stopped actor.
                        ProgressEvent.TaskEvent -= ProgressEvent_TaskEvent;
                        
                        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                        {
                            // Raising of events is turned off before the handler is removed and
                            // the log is disposed, so that no entry is handled while the log is
                            // being released.
                            log.EnableRaisingEvents = false;
                            log.EntryWritten -= log_EntryWritten;
                            log?.Dispose();
                            log = null;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so no final result is sent to the sender for
                // the task that failed.
                logger?.LogError($"CommandExecuter.ReceiveAsync.error(context.Message {context.Message}): {ex.Message}");
            }
            finally
            {
                Program.ActiveTaskCounter -= 1;
            }
            return Task.CompletedTask;
        }
    }
}
