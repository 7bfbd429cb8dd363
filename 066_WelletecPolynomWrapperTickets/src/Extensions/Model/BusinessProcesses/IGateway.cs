/*
 * Gateway node of a process, exposing a gateway definition in place of the general item
 * definition.
 */
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;

public interface IGateway : IBusinessProcessItem
{
    IGatewayDefinition Definition { get; }
}
