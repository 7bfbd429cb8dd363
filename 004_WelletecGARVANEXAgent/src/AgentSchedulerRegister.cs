/*
 * Periodically registers the agent with the monitor over Proto.Actor remoting. On Started, the
 * actor schedules a RegisterSignal to itself, first after three seconds and then every ten
 * minutes. Each signal builds a REGISTER message describing this host and sends it to a monitor
 * dispatcher on port 7180 of the configured monitor host. GetRegisterInfo is static and reads only
 * shared state and its arguments.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX;
using Welletec.GARVANEX.Grpc;
using Google.Protobuf.WellKnownTypes;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Proto;
using Proto.Timers;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Agent
{
    /// <summary>
    /// Self-message that triggers one registration; Senger records who asked for it and selects the
    /// destination actor.
    /// </summary>
    public class RegisterSignal
    {
        public SenderEnum Senger { get; set; }
    }

    public class AgentSchedulerRegister: IActor
    {
        /// <summary>
        /// Конфигурация
        /// </summary>
        private readonly IConfiguration _configuration;

        private readonly ILogger _logger;

        private readonly AgentWorker _worker;

        private CancellationTokenSource _token;
        public AgentSchedulerRegister(IConfiguration configuration
            , AgentWorker worker)
        {
            _configuration = configuration;
            _logger = CommonData.LoggerFactory.CreateLogger<AgentSchedulerRegister>();
            _worker = worker;
        }

        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started _:
                    var sc = new Scheduler(context);
                    // The token returned by the scheduler is kept so the repeating timer can be
                    // cancelled when the actor stops.
                    _token = sc.SendRepeatedly(TimeSpan.FromSeconds(3), TimeSpan.FromMinutes(10), context.Self, new RegisterSignal() { Senger = SenderEnum.Scheduler} );
                    break;
                case Stopping _:
                    _token.Cancel();
                    break;
                case RegisterSignal signal:
                    var curMonitor = AgentSettingsService.AgentSettings;
                    var registerMessage = GetRegisterInfo(HostState.Iready, "ILive", _worker.ShortInfo);
                    CommonData.LogWarning($"Отправка REGISTER {curMonitor.MonitorHost}: v. {registerMessage.VersionCurrent} agentId {registerMessage.AgentId} onStartup {registerMessage.OnStarup} state {registerMessage.State.ToName()} host {registerMessage.HostName}");
                    // Signals marked as coming from the agent go to the fixed
                    // MonitorMessageDispatherM name; timer signals and all other origins go to the
                    // currently configured dispatcher.
                    if (signal.Senger == SenderEnum.Agent)
                    {
                        context.Send(PID.FromAddress($"{curMonitor.MonitorHost}:7180", "$1/MonitorMessageDispatherM"), registerMessage);
                    }
                    else
                    {
                        context.Send(PID.FromAddress($"{curMonitor.MonitorHost}:7180", AgentSettingsService.CurrentMonitorDispatcher), registerMessage);
                    }
                    // Cleared after the first send, so only the first registration after start
                    // carries the startup flag's earlier value; every later one reports false.
                    Program.OnStartup = false;
                    break;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// State and reason come from the caller, the timestamp is the current time converted to
        /// UTC, and ShortInfo is taken from the wrapper at build time.
        /// </summary>
        public static REGISTER GetRegisterInfo(HostState State, string StateChangeReason, ShortInfoWrapper shortInfo) =>
            new()
            {
                AgentId = AgentSettingsService.AgentId,
                HostName = CommonData.Hostname,
                PlatformID = (int)Environment.OSVersion.Platform,
                VersionCurrent = CommonData.AppVersion.ToString(),
                State = State,
                StateChangeAt = Timestamp.FromDateTime(DateTime.Now.ToUniversalTime()),
                StateChangeReason = StateChangeReason,
                OnStarup = Program.OnStartup,
                ShortInfo = shortInfo.GetShortInfo()
            };

    }

}
