/*
 * Wraps a FullMdm text property value as an API object. Operations turn it into plain text or into
 * value data. Reads expose IsNull and Value, and no property is writable at this level. Each
 * override defers to the base first and returns false for indexes it does not recognise. Changes
 * reported by the wrapped value for IsNull or Value are queued as API property events.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    // Значение свойства "Текст".
    // Дополнительная информация:
    //   С объектами типа "Значение свойства "Текст"" в Системе можно выполнять следующие основные действия пользователя:
    //   Присваивать
    internal class RtfPropertyValueImpl : PropertyValueImpl, IRtfPropertyValueImpl
    {
        // Конструктор из FullMdm-объекта
        internal RtfPropertyValueImpl(ObjectManager objectManager, IRtfPropertyValue fullMdmRtfPropertyValue) : base(objectManager, Meta.RtfPropertyValue, fullMdmRtfPropertyValue)
        {
            RtfPropertyValue = fullMdmRtfPropertyValue;
        }

        // FullMdm-реализация
        public IRtfPropertyValue RtfPropertyValue { get; }

        // Выполняет асинхронную операцию.
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index)) return true;

            if (Meta.RtfPropertyValue.ToPlainText.Match(index))
            {
                // The plain-text string is handed straight to ReturnResult.
                return operationImpl.ReturnResult(RtfPropertyValue.ToPlainText());
            }

            if (Meta.RtfPropertyValue.ToValueData.Match(index))
            {
                // The value-data object passes through ObjectManager.GetApiObjectData before it is
                // returned, unlike the string above.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(RtfPropertyValue.ToValueData()));
            }

            return false;
        }

        // Получает значение указанного свойства.
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) return true;

            // IsNull and Value are read separately from the wrapped value. This method does not
            // derive one from the other.
            if (Meta.RtfPropertyValue.IsNull.Match(index))
            {
                value = RtfPropertyValue.IsNull;
                return true;
            }

            if (Meta.RtfPropertyValue.Value.Match(index))
            {
                value = RtfPropertyValue.Value;
                return true;
            }

            return false;
        }

        // Устанавливает значение указанного свойства.
        protected override bool SetValue(byte index, object value)
        {
            // No branch follows, so any index the base does not handle, including IsNull and
            // Value, returns false and cannot be set here.
            if (base.SetValue(index, value)) return true;

            return false;
        }

        // Обрабатывает событие об изменении свойства, публикует соответствующие события изменения свойств API-объектов.
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // nameof yields the bare member name, such as "IsNull", which is compared with the
            // name the wrapped object reports. Any other name adds no event here.
            if (propertyName == nameof(RtfPropertyValue.IsNull))
                EnqueuePropertyEvent(Meta.RtfPropertyValue.IsNull);
            else if (propertyName == nameof(RtfPropertyValue.Value))
                EnqueuePropertyEvent(Meta.RtfPropertyValue.Value);
        }
    }
}
