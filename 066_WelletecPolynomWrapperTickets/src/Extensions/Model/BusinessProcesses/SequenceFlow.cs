/*
 * Sequence-flow node whose single input command is created once by the registry from this flow and
 * then reused; Data and Definition are narrowed to sequence-flow types.
 */
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.Commands;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses
{
    public class SequenceFlow: BusinessProcessItem, ISequenceFlow
    {
        public SequenceFlow(ISequenceFlowData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry) 
            : base(data, subscriptionsManager, registry)
        {
        }
        
        public new ISequenceFlowData Data
        {
            get { return (ISequenceFlowData) base.Data; }
        }

        public new ISequenceFlowDefinition Definition
        {
            get { return (ISequenceFlowDefinition) base.Definition; }
        }

        private IBusinessProcessCommand _inputCommand;

        public override IList<IBusinessProcessCommand> InputCommands
        {
            get
            {
                // Cached after the first read; every read returns a new one-element array holding
                // the same command.
                if (_inputCommand == null)
                    _inputCommand = Registry.CreateSequenceFlowCommand(this);
                return new[] { _inputCommand };
            }
        }
    }
}
