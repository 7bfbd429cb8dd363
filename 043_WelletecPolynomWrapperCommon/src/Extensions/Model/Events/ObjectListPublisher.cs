/*
 * Keeps an in-memory list of objects and emits the shared ValueChanged event whenever a mutating
 * call actually changes it. Every add goes through InnerAdd, which skips an item already present
 * unless Duplicates is true. Mutators call Changed only when the contents differ, so calls that
 * change nothing emit nothing. Items is a read-only view of the same list.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

public class ObjectListPublisher : Publisher
{
        /// <summary>
        /// A single instance shared by every ObjectListPublisher, so every change event emitted is
        /// this same object.
        /// </summary>
        public static Event ValueChanged { get; } = new ValueChangedEvent();

        private bool _duplicates;
        private readonly List<object> _items = new List<object>();

        public ObjectListPublisher(ISubscriptionsManager subscriptionsManager)
            : base(subscriptionsManager)
        {
        }

        public IList<object> Items => _items.AsReadOnly();

        public bool Duplicates
        {
            get => _duplicates;
            set
            {
                if (_duplicates != value)
                {
                    _duplicates = value;

                    // Switching duplicates off keeps the first occurrence of each item, in order:
                    // [a, b, a] becomes [a, b]. This cleanup does not call Changed.
                    if (!value)
                    {
                        var clearoutItems = new List<object>();
                        clearoutItems.AddRange(Items.Distinct());
                        _items.Clear();
                        _items.AddRange(clearoutItems);
                    }
                }
            }
        }

        public virtual void Clear()
        {
            if (Items.Count > 0)
            {
                _items.Clear();
                Changed();
            }
        }

        public virtual void Add(object value)
        {
            if (InnerAdd(value))
            {
                Changed();
            }
        }

        public virtual void AddRange(IEnumerable<object> value)
        {
            // Snapshot taken before appending. Example: with Duplicates false and items [a],
            // adding [a, b] appends only b. The count goes from 1 to 2, and one event is emitted.
            var oldValue = new List<object>();
            oldValue.AddRange(Items);

            InnerAddRange(value);

            var doWork = oldValue.Count != Items.Count;

            if (!doWork)

            {
                for (var j = 0; j < oldValue.Count; j++)
                {
                    // Compares by reference, not by Equals.
                    if (oldValue[j] != Items[j])
                    {
                        doWork = true;
                        break;
                    }
                }
            }

            if (doWork)
            {
                Changed();
            }
        }

        public virtual void Assign(IEnumerable<object> value)
        {
            // value is enumerated by Count, by ElementAt and again by InnerAddRange, so it must
            // yield the same sequence each time. Assigning [a, b] over the same [a, b] instances
            // emits nothing.
            var doWork = value.Count() != _items.Count;

            if (!doWork)
            {
                for (var j = 0; j < _items.Count; j++)
                {
 
                    if (value.ElementAt(j) != _items[j])
                    {
                        doWork = true;

                        break;
                    }
                }
            }

            if (doWork)
            {
                _items.Clear();
                // Re-adding goes through InnerAdd, so repeats are dropped when Duplicates is false
                // and the list can end up shorter than value.
                InnerAddRange(value);
                Changed();
            }
        }

        public virtual void Remove(object value)
        {
            if (Items.Contains(value))
            {
                // List.Remove removes only the first equal occurrence.
                _items.Remove(value);
                Changed();
            }
        }

        public virtual void RemoveRange(IEnumerable<object> value)
        {
            if (_items.Intersect(value).Any())
            {
                // Except yields distinct elements, so repeats among the remaining items collapse
                // as well: [a, a, b] minus [b] gives [a]. Assign then emits once.
                var newItems = _items.Except(value).ToList();
                Assign(newItems);
            }
        }


        private void Changed()
        {
            EmitEvent(ValueChanged);
        }

        private bool InnerAdd(object value)
        {
            // Contains uses Equals, so an equal but distinct instance counts as already present.
            if (Duplicates || !Items.Contains(value))
            {
                _items.Add(value);
                return true;
            }

            return false;
        }

        private void InnerAddRange(IEnumerable<object> value)
        {
            foreach (var item in value)
            {
                InnerAdd(item);
            }
        }
}
