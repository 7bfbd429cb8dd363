/*
 * Hosted background service that owns the console's two Proto.Actor systems and a named pipe
 * server used to talk to the monitor process. The constructor publishes the logger factory, logger
 * and service provider into the static CommonData and creates the pipe server, whose handlers keep
 * the monitor's connection state and a slowness score in the shared WorkSpace. PropagateHeaders is
 * sender middleware that stamps every outgoing actor message with this application's identity
 * headers. SayHello sends a HELLO to a fixed local dispatcher once the PgEngine is enabled.
 * StopAsync shuts down the pipe, then both remote systems, and finally the engine, in that order.
 */
using MessageHeader = Proto.MessageHeader;
using Welletec.GARVANEX.Console.Communication;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.PGSQL;
using Proto;
using Proto.Remote;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.Communications;
using Welletec.GARVANEX.Common.Communications.PipeCommunication;
using Proto.Remote.GrpcNet;
using System.Net.Sockets;
using System.Text.Json;
using static Welletec.GARVANEX.Common.Metrics.MonitorMetrics;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.Common.Metrics;
using System.Linq;
using Proto.Timers;
using Grpc.Net.Client;
using Welletec.GARVANEX.WinRepo;
using Microsoft.Extensions.Configuration;
using Renci.SshNet.Messages;
using System.Diagnostics.Metrics;

namespace Welletec.GARVANEX.Console
{
    /// <summary>
    /// ConsoleWorker
    /// </summary>
    public partial class ConsoleWorker : BackgroundService
    {
        /// <summary>
        /// Listener and client actor systems; both stay null until assigned, which StopAsync
        /// tolerates but EventSubscribe does not.
        /// </summary>
        private ActorSystem consoleListenerSystem;
        private ActorSystem clientsystem;
        private readonly ILogger _logger;
        private readonly ILoggerFactory _loggerFactory;
        private readonly IServiceProvider _provider;
        private readonly AgentNotificator _agentNotificator;
        private readonly DBE _dbe;
        private readonly WorkSpace _workSpace;
        private NamedPipeServer _namedPipeServer;
        /// <summary>
        /// Time of the last MONITORCHECK or monitor connect; the gap between it and the next
        /// MONITORCHECK drives _delay.
        /// </summary>
        private DateTime _lastPipePing = DateTime.Now;
        /// <summary>
        /// True whenever the accumulated slowness score is above zero; its value is copied into
        /// WorkSpace.SlowMonitor.
        /// </summary>
        private bool _isSlowly { get => _delay > 0d; }
        /// <summary>
        /// Slowness score in seconds, grown by late pings and decayed by on-time ones; the pipe
        /// handler only reads and writes it under _delayLock.
        /// </summary>
        private double _delay = 0;
        private object _delayLock = new object();

        /// <summary>
        /// Конструктор
        /// </summary>
        public ConsoleWorker(
            ILoggerFactory loggerFactory,
            WorkSpace workSpace,
            AgentNotificator agentNotificator,
            IServiceProvider provider)
        {
            _loggerFactory = loggerFactory;
            _logger = _loggerFactory.CreateLogger<ConsoleWorker>();
            _provider = provider;
            _workSpace = workSpace;
            _agentNotificator = agentNotificator;
            // The static copies let code created outside dependency injection, such as
            // SocketServiceActor's DBE lookup, reach the same logger and provider.
            CommonData.LoggerFactory = loggerFactory;
            CommonData.AppLogger = _logger;
            CommonData.ServiceProvider = _provider;
            ModuleInfo.GetComponentModuleVersions();
            // The pipe server exists from construction on, so StopAsync can call Stop on it
            // without a null check.
            CreateNamedPipeServer();
        }

        /// <summary>
        /// Константа имени модуля для передачи агенту.
        /// </summary>
        public static MessageHeader headers =
            MessageHeader.Empty.With("Application", "Welletec.GARVANEX.Console")
            .With("Instance", CommonData.Hostname)
            .With("Version", CommonData.AppVersion.ToString())
            .With("Hostname", CommonData.Hostname)
            .With("Timestamp", DateTime.UtcNow.ToString("o"));

        /// <summary>
        /// Клиент промежуточная функция Request
        /// </summary>
        /// <param name="next"></param>
        /// <returns></returns>
        public static Sender PropagateHeaders(Sender next) =>
            (context, target, envelope) =>
            {
                // Starts from the context's headers, or from an empty set, so headers already set
                // by the caller are kept.
                var h = context.Headers ?? MessageHeader.Empty;
                // For targets whose id contains AgentMessageDispather in any case, Target is set
                // to the part of the address before the first colon, e.g. "host:7180" gives
                // "host".
                if (target.Id.Contains("AgentMessageDispather", StringComparison.InvariantCultureIgnoreCase))
                {
                    h = h.With("Target", target.Address.Split(':')[0]);
                }
                // Static identity headers fill only keys that are still missing, so context values
                // win over them.
                foreach (var kvp in headers)
                {
                    if (!h.ContainsKey(kvp.Key))
                        h = h.With(kvp.Key, kvp.Value);
                }
                // Envelope headers are applied last and overwrite any matching key, so precedence
                // is envelope first, then context, then the static headers.
                if (envelope.Header is not null)
                {
                    foreach (var kvp in envelope.Header)
                    {
                        h = h.With(kvp.Key, kvp.Value);
                    }
                }
                // Forwards to the next sender in the chain, with the merged headers replacing the
                // envelope's own.
                return next(context, target, envelope.WithHeader(h));
            };

