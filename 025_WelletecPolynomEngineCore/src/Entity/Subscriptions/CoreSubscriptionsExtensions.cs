using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Entity.Object.Member;
using Welletec.Polynom.Engine.Core.Interfaces.Private;

namespace Welletec.Polynom.Engine.Core.Entity.Subscriptions
{
    /// <summary>
    /// Расширения для подписок Ядра.
    /// </summary>
    public static class CoreSubscriptionsExtensions
    {
        /// <summary>
        /// Получить право.
        /// </summary>
        internal static Right Right(this ICoreObjectMember member) => ((CoreObjectMember)member).Right;

        /// <summary>
        /// Возвращает признак, что событие является малозначительным событием смены статуса.
        /// </summary>
        /// <param name="event">событие.</param>
        /// <returns>true, если это  <see cref="StateChangedEvent"/> между неважными состояниями.</returns>
        public static bool IsUnimportantStateChangedEvent(this Event @event)
        {
            // Any event other than StateChangedEvent is never unimportant.
            var changedEvent = @event as StateChangedEvent;
            if (changedEvent == null)
            {
                return false;
            }

            // Any transition into or out of Locked counts as unimportant, whatever the other state
            // is.
            if (changedEvent.OldState == Common.Interfaces.ObjectState.Locked
                || changedEvent.NewState == Common.Interfaces.ObjectState.Locked)
            {
                return true;
            }

            // Only the Gotten to Replicated direction is unimportant; Replicated to Gotten is
            // still reported.
            if (changedEvent.OldState == Common.Interfaces.ObjectState.Gotten
                && changedEvent.NewState == Common.Interfaces.ObjectState.Replicated)
            {
                return true;
            }

            return false;
        }
    }
}
