using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Subscriptions
{
    /// <summary>
    /// Событие изменения статуса объекта.
    /// </summary>
    public class StateChangedEvent : Welletec.Polynom.Common.Subscriptions.Event
    {
        /// <summary>
        /// Конструктор класса. 
        /// </summary>
        /// <param name="oldState">старое состояние</param>
        /// <param name="newState">новое состояние</param>
        public StateChangedEvent(ObjectState oldState, ObjectState newState)
        {
            // Order matters: IsUnimportantStateChangedEvent depends on which state is old and
            // which is new.
            OldState = oldState;
            NewState = newState;
        }
        
        /// <summary>
        /// Получить старое состояние. 
        /// </summary>
        public ObjectState OldState { get; }
        
        /// <summary>
        /// Получить новое состояние. 
        /// </summary>
        public ObjectState NewState { get; }
    }
}
