/*
 * Proto.Actor supervisor that spawns three named child actors (a message dispatcher and two
 * schedulers) when it receives Started. Exceptions are caught and logged at error level rather
 * than rethrown.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Microsoft.Extensions.Logging;
using Proto;

namespace Welletec.GARVANEX.Console;

/// <summary>
/// Supervisor
/// </summary>
public class ConsoleSupervisor : IActor
{
    public async Task ReceiveAsync(IContext context)
    {
        try
        {

            object message = context.Message;

            switch (message)
            {
                // Only Started is handled, and every other message is ignored.
                case Started _:

                    //Start the ConsoleMessageDispather

                    context.SpawnNamed(Props.FromProducer(() => new ConsoleMessageDispather()).WithChildSupervisorStrategy(new OneForOneStrategy(ConsoleMessageDispatherStrategy.Decide, 0, null)), nameof(ConsoleMessageDispather));

                    // Each child gets a fixed name from nameof. Only the dispatcher above has its
                    // own OneForOneStrategy for its children, with zero retries.
                    context.SpawnNamed(Props.FromProducer(() => new TaskCheckerSheduler()), nameof(TaskCheckerSheduler));

                    context.SpawnNamed(Props.FromProducer(() => new GSSCheckerSheduler()), nameof(GSSCheckerSheduler));

                    break;
            }
        }
        catch (Exception ex)
        {
            CommonData.ConsoleInfo("!Proto! ConsoleSupervisor.ReceiveAsync.Error: " + ex.Message, LogLevel.Error);
        }

        // Nothing in the body is awaited, so this returns an already completed task.
        await Task.CompletedTask;
    }
}
