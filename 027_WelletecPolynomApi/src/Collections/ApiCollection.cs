using System.Collections;
using System.Collections.Specialized;
using Welletec.Polynom.Api.Clients;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Objects;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.ManagedRef;

namespace Welletec.Polynom.Api.Collections
{
    /// <summary>
    /// Client copy of a server-side collection. The server builds the collection from the
    /// operation that produced it; the count is cached until a change event resets it.
    /// </summary>
    internal abstract class ApiCollection : ApiEntity, INotifyCollectionChanged
    {
        private readonly object _eventLocker = new();
        private HashSet<Delegate> _collectionChangedDelegates;
        private OperationData _operationData;
        private int? _count;

        protected ApiCollection(ApiObject owner, IObjectIdGenerator objectIdGenerator)
            : base(objectIdGenerator.GetNextObjectId((int)ObjectType.Collection), ObjectType.Collection)
        {
            Owner = owner;
        }

        protected ApiCollection(ApiObject owner, ApiObjectIdentifier collectionIdentifier)
            : base(collectionIdentifier)
        {
            Owner = owner;
        }

        protected ApiCollection(int objectId) : base(objectId, ObjectType.Collection)
        {
        }

        public ApiObject Owner { get; }

        /// <summary>Raised when the first listener comes (the collection is then held hard) and when the last one leaves.</summary>
        public event NotifyCollectionSubscriptionHandler SubscriptionChanged;

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                var subscribed = SubscribeHandler(_eventLocker, ref _collectionChangedDelegates, value);
                if (subscribed == SubscribeResult.FirstSubscribe)
                {
                    SubscriptionChanged?.Invoke(this, new NotifyCollectionSubscriptionEventArgs(CollectionSubscriptionInfo.Subscribe));
                }
                if (InnerProxyClient != null && InnerProxyClient.SubscribeApiCollection(this, subscribed, out var count))
                {
                    _count = count;
                }
            }
            remove
            {
                if (UnsubscribeHandler(_eventLocker, ref _collectionChangedDelegates, value))
                {
                    SubscriptionChanged?.Invoke(this, new NotifyCollectionSubscriptionEventArgs(CollectionSubscriptionInfo.Unsubscribe));
                }
            }
        }

        public int Count => _count ??= InnerGetCollectionCount();

        protected virtual int InnerGetCollectionCount()
        {
            return ProxyClient.GetCollectionCount(this);
        }

        internal void SetOperationData(OperationData operationData)
        {
            _operationData = operationData;
            SetObjectData(null);
        }

        protected override ApiObjectData GetObjectData()
        {
            // The server rebuilds the collection by running the operation it came from.
            return new ApiObjectData(ObjectType.Collection, Identifier,
                _operationData == null ? null : new object[] { _operationData.AsObjectData() });
        }

        internal void ResetCount()
        {
            _count = null;
        }

        internal override bool AlreadySubscribed()
        {
            lock (_eventLocker)
            {
                return _collectionChangedDelegates?.Count > 0;
            }
        }

        internal void OnEvent(ApiEvent apiEvent)
        {
            ResetCount();
            var collectionEvent = (CollectionApiEvent)apiEvent;
            IList newItems = (IList)collectionEvent.NewObjects ?? (IList)collectionEvent.NewItems;
            IList oldItems = (IList)collectionEvent.OldObjects ?? (IList)collectionEvent.OldItems;
            NotifyCollectionChangedEventArgs args = collectionEvent.Action switch
            {
                NotifyCollectionChangedActionEnum.Add when newItems != null =>
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItems),
                NotifyCollectionChangedActionEnum.Remove when oldItems != null =>
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, oldItems),
                _ => new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)
            };
            InvokeHandler(_eventLocker, ref _collectionChangedDelegates, args);
        }
    }
}
