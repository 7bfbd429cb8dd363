/*
 * Presents the elements of an inner ElementCollection<TInner> that are also TOuter, as a filtered
 * view. Edits made through the view are forwarded to the inner collection, and the view's own list
 * changes only when the inner collection's CollChanged event reaches OnInnerCollChange, which
 * rebuilds it through the PureCollection Apply* methods. The inner collection must report
 * IsUnique, and the constructor subscribes to it.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Collections
{
    internal class SubsettedCollection<TOuter, TInner>
        : ElementCollection<TOuter>
        where TOuter : class, IModelElement
        where TInner : class, IModelElement
    {
        public ElementCollection<TInner> Collection { get; }

        public override TOuter this[int index]
        {
            get => base[index];
            // Replaces at the inner position of the element currently shown at this index, because
            // the view index and the inner index can differ.
            set => Collection[Collection.IndexOf(GetInner(this[index]))] = GetInner(value);
        }

        public SubsettedCollection(ElementCollection<TInner> collection)
            : base(collection.Model, true)
        {
            if (!collection.IsUnique)
            {
                throw new InvalidArgument(nameof(collection));
            }

            Collection = collection;
            // AddRange is not overridden, so this fills the view's own list without adding
            // anything to the inner collection; it runs before the subscription.
            AddRange(Collection.OfType<TOuter>());
            Collection.CollChanged += OnInnerCollChange;
        }

        ~SubsettedCollection()
        {
            Collection.CollChanged -= OnInnerCollChange;
        }

        /// <summary>
        /// Yields null when the element is not a TInner.
        /// </summary>
        private static TInner? GetInner(TOuter outer) => outer is TInner inner ? inner : null;

        public override void Add(TOuter obj) => Collection.Add(GetInner(obj));

        public override bool Remove(TOuter obj) => Collection.Remove(GetInner(obj));

        public override void RemoveAt(int index) => Remove(this[index]);

        public override void Clear()
        {
            // Remove touches only the inner collection, so Count falls only once the change
            // handler rebuilds this list; removing at 0 each time relies on that.
            while (Count > 0)
            {
                RemoveAt(0);
            }
        }

        public override void MoveItem(int srcIndex, int dstIndex)
        {
            if (srcIndex == dstIndex)
                return;

            // View indices are mapped to inner ones: inner [a, x, b, c] shows [a, b, c];
            // MoveItem(0, 2) moves inner 0 to 3, giving [x, b, c, a] and a view of [b, c, a].
            var oldIndex = Collection.IndexOf(GetInner(this[srcIndex]));
            var newIndex = Collection.IndexOf(GetInner(this[dstIndex]));

            Collection.MoveItem(oldIndex, newIndex);
        }

        private void OnInnerCollChange(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            // Reset and other actions are not handled, so they leave the view as it was.
            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    ApplyAddAction(Collection, eventArgs);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    ApplyRemoveAction(Collection, eventArgs);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    ApplyReplaceAction(Collection, eventArgs);
                    break;
                case NotifyCollectionChangedAction.Move:
                    ApplyMoveAction(Collection, eventArgs);
                    break;
            }
        }
    }
}
