namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;

/// <summary>
/// An event node of a business process (start or finish).
/// </summary>
public interface IEvent : IBusinessProcessItem
{
}

/// <summary>
/// The start event of a business process.
/// </summary>
public interface IStartEvent : IEvent
{
}
