/*
 * Root actor of the updater. On start it looks up the monitor, creates the child actors, opens
 * socket connections to the local agent and to the monitor, and then drives a chain of timers. A
 * one-second status poll runs until neither socket client reports Connecting; that starts the
 * periodic .NET check. The .NET checker's first CheckNewAgentVersion replaces that timer with the
 * periodic agent update check. Most other messages are only routed to the matching child, so
 * children reach each other through this actor, which also keeps the last status reported by each
 * socket client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Akka.Actor;
using Welletec.GARVANEX.Updater._4._8.Actors;
using Welletec.GARVANEX.Updater._4._8.Actors.ActorMessages;
using Welletec.GARVANEX.Updater._4._8.Actors.Static;
using Welletec.GARVANEX.Updater._4._8.Static;
using NLog;
using Welletec.GARVANEX.Updater_4_8;


namespace Welletec.GARVANEX.Updater._4._8.Actors
{
    public class ActorSytemSupervisor : ReceiveActor, IWithTimers
    {
        /// <summary>
        /// Set by Akka because the class implements IWithTimers; every timer below is keyed by
        /// name, so starting or cancelling one never touches the others.
        /// </summary>
        public ITimerScheduler Timers { get; set; }
        private LogFactory _logFactory;
        private ILogger _logger;
        /// <summary>
        /// Last status reported by each socket client; both hold the enum's default value until the
        /// first SendSocketStatus from that client arrives.
        /// </summary>
        private ClientStatus _agentStaus;
        private ClientStatus _monitorStaus;
        private IActorRef _fileLoader;
        private IActorRef _fileSearcher;
        private IActorRef _dotnetCheker;
        private IActorRef _agentUpdateChecker;
        private IActorRef _agentSocketCommunication;
        private IActorRef _agentVersionComparer;
        private IActorRef _monitorSocketCommunication;
        private IActorRef _msiInstaller;
        private IActorRef _exeInstaller;

        public ActorSytemSupervisor(LogFactory loggerFactory)
        {
            _logFactory = loggerFactory;
            _logger     = _logFactory.GetCurrentClassLogger();


            // Sent by the CheckDotnet timer; the check itself is done by the DotNetChecker child.
            Receive<CheckDotnet>(cd => { _dotnetCheker.Tell(cd); });

            Receive<CheckNewAgentVersion>(cna =>
            {
                // Only a hand-off from the .NET checker switches timers: the .NET poll stops and
                // the agent update poll starts. Messages from any other sender, such as the
                // CheckAgentUpdate timer, skip this branch and are only forwarded.
                if (Sender.Equals(_dotnetCheker))
                {
                    // Если дотнет ствновился, и если нет, значит отключаем таймер.
                    Timers.Cancel("CheckDotnet");

                    // Запускаем таймер проверки обновлений Агента.
                    StartCheckAgentUpdateTimer();
                }

                // Forwarded in both cases, so the first update check runs at once rather than
                // after the 30-minute timer delay.
                _agentUpdateChecker.Tell(cna);
            });


            Receive<GetSocketStatus>(st =>
            {
                // One request may target both clients; each flag forwards it separately.
                if (st.IsAgent) _agentSocketCommunication.Tell(st);
                if (st.IsMonitor) _monitorSocketCommunication.Tell(st);
            });


            Receive<SendSocketStatus>(st =>
            {
                // The sender decides which client a status belongs to; a reply from any other
                // actor changes neither field.
                if (Sender == _agentSocketCommunication)
                {
                    _logger.Debug($"Status agent: {st.Status}");
                    _agentStaus = st.Status;
                }

                if (Sender == _monitorSocketCommunication)
                {
                    _logger.Debug($"Status monitor: {st.Status}");
                    _monitorStaus = st.Status;
                }


                // Polling stops once neither client is still Connecting, whatever other state they
                // report. Later replies pass this test again; StartCheckDotnetTimer keeps an
                // active CheckDotnet timer, but if the .NET checker's hand-off has already
                // cancelled it, such a reply starts it again.
                if (_agentStaus != ClientStatus.Connecting && _monitorStaus != ClientStatus.Connecting)
                {
                    // Если подключены, выключить таймер.
                    Timers.Cancel("SocketGetStatus");

                    StartCheckDotnetTimer();
                }
            });


            // Pure routing: search, download and version comparison each belong to one child, and
            // the message is passed on unchanged.
            Receive<SearchFileInConsole>(sf => { _fileSearcher.Tell(sf); });
            Receive<DownloadFile>(df => { _fileLoader.Tell(df); });

            Receive<FindNewAgentVersion>(nav => { _agentVersionComparer.Tell(nav); });


            // Tell inside an actor makes this actor the sender, so the original requester travels
            // only in the message's own Sender field.
            Receive<SocketRequest>(req =>
            {
                if (req.IsAgent) _agentSocketCommunication.Tell(req);
                if (req.IsMonitor) _monitorSocketCommunication.Tell(req);
            });

            Receive<InstallProgram>(ip =>
            {
                // The installer is chosen by the extension exactly as written, since the switch is
                // case-sensitive: "setup.msi" goes to MSIInstaller, while "setup.MSI" or any other
                // extension matches no case.
                var ext = Path.GetExtension(ip.Path);
                switch (ext)
                {
                    case ".msi":
                        _msiInstaller.Tell(ip);
                        break;
                    case ".exe":
                        _exeInstaller.Tell(ip);
                        break;
                }
            });

            Receive<RemoveFile>(rf =>
            {
                _logger.Info($"Файл {rf.Path} был использован, нужно удалить.");
                // File.Delete raises no error when the file is already gone, so a repeated
                // RemoveFile for the same path does nothing more.
                File.Delete(rf.Path);
            });

            Receive<DotnetWasInstalled>(d => { _dotnetCheker.Tell(d); });

            Receive<RestartChecking>(d =>
            {
                // Stopping the update poll and restarting the .NET poll with a 1800-second
                // (30-minute) delay starts the whole chain again. If CheckDotnet is still active,
                // its existing schedule is kept.
                Timers.Cancel("CheckAgentUpdate");
                // Запустим таймер через полчаса, чтобы возобновить проверки.
                StartCheckDotnetTimer(1800);
            });

            Receive<RestartConnect>(d => { });
        }

        protected override void PreStart()
        {
            base.PreStart();
            // Сначало нужно получить адрес активного монитора, а потом уже пробовать с ним соедниться.
            UpdaterNetwork.SearchMonitor();


            // Handlers above use these fields, and Akka delivers no message before PreStart
            // finishes, so every reference is set before it is used.
            _fileLoader = Context.ActorOf(Props.Create(() => new FileLoader(_logFactory)), "FileLoader");

            _fileSearcher = Context.ActorOf(Props.Create(() => new FileSearcher(_logFactory)), "FileSearcher");

            _msiInstaller = Context.ActorOf(Props.Create(() => new MSIInstaller(_logFactory)), "MSIInstaller");
            _exeInstaller = Context.ActorOf(Props.Create(() => new ExeInstaller(_logFactory)), "ExeInstaller");

            _dotnetCheker = Context.ActorOf(Props.Create(() => new DotNetChecker(_logFactory)), "DotNetChecker");
            _agentUpdateChecker = Context.ActorOf(Props.Create(() => new AgentUpdateCheker(_logFactory)),
                "AgentUpdateCheker");
            _agentVersionComparer = Context.ActorOf(Props.Create(() => new AgentVersionComparer(_logFactory)),
                "AgentVersionComparer");
            // Both socket clients are the same class and differ only by the name string passed in
            // and by the actor name.
            _agentSocketCommunication = Context.ActorOf(
                Props.Create(() => new SocketCommunicationClient(_logFactory, "AgentConnect")),
                "AgentSocketCommunicationClient");
            _monitorSocketCommunication = Context.ActorOf(
                Props.Create(() => new SocketCommunicationClient(_logFactory, "MonitorConnect")),
                "MonitorSocketCommunicationClient");
            // The agent is reached on this machine and the monitor on the host found by
            // SearchMonitor; Program.MonitorHost is read only once here.
            SocketConnect(_agentSocketCommunication,   "localhost",      "SocketServerAgent");
            SocketConnect(_monitorSocketCommunication, Program.MonitorHost, "SocketServerConsole");

            // Поскольку от ActorSytemSupervisor'а зависит запуск Агента, он будет самым последним.
            // При этом связь с сервером при запуске не маловажна. Подвиснем на некоторое время, чтобы связь заработала.
            StartCheckSocketStatus();
        }

        /// <summary>
        /// Every child failure is logged and the child resumes with its state kept; the message
        /// that failed is not retried. The values -1 and null set no limit on retries and no time
        /// window.
        /// </summary>
        protected override SupervisorStrategy SupervisorStrategy() => new OneForOneStrategy(-1,
            null,
            ex =>
            {
                _logger.Error("ActorSytemSupervisor: SupervisorStrategy: " + ex.Message);
                return Directive.Resume;
            });


        private void SocketConnect(IActorRef actor, string addres, string targetServerName)
        {
            // Connect carries the address, the target server name and a fixed list of candidate
            // ports; passing Self as sender sends the replies back to this actor.
            actor.Tell(new Connect()
            {
                Addres           = addres,
                TargetServerName = targetServerName,
                Ports = new List<int>()
                    {6025, 6026, 6027, 6028, 6029, 6030, 6050, 6060, 6363, 7373, 58003, 59004, 60001, 61002, 63004, 64005,65000}
            }, Self);
        }

        private void StartCheckSocketStatus()
        {
            // The IsTimerActive guard means repeated calls never reset the schedule of an active
            // timer.
            if (!Timers.IsTimerActive("SocketGetStatus"))
            {
                // The first poll fires at once, then one fires every second until SendSocketStatus
                // cancels the timer.
                Timers.StartPeriodicTimer("SocketGetStatus",
                    new GetSocketStatus() {IsAgent = true, IsMonitor = true, Sender = Self},
                    TimeSpan.FromSeconds(0),
                    TimeSpan.FromSeconds(1));
            }
        }

        private void StartCheckAgentUpdateTimer()
        {
            if (!Timers.IsTimerActive("CheckAgentUpdate"))
            {
                //Запускаем таймер для отслеживания появления обновления.
                Timers.StartPeriodicTimer("CheckAgentUpdate",
                    new CheckNewAgentVersion(),
                    TimeSpan.FromMinutes(30),
                    TimeSpan.FromMinutes(30 + 1));
            }
        }

        /// <summary>
        /// The default delay is one second; RestartChecking passes 1800, so the first check comes
        /// 30 minutes later and the following ones every 31 minutes.
        /// </summary>
        private void StartCheckDotnetTimer(int startDelaySec = 1)
        {
            if (!Timers.IsTimerActive("CheckDotnet"))
            {
                Timers.StartPeriodicTimer("CheckDotnet",
                    new CheckDotnet(),
                    TimeSpan.FromSeconds(startDelaySec),
                    TimeSpan.FromMinutes(30 + 1));
            }
        }
    }
}
