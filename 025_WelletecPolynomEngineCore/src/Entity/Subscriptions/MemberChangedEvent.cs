/*
 * Event for a change to one member of an object; it can also carry
 * NotifyCollectionChangedEventArgs, which stays null when none is given.
 */
using System.Collections.Specialized;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Subscriptions
{
    /// <summary>
    /// Событие изменения члена объекта.
    /// </summary>
    public class MemberChangedEvent : MemberEvent
    {
        public MemberChangedEvent(IRunTimeClassifierMember member, NotifyCollectionChangedEventArgs eventArgs = null)
            : base(member)
        {
            EventArgs = eventArgs;
        }

        /// <summary>
        /// Аргументы события изменения коллекции.
        /// </summary>
        public NotifyCollectionChangedEventArgs EventArgs { get; }

        /// <summary>
        /// The text shows only the event type and the member, never the collection change details.
        /// </summary>
        public override string ToString()
            => $"{nameof(MemberChangedEvent)}({Member})";
    }
}
