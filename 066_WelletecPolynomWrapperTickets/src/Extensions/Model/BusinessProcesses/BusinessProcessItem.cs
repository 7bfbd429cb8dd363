/*
 * Wraps a business-process item's data object in typed model accessors. Referenced data such as
 * the definition, the owning process, the lane and the next nodes becomes model objects through
 * the registry's tickets model factory on every read. Links to next nodes are edited by adding or
 * removing roles on the data. The NextNodes collection reflects those roles through a stored
 * collection member. Subclasses override InputCommands to supply the commands that lead into them,
 * and the base returns null.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.Commands;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses
{
    public abstract class BusinessProcessItem : ModelObject, IBusinessProcessItem
    {
        protected BusinessProcessItem(IBusinessProcessItemData data, ISubscriptionsManager subscriptionsManager,
            ITicketsModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            Registry = registry;
            // The factory is captured once here, while Lane reads Registry.TicketsModelFactory
            // again on each access.
            _factory = Registry.TicketsModelFactory;
        }

        protected readonly ITicketsModelRegistry Registry;
        private readonly ITicketsModelFactory _factory;

        public new IBusinessProcessItemData Data
        {
            get { return (IBusinessProcessItemData) base.Data; }
        }

        public IBusinessProcessItemDefinition Definition
        {
            // Each read asks the factory for a new or looked-up wrapper, and the cast assumes the
            // factory returns a definition type for definition data.
            get { return (IBusinessProcessItemDefinition) _factory.Create(Data.Definition); }
        }

        public IBusinessProcess BusinessProcess
        {
            get { return _factory.CreateBusinessProcess(Data.BusinessProcess); }
        }

        public ILane Lane
        {
            get { return Registry.TicketsModelFactory.CreateLane(Data.Lane); }
        }

        /// <summary>
        /// Held weakly so the collection member can be reclaimed when unused;
        /// EnsureStoredCollectionMember rebuilds it through the ref argument when it is gone.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IBusinessProcessItem>> _nextNodesMember;

        public IModelCollection<IBusinessProcessItem> NextNodes
        {
            get
            {
                var member =
                    Registry.MembersFactory.EnsureStoredCollectionMember<IBusinessProcessItemData, IBusinessProcessItem>(
                        ref _nextNodesMember, Data.NextNodes, this, "NextNodes");
                return member.Collection;
            }
        }

        public void AddNextNode(IBusinessProcessItem nextNode)
        {
            // Only the data of both items is changed; NextNodes sees the new role through its
            // stored collection member.
            Data.EnsureRoleNextNodes(nextNode.Data);
        }

        public void RemoveNextNode(IBusinessProcessItem nextNode)
        {
            Data.RemoveRoleNextNodes(nextNode.Data);
        }

        public virtual IList<IBusinessProcessCommand> InputCommands
        {
            // Items without commands of their own contribute none; Gateway, FinishEvent and
            // SequenceFlow override this.
            get { return null; }
        }
    }
}
