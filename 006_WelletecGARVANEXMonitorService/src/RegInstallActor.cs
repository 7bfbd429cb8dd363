/*
 * Actor that, unless CommonData.Banned is set, handles two tuple messages. For an install request
 * with host id and name, it waits for a ticket from RequestQueue keyed by host id, then tells that
 * host's AgentMessageDispather on port 7181 to start a product install. For installed-products
 * data with a target PID, it sends the data on to that PID. Both sends go through
 * Program._clientrootcontext rather than this actor's context. The two queues are static and
 * shared by every instance.
 */
using Proto;
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using Welletec.GARVANEX.Common.Metrics;
using Welletec.GARVANEX.Common.Regulator;
using Welletec.GARVANEX.Grpc;
using Proto.Remote;
using Proto.Remote.GrpcNet;

namespace Welletec.GARVANEX.MonitorService;

/// <summary>
/// Актор обработки запроса на регистрацию установленных продуктов
/// </summary>
public class RegInstallActor : IActor
{
    private readonly ILoggerFactory? _loggerFactory;
    private readonly ILogger? _logger;

    public RegInstallActor(ILoggerFactory? loggerFactory = null)
    {
        _loggerFactory = loggerFactory;
        _logger = _loggerFactory?.CreateLogger<RegInstallActor>();
        MonitorMetrics.ActorMetrics.ActorCreate(this.GetType().Name);
    }
    public async Task ReceiveAsync(IContext context)
    {
        // While banned, every message is dropped, including lifecycle messages.
        if (!CommonData.Banned)
        {
            switch (context.Message)
            {
                case (INSTALLED_PRODUCTS_REQUEST request, int hostid, string hostname):
                    // If no ticket is obtained, the request is skipped with a warning. If the
                    // ticket is already disposed, the actor stops itself.
                    var ticket = await RequestQueue.WaitBusyAsync(hostid, "RegisterInstallations");
                    if (!ticket.Item1)
                    {
                        CommonData.LogWarning("OnGetInstalledRequest: Не удалось получить RegInstallRequest.Ticket для "+hostname);
                        break;
                    }
                    if (ticket.Item2.Disposed)
                    {
                        context.Stop(context.Self);
                        return;
                    }
                    {
                        var agent = PID.FromAddress(hostname + ":" + "7181", "$1/AgentMessageDispather");
                        Program._clientrootcontext.Send(agent, new SIMPLE_TASK() { Type = CommandType.StartProductInstall0 });
                    }
                    break;
                case (INSTALLED_PRODUCTS installs, int hid, string hname, PID pid):
                    // Both branches send the same message to the same PID, so Force does not
                    // change the routing here.
                    if (installs.Force)
                        Program._clientrootcontext.Send(pid, installs);
                    else
                        Program._clientrootcontext.Send(pid, installs);
                    break;
            }
        }
    }
    public static ConcurrentWaitingQueue<int> RequestQueue = new("RegInstallRequest", 20, 30 * 60, logEnable: true);
    public static ConcurrentWaitingQueue<int> RegInstallDataQueue = new(nameof(RegInstallData), 10, 30 * 60, logEnable: true);
}
