/*
 * Sequence flow node of a process, narrowing Data and Definition to sequence-flow types that hide
 * the same-named members of IBusinessProcessItem.
 */
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;

public interface ISequenceFlow : IBusinessProcessItem
{
    ISequenceFlowData Data { get; }
    ISequenceFlowDefinition Definition { get; }
}
