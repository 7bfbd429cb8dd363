/*
 * Exposes the single string Value of a wrapped simple row property definition item to the API
 * layer, on top of what RowPropertyDefinitionItemImpl already handles. Every override defers to
 * the base first and only then checks the Value index from Meta.SimpleRowPropertyDefinitionItem,
 * so inherited members take precedence. The class is abstract, so concrete item kinds derive from
 * it and supply the ApiObjectMeta passed to the constructor.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal abstract class SimpleRowPropertyDefinitionItemImpl : RowPropertyDefinitionItemImpl, ISimpleRowPropertyDefinitionItemImpl
    {
        // Создание экземпляра класса и инициализация оболочки полномодельного объекта
        internal SimpleRowPropertyDefinitionItemImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, ISimpleRowPropertyDefinitionItem fullMdmSimpleRowPropertyDefinitionItem)
            : base(objectManager, apiObjectMeta, fullMdmSimpleRowPropertyDefinitionItem)
        {
            SimpleRowPropertyDefinitionItem = fullMdmSimpleRowPropertyDefinitionItem;
        }

        /// <summary>
        /// Оболочка полномодельного объекта
        /// </summary>
        public ISimpleRowPropertyDefinitionItem SimpleRowPropertyDefinitionItem { get; }

        #region Implementation IImplementation

        /// <summary>
        /// Adds no operations of its own; any index the base does not handle yields false.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            return false;
        }

        // Метод получения значения свойства объекта
        // в случае когда свойство не определено, возвращает false, value = определения типа свойства по умолчанию.
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.SimpleRowPropertyDefinitionItem.Value.Match(index))
            {
                // Returned as the plain string with no ApiObjectData conversion, matching the
                // string cast used when writing.
                value = SimpleRowPropertyDefinitionItem.Value;
                return true;
            }

            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.SimpleRowPropertyDefinitionItem.Value.Match(index))
            {
                // A non-string value throws InvalidCastException, while null passes the cast.
                // String inequality compares content, so writing the same text again skips the
                // setter.
                string v = (string)value;
                if (SimpleRowPropertyDefinitionItem.Value != v)
                    SimpleRowPropertyDefinitionItem.Value = v;
                return true;
            }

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

            // Only the Value change is forwarded as a property event; other names are handled by
            // the base call alone.
            switch (propertyName)
            {
                case "Value":
                    EnqueuePropertyEvent(Meta.SimpleRowPropertyDefinitionItem.Value);
                    break;
            }
        }

        #endregion
    }
}
