using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Server-side adapter for a binary property definition; dispatches client operations by index
    /// and falls back to the base class first.
    /// </summary>
    internal class ImagePropertyDefinitionImpl: PropertyDefinitionImpl, IImagePropertyDefinitionImpl
    {
        internal ImagePropertyDefinitionImpl(ObjectManager objectManager, IImagePropertyDefinition fullMdmImagePropertyDefinition) :
                  base(objectManager, Meta.ImagePropertyDefinition, fullMdmImagePropertyDefinition)
        {
            ImagePropertyDefinition = fullMdmImagePropertyDefinition;
        }
        
        public IImagePropertyDefinition ImagePropertyDefinition { get; }
        
        /// <summary>
        /// Returns true only when an operation matched and its result was written; false tells the
        /// caller no handler in this chain knows the index.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Base operations are tried first, so an index shared with the base is never handled
            // here.
            if (base.ExecuteOperation(operationImpl, index))
                return true;
            
            if (Meta.ImagePropertyDefinition.AssignImagePropertyValueByOwnerAndContractAndValue.Match(index))
            {
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0); 
                // A null owner is passed through as null; only a non-null owner is checked for
                // validity.
                owner?.EnsureValidOrNull("owner");
                var contract = operationImpl.GetParamImpl<IContractImpl>(1); 
                contract?.EnsureValidOrNull("contract");
                var value = operationImpl.GetParam<byte[]>(2);
                // The assigned value is returned to the client as API object data, unlike the
                // wide-operation variant, which returns nothing.
                return operationImpl.ReturnResult(
                        ObjectManager.GetApiObjectData(
                                        ImagePropertyDefinition.AssignImagePropertyValue(
                                                                        owner?.PropertyValueOwner, contract?.Contract, value)));
            }
            // The wide operation comes in as a plain parameter, not an adapter, so it gets no
            // validity check here.
            if (Meta.ImagePropertyDefinition.AssignImagePropertyValueByWideOperationAndOwnerAndContractAndValue.Match(index))
            {
                var wideOperation = operationImpl.GetParam<IWideOperation>(0); 
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1); 
                owner?.EnsureValidOrNull("owner");
                var contract = operationImpl.GetParamImpl<IContractImpl>(2); 
                contract?.EnsureValidOrNull("contract");
                var value = operationImpl.GetParam<byte[]>(3);
                ImagePropertyDefinition.AssignImagePropertyValue(wideOperation, owner?.PropertyValueOwner, contract?.Contract, value);
                return operationImpl.ReturnVoid();
            }
            if (Meta.ImagePropertyDefinition.AssignImagePropertyValueByOwnerAndContractAndData.Match(index))
            {
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0); 
                owner?.EnsureValidOrNull("owner");
                var contract = operationImpl.GetParamImpl<IContractImpl>(1); 
                contract?.EnsureValidOrNull("contract");
                var data = operationImpl.GetParam<ApiObjectData>(2);
                // Unlike the boolean definition, the lookup does not pass a second argument, and a
                // missing or non-API data object ends the dispatch with false.
                var dataImpl = ObjectManager.GetObjectImpl<ImagePropertyValueImpl>(data);
                var dataFullMdm = dataImpl?.ImagePropertyValue;
                // Only data that is also an API object goes on; anything else reports the
                // operation as unmatched.
                if (dataFullMdm is not IApiObject dataEntity)
                    return false;
                
                dataEntity.EnsureValidOrNull("data");
                
                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        ImagePropertyDefinition.AssignImagePropertyValue(owner?.PropertyValueOwner, 
                            contract?.Contract, dataFullMdm)));
            }
            if (Meta.ImagePropertyDefinition.CreateImagePropertyValueDataByValue.Match(index))
            {
                var value = operationImpl.GetParam<byte[]>(0);
                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        ImagePropertyDefinition.CreateImagePropertyValueData(value)));
            }
            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            // The name index is matched against this definition's metadata, so the base handler
            // must not have claimed it first.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.ImagePropertyDefinition, index))
            {
                var oldValue = ImagePropertyDefinition.Name;
                var newValue = (string?)value;
                // The setter is skipped when the name is unchanged, which avoids a redundant write
                // and any change notification it would raise.
                if (oldValue != newValue)
                    ImagePropertyDefinition.Name = newValue;
                return true;
            }

            return false;
        }
        
    } 
}
