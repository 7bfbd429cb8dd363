/*
 * Represents a sequence flow as a process node. It has its own data type and carries the name and
 * icon code of a command.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
    public interface ISequenceFlowDefinition : IBusinessProcessItemDefinition, IModelObject
    {
        new ISequenceFlowDefinitionData Data { get; }

        string CommandName { get; }

        int CommandIconCode { get; }
    }
}
