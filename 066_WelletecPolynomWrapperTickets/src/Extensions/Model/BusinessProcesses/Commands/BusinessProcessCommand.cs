/*
 * Base class for commands that act on one business-process item of a ticket. The constructor takes
 * a fresh object id from the registry's generator. The public Execute overloads drop the comment
 * unless a user comment is needed, then pass it to ExecuteDirect, which each subclass implements.
 * Subclasses call the protected Execute() afterwards so that the item's options can stamp the
 * ticket's dates. CanExecute is a calculated member, created on first read, whose value comes from
 * CanExecuteCalculate and whose publishers come from CanExecuteSubscribe.
 */
namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.Commands;

using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

public abstract class BusinessProcessCommand : IBusinessProcessCommand
{
    #region IIdentificable members

    public int ObjectId { get; }

    public short TypeId { get; }

    #endregion

    #region IPublisher members

    public ISubscriptionsManager? SubscriptionsManager { get; }

    /// <summary>
    /// Always reads true; assignments are ignored.
    /// </summary>
    public bool CanEmit { get => true; set { } }

    #endregion

    #region ISubscriptionMember members

    public IEnumerable<ISubscriber>? Subscribers { get; set; }

    public void EmitEvent(Event anEvent) => this.SubscriptionsManager?.EmitEvent(this, anEvent);

    #endregion

    protected readonly IBusinessProcessItem Item;
    protected readonly ITicketsModelRegistry Registry;
    /// <summary>
    /// Stays null until CanExecute is first read, then is reused on every later read.
    /// </summary>
    private ICalculatedMember<bool>? _canExecuteMember;

    protected BusinessProcessCommand(string name, int iconCode, IBusinessProcessItem item, ITicketsModelRegistry registry, ISubscriptionsManager? subscriptionsManager)
    {
        this.Item = item;
        this.Registry = registry;
        this.SubscriptionsManager = subscriptionsManager;

        this.IconCode = iconCode;
        this.Name = name;

        var id = registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId("BusinessProcessCommand");
        this.TypeId = id.TypeId;
        this.ObjectId = id.Id;
    }

    public int IconCode { get; }

    public string Name { get; }

    /// <summary>
    /// Whether the comment is kept depends on the item definition's IsUserCommentNeeded option.
    /// </summary>
    public void Execute(string comment) => this.Execute(comment, this.IsUserCommentNeeded);

    public void Execute(string comment, bool isUserCommentNeeded)
    {
        if (!isUserCommentNeeded)
        {
            // Any text the caller passed is discarded when the option is off, so ExecuteDirect
            // receives null.
            comment = null;
        }

        this.ExecuteDirect(comment);
    }

    protected abstract void ExecuteDirect(string comment);

    /// <summary>
    /// Each option flag that is set stamps its ticket date with a separate DateTime.Now reading in
    /// local time.
    /// </summary>
    protected void Execute()
    {
        var ticket = this.Item.BusinessProcess.Ticket;

        if (this.Item.Definition.Options.HasFlag(BusinessProcessItemDefinitionOptions.SetDateOfStartOnExecute))
        {
            ticket.DateOfStart = DateTime.Now;
        }

        if (this.Item.Definition.Options.HasFlag(BusinessProcessItemDefinitionOptions.SetDateOfCompletionOnExecute))
        {
            ticket.DateOfCompletion = DateTime.Now;
        }
    }

    /// <summary>
    /// The member is built once, with this command as owner and CanExecute as its member name.
    /// </summary>
    public virtual bool CanExecute => (this._canExecuteMember ??= this.Registry.MembersFactory.CreateCalculatedMember(
        this,
        this.CanExecuteCalculate,
        nameof(this.CanExecute),
        this.CanExecuteSubscribe)).Value;

    public bool IsUserCommentNeeded => this.Item.Definition.Options.HasFlag(BusinessProcessItemDefinitionOptions.IsUserCommentNeeded);

    private bool CanExecuteCalculate()
    {
        // Administrators skip every lane check.
        if (this.Registry.TicketsManager.CanCurrentUserEditTicketsAsAdministrator)
        {
            return true;
        }

        var currentUser = this.Registry.CurrentUser;
        var lane = this.Item.BusinessProcess.CurrentNode.Lane;
        var laneUser = lane.User;

        // Example: the lane has no user and the current user is in AvailableUsers, so the result
        // is true. If that user is not listed, the next check compares the user with null and
        // returns false.
        if (laneUser is null && lane.AvailableUsers.Contains(currentUser))
        {
            return true;
        }

        if (currentUser != laneUser)
        {
            return false;
        }

        return true;
    }

    private IList<IPublisher>? CanExecuteSubscribe()
    {
        var businessProcess = this.Item.BusinessProcess;
        var lane = businessProcess.CurrentNode.Lane;
        var ticketsManager = this.Registry.TicketsManager;

        // The list holds the publishers the calculated value depends on. The lane proxy and
        // AvailableUsers belong to the node that is current when this list is built.
        return new List<IPublisher>
        {
            new MemberProxy(businessProcess, nameof(businessProcess.CurrentNode)),
            new MemberProxy(ticketsManager, nameof(ticketsManager.CanCurrentUserEditTicketsAsAdministrator)),
            new MemberProxy(lane, nameof(lane.User)),
            lane.AvailableUsers
        };
    }

    #region Test

    /// <summary>
    /// Marks the command as transient and read-only.
    /// </summary>
    public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;

    public bool WriteAccess => false;

    #endregion
}
