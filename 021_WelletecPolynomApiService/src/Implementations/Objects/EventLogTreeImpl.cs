/*
 * Exposes a wrapper event-log tree through the index-addressed object API, adding one filter
 * operation and two readable filter bounds to what TreeImpl provides. Each override consults the
 * base class first and only then the Meta.EventLogTree descriptors, and wrapper change
 * notifications for the bounds become queued property events.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using System;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

    internal class EventLogTreeImpl : TreeImpl, IEventLogTreeImpl
    {
        internal EventLogTreeImpl(
            ObjectManager objectManager,
            IEventLogTree fullMdmEventLogTree)
            : base(objectManager, Meta.EventLogTree, fullMdmEventLogTree)
        {
            this.EventLogTree = fullMdmEventLogTree;
        }

        public IEventLogTree EventLogTree { get; }

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            if (Meta.EventLogTree.FilterByFilterStringAndFromAndTo.Match(index))
            {
                var filterString = operationImpl.GetParam<string>(0);
                // from and to are read as nullable DateTime, so either bound may be absent and is
                // passed to Filter as null.
                var from = operationImpl.GetParam<DateTime?>(1);
                var to = operationImpl.GetParam<DateTime?>(2);

                this.EventLogTree.Filter(filterString, from, to);

                return operationImpl.ReturnVoid();
            }

            return false;
        }

        /// <summary>
        /// Adds FilteredFrom and FilteredTo to the base properties; both are read from the wrapper
        /// on every call.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.EventLogTree.FilteredFrom.Match(index))
            {
                value = this.EventLogTree.FilteredFrom;

                return true;
            }

            if (Meta.EventLogTree.FilteredTo.Match(index))
            {
                value = this.EventLogTree.FilteredTo;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds no writable members, so a write to FilteredFrom or FilteredTo is handled only if
        /// the base class accepts that index.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Queues property events for FilteredFrom and FilteredTo when the wrapper reports them
        /// changed, after the base class has processed the notification.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case nameof(this.EventLogTree.FilteredFrom):
                    {
                        this.EnqueuePropertyEvent(Meta.EventLogTree.FilteredFrom);

                        break;
                    }

                case nameof(this.EventLogTree.FilteredTo):
                    {
                        this.EnqueuePropertyEvent(Meta.EventLogTree.FilteredTo);

                        break;
                    }
            }
        }
    }
}
