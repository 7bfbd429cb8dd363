/*
 * Wraps a user task's data object. Like the finish event, it exposes input-command settings read
 * through the input-command data interface, and it also exposes a name read through the named-data
 * interface.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
  public class UserTaskDefinition : BusinessProcessItemDefinition, IUserTaskDefinition
  {
    public UserTaskDefinition(IUserTaskDefinitionData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
      : base(data, subscriptionsManager, registry)
    {
    }

    public new IUserTaskDefinitionData Data => (IUserTaskDefinitionData)base.Data;
    /// <summary>
    /// The explicit implementation returns the same object as the typed Data property, which hides
    /// the base Data with new.
    /// </summary>
    IBusinessProcessItemDefinitionWithInputCommandData IBusinessProcessItemDefinitionWithInputCommand.Data => Data;
    public TicketStatus InputStatusValue => ((IBusinessProcessItemDefinitionWithInputCommandData) Data).InputStatusValue;
    public string InputCommandName => ((IBusinessProcessItemDefinitionWithInputCommandData)Data).InputCommandName;
    public int InputCommandIconCode => ((IBusinessProcessItemDefinitionWithInputCommandData)Data).InputCommandIconCode;
    public string InputEventHeaderFoundation => ((IBusinessProcessItemDefinitionWithInputCommandData)Data).InputEventHeaderFoundation;
    public string InputNotificationHeader => ((IBusinessProcessItemDefinitionWithInputCommandData)Data).InputNotificationHeader;
    /// <summary>
    /// The name is read by casting the data object to the named-data interface.
    /// </summary>
    public string Name => ((IAbleToHaveNameData)Data).Name;
  }
}
