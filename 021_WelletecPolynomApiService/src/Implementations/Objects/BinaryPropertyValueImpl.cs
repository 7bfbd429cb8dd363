/*
 * Exposes a wrapped binary property value to the API's index-based dispatch on top of
 * RawPropertyValueImpl. ExecuteOperation lets the base try the index first, then answers
 * ToValueData by converting the wrapped value's data form through ObjectManager.GetApiObjectData.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class BinaryPropertyValueImpl: RawPropertyValueImpl, IBinaryPropertyValueImpl
    {
        internal BinaryPropertyValueImpl(ObjectManager objectManager, IBinaryPropertyValue fullMdmBinaryPropertyValue) : 
                                            base(objectManager, Meta.BinaryPropertyValue, fullMdmBinaryPropertyValue)
        {
            BinaryPropertyValue = fullMdmBinaryPropertyValue;
        }

        public IBinaryPropertyValue BinaryPropertyValue { get; }

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;
            
            // The value's data form is produced by the wrapped object and returned as
            // ApiObjectData, the same shape the other operation results use.
            if (Meta.BinaryPropertyValue.ToValueData.Match(index))
            {
                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        BinaryPropertyValue.ToValueData()));
            }
            
            return false;
        }

        /// <summary>
        /// No writable members are added here, so every index is either handled by the base or
        /// reported unhandled with false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            return false;
        }
    }
}
