/*
 * Runs the agent as a hosted background service. On start it builds two Proto.Actor systems: one
 * serves the remote kinds on the agent port, and the other is a client system whose root context
 * stamps shared headers on every outgoing message. It then spawns the supervisor and hands control
 * to Program.StartProgram, retrying every 60 seconds if startup throws. After that it tracks
 * whether the monitor is reachable: a terminated monitor endpoint clears MonitorConnected, sends a
 * ping and starts a 90-second search timer, and the search continues until OnMonitorConnect stops
 * it. Shutdown notifies the local dispatcher and the monitor before both remote layers are closed.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX;
using FakeAgent.FAActorSystem.Commads;
using Proto;
using Grpc.Net.Client;
using Grpc.Core;
using Welletec.GARVANEX.Grpc;
using Microsoft.Extensions.Configuration.Json;
using Utils = Welletec.GARVANEX.Common.NetworkFunctions;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging.Configuration;
using Microsoft.Extensions.Logging.EventLog;
using Proto.Remote;
using Proto.Remote.GrpcNet;
using MessageHeader = Proto.MessageHeader;
using Microsoft.Extensions.Logging.Console;
using Welletec.GARVANEX.Agent.Actors;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace Welletec.GARVANEX.Agent
{
    public class AgentWorker : BackgroundService
    {
        /// <summary>
        /// Sent to the monitor inside the IShutdown registration built in StopAsync.
        /// </summary>
        public ShortInfoWrapper ShortInfo { get; private set; } = new();

        /// <summary>
        /// Counts ticks of OnEndpointTerminatedTimer and is compared against _tryPingMax.
        /// </summary>
        private int _tryPingNumber;

        private IHostApplicationLifetime appLifetime;
        /// <summary>
        /// Hosts the remotely spawnable kinds on CommonData.AgentPort, and its event stream is used
        /// to detect the monitor dropping.
        /// </summary>
        private ActorSystem agentsystem;
        /// <summary>
        /// Carries this agent's outgoing sends; its root context is wrapped with PropagateHeaders
        /// and published as Program._clientrootcontext.
        /// </summary>
        private ActorSystem clientsystem;
        private readonly IConfiguration configuration;
        private readonly ILoggerFactory loggerFactory;
        private ILogger logger;
        private SimpleTimer MemoryLogTimer;
        private SimpleTimer MemoryControlTimer;
        private ProcessMemory processMemory;
        // AgentMonitorDispetcher
        public PID AMD;
        private int _tryPingMax = 3;
        private int _tryPingSecInterval = 1;
        /// <summary>
        /// Minutes between memory log entries; GetProcessMemory increases it by 2 after each run.
        /// </summary>
        private int processMemoryInterval = 1;

        /// <summary>
        /// Publishes the logger factory, logger, host name and service provider to CommonData
        /// before anything else runs. Settings are started here because everything that follows
        /// reads AgentSettingsService.AgentSettings.
        /// </summary>
        public AgentWorker(IHostApplicationLifetime appLifetime, IConfiguration configuration, ILoggerFactory loggerFactory, AgentSettingsTwoStorage agentTwoSettings, IServiceProvider provider)

        {
            this.appLifetime = appLifetime;
            this.configuration = configuration;
            this.loggerFactory = loggerFactory;
            logger = loggerFactory.CreateLogger<AgentWorker>();
            CommonData.LoggerFactory = loggerFactory;
            CommonData.AppLogger = logger;
            CommonData.Hostname = Utils.GetHostName();
            CommonData.MyDNSName = CommonData.Hostname;
            CommonData.ServiceProvider = provider;

            AgentSettingsService.Start(agentTwoSettings.VersionStorage);
            var mode = AgentSettingsService.AgentSettings.EnvironmentModeSimulation;
            if (!mode.Empty())
            {
                CommonData.EnvironmentMode = mode;
                CommonData.LogWarning($"Simulation mode: {mode}");
            }

            // Messages queued before a logger existed are flushed here as warnings, and a null
            // entry is logged as an empty string.
            if (CommonData.PreStartedMessages.Count() > 0)
            {
                foreach (string message in CommonData.PreStartedMessages)
                    CommonData.LogWarning(logger, message ?? "");
            }
            ModuleInfo.GetComponentModuleVersions();
        }

        #region  № Proto Remote properties
        /// <summary>
        /// Incremented with Interlocked so that concurrent senders get distinct ids. The first
        /// message gets "1".
        /// </summary>
        public static long MessageId = 0;

        /// <summary>
        /// A static initializer, so it is evaluated once: Timestamp records when the type was
        /// initialized, not when a message is sent.
        /// </summary>
        public static Proto.MessageHeader headers = Proto.MessageHeader.Empty
                    .With("Application", "Welletec.GARVANEX.Agent")
                    .With("Instance", AgentSettingsService.AgentSettings.AgentId)
                    .With("Version", CommonData.AppVersion.ToString())
                    .With("Hostname", CommonData.Hostname)
                    .With("Address", CommonData.Hostname)
                    .With("Timestamp", DateTime.UtcNow.ToString("o"));
        
        /// <summary>
        /// Merge order decides which value wins. Context headers are kept over the static defaults,
        /// and envelope headers are applied last, so they overwrite both. Example: the context has
        /// Instance=X and the default is Instance=Y, so X is kept; if the envelope carries
        /// Instance=Z, the message leaves with Z.
        /// </summary>
        public static Sender PropagateHeaders(Sender next)
        {
            return (context, target, envelope) =>
            {
                var messageHeader = context.Headers ?? MessageHeader.Empty;

                foreach (var header in headers)
                {
                    if (!messageHeader.ContainsKey(header.Key))
                    {
                        messageHeader = messageHeader.With(header.Key, header.Value);
                    }
                }
                // Добавляем в сообшение Id 
                if (!messageHeader.ContainsKey("MessageId"))
                {
                    messageHeader = messageHeader.With("MessageId", Interlocked.Increment(ref MessageId).ToString());
                }

                if (envelope.Header != null)
                {
                    foreach (var header in envelope.Header)
                    {
                        messageHeader = messageHeader.With(header.Key, header.Value);
                    }
                }

                return next(context, target, envelope.WithHeader(messageHeader));
            };
        }
        #endregion

        #region ## EventSubscribe для действий, определяемых подписки по типу событий
        /// <summary>
        /// Подписка по EndpointTerminatedEvent
        /// 
        /// </summary>
        private void EventSubscribe()
        {
            // Only acts while the monitor is considered connected and the terminated address
            // contains 7180, the port this class uses for monitor PIDs. Other endpoints dropping
            // are ignored.
            agentsystem.EventStream.Subscribe<EndpointTerminatedEvent>(x =>
            {
                if (!string.IsNullOrEmpty(x?.ToString()))
                {
                    string remoteStr = x.Address ?? "";
                    if (MonitorConnected && remoteStr.Contains("7180"))
                    {
                        // Убедимся, что Endpoint, который разорвал соединение, действительно монитор
                        Disconnect();
                    }
                }
            }, null, nameof(EventSubscribe));

            clientsystem.EventStream.Subscribe<EndpointTerminatedEvent>(x =>
            {
                // отказался от обработки, т.к. все события Endpoint на стороне Клиента могут быть обработаны 
                // Сбросом или SendAndWait ( событие  - неожиданное отключение удаленного клиента )
            }, null, nameof(EventSubscribe));
            clientsystem.EventStream.Subscribe<DeadLetterEvent>(x =>
            {
            }, null, nameof(EventSubscribe));
        }
        #endregion


        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            #region Запуск агента 
            // Each pass builds fresh actor systems. The loop is left only through break after
            // StartProgram completes; any exception logs the error, waits 60 seconds and tries
            // again.
            do
            {
                try
                {
                    agentsystem = new ActorSystem();
                    clientsystem = new ActorSystem();
                    var Remote = agentsystem.Remote();

                    var config = ActorSystemConfig
                        .Setup()
                        .WithMetrics()
                        .WithSupervisorStreamLogger(new ActorSystemLogger(logger))
                        .WithSockets(CommonData.AgentPort, true, false);


                    // The proto surrogates from FileDescriptor.Proto must be registered before
                    // StartRemote so these message types can be serialized across the wire.
                    agentsystem
                        .WithRemote(config.RemoteConfig.WithProtoSurrogates(FileDescriptor.Proto))
                        .StartRemote();
                    // Read again after StartRemote so that RegisterKind uses the remote that was
                    // just started.
                    Remote = agentsystem.Remote();

                    // Registered kinds let remote peers spawn these actors on this agent by kind
                    // name.
                    Remote.RegisterKind(Constants.kindClient, Props.FromProducer(() => new AgentClient()));   // AgentClient
                    Remote.RegisterKind(Constants.kindTaskExecutor, Props.FromProducer(() => new TaskExecutor()));   // TaskExecutor
                    Remote.RegisterKind(Constants.kindEnvironment,
                        Props.FromProducer(() => new AgentEnvironment(Program.AgentShedulerPID)));   // AgentEnvironment

                    // Unlike the agent system, this one starts with its default remote config plus
                    // the same surrogates.
                    var c = clientsystem
                                .WithRemote(clientsystem.Config.RemoteConfig.WithProtoSurrogates(FileDescriptor.Proto))
                                .StartRemote();

                    // Every send through Program._clientrootcontext passes through
                    // PropagateHeaders.
                    Program._clientrootcontext = clientsystem.Root.WithSenderMiddleware(PropagateHeaders);

                    // CreateAgentSupervisor hands this worker to the supervisor, so actors can
                    // call back into the monitor-tracking members below.
                    var props = Props.FromProducer(CreateAgentSupervisor);
                    // AgentSupervisor
                    var guardian = agentsystem.Root.Spawn(props);

                    // Addresses the actor named "AMD" on the local agent port, and StopAsync sends
                    // StopCommand to it.
                    AMD = PID.FromAddress($"127.0.0.1:{CommonData.AgentPort}", "AMD");

                    EventSubscribe();

                    await Program.StartProgram(AgentSettingsService.AgentSettings.InstanceMode, guardian, clientsystem);
                    break;

                }
                catch (Exception e)
                {
                    CommonData.LogError(logger, $"Ошибка запуска агента. Проверьте, отключен ли Firewall. {e.Message}");
                    // таймаут перезапуска (60 секунд) вместо ручного вмешательства
                    await Task.Delay(60000); 
                }

            } while (true);
            #endregion 

            #region Mem log timer
            // Reached only after startup succeeds; the memory logging cycle restarts at 1 minute.
            processMemoryInterval = 1;
            processMemory = new ProcessMemory("Welletec.GARVANEX.Agent", loggerFactory);
            MemoryLogTimer = new SimpleTimer("memoryLogTimer", processMemoryInterval * 60, GetProcessMemory, false);
            #endregion
        }

        /// <summary>
        /// Reschedules itself with a growing interval. Starting from 1, the interval becomes 3, 5,
        /// … 21 minutes. At 21 the last SetTimer argument is true, and on the next call the
        /// interval is no longer below 20, so no further SetTimer is made here.
        /// </summary>
        private async void GetProcessMemory()
        {
            await processMemory.GetProcessMemory(true);

            if (processMemoryInterval < 20)
            {
                processMemoryInterval += 2;
                MemoryLogTimer?.SetTimer(processMemoryInterval * 60 * 1000, GetProcessMemory, processMemoryInterval >= 20);
            }
        }

        /// <summary>
        /// Order matters. StopCommand goes to AMD first, and 5 seconds are allowed for it. The
        /// IShutdown registration then goes to the monitor dispatcher. Both remote layers are shut
        /// down last, because the sends above need them running.
        /// </summary>
        public override async Task StopAsync(CancellationToken cancellationToken)
        {
            CommonData.LogWarning(logger, "*********************************************");
            CommonData.LogWarning(logger, "               Остановка Агента              ");
            CommonData.LogWarning(logger, "*********************************************");

            DCTXCommon.GetInstallService.Dispose();

            if (AMD != null)
                    clientsystem.Root.Send(AMD, new StopCommand());

            await Task.Delay(5000);

            clientsystem.Root.Send(PID.FromAddress($"{AgentSettingsService.AgentSettings.MonitorHost}:7180", "$1/MonitorMessageDispatherH"),
                AgentSchedulerRegister.GetRegisterInfo((HostState)HostStates.IShutdown, "IShutdown", ShortInfo));

            await  agentsystem?.Remote().ShutdownAsync();
            await  clientsystem?.Remote().ShutdownAsync();

            base.StopAsync(cancellationToken);
        }

        /// <summary>
        /// Asks the host to stop, which leads the host to call StopAsync.
        /// </summary>
        public void StopApplication()
        {
            appLifetime.StopApplication();
        }



        #region Name MonitorConnected
        /// <summary>
        /// Starts as true, so the first monitor endpoint termination is treated as a loss of
        /// connection.
        /// </summary>
        private volatile bool _monitorConnected = true;
        private readonly object _monitorLock = new();

        public bool MonitorConnected
        {
            get
            {
                lock (_monitorLock)
                {
                    return _monitorConnected;
                }
            }
            set
            {
                lock (_monitorLock)
                {
                    _monitorConnected = value;
                }
            }
        }

        private DateTime MonitorDisconnectAt { get; set; }
        /// <summary>
        /// Throttles the "no monitor found" error to once per 600 seconds; Disconnect backdates it
        /// so the first search logs immediately.
        /// </summary>
        private DateTime MonitorDisconnectMessageAt { get; set; }

        /// <summary>
        /// Acts only on the connected-to-disconnected transition, so repeated termination events do
        /// not start extra timers. Example: a disconnect at 12:00 sets the message time to 11:30,
        /// so the search at about 12:01:30 sees more than 600 seconds elapsed and logs.
        /// </summary>
        private void Disconnect()
        {
            if (MonitorConnected)
            {
                    CommonData.LogError(logger, "⚠️ Потеряна связь с монитором!");
                MonitorConnected = false;
                MonitorPing();  // новые тесты связи с Монитором (по Его отсутствию рассылкой)
                MonitorDisconnectTimer = new SimpleTimer("MonitorDisconnectTimer", 90, OnDisconnectTimer, false);
                MonitorDisconnectMessageAt = DateTime.Now.AddMinutes(-30);
            }
        }

        private void OnDisconnectTimer()
        {
            LookForMonitor("Disconnect Таймер ");
        }

        private SimpleTimer? MonitorDisconnectTimer;
        private SimpleTimer? MonitorEndpointTerminatedTimer;

        /// <summary>
        /// Only the disconnected-to-connected transition re-confirms the monitor and logs. Both
        /// timers are stopped on every call, which is what ends the LookForMonitor cycle.
        /// </summary>
        public void OnMonitorConnect(string monitorHost)
        {
            if (!MonitorConnected)
            {
                MonitorConnected = true;
                OnMonitorConfirm(monitorHost);
                CommonData.LogWarning(logger, $"👍 Связь с монитором восстановлена ({monitorHost})");
            }
            MonitorConnected = true;
            MonitorEndpointTerminatedTimer?.Stop();
            MonitorDisconnectTimer?.Stop();
        }

        /// <summary>
        /// The ping actor is spawned on the header-stamping client context. It targets the host
        /// currently stored in settings and receives this worker.
        /// </summary>
        private void MonitorPing()
        {
            var monitorHost = AgentSettingsService.AgentSettings.MonitorHost;
            var monitorPid = PID.FromAddress($"{monitorHost}:7180", "$1/MonitorMessageDispatherM");
            Program._clientrootcontext.Spawn(Props.FromProducer(() => new PingMonitorActor(monitorPid, this, 3)));
        }

        // Неиспользуемый код по контролю отсутствия Монитора
        private void OnEndpointTerminatedTimer()
        {
            _tryPingNumber++;
            if (_tryPingNumber > _tryPingMax)
            {
                Disconnect();
            }
            else
            {
                MonitorEndpointTerminatedTimer.SetTimer(_tryPingSecInterval * 1000);
            }
        }

        /// <summary>
        /// The early return stops the search once the monitor is back. Otherwise the flag computed
        /// below both lets GetMonitorHost log and controls the local error message.
        /// </summary>
        private void LookForMonitor(string source)
        {

            if (MonitorConnected)
            {
                return;
            }
            CommonData.LogInfo(logger, $"LookForMonitor ({source})");

            bool loggingProtection = DateTime.Now.Subtract(MonitorDisconnectMessageAt).TotalSeconds > 600;

            string? monitorHost = 
                Utils.GetMonitorHost(logger, loggingProtection, AgentSettingsService.AgentSettings.MonitorHost);
            if (string.IsNullOrEmpty(monitorHost))
            {
                if (loggingProtection)
                {
                    CommonData.LogError(logger, $"Не найдено ни одного работающего монитора");
                    MonitorDisconnectMessageAt = DateTime.Now;
                }

                // The timer is rearmed for 90000 ms whether or not a host was found, so the search
                // repeats until OnMonitorConnect stops it.
                MonitorDisconnectTimer?.SetTimer(90000);
                return;
            }

            MonitorDisconnectTimer?.SetTimer(90000);

            MonitorPing();
        }

        /// <summary>
        /// An empty host falls back to the configured one. Example: with A configured and B
        /// confirmed, A:7182 is told "B", settings switch to B, and B:7182 is told "you". The old
        /// console's PID must be built before MonitorHost is reassigned.
        /// </summary>
        public void OnMonitorConfirm(string monitorhost)
        {
            if (monitorhost.Empty())
            {
                monitorhost = AgentSettingsService.AgentSettings.MonitorHost;
            }
            if (AgentSettingsService.AgentSettings.MonitorHost != monitorhost)
            {
                var consolePid = PID.FromAddress($"{AgentSettingsService.AgentSettings.MonitorHost}:7182", "$1/ConsoleMessageDispather");

                // Передадим сообщение старой консоли о смене монитора
                DCTXCommon.SenderContext.Send(consolePid, new AGENT_MESSAGE
                {
                    IsRequest = false,
                    MessageType = "monitor",
                    Message = monitorhost,
                    AgentId = AgentSettingsService.AgentSettings.AgentId
                });

                if (logger != null)
                    CommonData.LogInfo(logger, $"Отправлено \"старой\" консоли {AgentSettingsService.AgentSettings.MonitorHost} уведомление о смене монитора");
                // Запишем новое значение в конфигурационный файл
                CommonData.LogInfo(logger, $"Запись нового значения монитора \"{monitorhost}\" в конфигурационный файл.");
                
                AgentSettingsService.AgentSettings.MonitorHost = monitorhost;

                consolePid = PID.FromAddress($"{AgentSettingsService.AgentSettings.MonitorHost}:7182", "$1/ConsoleMessageDispather");
                DCTXCommon.SenderContext.Send(consolePid, new AGENT_MESSAGE
                {
                    IsRequest = false,
                    MessageType = "monitor",
                    Message = "you",
                    AgentId = AgentSettingsService.AgentSettings.AgentId
                });
            }

            //Запускаем отправку 
            clientsystem.Root.Send(Program.AgentShedulerPID, new RegisterSignal());
        }
        #endregion


        /// <summary>
        /// Passed to Props.FromProducer, so each supervisor instance is created with this worker
        /// and its configuration.
        /// </summary>
        private Proto.IActor CreateAgentSupervisor() => new AgentSupervisor(this, configuration);


    }
}
