/*
 * Gateway node whose input commands are the commands of its next nodes, joined in the order their
 * definitions appear in the gateway definition. The list is a calculated member: the members
 * factory recomputes it from CalculateInputCommands when a publisher reports a change. Those
 * publishers are the NextNodes collection and each next node's InputCommands.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.Commands;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses
{
    public class Gateway : BusinessProcessItem, IGateway
    {
        public Gateway(IGatewayData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            _membersFactory = registry.MembersFactory;
        }

        private readonly IMembersFactory _membersFactory;
        private ICalculatedMember<IList<IBusinessProcessCommand>> _inputCommandsMember;

        public new IGatewayDefinition Definition
        {
            get { return (IGatewayDefinition) base.Definition; }
        }

        public override IList<IBusinessProcessCommand> InputCommands
        {
            get
            {
                // The calculated member is created on first access and kept in a field; Value
                // returns the cached or recomputed list.
                return (_inputCommandsMember ??
                        (_inputCommandsMember =
                            _membersFactory.CreateCalculatedMemberWeakObject(this,
                                CalculateInputCommands, "InputCommands", GetPublishersInputCommands))).Value;
            }
        }

        /// <summary>
        /// Publishers are gathered from the next nodes present when this runs, each wrapped in a
        /// weak proxy on its InputCommands member.
        /// </summary>
        private IList<IPublisher> GetPublishersInputCommands()
        {
            var list = new List<IPublisher> {NextNodes};
            
            list.AddRange(NextNodes.Select(nextNode=>  new MemberProxy(nextNode, "InputCommands", SubscriptionMode.Weak)));
            return list;
        }

        private IList<IBusinessProcessCommand> CalculateInputCommands()
        {
            // Dictionary.Add throws if the definition lists the same next-node definition twice.
            var definitionsIndices = new Dictionary<IBusinessProcessItemDefinition, int>();
            var index = 0;
            foreach (var nextNodeDefenition in Definition.NextNodes)
            {
                definitionsIndices.Add(nextNodeDefenition, index);
                index++;
            }
            var nextNodeIndices = new Dictionary<IBusinessProcessItem, int>();
            IBusinessProcessItem newItem = null;
            // A next node whose definition is not listed is remembered as the new item; if there
            // are several, only the last one is kept.
            foreach (var nextNode in NextNodes)
            {
                int nextNodeIndex;
                if (definitionsIndices.TryGetValue(nextNode.Definition, out nextNodeIndex))
                {
                    nextNodeIndices.Add(nextNode, nextNodeIndex);
                }
                else
                {
                    newItem = nextNode;
                }
            }
            if (newItem != null)
            {
                // Example: definitions A, B, C get 0, 1, 2; nodes for A and C match, so the unused
                // set is {1} and the unmatched node takes 1. With no unused index, or more than
                // one, an ArgumentOutOfRangeException is thrown.
                var unusedIndices = definitionsIndices.Values.Except(nextNodeIndices.Values).ToList();
                if (unusedIndices.Count == 1)
                {
                    nextNodeIndices.Add(newItem, unusedIndices.First());
                }
                else
                {
                    throw new System.ArgumentOutOfRangeException();
                }
            }
            // Any unmatched node still without an index, that is one other than the kept new item,
            // gets 0.
            foreach (var nextNode in NextNodes)
            {
                int index1;
                if (!nextNodeIndices.TryGetValue(nextNode, out index1))
                {
                    nextNodeIndices.Add(nextNode, 0);
                }
            }
            // OrderBy is stable, so nodes with equal indices keep their collection order before
            // their commands are flattened into one list.
            var list = NextNodes.OrderBy(item => nextNodeIndices[item]).SelectMany((item => item.InputCommands)).ToList();
            return list;
        }
    }
}
