/*
 * Handles every message sent to one agent's actor in Proto.Actor. It first refreshes the
 * last-activity time and drops most messages while CommonData.Banned is set. It then builds a
 * MessageHeader from the incoming Proto headers and loads the host id, name and live flag from the
 * database cache if they are not yet known. It dispatches by message type: registrations and
 * command responses go either to pooled writer actors or straight to services, depending on
 * Program.VariableActorPool; agent data messages are forwarded to AgentDataWriter;
 * installed-product messages go to the install service; monitor pings get a pong. With
 * Program.AgentMessageRouting on, a scheduler pings the actor itself every thirty minutes and
 * stops it once the agent has been silent longer than that.
 */
using Proto;
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using Welletec.GARVANEX.Common.Metrics;
using Proto.Remote;
using Welletec.GARVANEX.Grpc;
using Proto.Timers;
using Microsoft.Extensions.DependencyInjection;
using System.Threading;
using Proto.Remote.GrpcNet;
using MessageEnvelope = Proto.MessageEnvelope;

namespace Welletec.GARVANEX.MonitorService.Actors;

/// <summary>
/// Актор обработки сообщений от агента.
/// </summary>
public class AgentActor : IActor
{
    /// <summary>
    /// Объект логгирования.
    /// </summary>
    readonly ILogger? _logger;

    /// <summary>
    /// Объект логгирования.
    /// </summary>
    readonly ILoggerFactory? _loggerFactory;

    /// <summary>
    /// Акторы.
    /// </summary>
    private ActorsData _actorsPids;

    /// <summary>
    /// Шедулер для маркера
    /// </summary>
    Scheduler? _scheduler;

    /// <summary>
    /// Маркер для шедулера
    /// </summary>
    CancellationTokenSource? _token;

    /// <summary>
    /// Интерфейс доступа к срвису обработки результата выполнения задач.
    /// </summary>
    private ITaskResultService? _taskResultService;

    /// <summary>
    /// Сервис отправки задач.
    /// </summary>
    private ITaskSendService? _taskSendService;

    /// <summary>
    /// Интерфейс доступа к сервису обработки данных об установленных агентом продуктах.
    /// </summary>
    private IRegInstallService? _regInstallService;

    /// <summary>
    /// Интерфейс доступа к сервису обработки информации о состоянии агента.
    /// </summary>
    private IRegisterService? _registerService;

    /// <summary>
    /// Идентификатор агента.
    /// </summary>
    private string _agentId;

    /// <summary>
    /// Имя хоста агента.
    /// </summary>
    private string _hostName;

    /// <summary>
    /// Идентификатор хоста агента.
    /// </summary>
    private int _hostId;


    /// <summary>
    /// Признак, что агент на обслуживании.
    /// </summary>
    private bool _isLive;

    /// <summary>
    /// Время последнего сообщения от агента
    /// </summary>
    private DateTime _lastMessage = DateTime.Now;
    /// <summary>
    /// Предельное время молчания агента
    /// </summary>
    private TimeSpan _inactionTime = TimeSpan.FromMinutes(30);

    /// <summary>
    /// Конструктор актора обработки сообщений от агента.
    /// </summary>
    /// <param name="actorsPids">Пулы акторов.</param>
    /// <param name="agentId">Идентификатор агента.</param>
    public AgentActor(ActorsData actorsPids, string agentId)
    {
        // Services are resolved once, here. Each stays null if CommonData.ServiceProvider is null
        // or the service is not registered.
        _loggerFactory = actorsPids.LoggerFactory;
        // Log entries are written under the MonitorMessageDispather category, not under this
        // class.
        _logger = _loggerFactory?.CreateLogger<MonitorMessageDispather>();
        _actorsPids = actorsPids;
        _agentId = agentId;
        _taskResultService = CommonData.ServiceProvider?.GetService<ITaskResultService>();
        _taskSendService = CommonData.ServiceProvider?.GetService<ITaskSendService>();
        _regInstallService = CommonData.ServiceProvider?.GetService<IRegInstallService>();
        _registerService = CommonData.ServiceProvider?.GetService<IRegisterService>();
        MonitorMetrics.ActorMetrics.ActorCreate(this.GetType().Name);
    }

    /// <summary>
    /// A private self-message used only by the inactivity timer set up on Started.
    /// </summary>
    private class ActionPing { }

