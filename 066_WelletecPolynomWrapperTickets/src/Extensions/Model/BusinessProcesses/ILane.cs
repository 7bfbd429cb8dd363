/*
 * Describes a lane of a live process: a nullable user, a list of available users edited by
 * AddAvailableUser and ClearAvailableUsers, the items placed in it, and its position in the
 * process.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;

public interface ILane : IModelObject, IDeleteable
{
    ILaneData Data { get; }
    IBusinessProcess BusinessProcess { get; }
    IUser? User { get; set; }
    /// <summary>
    /// An alternative to the User setter that reports its outcome as a bool.
    /// </summary>
    bool SetUserDirectly(IUser? value);
    bool CanSetUser { get; }
    ILaneDefinition Definition { get; }
    IModelCollection<IBusinessProcessItem> BusinessProcessItems { get; }
    IModelCollection<IUser> AvailableUsers { get; }
    void AddAvailableUser(IUser user);
    void ClearAvailableUsers();
    int PositionInBusinessProcess { get; }
    bool CanDelete { get; }
}
