/*
 * Specializes a business-process item for user tasks. It treats the base data and definition as
 * user-task types, reaches the stored display items through a collection member that the
 * registry's members factory ensures, and offers one input command built from the definition's
 * name and icon code on first request.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.Commands;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;

public class UserTask : BusinessProcessItem,
    IUserTask
{
    #region Fields

    /// <summary>
    /// Passed by ref to EnsureStoredCollectionMember, which fills it on first access.
    /// </summary>
    private WeakReference<IStoredCollectionMember<IBusinessProcessDisplayItemStored>> _businessProcessDisplayItemsStoredMember = null!;
    private IBusinessProcessCommand _inputCommand = null!;

    #endregion
    #region .ctor

    public UserTask(IUserTaskData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry) : base(data, subscriptionsManager, registry)
    {
    }

    #endregion

    #region Properties

    public new IUserTaskData Data => (IUserTaskData)base.Data;

    public new IUserTaskDefinition Definition => (IUserTaskDefinition)base.Definition;

    /// <summary>
    /// The field is passed by ref so the factory can create or reuse the member for
    /// Data.BusinessProcessDisplayItems.
    /// </summary>
    public IModelCollection<IBusinessProcessDisplayItemStored> BusinessProcessDisplayStoredItems => Registry.MembersFactory.EnsureStoredCollectionMember(ref _businessProcessDisplayItemsStoredMember, Data.BusinessProcessDisplayItems, this, nameof(BusinessProcessDisplayStoredItems)).Collection;

    public override IList<IBusinessProcessCommand> InputCommands
    {
        get
        {
            // The command is created once and cached, so every call returns that same instance.
            if (_inputCommand == null)
            {
                _inputCommand = Registry.CreateUserTaskCommand(Definition.InputCommandName, Definition.InputCommandIconCode, this);
            }
            // Each call builds a new one-item list, so changes to a returned list do not carry
            // into later results.
            return [_inputCommand];
        }
    }

    #endregion
}
