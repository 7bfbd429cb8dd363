/*
 * Describes one node in a business-process definition graph: its data, options, the lane that
 * holds it, and its links to the next and previous nodes. AddToNextNodes is the only method here
 * that changes those links.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
    public interface IBusinessProcessItemDefinition: IModelObject
    {
        IBusinessProcessItemDefinitionData Data { get; }

        IModelCollection<IBusinessProcessItemDefinition> NextNodes { get; }

        IModelCollection<IBusinessProcessItemDefinition> PrevNodes { get; }

        ILaneDefinition Lane { get; }

        void AddToNextNodes(IBusinessProcessItemDefinition item);

        BusinessProcessItemDefinitionOptions Options { get; }
    }
}
