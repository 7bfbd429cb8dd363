/*
 * Combines the event, process-node and input-command contracts for a finish event. Data is
 * declared with new so that it returns the finish-event data type.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
    public interface IFinishEventDefinition : IEventDefinition, IBusinessProcessItemDefinition, IModelObject, IBusinessProcessItemDefinitionWithInputCommand
    {
        new IFinishEventDefinitionData Data { get; }
    }
}
