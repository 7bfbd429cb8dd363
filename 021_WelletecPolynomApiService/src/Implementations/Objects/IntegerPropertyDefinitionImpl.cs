/*
 * Exposes an integer property definition from the wrapped model to API callers by acting on
 * requests that arrive as a byte index. ExecuteOperation and SetValue each let the base class try
 * the index first. Only when the base returns false do they test this type's own metadata entries,
 * one after another, and the first match handles the request. Operation parameters are read by
 * position from the SyncOverAsyncOperationImpl, and wrapper objects are unwrapped to their model
 * objects. Model results are turned back into ApiObjectData through the ObjectManager before they
 * are returned.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Metadata.Base;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Service.Implementations.Collections;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Engine.Core;
    using Welletec.Polynom.Engine.Runtimemodel;
    using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
    using Welletec.Polynom.Wrapper.Properties;
    using Welletec.Polynom.Wrapper.Tickets;

    internal class IntegerPropertyDefinitionImpl : PropertyDefinitionImpl, IIntegerPropertyDefinitionImpl
    {
        internal IntegerPropertyDefinitionImpl(ObjectManager objectManager, IIntegerPropertyDefinition fullMdmIntegerPropertyDefinition) : base(objectManager, Meta.IntegerPropertyDefinition, fullMdmIntegerPropertyDefinition)
        {
            // Holds the same object passed to the base constructor, typed as
            // IIntegerPropertyDefinition so the integer-specific members can be called without a
            // cast.
            IntegerPropertyDefinition = fullMdmIntegerPropertyDefinition;
        }

        public IIntegerPropertyDefinition IntegerPropertyDefinition {get;}

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // The base class gets the first chance; an index it handles never reaches the checks
            // below.
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            // Parameter layout for this overload: owner at position 0, contract at 1, the int
            // value at 2.
            if (Meta.IntegerPropertyDefinition.AssignIntegerPropertyValueByOwnerAndContractAndValue.Match(index))
            {
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                // A null owner is allowed and passed on as null; only a non-null owner is checked
                // with EnsureValidOrNull.
                if (owner != null)
                {
                    owner.EnsureValidOrNull("owner");
                }
                var contract = operationImpl.GetParamImpl<IContractImpl>(1);
                if (contract != null)
                {
                    contract.EnsureValidOrNull("contract");
                }
                var value = operationImpl.GetParam<int>(2);
                // The null-conditional accesses hand null to the model when owner or contract was
                // not supplied, and the created value comes back as ApiObjectData.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(IntegerPropertyDefinition.AssignIntegerPropertyValue(owner?.PropertyValueOwner, contract?.Contract, value)));
            }

            // Same assignment with a wide operation in front, so every other parameter moves up
            // one position; the model call returns nothing, hence ReturnVoid.
            if (Meta.IntegerPropertyDefinition.AssignIntegerPropertyValueByWideOperationAndOwnerAndContractAndValue.Match(index))
            {
                // Read with GetParam rather than GetParamImpl, so the wide operation is passed on
                // as received, without unwrapping or a validity check.
                var wideOperation = operationImpl.GetParam<IWideOperation>(0);
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
                if (owner != null)
                {
                    owner.EnsureValidOrNull("owner");
                }
                var contract = operationImpl.GetParamImpl<IContractImpl>(2);
                if (contract != null)
                {
                    contract.EnsureValidOrNull("contract");
                }
                var value = operationImpl.GetParam<int>(3);
                IntegerPropertyDefinition.AssignIntegerPropertyValue(wideOperation, owner?.PropertyValueOwner, contract?.Contract, value);
                return operationImpl.ReturnVoid();
            }

            if (Meta.IntegerPropertyDefinition.AssignIntegerPropertyValueByOwnerAndContractAndData.Match(index))
            {
                var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                if (owner != null)
                {
                    owner.EnsureValidOrNull("owner");
                }
                var contract = operationImpl.GetParamImpl<IContractImpl>(1);
                if (contract != null)
                {
                    contract.EnsureValidOrNull("contract");
                }
                var apiData = operationImpl.GetParam<ApiObjectData>(2);
                // The incoming ApiObjectData is resolved to its IntegerPropertyValueImpl; if
                // nothing resolves, the null-conditional yields a null data value.
                var data = ObjectManager.GetObjectImpl<IntegerPropertyValueImpl>(apiData, true)?.IntegerPropertyValue;
                // The type pattern fails on null, so a missing data value skips the check and goes
                // to the model as null.
                if (data is IApiObject dataAsApiObject)
                {
                    dataAsApiObject.EnsureValidOrNull("data");
                }
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(IntegerPropertyDefinition.AssignIntegerPropertyValue(owner?.PropertyValueOwner, contract?.Contract, data)));
            }

            // Factory operation: builds integer value data from the int alone, with no owner or
            // contract involved.
            if (Meta.IntegerPropertyDefinition.CreateIntegerPropertyValueDataByValue.Match(index))
            {
                var value = operationImpl.GetParam<int>(0);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(IntegerPropertyDefinition.CreateIntegerPropertyValueData(value)));
            }

            // False tells the caller that this index belongs to neither this class nor its base.
            return false;
        }

        /// <inheritdoc/>
        protected override bool SetValue(byte index, object? value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            // Name is declared on a shared interface entry, so the match also takes this type's
            // metadata to resolve the index.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.IntegerPropertyDefinition, index))
            {
                var oldValue = IntegerPropertyDefinition.Name;
                // The cast accepts null, so a null write is passed to the model as a null name.
                var newValue = (string?)value;
                // The setter runs only on a real change (string != compares by value). A write of
                // the same name still returns true, as handled.
                if (oldValue != newValue)
                {
                    IntegerPropertyDefinition.Name = newValue;
                }
                return true;
            }

            return false;
        }
    }
}