    /// <summary>
    /// Callback-метод, вызываемый при получении сообщения от диспетчера.
    /// </summary>
    /// <param name="context">Контекст полученного сообщения.</param>
    public Task ReceiveAsync(IContext context)
    {
        // Timer ticks must not count as agent activity, or the silence check could never pass and
        // the actor would never stop itself.
        if (context.Message is not ActionPing)
        {
            _lastMessage = DateTime.Now;
        }
        // While banned, only MONITOR_RELOAD and HELLO get past this point. Lifecycle messages such
        // as Started are dropped too, so no inactivity timer is created for an actor that starts
        // while banned.
        if (CommonData.Banned && context.Message is not MONITOR_RELOAD && context.Message is not HELLO)
            return Task.CompletedTask;

        MessageHeader agentHeader = new();
        // With no headers at all, the sender is treated as an old agent. When headers are present,
        // any missing value becomes an empty string.
        if (context.Headers.Count > 0)
        {
            agentHeader.Hostname = context.Headers.GetOrDefault("Hostname") ?? "";
            agentHeader.Application = context.Headers.GetOrDefault("Application") ?? "";
            agentHeader.Instance = context.Headers.GetOrDefault("Instance") ?? "";
            agentHeader.Address = context.Headers.GetOrDefault("Address") ?? "";
            agentHeader.FakeHostname = context.Headers.GetOrDefault("FakeHostname") ?? "";
            string sVersion = context.Headers.GetOrDefault("Version") ?? "";
            if (!string.IsNullOrEmpty(sVersion))            
            {
                // Version parsing is not inside a try block, so a malformed Version header throws
                // out of ReceiveAsync. AgentOldy is set only when Address contains "Agent" and the
                // version is below CommonData.BoundaryVersion.
                agentHeader.Version = new Version(sVersion);
                if (agentHeader.Address.Contains("Agent"))
                    agentHeader.AgentOldy = agentHeader.Version < CommonData.BoundaryVersion;
            }
            // The sVersion variable is reused for MessageId. A non-numeric or out-of-range value
            // leaves MessageId at its default.
            sVersion = context.Headers.GetOrDefault("MessageId") ?? "";
            if (!string.IsNullOrEmpty(sVersion) && ulong.TryParse(sVersion, out ulong messageId))
                agentHeader.MessageId = messageId;
        }
        else agentHeader.AgentOldy = true;
 
        // The lookup repeats on every message until both a name and a non-zero id are cached. If
        // the connection fails, the fields keep their values. Tuple items are id, name and live
        // flag.
        if (string.IsNullOrEmpty(_hostName) || _hostId == 0)
        using (var conn = Program._dbengine.GetConnection(this.GetType().Name + ".ReceiveAsync"))
        if (conn.IsSuccess)
        {
            // Поиск в кэше
            var cacheData = Program._dbengine.GetHost(_agentId, conn);
            _hostId = cacheData.Item1;
            _isLive = cacheData.Item3;
            _hostName = cacheData.Item2;
        }
        switch (context.Message)
        {
            // The first ping arrives after _inactionTime, and then one arrives every
            // _inactionTime.
            case Started:
                _logger?.LogInfo($"{this.GetType().Name}: {context.Self}");
                if (Program.AgentMessageRouting)
                {
                    _scheduler = new Scheduler(context);
                    _token = _scheduler.SendRepeatedly(_inactionTime,
                        _inactionTime, context.Self, new ActionPing());
                }
                break;
            // Cancelling the token stops the repeated pings before the actor goes away.
            case Stopping:
                _token?.Cancel();
                break;
            // Example: the last agent message came at 10:00 and a tick arrives at 10:45; 45
            // minutes is more than 30, so the actor stops. A message at 10:20 with a tick at 10:30
            // gives 10 minutes, so the actor stays.
            case ActionPing:
                var interval = DateTime.Now;
                if (interval.Subtract(_lastMessage) > _inactionTime) // здесь должен быть большой интервал
                {
                    _logger?.LogInformation("Останавливаем актор для обработки сообщений от агента, т.к. агент давно ничего не присылал.");
                    _token?.Cancel();
                    context.Stop(context.Self); 
                }
                break;
            // FakeHostname is tab-separated. For example, "a\tb" calls
            // FakeAgentService.Add(agentId, "a", "b"), but only when the state is WorkOnline.
            case REGISTER register:
                if (!agentHeader.FakeHostname.Empty())
                {
                    var fHosts = agentHeader.FakeHostname.Split('\t', StringSplitOptions.RemoveEmptyEntries);
                    if (fHosts.Length >= 2 && register.State == HostState.WorkOnline)
                        FakeAgentService.Add(register.AgentId, fHosts[0], fHosts[1]);
                }


                // There is no break after the stop request, so the registration below is still
                // logged and stored for a destroyed host.
                if (Program.AgentMessageRouting && register.State == HostState.Destroyed)
                {
                    _logger?.LogInfo($"Останавливаем актор для агента {register.HostName}, PID: {context.Self}");
                    context.Stop(context.Self);
                }

                _logger?.LogWarning($"Получен REGISTER хоста {register.HostName} agentId {register.AgentId} state {register.State.ToName()} v.{register.VersionCurrent} onStartup {register.OnStarup}");
                string sLog = $"Получен REGISTER хоста {register.HostName} agentId {register.AgentId} state {register.State.ToName()} v.{register.VersionCurrent} onStartup {register.OnStarup}";
                if (register.ShortInfo is not null)
                {
                    var cstate = (CommandState)register.ShortInfo.LastState;
                    sLog += $"LastTask: [{register.ShortInfo.LastTaskId}:{cstate.ToName()}]";
                }
                else
                    sLog += " ShortInfo is null";
                _logger?.LogWarning(sLog);

                // Either a pooled RegisterWriter actor stores the registration, or the service
                // stores it directly on this thread.
                if (Program.VariableActorPool)
                    context.Send(_actorsPids.RegisterWriter, context.Message);
                else
                    _registerService.AddRegister(register);
                break;

            // Forward keeps the original sender, so the writer can reply to the agent.
            case EVENT eventAgent:
                _logger?.LogWarning($"Получено уведомление о событии {eventAgent.Message.Left(30)} хоста {eventAgent.HostName} agentId {eventAgent.AgentId}");
                context.Forward(_actorsPids.AgentDataWriter);
                break;
            case SYS_SETTINGS sys:
                _logger?.LogWarning($"Получена информация типа {context.Message.GetType().Name} от {sys.HostName} AgentId {sys.AgentId}.");
                context.Forward(_actorsPids.AgentDataWriter);
                break;
            case NETS_SETTINGS nets:
                _logger?.LogInfo($"Получена информация типа {context.Message.GetType().Name} от {nets.HostName} AgentId {nets.AgentId}.");
                context.Forward(_actorsPids.AgentDataWriter);
                break;
            case VIDEOS_SETTINGS videos:
                _logger?.LogWarning($"Получена информация типа {context.Message.GetType().Name} от {videos.HostName} AgentId {videos.AgentId}.");
                context.Forward(_actorsPids.AgentDataWriter);
                break;
            // The request is accepted only if the earlier host lookup produced a positive id.
            // Otherwise it is logged as rejected.
            case INSTALLED_PRODUCTS_REQUEST installationRequest:
                _logger?.LogWarning($"AgentActor: получено {context.Message.GetType().Name} {agentHeader.Hostname} AgentId {installationRequest.AgentId}");
                if (_hostId > 0)
                    _regInstallService.AddRequest(new RegInstallData(_hostId, _hostName, installationRequest, 0));
                else
                    CommonData.LogError(_logger, "AgentActor: не найден в кэше агент "+installationRequest.AgentId+" - INSTALLED_PRODUCTS_REQUEST отклонен");

                break;
            // Here the host is looked up by the message's own AgentId, not by the cached _hostId.
            // Unknown hosts (id <= 0) are ignored without a log entry.
            case INSTALLED_PRODUCTS installs:
                _logger?.LogWarning($"AgentActor: получено {context.Message.GetType().Name} ({installs.Items.Count} products) {installs.HostName} AgentId {installs.AgentId}");
                var host = Program._dbengine.GetCache(installs.AgentId);
                if (host.Item1 <= 0) break;

                // The envelope keeps the original sender and carries the headers with the repeat
                // number incremented and the Force flag added.
                MessageEnvelope envelope = new MessageEnvelope(context.Message, context.Sender, context.Headers.IncrementRepeatNumber().AddForce(installs.Force));
                _regInstallService.ReceiveInstallData(envelope, host.Item1, host.Item2, host.Item4, installs, installs.Force);
                break;

            // The step marker records how far processing got, so the error log shows which stage
            // threw.
            case COMMANDRESPONSE response:
                _logger?.LogWarning($"MMD: Получен от агента COMMANDRESPONSE {agentHeader.Hostname} {response.ToString().FewerLines(300)} VAP {Program.VariableActorPool}");
                string step = "#1";
                try
                {
                    (int aid, string ahost, _, string shost) = Program._dbengine.GetCache(response.AgentId);
                    // The response is echoed back. With a sender, it is a reply when FakeHostname
                    // is set and a plain send otherwise. With no sender but a known host, it goes
                    // to that host's AgentMessageDispather on port 7181. Each send uses its own
                    // clone.
                    if (context.Sender != null)
                    {
                        step = "#2";
                        if (!agentHeader.FakeHostname.Empty())
                            context.Respond(response.Clone());                        // Ответ в долгоживущее канал обратно
                        else
                            context.Send(context.Sender, response.Clone());
                    }
                    else if (aid > 0)
                    {
                        step = "#3";
                        var aPID = PID.FromAddress($"{ahost}:7181", "$1/AgentMessageDispather");
                        context.Send(aPID, response.Clone());
                    }
                    step = "#4";
                    DateTime respAt = response.ResponseAt is null ? DateTime.Now : response.ResponseAt.ToDateTimeOffset().LocalDateTime;
                    // The reporting host name comes from the header first, then the cached host
                    // name, then the name inside the response.
                    var who = agentHeader.Hostname.Empty() ? (ahost.Empty() ? response.Hostname : ahost) : agentHeader.Hostname;
                    step = "#5";
                    var taskResult = TaskResult.FromCommandResponse(response, aid, who, shost, agentHeader.MessageId);
                    step = "#6";
                    // The same pool-or-direct choice as for REGISTER, applied to task results.
                    if (Program.VariableActorPool)
                        context.Send(_actorsPids.CommandResponse, taskResult);
                    else
                        _taskResultService.AddTaskResult(taskResult);
                }
                catch (Exception ex)
                {
                    CommonData.LogError(_logger, $"MMD: Ошибка обработки COMMANDRESPONSE {agentHeader.Hostname} step {step}: {ex.Message}");
                }

                break;

            // The pong carries this monitor's DNS name, port and dispatcher name so the pinger can
            // reach it.
            case MONITOR_PING ping:
                MONITOR_PONG pong = new()
                { 
                    Hostname = CommonData.MyDNSName, 
                    Port = CommonData.ProtoPort,
                    Dispatcher = "$1/MonitorMessageDispatherM"
                };
                // Without a sender, a reply is sent only if the ping names a port above zero and a
                // non-empty host. Otherwise the ping gets no answer.
                if (context.Sender != null) // На пинг по Rpc (по сопоставлению) отвечаем без PID
                    context.Respond(pong);
                else if (ping.Port > 0 && !ping.Hostname.Empty())
                {
                    var target = PID.FromAddress($"{ping.Hostname}:{ping.Port}", ping.Dispatcher);
                    context.Send(target, pong);
                }
                break;
        }
        return Task.CompletedTask;
    }

  /// <summary>
  /// Метод создания промежуточного отправителя в цепочке отправителей.
  /// </summary>
  public Func<Sender, Sender> CreatePropagateHeadersMiddleware(string agentName, string agentId)
  {
    // The wrapper builds headers from the context, adding AgentName and AgentId only when absent.
    // Envelope headers are applied last, so they replace context values with the same key.
    // Example: context AgentId=X and envelope AgentId=Y send Y.
    return next => (context, target, envelope) =>
      {
        var headers = context.Headers ?? Proto.MessageHeader.Empty;
        if (!headers.ContainsKey("AgentName"))
          headers = headers.With("AgentName", agentName);
        if (!headers.ContainsKey("AgentId"))
          headers = headers.With("AgentId", agentId);
        if (envelope.Header != null)
          foreach (var item in envelope.Header)
            headers = headers.With(item.Key, item.Value);
        return next(context, target,
        envelope.WithHeader(headers));
      };
  }
}
