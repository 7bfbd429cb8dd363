/*
 * Command for a user task. If the current lane has no user, it assigns the current user to that
 * lane. It then records the execution on the ticket and applies the item's date options.
 */
namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.Commands;

using Welletec.Polynom.Common.Subscriptions;

public class UserTaskCommand : BusinessProcessCommand
{
    private IUserTask UserTask => (IUserTask)this.Item;

    public UserTaskCommand(string name, int iconCode, IUserTask userTask, ITicketsModelRegistry registry, ISubscriptionsManager? subscriptionsManager) 
        : base(name, iconCode, userTask, registry, subscriptionsManager) { }

    protected override void ExecuteDirect(string comment)
    {
        var bp = this.UserTask.BusinessProcess;
        var ticket = bp.Ticket;

        // The lane is claimed before OnExecutedCommand, so a lane that already has a user keeps
        // that user.
        if (bp.CurrentNode.Lane.User is null)
        {
            bp.CurrentNode.Lane.SetUserDirectly(this.Registry.CurrentUser);
        }            

        ticket.OnExecutedCommand(this.UserTask, comment);

        // Dates are stamped last, after the execution has been recorded.
        this.Execute();
    }
}
