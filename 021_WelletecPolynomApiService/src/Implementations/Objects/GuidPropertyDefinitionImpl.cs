/*
 * Dispatches operations on a GUID property definition by metadata index. Each matched overload
 * reads its parameters by position from the operation and validates any object parameters that
 * were supplied. It then calls the matching method on the wrapped definition and returns the
 * result as API object data. Writes of Name are handled here, while GetValue is not overridden, so
 * reads come from the base class.
 */
using System;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class GuidPropertyDefinitionImpl : PropertyDefinitionImpl, IGuidPropertyDefinitionImpl
    {
        internal GuidPropertyDefinitionImpl(ObjectManager objectManager, Welletec.Polynom.Api.IGuidPropertyDefinition fullMdmGuidPropertyDefinition)
            : base(objectManager, Meta.GuidPropertyDefinition, fullMdmGuidPropertyDefinition)
        {
            GuidPropertyDefinition = fullMdmGuidPropertyDefinition;
        }
        public Welletec.Polynom.Api.IGuidPropertyDefinition GuidPropertyDefinition { get; }
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            // Parameter order is 0 owner, 1 contract, 2 Guid value. Owner and contract may be
            // null, and only non-null ones are validated, with nameof supplying the parameter
            // name.
            if (Meta.GuidPropertyDefinition.AssignGuidPropertyValueByOwnerAndContractAndValue.Match(index))
            {
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                owner?.EnsureValidOrNull(nameof(owner));
                var contract = operationImpl.GetParamImpl<IContractImpl>(1);
                contract?.EnsureValidOrNull(nameof(contract));
                var value = operationImpl.GetParam<Guid>(2);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(GuidPropertyDefinition.AssignGuidPropertyValue(owner?.PropertyValueOwner, contract?.Contract, value)));
            }
            
            // This variant takes a wide operation first, so the other parameters shift by one:
            // owner at 1, contract at 2, value at 3. The assignment result is discarded and only
            // completion is returned.
            if (Meta.GuidPropertyDefinition.AssignGuidPropertyValueByWideOperationAndOwnerAndContractAndValue.Match(index))
            {
                var wideOperation = operationImpl.GetParam<Welletec.Polynom.Api.IWideOperation>(0);
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
                owner?.EnsureValidOrNull(nameof(owner));
                var contract = operationImpl.GetParamImpl<IContractImpl>(2);
                contract?.EnsureValidOrNull(nameof(contract));
                var value = operationImpl.GetParam<Guid>(3);
                GuidPropertyDefinition.AssignGuidPropertyValue(wideOperation, owner?.PropertyValueOwner, contract?.Contract, value);
                return operationImpl.ReturnVoid();
            }
            
            // Here the value arrives as ApiObjectData at position 2. It is resolved to a
            // GuidPropertyValueImpl, and that object's wrapped value is used as
            // IGuidPropertyValueData; when nothing resolves, null is passed on.
            if (Meta.GuidPropertyDefinition.AssignGuidPropertyValueByOwnerAndContractAndData.Match(index))
            {
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                owner?.EnsureValidOrNull(nameof(owner));
                var contract = operationImpl.GetParamImpl<IContractImpl>(1);
                contract?.EnsureValidOrNull(nameof(contract));
                var data = operationImpl.GetParam<ApiObjectData>(2);
                Welletec.Polynom.Api.IGuidPropertyValueData? value = ObjectManager.GetObjectImpl<GuidPropertyValueImpl>(data, true)?.GuidPropertyValue;
                // Validation runs only when the resolved value is also an IApiObject. It is
                // reported under the name data because that is the parameter the caller sent.
                if (value is Welletec.Polynom.Api.IApiObject valueImpl)
                {
                    valueImpl.EnsureValidOrNull(nameof(data));
                }
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(GuidPropertyDefinition.AssignGuidPropertyValue(owner?.PropertyValueOwner, contract?.Contract, value)));
            }
            
            // Only parameter 0, a Guid, is read, and the created value data is returned converted
            // to API object data.
            if (Meta.GuidPropertyDefinition.CreateGuidPropertyValueDataByValue.Match(index))
            {
                var value = operationImpl.GetParam<Guid>(0);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(GuidPropertyDefinition.CreateGuidPropertyValueData(value)));
            }
            
            return false;
        }
        protected override bool SetValue(byte index, object? value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            // Name is an interface-level metadata member, so it is matched together with
            // Meta.GuidPropertyDefinition to find this type's index. The value is cast to string
            // and written only when it differs.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.GuidPropertyDefinition, index))
            {
                if (GuidPropertyDefinition.Name != (string)value)
                {
                    GuidPropertyDefinition.Name = (string)value;
                }
                return true;
            }
            return false;
        }
    }
}
