using System.Collections.Specialized;

namespace Welletec.Polynom.Engine.Core.Entity.Subscriptions
{
    /// <summary>
    /// A many-end collection changed; carries the change as collection-changed arguments.
    /// </summary>
    public class CollectionChangedEvent : Welletec.Polynom.Common.Subscriptions.Event
    {
        public CollectionChangedEvent(NotifyCollectionChangedEventArgs eventArgs)
        {
            EventArgs = eventArgs;
        }

        public NotifyCollectionChangedEventArgs EventArgs { get; }
    }
}
