namespace Welletec.GARVANEX.Agent.Actors
{

    using System;
    using System.Threading.Tasks;
    using Microsoft.Extensions.Logging;
    using Proto;
    using Welletec.GARVANEX.Grpc;
    using Welletec.GARVANEX.Common;
    using Welletec.GARVANEX.DCTX;
    using Welletec.GARVANEX.DCTX.Executers;
    using System.Diagnostics;

    /// <summary>
    /// Запуск команд. Общается только напрямую.
    /// </summary>
    public class CommandExecuter : IActor
    {
        private readonly ILogger _logger;
        private readonly AgentWorker _worker;
        private TASK _task;
        private PID _monitorPID;
        private PID _sender;
        private AgentSettingsStorage _agentSettings;
        private IContext _taskContext;
        private EventLog log { get; set; }

        public CommandExecuter(AgentWorker worker, TASK c, PID sender, AgentSettingsStorage agentSettings, ILoggerFactory loggerFactory)
        {
            _agentSettings = agentSettings;
            _monitorPID = PID.FromAddress($"{_agentSettings.MonitorHost}:7180", AgentSettingsService.CurrentMonitorDispatcher);
            _task = c;
            _sender = sender == null ? _monitorPID : sender; //Таким образом, команды на установку могут регистрироваться, в т.ч. с диагностического компьютера.
            _worker = worker;
            _logger = loggerFactory.CreateLogger<CommandExecuter>();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                log = new EventLog("System");
            }
        }

        private void log_EntryWritten(object logsender, EntryWrittenEventArgs e)
        {
            if (e.Entry.InstanceId == 1074) //эта ерунда действует при завершении работы ОС. //https://support.microsoft.com/en-au/help/123338/how-to-use-the-shutdown-event-tracker-in-windows-server-2003, 
            {
                //нужно, чтобы установка компонента на агент и потом перезагрузка агента не закончилась перезагрузкой компьютера, как будто ничего не было.
                CommonData.LogWarning($"!!! Инициирована перезагрузка компьютера.");
                _taskContext?.Send(_sender, new COMMANDRESPONSE() { State = CommandState.CmdResult, Result = "Инициирована перезагрузка компьютера", TaskId = _task.TaskId, AgentId= _agentSettings.AgentId });
            }
        }

