/*
 * Wraps a finish event's data object and exposes its input-command settings, namely status,
 * command name, icon code and header texts, read from the data object on each access.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
  public class FinishEventDefinition : EventDefinition, IFinishEventDefinition
  {
    public FinishEventDefinition(IFinishEventDefinitionData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
      : base(data, subscriptionsManager, registry)
    {
    }

    public new IFinishEventDefinitionData Data => (IFinishEventDefinitionData)base.Data;
    /// <summary>
    /// The explicit implementation hands callers of the input-command interface the same object as
    /// the typed Data property, which hides the base Data with new.
    /// </summary>
    IBusinessProcessItemDefinitionWithInputCommandData IBusinessProcessItemDefinitionWithInputCommand.Data => Data;
    /// <summary>
    /// Each value is read through the input-command data interface by casting the typed data object
    /// to it.
    /// </summary>
    public TicketStatus InputStatusValue => ((IBusinessProcessItemDefinitionWithInputCommandData)Data).InputStatusValue;
    public string InputCommandName => ((IBusinessProcessItemDefinitionWithInputCommandData)Data).InputCommandName;
    public int InputCommandIconCode => ((IBusinessProcessItemDefinitionWithInputCommandData)Data).InputCommandIconCode;
    public string InputEventHeaderFoundation => ((IBusinessProcessItemDefinitionWithInputCommandData)Data).InputEventHeaderFoundation;
    public string InputNotificationHeader => ((IBusinessProcessItemDefinitionWithInputCommandData)Data).InputNotificationHeader;
  }
}
