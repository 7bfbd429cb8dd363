/*
 * Exposes a wrapped binary property definition to the API's index-based dispatch. ExecuteOperation
 * and SetValue each let the base class try the byte index first. Only if the base declines do they
 * compare the index with this type's metadata entries. Returning false tells the caller the index
 * was not handled here. Operation handlers read positional parameters, validate any supplied owner
 * and contract, and call the wrapped definition. They return its result through
 * ObjectManager.GetApiObjectData, or ReturnVoid for the wide-operation overload.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class BinaryPropertyDefinitionImpl: PropertyDefinitionImpl, IBinaryPropertyDefinitionImpl
    {
        internal BinaryPropertyDefinitionImpl(ObjectManager objectManager, IBinaryPropertyDefinition fullMdmBinaryPropertyDefinition) :
                  base(objectManager, Meta.BinaryPropertyDefinition, fullMdmBinaryPropertyDefinition)
        {
            // Keeps the wrapped definition under its binary-specific interface so the handlers
            // below can call the Assign and Create members without casting.
            BinaryPropertyDefinition = fullMdmBinaryPropertyDefinition;
        }
        
        public IBinaryPropertyDefinition BinaryPropertyDefinition { get; }
        
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // An index matched by PropertyDefinitionImpl is finished there and never reaches the
            // checks below.
            if (base.ExecuteOperation(operationImpl, index))
                return true;
            
            if (Meta.BinaryPropertyDefinition.AssignBinaryPropertyValueByOwnerAndContractAndValue.Match(index))
            {
                // Owner and contract are optional: a null parameter skips validation and reaches
                // the wrapped call as null, while a non-null one is checked by EnsureValidOrNull
                // first.
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0); 
                owner?.EnsureValidOrNull("owner");
                var contract = operationImpl.GetParamImpl<IContractImpl>(1); 
                contract?.EnsureValidOrNull("contract");
                var value = operationImpl.GetParam<byte[]>(2);
                return operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                                        BinaryPropertyDefinition.AssignBinaryPropertyValue(
                                                                        owner?.PropertyValueOwner, contract?.Contract, value)));
            }
            if (Meta.BinaryPropertyDefinition.AssignBinaryPropertyValueByWideOperationAndOwnerAndContractAndValue.Match(index))
            {
                // The wide-operation overload shifts every parameter by one slot, so owner is read
                // from 1, contract from 2 and value from 3, and no object is returned.
                var wideOperation = operationImpl.GetParam<IWideOperation>(0); 
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1); 
                owner?.EnsureValidOrNull("owner");
                var contract = operationImpl.GetParamImpl<IContractImpl>(2); 
                contract?.EnsureValidOrNull("contract");
                var value = operationImpl.GetParam<byte[]>(3);
                BinaryPropertyDefinition.AssignBinaryPropertyValue(wideOperation, owner?.PropertyValueOwner, contract?.Contract, value);
                return operationImpl.ReturnVoid();
            }
            if (Meta.BinaryPropertyDefinition.AssignBinaryPropertyValueByOwnerAndContractAndData.Match(index))
            {
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0); 
                owner?.EnsureValidOrNull("owner");
                var contract = operationImpl.GetParamImpl<IContractImpl>(1); 
                contract?.EnsureValidOrNull("contract");
                var data = operationImpl.GetParam<ApiObjectData>(2);
                // The data parameter is resolved back to its BinaryPropertyValueImpl; if that
                // yields null or the wrapped value is not an IApiObject, the method returns false
                // and nothing is assigned.
                var dataImpl = ObjectManager.GetObjectImpl<BinaryPropertyValueImpl>(data);
                var dataFullMdm = dataImpl?.BinaryPropertyValue;
                if (dataFullMdm is not IApiObject dataEntity)
                    return false;
                
                dataEntity.EnsureValidOrNull("data");
                
                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        BinaryPropertyDefinition.AssignBinaryPropertyValue(owner?.PropertyValueOwner, 
                            contract?.Contract, dataFullMdm)));
            }
            // Builds standalone value data from raw bytes without involving any owner or contract.
            if (Meta.BinaryPropertyDefinition.CreateBinaryPropertyValueDataByValue.Match(index))
            {
                var value = operationImpl.GetParam<byte[]>(0);
                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        BinaryPropertyDefinition.CreateBinaryPropertyValueData(value)));
            }
            // No metadata entry matched, so the index is left for other handlers.
            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            // Name is matched against this definition's metadata, because the name member belongs
            // to an interface-level meta shared by several types.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.BinaryPropertyDefinition, index))
            {
                var oldValue = BinaryPropertyDefinition.Name;
                // The cast throws if value is neither a string nor null; an equal name skips the
                // setter but still counts as handled.
                var newValue = (string?)value;
                if (oldValue != newValue)
                    BinaryPropertyDefinition.Name = newValue;
                return true;
            }

            return false;
        }
        
    } 
}