        private void ProgressEvent_TaskEvent(object tasksender, ProgressEventArgs e)
        {
            if (e.TaskId == _task.TaskId)
            {
                _taskContext?.Send(_sender, new COMMANDRESPONSE() { State = CommandState.CmdProgress, TaskId = _task.TaskId, AgentId = _agentSettings.AgentId });
            }
        }
        public async Task ReceiveAsync(IContext context)
        {
            COMMANDRESPONSE response;
            try
            {
                Program.ActiveTaskCounter++;
                switch (context.Message)
                {
                    case Started _:
                        _taskContext = context;
                        ProgressEvent.TaskEvent += ProgressEvent_TaskEvent;
                        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                        {
                            log.EnableRaisingEvents = true;
                            log.EntryWritten += log_EntryWritten;
                        }

                        response = new COMMANDRESPONSE() { State = CommandState.CmdExecuting, TaskId = _task.TaskId, AgentId = _agentSettings.AgentId };
                        if (Program.LockExecutersForUpdate)
                        {
                            CommonData.LogWarning($"Задание в данный момент не может быть выполнено, т.к. запланирован процесс обновления Агента. Подождите 10 минут.");
                            response.State = CommandState.CmdFailed;
                            response.Result = $"Задание в данный момент не может быть выполнено, т.к. запланирован процесс обновления Агента. Подождите 10 минут.";
                            context.Send(_sender, response);
                            context.Stop(context.Self);
                            return;
                        }
                        context.Send(_monitorPID, response);
                        var timestart = DateTime.Now;
                        switch (_task.Type)
                        {
                            case CommandType.CmdSysSettingsResult:
                                response = DCTXCommon.Executer.CommandGetSysinfo(response);
                                break;
                            case CommandType.CmdNetSettingsResult:
                                response = DCTXCommon.Executer.CommandGetNetinfo(response);
                                break;
                            case CommandType.CmdVideoSettingsResult:
                                response = DCTXCommon.Executer.CommandGetVideoinfo(response);
                                break;
                            case CommandType.CmdInstalledProductsResult:
                                response = DCTXCommon.Executer.CommandGetInstallationinfo(response);
                                break;
                            case CommandType.CmdInstallProductErrResult:
                            case CommandType.CmdInstallProductInfResult:
                                response = DCTXCommon.Executer.CommandInstallProduct(response, _task.Parameters);
                                break;
                            case CommandType.CmdUninstallProductErrResult:
                            case CommandType.CmdUninstallProductInfResult:
                                response = DCTXCommon.Executer.CommandUninstallProduct(response, _task.Parameters);
                                break;
                            case CommandType.CmdReinstallProductErrResult:
                            case CommandType.CmdReinstallProductInfResult:
                                response = DCTXCommon.Executer.CommandReinstallProduct(response, _task.Parameters);
                                break;
                            case CommandType.CmdReconfigureProductErrResult:
                            case CommandType.CmdReconfigureProductInfResult:
                                response = DCTXCommon.Executer.CommandReconfigureProduct(response, _task.Parameters);
                                break;
                            case CommandType.CmdInstallPatchErrResult:
                            case CommandType.CmdInstallPatchInfResult:
                                response = DCTXCommon.Executer.CommandInstallPatch(response, _task.Parameters);
                                break;
                            case CommandType.CmdRunScriptErrResult:
                            case CommandType.CmdRunScriptInfResult:
                                response = DCTXCommon.Executer.CommandRunScript(response, _task.Parameters);
                                break;
                            case CommandType.CmdRunExeErrResult:
                            case CommandType.CmdRunExeInfResult:
                                response = DCTXCommon.Executer.CommandRunExe(response, _task.Parameters);
                                break;
                            case CommandType.CmdCopyFilesErrResult:
                            case CommandType.CmdCopyFilesInfResult:
                                response = DCTXCommon.Executer.CommandCopyFiles(response, _task.Parameters);
                                break;
                            case CommandType.CmdSetConfigResult:
                                response = DCTXCommon.Executer.CommandSetConfig(response, _task.Parameters);
                                break;
                            case CommandType.CmdRemoveConfigResult:
                                response = DCTXCommon.Executer.CommandRemoveConfig(response, _task.Parameters);
                                break;
                            default:
                                break;
                        }
                        _logger?.LogInformation($"Результат выполнения {_task.Type}: {response.State}");
                        response.ExecutionTime = Convert.ToInt64((DateTime.Now - timestart).TotalSeconds);
                        _logger?.LogWarning($"Результат отправляется {_agentSettings.MonitorHost}:7180");
                        Program._clientrootcontext.Spawn(Props.FromProducer(() => new ResponseActor(_monitorPID, response, _worker, 10, 20))
                            .WithSenderMiddleware(AgentWorker.PropagateHeaders)
                            .WithChildSupervisorStrategy(new OneForOneStrategy(ExecuterSupervisorStrategy.Decide, maxNrOfRetries: 0, withinTimeSpan: TimeSpan.FromSeconds(3))));
            
                        System.Threading.Thread.Sleep(5000);//выдержка, чтобы Ак.Монитор принял ответ - лучше бы от обратном.

                        Program._clientrootcontext.Send(_monitorPID, AgentSchedulerRegister.GetRegisterInfo(HostState.ILive, "ILive", _worker.ShortInfo));
                        context.Stop(context.Self);
                        break;
                    case Stopped _:
                        ProgressEvent.TaskEvent -= ProgressEvent_TaskEvent;
                        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                        {//https://docs.microsoft.com/ru-ru/dotnet/standard/base-types/best-practices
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
                _logger?.LogError($"CommandExecuter.ReceiveAsync.error(context.Message {context.Message}): {ex.Message}");
            }
            finally
            {
                Program.ActiveTaskCounter--;
            }
            await Task.CompletedTask;
        }
    }
}
