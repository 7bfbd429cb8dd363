/*
 * Exposes an MDM enumeration property value with a description and a true/false value to the
 * object API, on top of the enum-with-description base class. Each override first lets the base
 * class handle the member index and only checks its own members when the base returns false.
 * Reading Value and running the ToValueData operation both convert MDM objects to API data through
 * the ObjectManager. An MDM change notification for Value is turned into a queued property event.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Interface = Welletec.Polynom.Api.Service.Implementations.Interfaces.IEnumBoolPropertyValueImpl;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Значение свойства-перечисления с описанием (значения true или false) в диаграмме объектов.
    /// </summary>
    internal class EnumBoolPropertyValueImpl : EnumWithDescriptionPropertyValueImpl, Interface
    {
        /// <summary>
        /// Значение свойства-перечисления с описанием (значения true или false) в диаграмме объектов.
        /// </summary>
        /// <param name="objectManager">Кеш.</param>
        /// <param name="fullMdmEnumBoolPropertyValue">Обертка над MDM значения свойства-перечисления с описанием в диаграмме объектов.</param>
        internal EnumBoolPropertyValueImpl(ObjectManager objectManager, IEnumBoolPropertyValue fullMdmEnumBoolPropertyValue)
            : base(objectManager, Meta.EnumBoolPropertyValue, fullMdmEnumBoolPropertyValue)
        {
            // The base receives the same wrapper under a broader type, so this typed copy is what
            // gives access to the enum-bool members.
            EnumBoolPropertyValue = fullMdmEnumBoolPropertyValue;
        }

        /// <see cref="Interface.EnumBoolPropertyValue"/>
        public IEnumBoolPropertyValue EnumBoolPropertyValue { get; }

        /// <see cref="IEnumBoolPropertyValueImpl.ExecuteOperation"/>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Base members are matched first, so an index that belongs to a base member is never
            // checked against this class's metadata.
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            // Gives false when the index is not ToValueData; otherwise the outcome is whatever
            // ReturnResult returns for the converted data.
            return Meta.EnumBoolPropertyValue.ToValueData.Match(index)
                && operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumBoolPropertyValue.ToValueData()));
        }

        /// <see cref="IEnumWithDescriptionPropertyValueImpl.GetValue"/>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.EnumBoolPropertyValue.Value.Match(index))
            {
                // Value is converted through the ObjectManager into API object data rather than
                // returned as the raw MDM object.
                value = ObjectManager.GetApiObjectData(EnumBoolPropertyValue.Value);
                return true;
            }

            return false;
        }

        /// <see cref="IEnumWithDescriptionPropertyValueImpl.SetValue"/>
        protected override bool SetValue(byte index, object value)
        {
            // Only base-class members can be written here; this class adds no writable member.
            if (base.SetValue(index, value))
                return true;

            // An index the base does not claim is reported as not handled.
            return false;
        }

        /// <see cref="EnumWithDescriptionPropertyValueImpl.ProcessPropertyChangedEvent"/>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // The base runs first, so its own property events are queued before any event added
            // here.
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                // Any property name other than Value produces no extra event at this level.
                case nameof(IEnumBoolPropertyValue.Value):
                {
                    EnqueuePropertyEvent(Meta.EnumBoolPropertyValue.Value);
                    break;
                }
            }
        }
    }
}
