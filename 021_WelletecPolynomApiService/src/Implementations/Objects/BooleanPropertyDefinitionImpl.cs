/*
 * Exposes a wrapped boolean property definition to the API's index-based dispatch.
 * ExecuteOperation and SetValue first let PropertyDefinitionImpl handle the byte index, then test
 * this type's metadata entries in turn. Assign operations read positional parameters, validate a
 * supplied owner and contract, and delegate to the wrapped definition. Object results go back as
 * ApiObjectData, and the wide-operation overload returns nothing.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class BooleanPropertyDefinitionImpl: PropertyDefinitionImpl, IBooleanPropertyDefinitionImpl
    {
        internal BooleanPropertyDefinitionImpl(ObjectManager objectManager, IBooleanPropertyDefinition fullMdmBooleanPropertyDefinition) :
                  base(objectManager, Meta.BooleanPropertyDefinition, fullMdmBooleanPropertyDefinition)
        {
            // Keeps the wrapped definition typed as its boolean interface so the Assign and Create
            // members below need no cast.
            BooleanPropertyDefinition = fullMdmBooleanPropertyDefinition;
        }
        
        public IBooleanPropertyDefinition BooleanPropertyDefinition { get; }
        
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // A base match ends the call, so this type's entries are only consulted for indices
            // the base does not own.
            if (base.ExecuteOperation(operationImpl, index))
                return true;
            
            if (Meta.BooleanPropertyDefinition.AssignBooleanPropertyValueByOwnerAndContractAndValue.Match(index))
            {
                // A null owner or contract skips validation and is forwarded as null; a non-null
                // one must pass EnsureValidOrNull before the wrapped call.
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0); 
                owner?.EnsureValidOrNull("owner");
                var contract = operationImpl.GetParamImpl<IContractImpl>(1); 
                contract?.EnsureValidOrNull("contract");
                // The value arrives as a plain bool at position 2, after owner and contract.
                var value = operationImpl.GetParam<bool>(2);
                return operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                                        BooleanPropertyDefinition.AssignBooleanPropertyValue(
                                                                        owner?.PropertyValueOwner, contract?.Contract, value)));
            }
            if (Meta.BooleanPropertyDefinition.AssignBooleanPropertyValueByWideOperationAndOwnerAndContractAndValue.Match(index))
            {
                // Here the wide operation takes slot 0, moving owner, contract and value to slots
                // 1, 2 and 3; the assignment result is not returned.
                var wideOperation = operationImpl.GetParam<IWideOperation>(0); 
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1); 
                owner?.EnsureValidOrNull("owner");
                var contract = operationImpl.GetParamImpl<IContractImpl>(2); 
                contract?.EnsureValidOrNull("contract");
                var value = operationImpl.GetParam<bool>(3);
                BooleanPropertyDefinition.AssignBooleanPropertyValue(wideOperation, owner?.PropertyValueOwner, contract?.Contract, value);
                return operationImpl.ReturnVoid();
            }
            if (Meta.BooleanPropertyDefinition.AssignBooleanPropertyValueByOwnerAndContractAndData.Match(index))
            {
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0); 
                owner?.EnsureValidOrNull("owner");
                var contract = operationImpl.GetParamImpl<IContractImpl>(1); 
                contract?.EnsureValidOrNull("contract");
                var data = operationImpl.GetParam<ApiObjectData>(2);
                // Unlike the binary variant, the lookup passes true and a failed resolution does
                // not abort: validation is skipped and dataFullMdm, possibly null, goes straight
                // to AssignBooleanPropertyValue.
                var dataImpl = ObjectManager.GetObjectImpl<BooleanPropertyValueImpl>(data, true);
                IBooleanPropertyValueData? dataFullMdm = dataImpl?.BooleanPropertyValue;
                if (dataFullMdm is IApiObject dataEntity)
                    dataEntity.EnsureValidOrNull("data");
                
                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        BooleanPropertyDefinition.AssignBooleanPropertyValue(owner?.PropertyValueOwner, 
                            contract?.Contract, dataFullMdm)));
            }
            // Creates value data from a bool alone, with no owner or contract.
            if (Meta.BooleanPropertyDefinition.CreateBooleanPropertyValueDataByValue.Match(index))
            {
                var value = operationImpl.GetParam<bool>(0);
                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        BooleanPropertyDefinition.CreateBooleanPropertyValueData(value)));
            }
            // Unmatched indices return false so callers can treat them as unsupported.
            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            // Name is resolved against this definition's metadata because the name member comes
            // from a shared interface meta.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.BooleanPropertyDefinition, index))
            {
                var oldValue = BooleanPropertyDefinition.Name;
                // A non-string value makes the cast throw; an unchanged name skips the setter yet
                // still returns true.
                var newValue = (string?)value;
                if (oldValue != newValue)
                    BooleanPropertyDefinition.Name = newValue;
                return true;
            }

            return false;
        }
        
    } 
}
