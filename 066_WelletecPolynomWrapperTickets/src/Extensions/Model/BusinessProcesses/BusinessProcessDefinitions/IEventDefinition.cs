namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
    /// <summary>
    /// Definition of an event node (start or finish).
    /// </summary>
    public interface IEventDefinition : IBusinessProcessItemDefinition
    {
    }

    /// <summary>
    /// Definition of the start event of a business process.
    /// </summary>
    public interface IStartEventDefinition : IEventDefinition
    {
    }

    /// <summary>
    /// Definition of a gateway node.
    /// </summary>
    public interface IGatewayDefinition : IBusinessProcessItemDefinition
    {
    }
}
