using System.Collections;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// A collection of model objects that publishes a change event when its content changes.
    /// </summary>
    public interface IModelCollection : IEnumerable, IPublisher
    {
        int Count { get; }
    }

    /// <summary>
    /// A list of model items that emits <see cref="ValueChangedEvent"/> when Assign changes its content.
    /// </summary>
    public class ModelCollection<T> : IModelCollection<T>
    {
        private List<T> _items = new();

        public ModelCollection(ISubscriptionsManager subscriptionsManager)
        {
            SubscriptionsManager = subscriptionsManager;
        }

        public ISubscriptionsManager SubscriptionsManager { get; }

        public bool CanEmit { get; set; } = true;

        public IEnumerable<ISubscriber> Subscribers { get; set; }

        public int Count => _items.Count;

        public IReadOnlyList<T> GetRange(int index, int count) => _items.GetRange(index, count);

        /// <summary>
        /// Replaces the content; the event goes out only when the items differ from the old ones.
        /// </summary>
        public void Assign(IEnumerable<T> items)
        {
            var newItems = items.ToList();
            if (newItems.SequenceEqual(_items))
            {
                return;
            }

            _items = newItems;
            EmitEvent(new ValueChangedEvent());
        }

        /// <summary>
        /// Replaces the content without an event.
        /// </summary>
        public void AssignSilent(IEnumerable<T> items) => _items = items.ToList();

        public void EmitEvent(Event anEvent)
        {
            if (CanEmit)
            {
                SubscriptionsManager?.EmitEvent(this, anEvent);
            }
        }

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
