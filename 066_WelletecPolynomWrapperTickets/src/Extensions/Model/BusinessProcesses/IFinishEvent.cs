/*
 * Finish event of a live process, narrowing Data and Definition to finish-event types.
 */
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;

public interface IFinishEvent : IEvent
{
    IFinishEventData Data { get; }
    IFinishEventDefinition Definition { get; }
}
