/*
 * Exposes the user sources of a business process: stored data, a flag for whether the process may
 * be edited, one executors container and a collection of approvers containers.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;

public interface IBusinessProcessContext : IModelObject
{
    IBusinessProcessUsersSourceData Data { get; }
    bool CanEditBusinessProcess { get; }
    IAccountableSecurityElementsContainer ExecutorsContainer { get; }
    IModelCollection<IAccountableSecurityElementsContainer> ApproversContainers { get; }
}
