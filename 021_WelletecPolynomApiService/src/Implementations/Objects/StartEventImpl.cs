/*
 * Wraps a start event instance for the API layer; apart from the typed StartEvent reference it
 * adds nothing, so member access and operations are handled by BusinessProcessItemImpl.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class StartEventImpl : BusinessProcessItemImpl, IStartEventImpl
    {
        // Создание экземпляра класса и инициализация оболочки полномодельного объекта
        internal StartEventImpl(ObjectManager objectManager, IStartEvent fullMdmStartEvent)
            : base(objectManager, Meta.StartEvent, fullMdmStartEvent)
        {
            StartEvent = fullMdmStartEvent;
        }

        /// <summary>
        /// Оболочка полномодельного объекта
        /// </summary>
        public IStartEvent StartEvent { get; }

        #region Implementation Objects

        protected override bool SetValue(byte index, object value)
        {
            // Writes are accepted only when the base handles the index; otherwise false reports it
            // as unknown.
            if (base.SetValue(index, value))
                return true;

            return false;
        }

        #endregion
    }
}
