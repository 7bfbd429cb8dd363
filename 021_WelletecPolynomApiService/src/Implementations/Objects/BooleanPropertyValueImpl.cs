/*
 * Exposes a wrapped boolean property value to the API. It answers the ToValueData operation and
 * serves reads of Value. It also turns change notifications on the wrapped Value into metadata
 * property events. Each override lets the base class go first and only handles indices or names
 * the base left alone.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class BooleanPropertyValueImpl : PropertyValueImpl, IBooleanPropertyValueImpl
    {
        internal BooleanPropertyValueImpl(ObjectManager objectManager, IBooleanPropertyValue fullMdmBooleanPropertyValue) : 
                                                base(objectManager, Meta.BooleanPropertyValue, fullMdmBooleanPropertyValue)
        {
            BooleanPropertyValue = fullMdmBooleanPropertyValue;
        }

        public IBooleanPropertyValue BooleanPropertyValue { get; }

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            // Returns the wrapped value's data form, converted to ApiObjectData for the caller.
            if (Meta.BooleanPropertyValue.ToValueData.Match(index))
            {
                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(BooleanPropertyValue.ToValueData()));
            }

            return false;
        }

        protected override bool GetValue(byte index, out object? value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.BooleanPropertyValue.Value.Match(index))
            {
                // Value is read through the IBooleanPropertyValueData view of the wrapped object;
                // the explicit cast fails at run time if the object does not implement that
                // interface.
                value = ((IBooleanPropertyValueData)BooleanPropertyValue).Value;
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Value has no setter branch, so writes to it fall through to false unless the base
        /// handles them.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;
            
            return false;
        }
        
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            // The name is compared with nameof, so the match follows the wrapped property's name;
            // other names get only the base processing.
            if (propertyName == nameof(BooleanPropertyValue.Value))
                EnqueuePropertyEvent(Meta.BooleanPropertyValue.Value);
        }
    }
}
