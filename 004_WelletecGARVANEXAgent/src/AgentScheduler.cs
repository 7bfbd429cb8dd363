/*
 * Starts the agent's top-level actors and runs a local socket endpoint that answers version and
 * update-readiness queries. When AgentSupervisor receives Started, it spawns three children: a
 * pool of file uploaders, the message dispatcher (whose PID is handed to the shared AgentWorker)
 * and the socket actor. It then spawns the OS-specific event watcher and the registration actor
 * from the program's root context. SocketServiceActor opens its server on the first port in a
 * fixed list that starts successfully, and replies to JSON requests over that server, echoing each
 * request's Id. The static strategy classes log a child failure and map it to restart or stop.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX;
using Welletec.GARVANEX.DCTX.Events;
using Welletec.GARVANEX.Grpc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Proto;
using Proto.Remote;
using Proto.Router;
using JsonSerializer = System.Text.Json.JsonSerializer;
using System;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Agent
{
    /// <summary>
    /// Актор: супервизор
    /// </summary>
    public class AgentSupervisor : IActor
    {
        private readonly IConfiguration _configuration;
        private readonly ILoggerFactory _loggerFactory;
        private readonly AgentWorker _worker;
        /// <summary>
        /// Expression-bodied, so it reads the static settings service on each access instead of
        /// holding its own copy.
        /// </summary>
        private AgentSettingsStorage _agentSettings => AgentSettingsService.AgentSettings;
        private GetInstallService _getInstallService => DCTXCommon.GetInstallService;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="worker"></param>
        /// <param name="configuration"></param>
        public AgentSupervisor(AgentWorker worker, IConfiguration configuration)
        {
            _worker = worker;
            _configuration = configuration;
            // The logger factory comes from shared static data rather than from the constructor,
            // so that data must be set up before this actor is created.
            _loggerFactory = CommonData.LoggerFactory;
        }

        /// <inheritdoc />
        public Task ReceiveAsync(IContext context)
        {
            // Only Started is handled; every other message falls through and completes
            // immediately.
            switch (context.Message)
            {
                case Started:
                    // A round-robin pool of five AgentFileUploader routees spawned as a named
                    // child, so messages sent to "AgentFileUploader" are spread across the five in
                    // turn; each routee gets the header-propagating sender middleware.
                    context.SpawnNamed(
                    context.NewRoundRobinPool(Props
                            .FromProducer(() => new AgentFileUploader())
                            .WithSenderMiddleware(AgentWorker.PropagateHeaders), 5), "AgentFileUploader");

                    // The dispatcher's PID is stored on the shared worker so code holding the
                    // worker can reach it; the dispatcher itself receives that same worker in its
                    // constructor.
                    _worker.AMD = context.SpawnNamed(Props
                        .FromProducer(() => new AgentMessageDispather(_worker))
                        .WithSenderMiddleware(AgentWorker.PropagateHeaders),
                        "AgentMessageDispather");

                    // The socket actor's own children are supervised one-for-one with
                    // StopStrategy, so a failing child is logged and stopped rather than
                    // restarted.
                    context.SpawnNamed(Props
                        .FromProducer(() => new SocketServiceActor(_loggerFactory))
                        .WithChildSupervisorStrategy(new OneForOneStrategy(static (pid, reason) => StopStrategy.Decide(pid, reason), 0, null)),
                        "SocketService");

                    // Any platform other than Win32NT gets the Linux watcher; only the Windows
                    // watcher receives the configuration.
                    EventWatcher ev = Environment.OSVersion.Platform != PlatformID.Win32NT
                       ? new EventWatcher_Linux(AgentSettingsService.CurrentMonitorDispatcher, AgentWorker.PropagateHeaders)
                       : new EventWatcher_Windows(AgentSettingsService.CurrentMonitorDispatcher, _configuration, AgentWorker.PropagateHeaders);
                    // Spawned from the program's root context rather than this actor's context, so
                    // the watcher is not a child of the supervisor; the producer returns the
                    // single instance built above, and the returned PID is discarded.
                    _ = Program._clientrootcontext.Spawn(Props.FromProducer(() => ev).WithSenderMiddleware(AgentWorker.PropagateHeaders));

                    // The registration actor is also spawned at root level, and its PID is
                    // published through Program.AgentShedulerPID for code outside this actor.
                    Program.AgentShedulerPID = Program._clientrootcontext.Spawn(Props.FromProducer(() => new AgentSchedulerRegister(_configuration, _worker))
                        .WithSenderMiddleware(AgentWorker.PropagateHeaders));
                    break;
            }
            return Task.CompletedTask;
        }
    }


    /// <summary>
    /// Owns the agent's socket server for the actor's lifetime: it opens the server on Started and
    /// detaches and stops it on Stopped.
    /// </summary>
    public class SocketServiceActor : IActor
    {
        /// <summary>
        /// Фабрика логирования
        /// </summary>
        private readonly ILoggerFactory loggerFactory;

        /// <summary>
        /// Логгер
        /// </summary>
        private readonly ILogger<SocketServiceActor> logger;

        /// <summary>
        /// Сервер для процессов использующих Named pipe для получения сообщений об обновлениии
        /// </summary>
        private Common.Communications.SocketServer SocketService;

        /// <summary>
        /// Индекс для сообщений
        /// </summary>
        private int _sendMessId;

        /// <summary>
        /// Captured from context.Self when the actor starts.
        /// </summary>
        private PID _myPID;

        public SocketServiceActor(ILoggerFactory _loggerFactory)
        {
            this.loggerFactory = _loggerFactory;
            this.logger = loggerFactory.CreateLogger<SocketServiceActor>();
        }

        /// <summary>
        /// Обработка входящих запросов
        /// </summary>
        /// <returns></returns>
        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started _:
                    _myPID = context.Self;
                    // Ports are tried in this order, and the loop breaks on the first one whose
                    // server starts without throwing, so later ports are used only when every
                    // earlier one fails.
                    int[] ports = [6025, 6026, 6027, 6028, 6029, 6030, 6050, 6060, 6363, 7373, 58003, 59004, 60001, 61002, 63004, 64005, 65000];
                    for (int i = 0; i < ports.Length; i++)
                    {
                        try
                        {
                            int port = ports[i];
                            // A new server object is created on each attempt and replaces the
                            // previous failed one in the field.
                            SocketService = new Common.Communications.SocketServer(port, "SocketServerAgent", logger);
                            SocketService.Start();
                            CommonData.LogInfo(logger, $"Запущен SocketService, port {port}");
                            // Handlers are attached only after Start has succeeded on this port.
                            SocketService.OnClientConnect += OnClientConnect;
                            SocketService.OnClientDisconnect += OnReceiveMessage;
                            SocketService.OnReceiveMessage += OnReceiveMessage;
                            SocketService.OnError += OnError;
                        }
                        catch
                        {
                            // If the failure happened after the server had started, it is stopped
                            // before the next port is tried.
                            if (SocketService is not null && SocketService.IsStarted)
                            {
                                SocketService.Stop();
                            }
                            continue;
                        }
                        // Reached only when nothing threw, ending the search with the working
                        // server held in SocketService.
                        break;
                    }
                    // When every port fails, the actor keeps running without a server; the failure
                    // is only logged.
                    if (SocketService is null || !SocketService.IsStarted)
                    {
                        CommonData.LogError(logger, $"Не удалось запустить SocketService");
                    }
                    break;

                case Stopped _:
                    // Handlers are detached before stopping, mirroring the subscriptions made on
                    // Started.
                    if (SocketService is not null && SocketService.IsStarted)
                    {
                        SocketService.OnClientConnect -= OnClientConnect;
                        SocketService.OnClientDisconnect -= OnReceiveMessage;
                        SocketService.OnReceiveMessage -= OnReceiveMessage;
                        SocketService.OnError -= OnError;
                        SocketService.Stop();
                    }
                    break;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Событие подключения клиента
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eargs"></param>
        private void OnClientConnect(object sender, EventArgs eargs)
        {
            var clientInfo = eargs as Common.Communications.ClientInfo;
        }

        /// <summary>
        /// Событие отключения клиента
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eargs"></param>
        private void OnClientDisconnect(object sender, EventArgs eargs)
        {
            var clientInfo = eargs as Common.Communications.ClientInfo;
        }

        /// <summary>
        /// Получение входящего сообщения
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eargs"></param>
        private void OnReceiveMessage(object sender, EventArgs eargs)
        {
            // Event args that are not a ReceiveMessageInfo, or that carry an empty message, are
            // ignored without logging.
            var etargs = eargs as Common.Communications.ReceiveMessageInfo;
            if (etargs is not null && !string.IsNullOrEmpty(etargs.Message))
            {
                try
                {
                    // Messages are double-encoded: the outer JSON is an IdMessage whose Message
                    // field is itself a JSON string holding an AGENT_SOCKET_MESSAGE.
                    Common.Communications.IdMessage? idmes = JsonSerializer.Deserialize<Common.Communications.IdMessage>(etargs.Message, CommonSerializeOptions.Get());
                    if (idmes is not null)
                    {
                        // The inner try separates a bad inner payload from a bad outer envelope,
                        // so the log shows which layer failed.
                        try
                        {
                            Common.Communications.AGENT_SOCKET_MESSAGE? mes = JsonSerializer.Deserialize<Common.Communications.AGENT_SOCKET_MESSAGE>(idmes.Message, CommonSerializeOptions.Get());
                            if (mes is not null)
                            {
                                CommonData.LogInfo(logger, $"Получен AGENT_SOCKET_MESSAGE : {idmes.Message}");

                                // Only requests are answered, and only when the sender is known so
                                // the reply can be addressed; responses and unknown message types
                                // are dropped silently.
                                if (mes.IsRequest && etargs.Sender is not null)
                                {
                                    // The match is case-insensitive, so "VERSION" and "version"
                                    // both get the reply.
                                    if (mes.MessageType.Equals("version", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        var to_sm = new Common.Communications.AGENT_SOCKET_MESSAGE
                                        {
                                            IsRequest = false,
                                            MessageType = "version",
                                            Message = CommonData.AppVersion.ToString()
                                        };
                                        string str_to_sm = JsonSerializer.Serialize(to_sm, CommonSerializeOptions.Get());

                                        // The reply reuses the request's Id, which lets the client
                                        // pair it with its request.
                                        var to_im = new Common.Communications.IdMessage(idmes.Id, str_to_sm);
                                        string to_imstr = JsonSerializer.Serialize(to_im, CommonSerializeOptions.Get());
                                        SocketService.SendMessage(etargs.Sender, to_imstr);
                                    }
                                    else if (mes.MessageType.Equals("ReadyForUpdate", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        // запрашиваем готовность к обновлению
                                        bool readyToRestart = Program.OfferToUpdate(Program.ActiveTaskCounter > 0);
                                        // OfferToUpdate is told whether any task is active
                                        // (ActiveTaskCounter above zero); its answer sets both the
                                        // type and the body of the reply to ReadyForUpdate or
                                        // NoReadyForUpdate.
                                        var to_sm = new Common.Communications.AGENT_SOCKET_MESSAGE
                                        {
                                            IsRequest = false,
                                            MessageType = readyToRestart ? "ReadyForUpdate" : "NoReadyForUpdate",
                                            Message = readyToRestart ? "ReadyForUpdate" : "NoReadyForUpdate"
                                        };
                                        string str_to_sm = JsonSerializer.Serialize(to_sm, CommonSerializeOptions.Get());

                                        var to_im = new Common.Communications.IdMessage(idmes.Id, str_to_sm);
                                        string to_imstr = JsonSerializer.Serialize(to_im, CommonSerializeOptions.Get());
                                        SocketService.SendMessage(etargs.Sender, to_imstr);
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Any exception while parsing or answering the inner message is logged
                            // here, and no reply is sent.
                            CommonData.LogError(logger, $"SocketService.OnReceiveMessage error: {e.Message}");
                        }
                    }
                    else
                        CommonData.LogError(logger, $"SocketService.OnReceiveMessage error: received message is NOT IdMessage");
                }
                catch (Exception e)
                {
                    // A malformed outer envelope ends here, logged with the parser's message.
                    CommonData.LogError(logger, $"SocketService.OnReceiveMessage error: received message is NOT IdMessage: {e.Message}");
                }
            }
        }

        /// <summary>
        /// Сообщение клиенту с запросом
        /// </summary>
        /// <param name="messageType"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        string Request(string messageType, string message = "")
        {
            // Builds a request envelope ready to send: the inner message is serialized first, then
            // wrapped in an IdMessage with a fresh Id.
            var reqm = new Common.Communications.AGENT_SOCKET_MESSAGE
            {
                IsRequest = true,
                MessageType = messageType,
                Message = message
            };
            string etrmes = JsonSerializer.Serialize(reqm, CommonSerializeOptions.Get());
            // Interlocked.Increment gives each outgoing envelope a distinct Id even across
            // threads; the first Id produced is 1.
            int i = Interlocked.Increment(ref _sendMessId);
            var imes = new Common.Communications.IdMessage
            {
                Id = i,
                Message = etrmes
            };
            return JsonSerializer.Serialize(imes, CommonSerializeOptions.Get());
        }

        /// <summary>
        /// Сообщение клиенту с ответом
        /// </summary>
        /// <param name="messageType"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        string Responce(string messageType, string message = "")
        {
            // Same envelope as Request except that IsRequest is false; it still takes a new Id
            // rather than echoing one from a request.
            var reqm = new Common.Communications.AGENT_SOCKET_MESSAGE
            {
                IsRequest = false,
                MessageType = messageType,
                Message = message
            };
            string etrmes = JsonSerializer.Serialize(reqm, CommonSerializeOptions.Get());
            int i = Interlocked.Increment(ref _sendMessId);
            var imes = new Common.Communications.IdMessage
            {
                Id = i,
                Message = etrmes
            };
            return JsonSerializer.Serialize(imes, CommonSerializeOptions.Get());
        }

        /// <summary>
        /// Событие возникновения ошибки приёма/отправки
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eargs"></param>
        private void OnError(object sender, EventArgs eargs)
        {
            var e_targ = eargs as Common.Communications.ErrorInfoArgs;
        }
    }

    #region Стратегии
    /// <summary>
    /// Logs the failure together with the child's PID and restarts the child.
    /// </summary>
    public static class RestartStrategy
    {
        public static SupervisorDirective Decide(PID pid, Exception reason)
        {
            CommonData.LogError($"{pid}.Decide", reason);
            return SupervisorDirective.Restart;
        }
    }
    /// <summary>
    /// Logs the failure together with the child's PID and stops the child; SocketService uses this
    /// for its children.
    /// </summary>
    public static class StopStrategy
    {
        public static SupervisorDirective Decide(PID pid, Exception reason)
        {
            CommonData.LogError($"{pid}.Decide", reason);
            return SupervisorDirective.Stop;
        }
    }
    /// <summary>
    /// Logs under a fixed AgentSupervisor label and restarts the failing child.
    /// </summary>
    public static class AgentSupervisorStrategy
    {
        public static SupervisorDirective Decide(PID pid, Exception reason)
        {
            CommonData.LogError($"AgentSupervisor.Decide", reason);
            return SupervisorDirective.Restart;
        }
    }
    /// <summary>
    /// Logs under a fixed ExecuterSupervisor label and stops the failing child.
    /// </summary>
    public static class ExecuterSupervisorStrategy
    {
        public static SupervisorDirective Decide(PID pid, Exception reason)
        {
            CommonData.LogError($"ExecuterSupervisor.Decide", reason);
            return SupervisorDirective.Stop;
        }
    }
    #endregion
}
