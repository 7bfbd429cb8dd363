using Google.Protobuf;
using Proto;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.MonitorService.Actors;

namespace Welletec.GARVANEX.MonitorService
{
    /// <summary>
    /// The monitor's remote entry ($1/MonitorMessageDispatherH and $1/MonitorMessageDispatherM): agent messages go to
    /// one AgentActor per agent id (messages without one to a common AgentActor), console tasks to the task service.
    /// </summary>
    public class MonitorMessageDispather : IActor
    {
        private readonly ActorsData _actors;
        private readonly ILogger _logger;
        private readonly Dictionary<string, PID> _agents = new();

        public MonitorMessageDispather(ActorsData actors)
        {
            _actors = actors;
            _logger = actors.LoggerFactory.CreateLogger<MonitorMessageDispather>();
        }

        private static string? AgentIdOf(object message) => message switch
        {
            REGISTER m => m.AgentId,
            EVENT m => m.AgentId,
            SYS_SETTINGS m => m.AgentId,
            NETS_SETTINGS m => m.AgentId,
            VIDEOS_SETTINGS m => m.AgentId,
            INSTALLED_PRODUCTS_REQUEST m => m.AgentId,
            INSTALLED_PRODUCTS m => m.AgentId,
            COMMANDRESPONSE m => m.AgentId,
            MONITOR_PING or HELLO or MONITOR_RELOAD => "",
            _ => null
        };

        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started:
                    _logger.LogInformation($"{nameof(MonitorMessageDispather)} started: {context.Self}");
                    break;
                case Terminated terminated:
                    foreach (var key in _agents.Where(a => a.Value.Equals(terminated.Who)).Select(a => a.Key).ToList())
                        _agents.Remove(key);
                    break;
                case TASK task:
                    _logger.LogInformation($"Получено задание {task.TaskId} для хостов {string.Join(",", task.Hosts)}");
                    (CommonData.ServiceProvider?.GetService(typeof(ITaskSendService)) as ITaskSendService)?.SendTask(task);
                    break;
                case REQUESTMONITOR_REPOSLIST:
                    var repos = new RESPONSEMONITOR_REPOSLIST();
                    repos.RepoDir.AddRange(RepoGetter.GetRepos(Program._dbengine, _logger).Select(r => r.RepoFolder.Path));
                    context.Respond(repos);
                    break;
                case IMessage message when AgentIdOf(message) is string agentId:
                    if (!_agents.TryGetValue(agentId, out var agent))
                    {
                        agent = context.Spawn(Props.FromProducer(() => new AgentActor(_actors, agentId)));
                        _agents[agentId] = agent;
                    }
                    context.Forward(agent);
                    break;
            }
            return Task.CompletedTask;
        }
    }

    /// <summary>Supervision of the actors that send tasks: a failed sender is logged and stopped.</summary>
    public static class MonitorMessageDispatherStrategy
    {
        public static SupervisorDirective Decide(PID pid, Exception reason)
        {
            CommonData.LogError($"Актор {pid} остановлен после ошибки: {reason.Message}");
            return SupervisorDirective.Stop;
        }
    }
}
