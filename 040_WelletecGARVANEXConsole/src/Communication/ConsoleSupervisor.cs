/*
 * On Started, spawns five named children: the message dispatcher, two schedulers, the monitor
 * checker and a round-robin pool of ten AgentSayMonitorActor routees. Every child except the
 * monitor checker gets ConsoleWorker.PropagateHeaders as sender middleware. An exception while
 * spawning is reported through CommonData.ConsoleInfo instead of failing the supervisor. Other
 * messages are ignored.
 */
using Proto;

using Welletec.GARVANEX.Console.Data;

using Microsoft.Extensions.Logging;

using Welletec.GARVANEX.Console.ConsoleCommon;
using Proto.Router;
using Welletec.GARVANEX.Common;


namespace Welletec.GARVANEX.Console.Communication;

public class ConsoleSupervisor : IActor
{
    private readonly WorkSpace _workSpace;
    private readonly ILoggerFactory _loggerFactory;
    private readonly ILogger _logger;
    public ConsoleSupervisor(WorkSpace workSpace, ILoggerFactory loggerFactory)
    {
        _workSpace = workSpace;
        _loggerFactory = loggerFactory;
        _logger = loggerFactory.CreateLogger<ConsoleSupervisor>(); 
    }
    public Task ReceiveAsync(IContext context)
    {
        try
        {
            switch (context.Message)
            {
                case Started _:

                    // WithChildSupervisorStrategy sets how this child supervises the actors it
                    // spawns itself, here with zero retries and no time window. It does not set
                    // how the supervisor treats the child.
                    var dispatcherProps = Props.FromProducer(() => new ConsoleMessageDispather(_loggerFactory)).
                        WithSenderMiddleware(ConsoleWorker.PropagateHeaders).
                        WithChildSupervisorStrategy(new OneForOneStrategy(ConsoleMessageDispatherStrategy.Decide, 0, null));
                    context.SpawnNamed(dispatcherProps, "ConsoleMessageDispather");

                    var taskCheckerProps = Props.FromProducer(() => new TaskCheckerSheduler()).
                        WithSenderMiddleware(ConsoleWorker.PropagateHeaders);
                    context.SpawnNamed(taskCheckerProps, "TaskCheckerSheduler");

                    var gssCheckerProps = Props.FromProducer(() => new GSSCheckerSheduler()).
                        WithSenderMiddleware(ConsoleWorker.PropagateHeaders);
                    context.SpawnNamed(gssCheckerProps, "GSSCheckerSheduler");

                    var monitorCheckerProps = Props.FromProducer(() => new ConsoleMonitorChecker(_workSpace, _loggerFactory)).
                        WithChildSupervisorStrategy(new OneForOneStrategy(ConsoleMonitorCheckerStrategy.Decide, 0, null));
                    context.SpawnNamed(monitorCheckerProps, "ConsoleMonitorChecker");

                    var agentProps = Props.FromProducer(() => new AgentSayMonitorActor()).
                            WithSenderMiddleware(ConsoleWorker.PropagateHeaders).
                            WithChildSupervisorStrategy(new OneForOneStrategy(ConsoleMessageDispatherStrategy.Decide, 0, null));
                    // Each routee keeps its own pending-request table and stamps its own PID as
                    // SenderPID, so a reply must be addressed to that routee. A reply sent to the
                    // pool goes to whichever routee is next in turn.
                    context.SpawnNamed(context.NewRoundRobinPool(agentProps, 10), "AgentSayMonitorActor");

                    break;
            }
        }
        catch (Exception e)
        {
            CommonData.ConsoleInfo($"!Proto! ConsoleSupervisor.ReceiveAsync.Error: " + e.Message, LogLevel.Error);
        }
        return Task.CompletedTask;
    }
}
