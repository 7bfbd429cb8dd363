/*
 * Describes a displayable entry for one user task that can be stored, published, subscribed to and
 * deleted. It wraps a stored record and exposes the accountable user, the users offered for that
 * role, and the completion state.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;

public interface IBusinessProcessDisplayItem : IStoreablePublisher, Welletec.Polynom.Common.Subscriptions.ISubscriber, IDeleteable
{
    IUserTask UserTask { get; }
    IBusinessProcessDisplayItemStored StoredItem { get; }
    IUser? CurrentAccountableUser { get; set; }
    IModelCollection<IUser> AvailableAccountableUsers { get; }
    bool CanSetCurrentAccountableUser { get; }
    string NatureOfWork { get; }
    string TaskName { get; }
    bool IsCompleted { get; }
    DateTime DateOfCompletion { get; }
    bool CanDelete { get; }
    void SignAllDerived();
}
