/*
 * Describes one change to a virtual tree element's children as a collection-changed event and
 * builds matching NotifyCollectionChangedEventArgs from its reason and item lists. AddEvent
 * prepares those args and queues the event after removing the last queued entry with the same
 * element and reason. Hierarchy changes are not queued at all.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView
{
    public class VirtualTreeViewEvent : CollectionChangedEvent
    {
        private readonly List<TreeElement> _oldItems = new List<TreeElement>();
        private readonly List<TreeElement> _newItems = new List<TreeElement>();

        public VirtualTreeViewEvent(TreeElement element, VirtualTreeViewEventReason reason) : base(null)
        {
            Element = element;
            Reason = reason;
        }

        public TreeElement Element { get; }
        /// <summary>
        /// Hides the base EventArgs. The base constructor receives null, and PrepareEventArgs fills
        /// this property.
        /// </summary>
        public new NotifyCollectionChangedEventArgs EventArgs { get; set; }
        public VirtualTreeViewEventReason Reason { get; }
        public IList<TreeElement> OldItems
        {
            // The getter returns a read-only view of the internal list. The setter clears that
            // list and copies the given items in, so the caller's list is not kept.
            get { return _oldItems.AsReadOnly(); }
            set
            {
                _oldItems.Clear();
                _oldItems.AddRange(value);
            }
        }

        public IList<TreeElement> NewItems
        {
            get { return _newItems.AsReadOnly(); }
            set
            {
                _newItems.Clear();
                _newItems.AddRange(value);
            }
        }

        private void PrepareEventArgs()
        {
            if (Reason == VirtualTreeViewEventReason.ChildrenOrderChanged)
            {
                // Order changes become a Reset and ChildrenChanged becomes a Replace over the
                // internal lists. Any other reason leaves EventArgs as it was.
                EventArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            }
            else if (Reason == VirtualTreeViewEventReason.ChildrenChanged)
            {
                EventArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, _newItems, _oldItems);
            }
        }

        internal static void AddEvent(VirtualTreeViewEvent @event, List<VirtualTreeViewEvent> events)
        {
            @event.PrepareEventArgs();
            if (@event.Reason != VirtualTreeViewEventReason.HierarchyChanged) // событие на изменение иерархии не вешаем
            {
                // Example: the queue [A:ChildrenChanged, B:ChildrenChanged] plus a new
                // A:ChildrenChanged becomes [B, new A]. Elements are matched with ==.
                var e = events.LastOrDefault(item => item.Element == @event.Element && item.Reason == @event.Reason);
                if (e != null)
                {
                    events.Remove(e);
                }

                events.Add(@event);
            }
        }

        public override string ToString()
        {
            return $"{Element.DisplayName} {Reason} children: {Element.Children.Count} -{OldItems.Count} +{NewItems.Count}";
        }
    }
}
