/*
 * Exposes a string-enum property value from the wrapped model to the API layer, adding to its base
 * one operation that converts the value to value data, one readable Value member and one change
 * notification. Each lookup defers to the base first, and anything this class returns goes through
 * ObjectManager as transport data. When the wrapped object reports a change to Value, the matching
 * metadata event is queued after the base has processed the same notification.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class EnumStringPropertyValueImpl : EnumWithDescriptionPropertyValueImpl, IEnumStringPropertyValueImpl
    {
        internal EnumStringPropertyValueImpl(ObjectManager objectManager, IEnumStringPropertyValue fullMdmEnumStringPropertyValue)
                                                               : base(objectManager, Meta.EnumStringPropertyValue, fullMdmEnumStringPropertyValue)
        {
            EnumStringPropertyValue = fullMdmEnumStringPropertyValue;
        }
        
        public IEnumStringPropertyValue EnumStringPropertyValue { get; }
        
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }
            if (Meta.EnumStringPropertyValue.ToValueData.Match(index))
            {
                // The value data from the wrapped model is converted to transport form before
                // being recorded as the result.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumStringPropertyValue.ToValueData()));
            }
            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }
            if (Meta.EnumStringPropertyValue.Value.Match(index))
            {
                // Value is converted through ObjectManager rather than returned raw, so readers
                // receive transport data.
                value = ObjectManager.GetApiObjectData(EnumStringPropertyValue.Value);
                return true;
            }
            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }
            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            // Comparing against nameof keeps this check in step with the wrapped interface's
            // member name.
            if (propertyName == nameof(EnumStringPropertyValue.Value))
            {
                EnqueuePropertyEvent(Meta.EnumStringPropertyValue.Value);
            }
        }
    }
}
