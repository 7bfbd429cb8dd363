using System.Runtime.CompilerServices;

namespace Welletec.Polynom.Common.Subscriptions
{
    /// <summary>
    /// Keeps who listens to whom and delivers events. A Hard subscription keeps its subscriber
    /// alive; a Weak one lasts only while something else holds the subscriber. Events reach the
    /// subscribers of a publisher ordered by priority (lowest bit first, Any last) and are held
    /// back while the manager is frozen.
    /// </summary>
    public class SubscriptionsManager : ISubscriptionsManager
    {
        private sealed class Entry
        {
            private readonly object _subscriber;

            public Entry(ISubscriber subscriber, SubscriptionInfo info, SubscriptionMode mode)
            {
                _subscriber = mode == SubscriptionMode.Weak ? new WeakReference<ISubscriber>(subscriber) : subscriber;
                Info = info;
            }

            public SubscriptionInfo Info { get; }

            public ISubscriber Subscriber => _subscriber as ISubscriber
                ?? (((WeakReference<ISubscriber>)_subscriber).TryGetTarget(out var subscriber) ? subscriber : null);
        }

        private readonly object _lock = new();
        private readonly Dictionary<IPublisher, List<Entry>> _subscribers = new(ReferenceEqualityComparer.Instance);
        private readonly ConditionalWeakTable<ISubscriber, PublisherList> _publishers = new();
        private readonly List<KeyValuePair<IPublisher, Event>> _frozenEvents = new();
        private int _freezeCount;
        private bool _closed;

        private PublisherList PublishersOf(ISubscriber subscriber)
        {
            var list = _publishers.GetValue(subscriber, _ => new PublisherList());
            if (!ReferenceEquals(subscriber.Publishers, list))
                subscriber.Publishers = list;
            return list;
        }

        /// <summary>
        /// Read anew on every enumeration.
        /// </summary>
        private IEnumerable<ISubscriber> SubscribersOf(IPublisher publisher)
        {
            List<ISubscriber> result;
            lock (_lock)
                result = _subscribers.TryGetValue(publisher, out var entries)
                    ? entries.Select(t => t.Subscriber).Where(t => t != null).Distinct(ReferenceEqualityComparer.Instance).Cast<ISubscriber>().ToList()
                    : new List<ISubscriber>();
            foreach (var subscriber in result)
                yield return subscriber;
        }

        public void AddSubscription(ISubscriber subscriber, IPublisher publisher, SubscriptionInfo info, SubscriptionMode mode = SubscriptionMode.Hard)
        {
            lock (_lock)
            {
                if (_closed)
                    return;
                if (!_subscribers.TryGetValue(publisher, out var entries))
                {
                    _subscribers.Add(publisher, entries = new List<Entry>());
                    publisher.Subscribers = SubscribersOf(publisher);
                }
                entries.RemoveAll(t => ReferenceEquals(t.Subscriber, subscriber) && t.Info.Equals(info));
                entries.Add(new Entry(subscriber, info, mode));
                PublishersOf(subscriber).Add(new PublisherInfo(publisher, info));
            }
        }

        public void AssignPublishers(ISubscriber subscriber, ICollection<IPublisher> publishers, SubscriptionInfo info, SubscriptionMode mode = SubscriptionMode.Hard)
        {
            lock (_lock)
            {
                var wanted = new HashSet<IPublisher>(publishers ?? Array.Empty<IPublisher>(), ReferenceEqualityComparer.Instance);
                foreach (var publisherInfo in PublishersOf(subscriber).GetPublisherInfos())
                {
                    if (publisherInfo.Info.Equals(info) && !wanted.Contains(publisherInfo.Publisher))
                        RemoveSubscription(subscriber, publisherInfo.Publisher, info);
                }
                foreach (var publisher in wanted)
                    AddSubscription(subscriber, publisher, info, mode);
            }
        }

        public void AssignPublishers(ISubscriber subscriber, IDictionary<SubscriptionInfo, List<IPublisher>> publishersDictionary, SubscriptionMode mode = SubscriptionMode.Hard)
        {
            lock (_lock)
                foreach (var pair in publishersDictionary)
                    AssignPublishers(subscriber, pair.Value, pair.Key, mode);
        }

