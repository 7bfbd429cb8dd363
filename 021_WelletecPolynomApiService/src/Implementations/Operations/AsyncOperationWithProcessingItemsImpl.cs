/*
 * Base for asynchronous operations whose progress equals the number of publishers that have
 * reported an item-processed event. Execute first subscribes to the collected publishers and sets
 * Max, then runs the subclass work. After execution it unsubscribes.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Operations.Exceptions;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

namespace Welletec.Polynom.Api.Service.Implementations.Operations
{
    internal abstract class AsyncOperationWithProcessingItemsImpl : RealAsyncOperationImpl
    {
        /// <summary>
        /// Holds the publishers that have not reported yet. It is filled by InitOperation and
        /// shrinks as events arrive.
        /// </summary>
        private IList<IPublisher> _itemsToProcess;

        protected abstract IList<IPublisher> GetItemsToProcess();

        protected AsyncOperationWithProcessingItemsImpl(ObjectManager objectManager, ApiObjectMeta objectMeta, bool isSafe)
            : base(objectManager, objectMeta, isSafe, false, true)
        {
        }

        /// <summary>
        /// Other event types are ignored. Abort is checked only after the reporting publisher is
        /// removed. For example, with Max 10 and 7 publishers remaining, Current becomes 3.
        /// </summary>
        protected override void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
        {
            if (!(anEvent is AsyncOperationItemProcessedEvent))
                return;
            _itemsToProcess.Remove(publisher);
            if (Aborted)
                throw new OperationAbortedException();
            Current = Max - _itemsToProcess.Count;
        }

        protected void InitOperation()
        {
            // Distinct removes repeated publishers so that each one is subscribed to once and Max
            // counts it once.
            _itemsToProcess = GetItemsToProcess().Distinct().ToList();
            foreach (var itemToProcess in _itemsToProcess)
                SubscribeTo(itemToProcess);
            Max = _itemsToProcess.Count;
        }

        public override void Execute()
        {
            // Must run before ExecuteOverride, so that the list exists and subscriptions are
            // active before any event arrives.
            InitOperation();
            try
            {
                ExecuteOverride();
            }
            catch (OperationAbortedException)
            {
            } //It is not an actual exception
        }

        protected abstract void ExecuteOverride();

        protected override void AfterExecuteOverride()
        {
            base.AfterExecuteOverride();
            UnsubscribeEvents();
        }
    }
}
