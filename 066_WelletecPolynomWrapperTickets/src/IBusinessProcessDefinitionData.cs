/*
 * Data contract for a business process definition, holding its lanes, its start and finish events
 * and the business processes that refer to it.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Tickets
{
  public interface IBusinessProcessDefinitionData : ICoreObject
  {
    ICoreObjectWrapperCollection<IBusinessProcessData> BusinessProcesses { get; }
    IFinishEventDefinitionData FinishEvent { get; set; }
    ICoreObjectWrapperCollection<ILaneDefinitionData> Lanes { get; }
    IStartEventDefinitionData StartEvent { get; set; }
  }
}