        public void RemoveSubscription(ISubscriber subscriber, IPublisher publisher, SubscriptionInfo info)
        {
            lock (_lock)
            {
                if (_subscribers.TryGetValue(publisher, out var entries))
                {
                    entries.RemoveAll(t => t.Subscriber == null || ReferenceEquals(t.Subscriber, subscriber) && t.Info.Equals(info));
                    if (entries.Count == 0)
                        _subscribers.Remove(publisher);
                }
                if (_publishers.TryGetValue(subscriber, out var list))
                    list.Remove(new PublisherInfo(publisher, info));
            }
        }

        public void RemoveSubscriptions(ISubscriber subscriber, IPublisher publisher)
        {
            lock (_lock)
                if (_publishers.TryGetValue(subscriber, out var list))
                    foreach (var publisherInfo in list.GetPublisherInfos().Where(t => ReferenceEquals(t.Publisher, publisher)))
                        RemoveSubscription(subscriber, publisher, publisherInfo.Info);
        }

        public void UnSubscribeAllPublishers(ISubscriber subscriber)
        {
            lock (_lock)
                if (_publishers.TryGetValue(subscriber, out var list))
                    foreach (var publisherInfo in list.GetPublisherInfos())
                        RemoveSubscription(subscriber, publisherInfo.Publisher, publisherInfo.Info);
        }

        public void UnSubscribeAllPublishers(ISubscriber subscriber, SubscriptionInfo info)
        {
            lock (_lock)
                if (_publishers.TryGetValue(subscriber, out var list))
                    foreach (var publisherInfo in list.GetPublisherInfos().Where(t => t.Info.Equals(info)))
                        RemoveSubscription(subscriber, publisherInfo.Publisher, publisherInfo.Info);
        }

        public void RemovePublisher(IPublisher publisher)
        {
            lock (_lock)
            {
                if (!_subscribers.Remove(publisher, out var entries))
                    return;
                foreach (var entry in entries)
                {
                    var subscriber = entry.Subscriber;
                    if (subscriber != null && _publishers.TryGetValue(subscriber, out var list))
                        list.Remove(new PublisherInfo(publisher, entry.Info));
                }
            }
        }

        public void EmitEvent(IPublisher publisher, Event anEvent)
        {
            if (!publisher.CanEmit)
                return;
            List<KeyValuePair<ISubscriber, SubscriptionInfo>> receivers;
            lock (_lock)
            {
                if (_closed)
                    return;
                if (_freezeCount > 0)
                {
                    _frozenEvents.Add(new KeyValuePair<IPublisher, Event>(publisher, anEvent));
                    return;
                }
                if (!_subscribers.TryGetValue(publisher, out var entries))
                    return;
                // Subscribers that are gone (weak subscriptions) are dropped here.
                entries.RemoveAll(t => t.Subscriber == null);
                receivers = entries
                    .Select(t => new KeyValuePair<ISubscriber, SubscriptionInfo>(t.Subscriber, t.Info))
                    .Where(t => t.Key != null)
                    .OrderBy(t => Order(t.Value.Priority))
                    .ToList();
            }
            foreach (var receiver in receivers)
                receiver.Key.EventProcessing?.Invoke(publisher, receiver.Key, receiver.Value, anEvent);
        }

        /// <summary>
        /// The lowest set bit decides (Highest = 1 comes first); Any comes after all others.
        /// </summary>
        private static int Order(SubscriptionPriority priority)
        {
            var value = (int)priority;
            return value == 0 ? int.MaxValue : value & -value;
        }

        public void Freeze()
        {
            lock (_lock)
                _freezeCount++;
        }

        public void Unfreeze()
        {
            List<KeyValuePair<IPublisher, Event>> events;
            lock (_lock)
            {
                if (_freezeCount == 0 || --_freezeCount > 0)
                    return;
                events = _frozenEvents.ToList();
                _frozenEvents.Clear();
            }
            foreach (var pair in events)
                EmitEvent(pair.Key, pair.Value);
        }

        public IReadOnlyList<IPublisher> GetPublishers(ISubscriber subscriber)
        {
            lock (_lock)
                return _publishers.TryGetValue(subscriber, out var list)
                    ? list.Distinct(ReferenceEqualityComparer.Instance).Cast<IPublisher>().ToList()
                    : new List<IPublisher>();
        }

        public void Close()
        {
            lock (_lock)
            {
                _closed = true;
                _subscribers.Clear();
                _publishers.Clear();
                _frozenEvents.Clear();
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
