/*
 * Wraps a sequence flow's data object, exposes its command name and icon code, and raises a
 * property-changed notification when the command name member changes.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
  public class SequenceFlowDefinition : BusinessProcessItemDefinition, ISequenceFlowDefinition
  {
    public SequenceFlowDefinition(ISequenceFlowDefinitionData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
      : base(data, subscriptionsManager, registry)
    {
    }

    public new ISequenceFlowDefinitionData Data => (ISequenceFlowDefinitionData)base.Data;
    public string CommandName => Data.CommandName;
    public int CommandIconCode => Data.CommandIconCode;
    protected override void ProcessMemberChangedEvent(string memberName)
    {
      base.ProcessMemberChangedEvent(memberName);
      // Only CommandName is re-raised here; a change to CommandIconCode gets no extra notification
      // from this override.
      if (memberName == nameof(CommandName))
        OnPropertyChanged(nameof(CommandName));
    }
  }
}
