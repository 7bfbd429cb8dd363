using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Read-only statistics entry; Count and Message can be read and trigger change events, but
    /// cannot be set.
    /// </summary>
    internal class StatisticItemImpl : ModelObjectImpl, IStatisticItemImpl
    {
        // Создание экземпляра класса и инициализация оболочки полномодельного объекта
        internal StatisticItemImpl(ObjectManager objectManager, IStatisticItem fullMdmStatisticItem)
            : base(objectManager, Meta.StatisticItem, fullMdmStatisticItem, true)
        {
            StatisticItem = fullMdmStatisticItem;
        }

        /// <summary>
        /// Оболочка полномодельного объекта
        /// </summary>
        public IStatisticItem StatisticItem { get; }

        #region Implementation Objects

        // Метод получения значения свойства объекта
        // в случае когда свойство не определено, возвращает false, value = определения типа свойства по умолчанию.
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.StatisticItem.Count.Match(index))
            {
                value = StatisticItem.Count;
                return true;
            }

            if (Meta.StatisticItem.Message.Match(index))
            {
                value = StatisticItem.Message;
                return true;
            }

            return false;
        }

        /// <summary>
        /// There are no writable members here, so every index the base rejects returns false,
        /// including Count and Message.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            return false;
        }

        /// <summary>
        /// Сигнал об изменении свойства в оболочке полномодельного объекта.
        /// </summary>
        /// <param name="publisher">Базовый интерфейс издателей соответствий интерфейсам подписки, отписки (<see cref="ISubscriber{TPublisher}"/>)</param>
        /// <param name="propertyName">Имя свойства, которое изменилось (PascalCase).</param>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Count and Message are forwarded so subscribed clients see updates even though they
            // cannot write these values.
            switch (propertyName)
            {
                case "Count":
                    EnqueuePropertyEvent(Meta.StatisticItem.Count);
                    break;
                case "Message":
                    EnqueuePropertyEvent(Meta.StatisticItem.Message);
                    break;
            }
        }

        #endregion
    }
}
