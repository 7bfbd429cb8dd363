/*
 * Finish event node exposing one input command, built once through the registry from its
 * definition's input command name and icon code. Data and Definition are narrowed to finish-event
 * types.
 */
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.Commands;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses
{
    public class FinishEvent : Event, IFinishEvent
    {
        public FinishEvent(IFinishEventData data, ISubscriptionsManager subscriptionsManager,
            ITicketsModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
        }

        public new IFinishEventData Data
        {
            get { return (IFinishEventData) base.Data; }
        }
        
        public new IFinishEventDefinition Definition
        {
            get { return (IFinishEventDefinition) base.Definition; }
        }

        private IBusinessProcessCommand _inputCommand;

        public override IList<IBusinessProcessCommand> InputCommands
        {
            get
            {
                // Created on first read and cached, so later changes to the definition's name or
                // icon code are not picked up by this instance.
                if(_inputCommand == null)
                    _inputCommand = Registry.CreateFinishEventCommand(
                        Definition.InputCommandName,
                        Definition.InputCommandIconCode, this);

                // A new one-element array is returned on every read, but it always holds the same
                // cached command.
                return new[] {_inputCommand};
            }
        }
    }
}
