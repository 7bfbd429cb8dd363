using Welletec.Polynom.Engine.Concurrency.Package;

namespace Welletec.Polynom.Engine.Core.Entity.Subscriptions
{
    /// <summary>
    /// Событие изменения владельца ресурса.
    /// </summary>
    public class RightChangedEvent : Welletec.Polynom.Common.Subscriptions.Event
    {
        /// <summary>
        /// Задает новое право.
        /// </summary>
        public Right NewRight;
        
        /// <summary>
        /// Задает старое право.
        /// </summary>
        public Right OldRight;
        
        /// <summary>
        /// Leaves both rights at their defaults, for callers that assign the fields afterwards.
        /// </summary>
        public RightChangedEvent()
        {
        }

        /// <summary>
        /// The rights are public fields and can change after construction.
        /// </summary>
        public RightChangedEvent(Right oldRight, Right newRight)
        {
            OldRight = oldRight;
            NewRight = newRight;
        }
    }
}
