/*
 * Receives every actor message addressed to the agent and routes it by header target and message
 * type to task execution, monitor handshakes, settings changes, installed-software reporting, load
 * tests or a supervisor of simulated agents. ReceiveAsync first reads the sender headers, then
 * either forwards the message to the simulated-agent supervisor or handles it locally in a type
 * switch. Settings are read live from AgentSettingsService on every access, so a changed monitor
 * host or agent id is seen by the next message. The AgentFakeData instance is kept up to date with
 * every collected data set so that simulated agents can reuse it.
 */
using Welletec.GARVANEX.Agent.Actors;
using Welletec.GARVANEX.Agent.FAKE;
using Welletec.GARVANEX.DCTX;
using Welletec.GARVANEX.Grpc;
using FakeAgent.FakeData;
using FakeAgent.FAActorSystem.Actors;
using FakeAgent.FAActorSystem.Commads;
using FakeAgent.Helpers;
using Google.Protobuf.WellKnownTypes;
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Proto;
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Agent
{
    /// <summary>
    /// Actor that dispatches incoming messages for this agent; every failure inside a handler is
    /// caught and logged, so the actor itself never fails from a bad message.
    /// </summary>
    public class AgentMessageDispather : IActor
    {
        private readonly ILogger logger;
        private readonly ILoggerFactory _loggerFactory;
        private readonly AgentWorker _worker;
        /// <summary>
        /// Shared data holder handed to the simulated-agent supervisor; each collected settings or
        /// software set is copied into it before being sent to the monitor.
        /// </summary>
        private AgentFakeData _fakeDataManager;
        /// <summary>
        /// True while simulated agents are active; it turns on routing of foreign-target messages
        /// to _fakeAgentActors and is set only by SwitchFake.
        /// </summary>
        private bool _isFake;
        /// <summary>
        /// PID of the MultiAgentSupervisor child spawned by SwitchFake, or null when none is
        /// running; always assigned together with _fakeDataManager.AgentMessageDispather.
        /// </summary>
        private PID _fakeAgentActors;

        private TaskMonitor _taskMonitor;
        /// <summary>
        /// Read through to AgentSettingsService each time rather than cached, so writes such as
        /// MonitorHost or LowPriority go to the shared settings object.
        /// </summary>
        private AgentSettingsStorage _agentSettings
        {
            get
            {
                return AgentSettingsService.AgentSettings;
            }
        }
        private string _agentId
        {
            get
            {
                return AgentSettingsService.AgentSettings.AgentId;
            }
        }
        private GetInstallService _getInstallService { get => DCTXCommon.GetInstallService; }

        /// <summary>
        /// Takes its logger factory, TaskMonitor and host identity from CommonData, so CommonData
        /// must be initialised before this actor is spawned.
        /// </summary>
        public AgentMessageDispather(AgentWorker worker)
        {
            _worker = worker;
            _loggerFactory = CommonData.LoggerFactory;
            logger = _loggerFactory.CreateLogger<AgentMessageDispather>();
            _taskMonitor = CommonData.ServiceProvider.GetService<TaskMonitor>();

            // Seeds the simulated-agent data with this host's name, id, IP and monitor as they are
            // at construction; later changes reach it only through the SetData and HostIP writes
            // below.
            _fakeDataManager = new AgentFakeData();
            _fakeDataManager.HostName = AgentSettingsService.AgentSettings.MyName;
            _fakeDataManager.AgentID = AgentSettingsService.AgentSettings.AgentId;
            _fakeDataManager.HostIP = CommonData.IPAddress;
            _fakeDataManager.MonitorHost = AgentSettingsService.AgentSettings.MonitorHost;
        }

        /// <summary>
        /// Always returns a completed task; any asynchronous work it starts runs on without being
        /// awaited here, and all exceptions end in the catch block below.
        /// </summary>
        public Task ReceiveAsync(IContext context)
        {
            // Names the branch being handled so the catch block can report where an exception came
            // from; only some branches update it, others leave "start".
            string step = "start";
            try
            {
                // A null message is logged and dropped before any header or settings access.
                if (context.Message == null)
                {
                    CommonData.LogError(logger, $"AgentMessageDispather.ReceiveAsync error : context.Message is NULL!!");
                    return Task.CompletedTask;
                }

                string hostname = String.Empty;
                string application = String.Empty;
                string agentName = String.Empty;
                string target = String.Empty;

                // Missing headers become empty strings; a message with no headers at all is later
                // treated as addressed to this agent.
                if (context.Headers.Count > 0)
                {
                    hostname = context.Headers.GetOrDefault("Hostname") ?? "";
                    application = context.Headers.GetOrDefault("Application") ?? "";
                    agentName = context.Headers.GetOrDefault("AgentName") ?? "";
                    target = context.Headers.GetOrDefault("Target") ?? "";
                }

                // Resolved on every message so a monitor switched by an earlier message is used
                // immediately.
                var _monitorPID = AgentSettingsService.MonitorPID(AgentSettingsService.CurrentMonitorDispatcher);
                // Simulated agents always report to the fixed "M" dispatcher of the monitor,
                // independent of the dispatcher currently chosen for this agent.
                _fakeDataManager.MonitorPID = AgentSettingsService.MonitorPID("$1/MonitorMessageDispatherM");

                if (logger != null)
                    CommonData.LogInfo(logger, $"  -> Получено сообщение, получатель: {context.Headers.GetOrDefault("Target")}");
                // In simulation mode any message whose Target names another host belongs to a
                // simulated agent: MULTIFAKE reconfigures the simulation, anything else is
                // forwarded to the supervisor, or dropped if none exists. Example: MyName "PC1",
                // Target "PC1-F3" goes to the supervisor.
                if (_isFake && !String.IsNullOrEmpty(target) && target != AgentSettingsService.AgentSettings.MyName)
                {
                    if (context.Message is MULTIFAKE multifake)
                        SwitchFake(context);
                    else if (_fakeAgentActors != null)
                    {
                        context.Forward(_fakeAgentActors);

                    }

                    return Task.CompletedTask;
                }

                // Only messages targeted at this host (case-insensitive) or carrying no headers
                // are handled; a message with headers but another or empty Target is silently
                // ignored when simulation is off.
                if (target.Equals(AgentSettingsService.AgentSettings.MyName, StringComparison.InvariantCultureIgnoreCase) || context.Headers.Count == 0)
                {
                    switch (context.Message)
                    {
                        // Generic messages are accepted and deliberately do nothing.
                        case COMMON_MESSAGE commonMessage:
                            break;
                        case TASK task:
                            // Обработка задачи

                            step = nameof(TASK);
                            // Ensures the link to the configured monitor is registered before the
                            // task runs, so task results have a monitor to go to.
                            _worker.OnMonitorConnect(_agentSettings.MonitorHost); // Подключение к 2-му родительскому монитору, если   не было
                            CommonData.LogWarning(logger, $"Получено задание:{Environment.NewLine}{JsonSerializer.Serialize(task, CommonSerializeOptions.Get())}");

                            // The executer is spawned from the root context, not as a child of
                            // this dispatcher, so its lifetime is not tied to this actor; the
                            // strategy (zero retries within 3 seconds) applies to the executer's
                            // own children.
                            Program._clientrootcontext.Spawn( // создаем дочерний актор CommandExecuter                                                                                                                     
                            Props.FromProducer(() => new CommandExecuterByTaskMonitor(_worker, task, _loggerFactory)) // передаем в конструктор CommandExecuter задание
                                .WithChildSupervisorStrategy(new OneForOneStrategy(ExecuterSupervisorStrategy.Decide, 0, TimeSpan.FromSeconds(3))));
                            break;
                        // Task results from executers go to TaskMonitor, which owns the
                        // bookkeeping of running tasks.
                        case COMMANDRESPONSE response:
                            _taskMonitor.ProcessTaskResponse(response);
                            break;
                        // A pong from a monitor confirms the link and records the replying host as
                        // the connected monitor.
                        case MONITOR_PONG monitorPong:
                            // ответ на проверку связи от монитора
                            _worker.OnMonitorConnect(monitorPong.Hostname);
                            break;

                        case HELLO hello:
                            // рукопожатие
                            CommonData.LogWarning(logger, $"Получено сообщение HELLO {hello}");
                            switch (hello.Sender.ToLower())
                            {
                                case "monitor":
                                    // Only a HELLO whose Address equals the configured MonitorHost
                                    // (case-insensitive) reconnects; HELLOs from other monitors or
                                    // other sender kinds are only logged.
                                    if (_agentSettings.MonitorHost.Equals(hello.Address, StringComparison.InvariantCultureIgnoreCase)) // если сообщение получено от "своего" монитора
                                        _worker.OnMonitorConnect(_agentSettings.MonitorHost); // сохраняем имя монитора и запускаем таймер проверки связи
                                    else
                                        CommonData.LogWarning(logger, $"Получено сообщение HELLO от ЧУЖОГО монитора {hello.Address}. Сообщение не обрабатывается. ");
                                    break;

                                default:
                                    break;
                            }
                            break;

                        case SIMPLE_TASK simpleTask:
                            step = nameof(SIMPLE_TASK);
                            CommonData.LogWarning(logger, $"Получен запрос {simpleTask.Type} {(context.Sender==null? "": $" от {context.Sender.Address}")}");
                            // Simple requests are answered with data collected on the spot;
                            // unknown command types fall through with no reply.
                            switch (simpleTask.Type)
                            {
                                case CommandType.CmdILive: // команда  "ILive"                                                                           
                                    // Replies with a registration record in the ILive state, sent
                                    // through the root context to the current monitor dispatcher.
                                    Program._clientrootcontext.Send(_monitorPID, AgentSchedulerRegister.GetRegisterInfo(HostState.Ilive, "ILive", _worker.ShortInfo)); // возвращаем информацию о начале работы Агента

                                    CommonData.LogWarning($"Запрошенная информация {simpleTask.Type} отправлена отправлена {_monitorPID} от агента {_agentId}");
                                    break;

                                case CommandType.CmdGetSysSettings: // команда  "GET_SYS_SETTINGS"
                                    var sysSettings = DCTXCommon.Collector.GetSYS_SETTINGS(); // посылаем запрос в сборщик информации
                                    // Copies each freshly collected data set into the
                                    // simulated-agent data before sending, so simulated agents
                                    // report the same values.
                                    _fakeDataManager.SetData(sysSettings);
                                    context.Send(_monitorPID, sysSettings);

                                    CommonData.LogWarning($"Запрошенная информация {simpleTask.Type} отправлена {_monitorPID} от агента {_agentId}");
                                    break;

                                case CommandType.CmdGetNetSettings: // команда  "GET_NET_SETTINGS"
                                    var netSettings = DCTXCommon.Collector.GetNET_SETTINGS();
                                    _fakeDataManager.SetData(netSettings);
                                    // Refreshes the host IP after network settings are collected,
                                    // since the collection may reflect a changed address.
                                    _fakeDataManager.HostIP = CommonData.IPAddress;
                                    context.Send(_monitorPID, netSettings);

                                    CommonData.LogWarning($"Запрошенная информация {simpleTask.Type} отправлена {_monitorPID} от агента {_agentId}");
                                    break;

                                case CommandType.CmdGetVideosSettings: // команда  "GET_VIDEOS_SETTINGS"
                                    var videosSettings = DCTXCommon.Collector.GetVIDEOS_SETTINGS();
                                    _fakeDataManager.SetData(videosSettings);
                                    context.Send(_monitorPID, videosSettings);

                                    CommonData.LogWarning($"Запрошенная информация {simpleTask.Type} отправлена {_monitorPID} от агента {_agentId}");
                                    break;
                                case CommandType.CmdGetInstallationInfo:
                                    // The Application header decides the mode: a caller whose
                                    // application name contains "console" (e.g. "Console-Client")
                                    // gets a forced refresh and a forced send; any other caller
                                    // gets the cached list if it is not empty.
                                    var isConsole = application.Contains("console", StringComparison.InvariantCultureIgnoreCase);

                                    var installEvent = new EVENT
                                    {
                                        AgentId = _agentSettings.AgentId,
                                        Source = EventSource.AeProcessStart,
                                        Level = EventLevel.Info,
                                        EventAt = Timestamp.FromDateTime(DateTime.Now.ToUniversalTime()),
                                        Message = $"Команда на {(isConsole ? "сбор" : "отправку")} инф. об уст. ПО",
                                        HostName = CommonData.Hostname
                                    };
                                    // isConsole is passed both as update and force, so both flags
                                    // are always equal from this command.
                                    GetInstalledProductsAsync(context, installEvent, isConsole, isConsole);
                                    break;
                                case CommandType.CmdGetChangeInstallation:
                                    // Sends only the changes to the installed software list, to
                                    // the current monitor dispatcher.
                                    GetChangeInstalled(context, _monitorPID);
                                    break;
                                case CommandType.CmdGetInstallationInfoRequest:
                                    // Sends a summary request (count and hash) rather than the
                                    // full list, using the cache without forcing a refresh.
                                    GetInstalledRequestAsync(context, false, false);
                                    break;
                                case CommandType.CmdConfirmationReceivedByMonitor:
                                    // The monitor's confirmation of receipt is recorded by
                                    // DCTXCommon, with no reply sent.
                                    DCTXCommon.SaveConfirmation();
                                    break;
                            }
                            break;

                        case AGENT_PARAM agentParam:

                            if (logger != null)
                                CommonData.LogWarning(logger, $"Получено новое значение параметра {agentParam.ParamName} = {agentParam.ParamValue}");
                            // Parameter names are matched case-insensitively; unknown names are
                            // only logged.
                            switch (agentParam.ParamName.ToLower())
                            {
                                case "garvanex-monitor":
                                    // SetMonitorHost picks a working monitor from the given value
                                    // and returns empty when none responds, in which case the
                                    // current MonitorHost is kept.
                                    string newMonitorForRegister = NetworkFunctions.SetMonitorHost(agentParam.ParamValue, logger);

                                    // The new host is stored first and the scheduler then told to
                                    // re-register, so the registration goes to the new monitor.
                                    if (!String.IsNullOrEmpty(newMonitorForRegister))
                                    {
                                        CommonData.LogWarning(logger, $"Запись нового значения монитора \"{newMonitorForRegister}\" в конфигурационный файл.");

                                        _agentSettings.MonitorHost = newMonitorForRegister;

                                        // здесь пошлем сообщение диспетчеру - на перерегистрацию ***
                                        Program._clientrootcontext.Send(Program.AgentShedulerPID, new RegisterSignal());
                                    }
                                    else
                                        CommonData.LogError(logger, $"Не найдено ни одного работающего монитора");

                                    break;

                                case "lowpriority":
                                        // The value is interpreted by the Yes extension; the
                                        // setting is stored and the application then stopped so
                                        // the new priority applies on the next start.
                                        bool lowPriority = agentParam.ParamValue.Yes();
                                        CommonData.LogWarning(logger, $"Запись нового значения параметра LowPriority = {lowPriority} в конфигурационный файл.");
                                        _agentSettings.LowPriority = lowPriority;
                                        _worker.StopApplication();
                                    break;

                                default:
                                    break;
                            }

                            break;

                        case TEST_TASK testTask:
                            switch (testTask.Command)
                            {
                                // Load test: sends the installed software list Number times, each
                                // copy optionally under another agent id, then reports completion
                                // to the console dispatcher on the monitor host.
                                case "INSTALLED_PRODUCTS":
                                    PID monitorPID = _monitorPID;
                                    var installEventTest = new EVENT
                                    {
                                        AgentId = _agentSettings.AgentId,
                                        Source = EventSource.AeProcessStart,
                                        Level = EventLevel.Info,
                                        EventAt = Timestamp.FromDateTime(DateTime.Now.ToUniversalTime()),
                                        Message = $"СПАМ-ТЕСТ",
                                        HostName = CommonData.Hostname
                                    };
                                    // Forces a refresh of the software cache before the test so
                                    // there is a list to send.
                                    DCTXCommon.UpdateInstalledProductsCache("СПАМ-ТЕСТ", "СПАМ-ТЕСТ", true);
                                    if (DCTXCommon.InstalledProductsCache.Items.Count() > 0)
                                    {
                                        // Nothing is sent when the cache is still empty, but the
                                        // completion response below is sent either way.
                                        for (int i = 0; i < testTask.Number; i++)
                                        {
                                            INSTALLED_PRODUCTS installedProductsTestClone = DCTXCommon.InstalledProductsCache.Clone();
                                            // Ids are substituted only if AgentIds holds at least
                                            // Number entries. Example: Number 3 with 5 ids uses
                                            // the first three; with 2 ids every copy keeps the
                                            // cache's own AgentId.
                                            if (testTask.AgentIds.Count() >= testTask.Number)
                                            {
                                                installedProductsTestClone.AgentId = testTask.AgentIds[i];
                                            }
                                            context.Send(monitorPID, installedProductsTestClone);
                                            CommonData.LogInfo($"Информация об установленном ПО (спам-тест от имени {installedProductsTestClone.AgentId}) отправлена {monitorPID}");

                                            // Random pause of 50 to 5000 ms inclusive between
                                            // copies; the wait blocks this actor, so for Number 10
                                            // other messages can wait up to about 50 seconds.
                                            var delay = Random.Shared.Next(50, 5001); // Задержка
                                            Task.Delay(delay).Wait();
                                        }                           
                                    }
                                    var countableTestRootContext = Program._clientrootcontext;
                                    // The response goes to a fixed port and dispatcher on the
                                    // monitor host, not to the sender of the test task.
                                    PID clientMonitorPID = PID.FromAddress(AgentSettingsService.AgentSettings.MonitorHost + ":7182", "$1/ConsoleMessageDispather");
                                    TEST_RESPONSE countableTestResponse = new TEST_RESPONSE
                                    {
                                        TestId = testTask.TestId,
                                        AgentId = _agentSettings.AgentId,
                                        Result = $"{_agentSettings.AgentName} отправил {testTask.Number} INSTALLED_PRODUCTS",
                                        Command = testTask.Command,
                                        Number = testTask.Number
                                    };
                                    countableTestRootContext.Send(clientMonitorPID, countableTestResponse);
                                    break;
                                case "REGISTER":
                                    // Same load pattern as above but with registration records;
                                    // one record is built and cloned so each copy can carry its
                                    // own AgentId.
                                    REGISTER reg = AgentSchedulerRegister.GetRegisterInfo(HostState.Ilive, "ILive", _worker.ShortInfo);
                                    for (int i = 0; i < testTask.Number; i++)
                                    {
                                        REGISTER regClone = reg.Clone();
                                        // The same rule as the software test: ids are substituted
                                        // only when AgentIds has at least Number entries.
                                        if (testTask.AgentIds.Count() >= testTask.Number)
                                        {
                                            regClone.AgentId = testTask.AgentIds[i];
                                        }
                                        Program._clientrootcontext.Send(_monitorPID, regClone);
                                        var delay = Random.Shared.Next(50, 5001); // Задержка
                                        Task.Delay(delay).Wait();
                                    }
                                    var regTest = Program._clientrootcontext;
                                    PID clientMonitorRegPID = PID.FromAddress(AgentSettingsService.AgentSettings.MonitorHost + ":7182", "$1/ConsoleMessageDispather");
                                    TEST_RESPONSE testResponse = new TEST_RESPONSE
                                    {
                                        TestId = testTask.TestId,
                                        AgentId = _agentSettings.AgentId,
                                        Result = $"{_agentSettings.AgentName} отправил {testTask.Number} REGISTER",
                                        Command = testTask.Command,
                                        Number = testTask.Number
                                    };
                                    regTest.Send(clientMonitorRegPID, testResponse);
                                    break;

                                default:
                                    break;
                            }
                            break;

                        case AGENT_MESSAGE agentMessage:
                            step = nameof(AGENT_MESSAGE);
                            // MessageType is matched case-insensitively; unknown types and
                            // non-request messages of the known types get no reply.
                            switch (agentMessage.MessageType.ToLower())
                            {
                                case "version":
                                    // The version reply is sent to context.Sender without a null
                                    // check, unlike the "monitor" and "dotnet" replies below.
                                    Program._clientrootcontext.Send(context.Sender, new AGENT_MESSAGE
                                    { IsRequest = false, MessageType = agentMessage.MessageType, Message = _agentSettings.VersionGARVANEX });
                                    break;

                                case "lowpriority":
                                    CommonData.LogWarning(logger, $"Запись нового значения параметра LowPriority = true в конфигурационный файл.");
                                    // Stores the priority flag and stops the application so that
                                    // it applies on the next start; "highpriority" below does the
                                    // same with false.
                                    _agentSettings.LowPriority = true;
                                    _worker.StopApplication();
                                    break;

                                case "highpriority":
                                    CommonData.LogWarning(logger, $"Запись нового значения параметра LowPriority = false в конфигурационный файл.");
                                    _agentSettings.LowPriority = false;
                                    _worker.StopApplication();
                                    break;

                                case "monitor":
                                    if (agentMessage.IsRequest)
                                    {
                                        AGENT_MESSAGE return_message = new AGENT_MESSAGE
                                        { IsRequest = false, MessageType = agentMessage.MessageType, Message = _agentSettings.MonitorHost, AgentId = AgentSettingsService.AgentSettings.AgentId };
                                        // The reply goes to the actor sender if there is one,
                                        // otherwise to the PID parsed from SenderPID; if neither
                                        // exists the request is logged and the handler returns.
                                        if (context.Sender != null)
                                        {
                                            Program._clientrootcontext.Send(context.Sender, return_message);
                                        }
                                        else if (agentMessage.SenderPID != null && PIDExtensions.TryParse(agentMessage.SenderPID, out PID sentPID))
                                        {
                                            context.Send(sentPID, return_message);
                                        }
                                        else
                                        {
                                            if (logger != null)
                                                CommonData.LogError(logger, $"AgentMessageDispather.ReceiveAsync(AGENT_MESSAGE {agentMessage}) error : context.Sender is NULL!!");
                                            return Task.CompletedTask;
                                        }
                                    }
                                    break;

                                case "dotnet":
                                    if (agentMessage.IsRequest)
                                    {
                                        AGENT_MESSAGE return_message = new AGENT_MESSAGE
                                        { IsRequest = false, MessageType = agentMessage.MessageType, Message = "8", AgentId = AgentSettingsService.AgentSettings.AgentId };
                                        if (context.Sender != null)
                                        {
                                            Program._clientrootcontext.Send(context.Sender, return_message);
                                        }

                                        else if (agentMessage.SenderPID != null && PIDExtensions.TryParse(agentMessage.SenderPID, out PID sentPID))
                                        {
                                            context.Send(sentPID, return_message);
                                        }
                                        else
                                        {
                                            if (logger != null)
                                                CommonData.LogError(logger, $"AgentMessageDispather.ReceiveAsync(AGENT_MESSAGE {agentMessage}) error : context.Sender is NULL!!");
                                            return Task.CompletedTask;
                                        }
                                    }
                                    break;
                            }
                            break;

                        case COMMAND_SET_NEW_AGENTID _:
                            step = nameof(COMMAND_SET_NEW_AGENTID);
                            // Generates a new uppercase hyphenated GUID as AgentId, e.g.
                            // "3F2504E0-4F89-11D3-9A0C-0305E82C3301", and stores it in the
                            // settings.
                            _agentSettings.AgentId = Guid.NewGuid().ToString("D").ToUpper();

                            CommonData.LogWarning(logger, $"Создание нового AgentId {_agentSettings.AgentId}. Отправка нового AgentId Монитору {_agentSettings.MonitorHost}.");

                            // The registration carrying the new id is addressed to the "H"
                            // dispatcher on MonitorHost directly, not to the current dispatcher,
                            // then the monitor link is re-established.
                            Program._clientrootcontext.Send(PID.FromAddress(AgentSettingsService.AgentSettings.MonitorHost + ":7180", "$1/MonitorMessageDispatherH"),
                                  AgentSchedulerRegister.GetRegisterInfo(HostState.Ilive, "ILive", _worker.ShortInfo));

                            _worker.OnMonitorConnect(_agentSettings.MonitorHost);
                            break;

                        case COMMAND_SET_MONITOR commandSetMonitor:
                            
                            step = nameof(COMMAND_SET_MONITOR);
                            // newMonitor may be empty when no monitor answers; the PID is built
                            // from it anyway and only used for the comparison below.
                            var newMonitor = NetworkFunctions.SetMonitorHost(commandSetMonitor.Monitor, logger);
                            PID newMonitorPID = PID.FromAddress(newMonitor + ":7180", "$1/MonitorMessageDispatherM");
                            // When the new monitor differs from the current one, the old monitor
                            // is first told, with a PreUpdate registration, that this agent is
                            // switching away.
                            if (!newMonitorPID.Equals(_monitorPID))
                            {
                                context.Send(_monitorPID, AgentSchedulerRegister.GetRegisterInfo(HostState.PreUpdate, "ISwitchMonitor", _worker.ShortInfo));
                            }                            
                            // The settings and monitor link change only when a working monitor was
                            // found; otherwise only an error is logged.
                            if (!String.IsNullOrEmpty(newMonitor))
                            {
                                CommonData.LogWarning(logger, $"Запись нового значения монитора \"{newMonitor}\" в конфигурационный файл.");

                                _agentSettings.MonitorHost = newMonitor;
                                _worker.OnMonitorConnect(_agentSettings.MonitorHost);

                                // здесь пошлем сообщение диспетчеру - на перерегистрацию                                
                                if (Program.AgentShedulerPID == null)
                                {
                                    CommonData.LogError(logger, $"AgentMessageDispather.COMMAND_SET_MONITOR error: Program.AgentShedulerPID is null !!!!");

                                }
                                else
                                {
                                    // Re-registration goes through the scheduler; a reply
                                    // "monitor"/"you" is then sent to the requester so it can
                                    // answer back and receive the registration.
                                    Program._clientrootcontext.Send(Program.AgentShedulerPID, new RegisterSignal());

                                    //Послать ответное сообщение - "Привет, новый монитор, какой у тебя IP?" - для того, чтобы отправить ему регистрацию
                                    if (context.Sender != null)
                                    {
                                        Program._clientrootcontext.Send(context.Sender, new AGENT_MESSAGE
                                        { IsRequest = false, MessageType = "monitor", Message = "you", AgentId = AgentSettingsService.AgentId });
                                    }
                                    else
                                    {
                                        CommonData.LogWarning(logger, $"AgentMessageDispather.COMMAND_SET_MONITOR: context.Sender is null");
                                    }
                                }
                            }
                            else
                                CommonData.LogError(logger, $"Не найдено ни одного работающего монитора");
                            break;

                        case REQUESTAGENT_READYFORUPDATE agentReadyForUpdate:
                            // запрос от привилегированного агента S-Updater - может ли агент быть готов для обновления
                            step = nameof(REQUESTAGENT_READYFORUPDATE);
                            // Readiness can only be reported to a known sender; without one the
                            // request is dropped.
                            if (context.Sender == null)
                            {
                                if (logger != null)
                                    CommonData.LogError(logger, $"AgentMessageDispather.ReceiveAsync(REQUESTAGENT_READYFORUPDATE) error : context.Sender is NULL!!");
                                return Task.CompletedTask;
                            }

                            // OfferToUpdate receives whether tasks are still running; a reply is
                            // sent only on a positive answer, and silence means not ready.
                            if (Program.OfferToUpdate(Program.ActiveTaskCounter > 0)) // проверка критериев готовности (сейчас - отсутствие работающих задач))
                                Program._clientrootcontext.Send(context.Sender, new RESPONSEAGENT_READYFORUPDATE());
                            break;

                        case MULTIFAKE multifake:
                            SwitchFake(context);
                            break;

                        case StopCommand stop:
                            if (logger != null)
                                CommonData.LogInfo(logger, $"Останавливаем AgentMessageDispather");
                            // Stops the simulated-agent supervisor only if one was spawned; the
                            // dispatcher itself keeps running.
                            if (_fakeDataManager.AgentMessageDispather != null)
                            {
                                context.Send(_fakeAgentActors, new StopCommand());
                            }
                            break;

                        default:
                            // другое сообщение!
                            step = "default";
                            // Messages of unhandled types are only logged.
                            CommonData.LogInfo(logger, $"Неизвестный тип сообщения {context.Message ?? "EMPTY"}");
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Logs the branch name from step, the message and the stack trace; the exception
                // is swallowed so the actor keeps processing.
                if (logger != null)
                    CommonData.LogError(logger, $"AgentMessageDispather.ReceiveAsync.error(context.Message (step {step}) {context.Message}): {e.Message} \n{e.StackTrace}");
            }
           
            return Task.CompletedTask;
        }
        /// <summary>
        /// Sends the cached list of software changes to the given monitor, refreshing it first when
        /// it is missing or empty.
        /// </summary>
        private void GetChangeInstalled(IContext context, PID monitorPID)
        {
            if (DCTXCommon.InstalledProductsCacheChanged == null || DCTXCommon.InstalledProductsCacheChanged.Items.Count == 0)
            {
                DCTXCommon.UpdateInstalledProductsCache("GetChangeInstalledAsync", "", true);
            }            
            // The count is taken after the refresh, so the log reflects what was actually sent.
            int countProducts = DCTXCommon.InstalledProductsCacheChanged.Items.Count();
            context.Send(monitorPID, DCTXCommon.InstalledProductsCacheChanged);
            CommonData.LogWarning($"Информация об изменениях в установленном ПО ({countProducts}) отправлена {_agentSettings.MonitorHost} от агента {_agentSettings.AgentId}");
        }
        /// <summary>
        /// Turns the simulation on or off from a MULTIFAKE message: a positive Count replaces any
        /// running supervisor with a new one, zero stops it, a negative Count only stores the
        /// count.
        /// </summary>
        private void SwitchFake(IContext context)
        {
            var multifake = context.Message as MULTIFAKE;
            if (multifake != null)
            {
                logger.LogInformation($"Команда на создание {multifake.Count} фейковых агентов!");

                // The count and, if it parses as a Version (e.g. "2.1.0"), the version are stored
                // before spawning so the supervisor reads them; an unparsable version keeps the
                // previous one.
                _fakeDataManager.MultiAgentCount = multifake.Count;

                if (Version.TryParse(multifake.Version, out var version))
                {
                    _fakeDataManager.FakeVersion = version;
                }

                if (multifake.Count > 0)
                {
                    _isFake = true;

                    // An existing supervisor is stopped and given 5 seconds to shut down before
                    // its log files are cleared, so old and new simulated agents never share the
                    // logs; this wait blocks the dispatcher.
                    if (_fakeAgentActors != null)
                    {
                        context.Send(_fakeAgentActors, new FakeAgent.FAActorSystem.Commads.StopCommand());
                        Task.Delay(5000).Wait();
                        FASeparateFileLogger.Clear();
                    }

                    // The supervisor is spawned as a child of this dispatcher, sharing
                    // _fakeDataManager and this actor's logger, and its PID is kept in both
                    // places.
                    _fakeDataManager.AgentMessageDispather = _fakeAgentActors = context.Spawn(Props.FromProducer(() => new MultiAgentSupervisor(null, _fakeDataManager, AgentSettingsService.AgentSettings.MyName, false)
                    {
                        Logger = logger,
                    }));
                }

                // Count 0 stops the supervisor, clears both PID references and clears the log
                // files; routing to simulated agents ends since _isFake becomes false.
                if (multifake.Count == 0)
                {
                    _isFake = false;
                    if (_fakeAgentActors != null)
                    {
                        context.Send(_fakeAgentActors, new StopCommand());
                        _fakeDataManager.AgentMessageDispather = _fakeAgentActors = null;
                        FASeparateFileLogger.Clear();
                    }
                }
            }
        }
        /// <summary>
        /// Sends the monitor a summary request for the installed software (count, hash, new request
        /// id) instead of the full list.
        /// </summary>
        private async Task GetInstalledRequestAsync(IContext context, bool update, bool force)
        {
            // The cache is refreshed when empty, missing or when update is true; the caller passes
            // false, so an already filled cache is used as is.
            if (((DCTXCommon.InstalledProductsCache == null) || (DCTXCommon.InstalledProductsCache.Items.Count == 0)) || update)
            {
                await DCTXCommon.UpdateInstalledProductsCacheAsync("Команда SIMPLE_TASK.COMMAND_GET_INSTALLATIONINFO_REQUEST", "GetInstalledRequestAsync", true, 0);
            }
            
            // The simulated agents receive the same software list as the real one.
            _fakeDataManager.SetData(DCTXCommon.InstalledProductsCache);
            int countProducts = DCTXCommon.InstalledProductsCache.Items.Count();
            if (countProducts > 0)
            {
                PID monitorPID = AgentSettingsService.MonitorPID(AgentSettingsService.CurrentMonitorDispatcher);
                // The force flag is set on the cache object itself, so it stays on the cache for
                // later sends.
                DCTXCommon.InstalledProductsCache.Force = force;
                // Sent only when the list is not empty; the hash lets the monitor compare with
                // what it holds before asking for the list.
                context.Send(monitorPID, new INSTALLED_PRODUCTS_REQUEST
                {
                    AgentId = _agentSettings.AgentId,
                    RequestId = Guid.NewGuid().ToString("D").ToUpper(),
                    RequestAt = Timestamp.FromDateTime(DateTime.Now.ToUniversalTime()),
                    InstalledProductsCount = DCTXCommon.InstalledProductsCache.Items.Count(),
                    Difference = false,
                    Hash = DCTXCommon.GetHashCodeProducts32(DCTXCommon.InstalledProductsCache)
                });
                CommonData.LogWarning($"Запрос на отправку информации об установленном ПО ({countProducts}) отправлен {_agentSettings.MonitorHost} от агента {_agentSettings.AgentId}");
            }
            else
            {
                CommonData.LogWarning($"Информация об установленном ПО НЕ отправлена");
            }
        }
        /// <summary>
        /// Sends the full installed-software cache to the current monitor dispatcher, refreshing it
        /// first when it is empty or update is true; the event is passed to the refresh.
        /// </summary>
        private async Task GetInstalledProductsAsync(IContext context, EVENT ev, bool update, bool force)
        {
            if (((DCTXCommon.InstalledProductsCache == null) || (DCTXCommon.InstalledProductsCache.Items.Count == 0)) || update)
            {
                await DCTXCommon.UpdateInstalledProductsCacheAsync(ev, "", true, 0);
            }
            
            // With an empty cache after refresh nothing is sent and only a warning is logged.
            _fakeDataManager.SetData(DCTXCommon.InstalledProductsCache);
            int countProducts = DCTXCommon.InstalledProductsCache.Items.Count();
            if (countProducts > 0)
            {
                PID monitorPID = AgentSettingsService.MonitorPID(AgentSettingsService.CurrentMonitorDispatcher);
                DCTXCommon.InstalledProductsCache.Force = force;
                // The shared cache object itself is sent, carrying the Force flag set just above.
                context.Send(monitorPID, DCTXCommon.InstalledProductsCache);
                CommonData.LogWarning($"Информация об установленном ПО ({countProducts}) отправлена {_agentSettings.MonitorHost} от агента {_agentSettings.AgentId}");
            }
            else
            {
                CommonData.LogWarning($"Информация об установленном ПО НЕ отправлена");
            }
        }
        /// <summary>
        /// Converts a protobuf timestamp to local time, clamped at 1900-01-01. Example: null or a
        /// timestamp in 1850 gives 1900-01-01; a timestamp in 2020 gives its local time.
        /// </summary>
        public DateTime CheckSqlMinDate(Timestamp dateToCheck)
        {
            if (dateToCheck == null)
            {
                return new DateTime(1900, 1, 1);
            }
            // The comparison is made after conversion to local time, so the bound applies to the
            // local value.
            if (dateToCheck.ToDateTimeOffset().LocalDateTime < new DateTime(1900, 1, 1))
            {
                return new DateTime(1900, 1, 1);
            }
            return dateToCheck.ToDateTimeOffset().LocalDateTime;
        }
    }
}
