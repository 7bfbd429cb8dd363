/*
 * Describes a process template: its stored data, a start and a finish event definition, and lane
 * definitions, plus operations that build a live IBusinessProcess from it or add and remove
 * approving lanes on such a process.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;

public interface IBusinessProcessDefinition : IModelObject
{
    IBusinessProcessDefinitionData Data { get; }
    IStartEventDefinition StartEvent { get; }
    IFinishEventDefinition FinishEvent { get; }
    IModelCollection<ILaneDefinition> Lanes { get; }
    void BuildBusinessProcess(IBusinessProcess businessProcess);
    IList<IBusinessProcessItemDefinition> GetPositivePath();
    void AddNewApprovingLaneToEndOfApprovingStage(IBusinessProcess businessProcess);
    void RemoveApprovingLane(IBusinessProcess businessProcess, ILane lane);
}
