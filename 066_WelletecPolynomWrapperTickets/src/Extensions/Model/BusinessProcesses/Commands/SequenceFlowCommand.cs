/*
 * Command for a sequence flow that takes its name and icon from the flow definition. It runs no
 * logic of its own and forwards execution to the following node's input command.
 */
namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.Commands;

using Welletec.Polynom.Common.Subscriptions;

public class SequenceFlowCommand : BusinessProcessCommand
{
    private ISequenceFlow SequenceFlow => (ISequenceFlow)this.Item;

    public SequenceFlowCommand(ISequenceFlow item, ITicketsModelRegistry registry, ISubscriptionsManager? subscriptionsManager)
        : base(item.Definition.CommandName, item.Definition.CommandIconCode, item, registry, subscriptionsManager) { }

    protected override void ExecuteDirect(string comment)
    {
        // This flow's IsUserCommentNeeded decides whether the comment survives, not the target
        // command's option. The call throws if NextNodes or InputCommands is empty.
        this.SequenceFlow.NextNodes.First().InputCommands.First().Execute(comment, this.IsUserCommentNeeded);
    }
}
