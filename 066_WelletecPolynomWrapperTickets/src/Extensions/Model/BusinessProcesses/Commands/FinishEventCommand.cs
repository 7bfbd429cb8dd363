/*
 * Command for a finish event. It records the execution on the ticket against the finish-event
 * item, then applies the item's date options through the base Execute().
 */
namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.Commands;

using Welletec.Polynom.Common.Subscriptions;

public class FinishEventCommand : BusinessProcessCommand
{
    private IFinishEvent FinishEvent => (IFinishEvent)this.Item;

    public FinishEventCommand(string name, int iconCode, IFinishEvent finishEvent, ITicketsModelRegistry registry, ISubscriptionsManager? subscriptionsManager)
        : base(name, iconCode, finishEvent, registry, subscriptionsManager) { }

    protected override void ExecuteDirect(string comment)
    {
        // The execution is recorded before any start or completion date is stamped.
        this.FinishEvent.BusinessProcess.Ticket.OnExecutedCommand(this.FinishEvent, comment);

        this.Execute();
    }
}