        Proto.IActor CreateConsoleSupervisor() => new Communication.ConsoleSupervisor(_workSpace, _loggerFactory);

        private async Task SayHello()
        {
            // Short pause before the engine is checked; if PgEngine is null, the error is logged
            // and nothing is sent.
            await Task.Delay(100);
            if (_workSpace.PgEngine == null)
            {
                _logger.LogError("SayHello error: !!!!!! dbe.pgEngine is null. SayHello cancelled.");
                return;
            }
            if (!_workSpace.PgEngine.Enabled)
            {
                // While the engine is not yet enabled, the HELLO is deferred to its ConnectNotify
                // event, and the retried call goes through the same checks again.
                _workSpace.PgEngine.ConnectNotify += new EventHandler<EventArgs>(
                    (sender, eargs) => { SayHello(); });
                return;
            }
            try
            {
                var hello = new HELLO
                {
                    Sender = "console",
                    Version = CommonData.AppVersion.ToString(),
                    Address = CommonData.MyDNSName,
                    Message = "Start",
                    IsResponse = false
                };
                // HELLO always goes to the MonitorMessageDispatherH actor at localhost:7180,
                // whatever this host's address, and Program._console is the sending context.
                var pid = PID.FromAddress("localhost:7180", "$1/MonitorMessageDispatherH");
                Program._console.Send(pid, hello);
            }
            catch (Exception e)
            {
                // Only the message text is logged; a failed send is not retried.
                _logger.LogError("SayHello error: " + e.Message);
            }
        }

        private void CreateNamedPipeServer()
        {
            _namedPipeServer = new NamedPipeServer("ConsolePipeServer");
            _namedPipeServer.MessageReceived += new EventHandler<object>(
                (sender, e) =>
                {
                    switch (e)
                    {
                        // MONITORCHECK pings are expected about every 10 seconds; val is the whole
                        // seconds of lateness, truncated toward zero.
                        case MONITORCHECK:
                            {
                                lock (_delayLock)
                                {
                                    // Example: pings 25 s apart give val 15, which adds 15 to
                                    // _delay; any gap strictly between 9 and 11 s gives 0; a 7 s
                                    // gap gives -3.
                                    var val = (int)(DateTime.Now.Subtract(_lastPipePing).TotalSeconds - 10);
                                    // Updated before the branches, so even an early ping resets
                                    // the point from which the next gap is measured.
                                    _lastPipePing = DateTime.Now;
                                    if (val > 0)
                                        _delay += val;
                                    else if (val == 0)
                                    {
                                        // An on-time ping cuts the score by 30% and clears it once
                                        // it is 2 or less: 15 becomes 10.5, 7.35, 5.145, 3.6015,
                                        // 2.52105, and then 0.
                                        _delay *= 0.7;
                                        _delay = _delay > 2 ? _delay : 0;
                                    }
                                    else if (val < 0) return;

                                    // An early ping has already left the handler, so SlowMonitor
                                    // stays as it was; otherwise the state is logged and published
                                    // here.
                                    if (_isSlowly)
                                        _logger?.LogInfo($"\t\t------- Монитор Очень занят! {_delay}");

                                    _workSpace.SlowMonitor = _isSlowly;
                                }
                            }
                            break;
                        case string:
                            _logger?.LogInfo("\t\t------- Получено сообщение от монитора! String: " + e.ToString());
                            break;
                        default:
                            _logger?.LogInfo("\t\t------- Получено сообщение от монитора! " + e.GetType().Name + "\t" + e.ToString());
                            break;
                    }
                });

            _namedPipeServer.ClientConnected += new EventHandler(
                (sender, e) =>
                {
                    _logger?.LogWarning("\t\t------- Monitor Connected");
                    // Greets the new client without awaiting the send and marks the monitor as up;
                    // resetting _lastPipePing keeps the first MONITORCHECK from counting the
                    // disconnected time as lateness.
                    _namedPipeServer.SendMessageAsync("Hello!");
                    _workSpace.MonitorStatus = true;
                    _lastPipePing = DateTime.Now;
                });
            _namedPipeServer.ClientDisconnected += new EventHandler(
                (sender, e) =>
                {
                    _logger?.LogWarning("\t\t------- Monitor Disconnected");
                    // Only the status flag changes; _delay keeps its value into the next
                    // connection.
                    _workSpace.MonitorStatus = false;
                });
        }

        /// <summary>
        /// StopAsync
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public override async Task StopAsync(CancellationToken cancellationToken)
        {
            _logger.LogInformation("Запущена остановка систем Консоли.");
            // The pipe is stopped first, then each remote actor system that exists is shut down
            // gracefully.
            _namedPipeServer.Stop();

            if (consoleListenerSystem != null) await consoleListenerSystem.Remote().ShutdownAsync(true);
            if (clientsystem != null) await clientsystem.Remote().ShutdownAsync(true);
            _logger.LogInformation("Остановка систем Консоли завершена.");
            await base.StopAsync(cancellationToken);
            // PgEngine is disposed last, after the base shutdown completes; a null engine at this
            // point would throw.
            _workSpace.PgEngine.Dispose();
            return;
        }


        /// <summary>
        /// EventSubscribe
        /// </summary>
        void EventSubscribe()
        {
            // Both systems must already be assigned before this runs, or the call throws.
            consoleListenerSystem.EventStream.Subscribe<EndpointTerminatedEvent>(x => { });
            clientsystem.EventStream.Subscribe<EndpointTerminatedEvent>(x => { });
        }
    }
}
