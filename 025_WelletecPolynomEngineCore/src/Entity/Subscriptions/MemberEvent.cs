using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Subscriptions
{
    /// <summary>
    /// Базовый класс события изменения значения члена объекта.
    /// </summary>
    public abstract class MemberEvent : Event
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        protected MemberEvent(IRunTimeClassifierMember member)
        {
            // Member may be null; it is stored as passed.
            Member = member;
        }

        /// <summary>
        /// Член объекта, вызвавший событие.
        /// </summary>
        public IRunTimeClassifierMember Member { get; }
    }
}
