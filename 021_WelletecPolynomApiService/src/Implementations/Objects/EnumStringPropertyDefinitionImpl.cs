/*
 * Exposes a string-valued enum property definition from the wrapped model to API operations.
 * ExecuteOperation matches an incoming operation index against metadata entries, reads positional
 * parameters from the operation, checks any supplied object arguments, calls the wrapped
 * definition and records a result or void on the operation. ExecuteOperation, GetMemberCollection,
 * GetValue and SetValue each let the base class try the index first and test their own entries
 * only when the base returns false, so a false return means no handler in the chain matched. Model
 * objects returned by the wrapped definition are converted to transport data through the shared
 * ObjectManager.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Adds the string-enum layer on top of the enum-with-description layer; passing
    /// Meta.EnumStringPropertyDefinition to the base makes metadata lookups resolve against this
    /// type's entry.
    /// </summary>
    internal class EnumStringPropertyDefinitionImpl : EnumWithDescriptionPropertyDefinitionImpl, IEnumStringPropertyDefinitionImpl
    {
        internal EnumStringPropertyDefinitionImpl(ObjectManager objectManager, IEnumStringPropertyDefinition fullMdmEnumStringPropertyDefinition)
                                                               : base(objectManager, Meta.EnumStringPropertyDefinition, fullMdmEnumStringPropertyDefinition)
        {
            // Kept under its string-enum interface type so string-specific members such as
            // CreateEnumStringPropertyValueData and AssignEnumStringPropertyValue can be called
            // without casting.
            EnumStringPropertyDefinition = fullMdmEnumStringPropertyDefinition;
        }
        
        public IEnumStringPropertyDefinition EnumStringPropertyDefinition { get; }
        
        /// <summary>
        /// Returns true once an index is handled and its result or void has been recorded on
        /// operationImpl. Branches are tested in order and the first match wins, so when two
        /// branches test the same metadata entry, only the earlier one ever runs.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }      
            if (Meta.EnumStringPropertyDefinition.AssignEnumWithDescriptionPropertyValueByWideOperationAndOwnerAndContractAndValue.Match(index))
            {
                // Positions follow the metadata signature: the wide operation takes position 0, so
                // owner, contract and value sit at 1 to 3 here, one later than in the overload
                // without it.
                var wideOperation = operationImpl.GetParam<IWideOperation>(0);
                var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
                // A null wrapper skips the check through the ?. operator and reaches the wrapped
                // call as null; only a supplied object is checked, labelled with its parameter
                // name.
                ownerImpl?.EnsureValidOrNull("owner");
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(2);
                contractImpl?.EnsureValidOrNull("contract");
                var valueImpl = operationImpl.GetParamImpl<IEnumWithDescriptionItemImpl>(3);
                valueImpl?.EnsureValidOrNull("value");
                // The wrapped call receives the underlying model objects rather than the API
                // wrappers.
                EnumStringPropertyDefinition.AssignEnumWithDescriptionPropertyValue(wideOperation, ownerImpl?.PropertyValueOwner, contractImpl?.Contract, valueImpl?.EnumWithDescriptionItem);
                // This overload has no return value, so only void is recorded.
                return operationImpl.ReturnVoid();
            }
            if (Meta.EnumStringPropertyDefinition.RemoveItemByValue.Match(index))
            {
                var value = operationImpl.GetParam<string>(0);
                // The boolean from RemoveItem is returned as is, with no ObjectManager conversion.
                return operationImpl.ReturnResult(EnumStringPropertyDefinition.RemoveItem(value));
            }
            if (Meta.EnumStringPropertyDefinition.AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndData.Match(index))
            {
                var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                ownerImpl?.EnsureValidOrNull("owner");
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                contractImpl?.EnsureValidOrNull("contract");
                var data = operationImpl.GetParam<ApiObjectData>(2);
                // The same data is looked up as each concrete enum value kind. The coalesce below
                // takes the first non-null result in the order bool, double, int, string, then the
                // generic value. For example, if only the string lookup yields an object, value
                // becomes its EnumStringPropertyValue.
                var boolEnumWithDescItem = ObjectManager.GetObjectImpl<EnumBoolPropertyValueImpl>(data, true);
                var doubleEnumWithDescItem = ObjectManager.GetObjectImpl<EnumDoublePropertyValueImpl>(data, true);
                var intEnumWithDescItem = ObjectManager.GetObjectImpl<EnumIntPropertyValueImpl>(data, true);
                var stringEnumWithDescItem = ObjectManager.GetObjectImpl<EnumStringPropertyValueImpl>(data, true);
                var baseEnumWithDescItem = ObjectManager.GetObjectImpl<EnumWithDescriptionPropertyValueImpl>(data, true);
                var value = boolEnumWithDescItem?.EnumBoolPropertyValue as IEnumWithDescriptionPropertyValueData
                            ?? doubleEnumWithDescItem?.EnumDoublePropertyValue as IEnumWithDescriptionPropertyValueData
                            ?? intEnumWithDescItem?.EnumIntPropertyValue as IEnumWithDescriptionPropertyValueData
                            ?? stringEnumWithDescItem?.EnumStringPropertyValue as IEnumWithDescriptionPropertyValueData
                            ?? baseEnumWithDescItem?.EnumWithDescriptionPropertyValue;
                // The check applies only when the chosen value is also an API object; plain data
                // values pass through unchecked.
                if (value is IApiObject apiObject)
                {
                    apiObject.EnsureValidOrNull("data");
                }        
                // The assignment returns a model object, which is converted back to transport data
                // for the caller.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumStringPropertyDefinition.AssignEnumWithDescriptionPropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, value)));
            }
            if (Meta.EnumStringPropertyDefinition.AssignEnumStringPropertyValueByOwnerAndContractAndData.Match(index))
            {
                var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                ownerImpl?.EnsureValidOrNull("owner");
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                contractImpl?.EnsureValidOrNull("contract");
                var data = operationImpl.GetParam<ApiObjectData>(2);
                // Only a string enum value is accepted here; if the data does not resolve to one,
                // value stays null and is passed on as null.
                IEnumStringPropertyValueData value = ObjectManager.GetObjectImpl<EnumStringPropertyValueImpl>(data, true)?.EnumStringPropertyValue;
                if (value is IApiObject apiObject)
                {
                    apiObject.EnsureValidOrNull("data");
                }        
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumStringPropertyDefinition.AssignEnumStringPropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, value)));
            }
            if (Meta.EnumStringPropertyDefinition.AddItemByValueAndDescription.Match(index))
            {
                // Read as object, so whatever was sent at position 0 reaches the object overload
                // of AddItem without conversion.
                object value = operationImpl.GetParam<object>(0);
                string description = operationImpl.GetParam<string>(1);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumStringPropertyDefinition.AddItem(value, description)));
            }
            if (Meta.EnumStringPropertyDefinition.RemoveItemByValue.Match(index))
            {
                object value = operationImpl.GetParam<object>(0);
                return operationImpl.ReturnResult(EnumStringPropertyDefinition.RemoveItem(value));
            }
            if (Meta.EnumStringPropertyDefinition.CreateEnumStringPropertyValueDataByValueAndDescription.Match(index))
            {
                string value = operationImpl.GetParam<string>(0);
                string description = operationImpl.GetParam<string>(1);
                // No owner or contract is involved; the created value data is converted to
                // transport data before being returned.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumStringPropertyDefinition.CreateEnumStringPropertyValueData(value, description)));
            }
            if (Meta.EnumStringPropertyDefinition.AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndValue.Match(index))
            {
                var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                ownerImpl?.EnsureValidOrNull("owner");
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                contractImpl?.EnsureValidOrNull("contract");
                // This overload takes the generic item interface, unlike the string-enum overloads
                // further down, which require EnumStringItemImpl.
                var valueImpl = operationImpl.GetParamImpl<IEnumWithDescriptionItemImpl>(2);
                valueImpl?.EnsureValidOrNull("value");
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumStringPropertyDefinition.AssignEnumWithDescriptionPropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, valueImpl?.EnumWithDescriptionItem)));
            }
            if (Meta.EnumStringPropertyDefinition.ContainsByValue.Match(index))
            {
                object value = operationImpl.GetParam<object>(0);
                // Contains returns a boolean, which goes back unconverted.
                return operationImpl.ReturnResult(EnumStringPropertyDefinition.Contains(value));
            }
            if (Meta.EnumStringPropertyDefinition.ContainsByValueAndDescription.Match(index))
            {
                object value = operationImpl.GetParam<object>(0);
                string description = operationImpl.GetParam<string>(1);
                // The description is passed alongside the value, so the lookup uses both rather
                // than the value alone.
                return operationImpl.ReturnResult(EnumStringPropertyDefinition.Contains(value, description));
            }
            if (Meta.EnumStringPropertyDefinition.ContainsByValue.Match(index))
            {
                string value = operationImpl.GetParam<string>(0);
                return operationImpl.ReturnResult(EnumStringPropertyDefinition.Contains(value));
            }
            if (Meta.EnumStringPropertyDefinition.ContainsByValueAndDescription.Match(index))
            {
                string value = operationImpl.GetParam<string>(0);
                string description = operationImpl.GetParam<string>(1);
                return operationImpl.ReturnResult(EnumStringPropertyDefinition.Contains(value, description));
            }
            if (Meta.EnumStringPropertyDefinition.AddItemByValueAndDescription.Match(index))
            {
                string value = operationImpl.GetParam<string>(0);
                string description = operationImpl.GetParam<string>(1);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumStringPropertyDefinition.AddItem(value, description)));
            }
            if (Meta.EnumStringPropertyDefinition.AssignEnumStringPropertyValueByOwnerAndContractAndValue.Match(index))
            {
                var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
                ownerImpl?.EnsureValidOrNull("owner");
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                contractImpl?.EnsureValidOrNull("contract");
                // Here the value must be the string-specific item wrapper; the model item is taken
                // from it through EnumStringItem.
                var valueImpl = operationImpl.GetParamImpl<EnumStringItemImpl>(2);
                valueImpl.EnsureValidOrNull(nameof(valueImpl));
                var value = valueImpl?.EnumStringItem;
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumStringPropertyDefinition.AssignEnumStringPropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, value)));
            }
            if (Meta.EnumStringPropertyDefinition.AssignEnumStringPropertyValueByWideOperationAndOwnerAndContractAndValue.Match(index))
            {
                // Same parameter shift as the wide enum-with-description overload: owner, contract
                // and value occupy positions 1 to 3.
                var wideOperation = operationImpl.GetParam<IWideOperation>(0);
                var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
                ownerImpl?.EnsureValidOrNull("owner");
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(2);
                contractImpl?.EnsureValidOrNull("contract");
                var valueImpl = operationImpl.GetParamImpl<EnumStringItemImpl>(3);
                valueImpl.EnsureValidOrNull(nameof(valueImpl));
                var value = valueImpl?.EnumStringItem;
                EnumStringPropertyDefinition.AssignEnumStringPropertyValue(wideOperation, ownerImpl?.PropertyValueOwner, contractImpl?.Contract, value);
                // Like the other wide-operation branch, this one records void rather than a
                // result.
                return operationImpl.ReturnVoid();
            }
            if (Meta.EnumStringPropertyDefinition.CreateEnumWithDescriptionPropertyValueDataByValue.Match(index))
            {
                var valueImpl = operationImpl.GetParamImpl<IEnumWithDescriptionItemImpl>(0);
                valueImpl?.EnsureValidOrNull("value");
                // A null wrapper yields a null item, which the wrapped method receives as is.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumStringPropertyDefinition.CreateEnumWithDescriptionPropertyValueData(valueImpl?.EnumWithDescriptionItem)));
            }
            if (Meta.EnumStringPropertyDefinition.CreateEnumStringPropertyValueDataByValue.Match(index))
            {
                var valueImpl = operationImpl.GetParamImpl<EnumStringItemImpl>(0);
                valueImpl.EnsureValidOrNull(nameof(valueImpl));
                var value = valueImpl?.EnumStringItem;
                // Mirrors the generic overload above, but builds string-enum value data from a
                // string-specific item.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumStringPropertyDefinition.CreateEnumStringPropertyValueData(value)));
            }
            // No entry matched here or in the base; the caller treats the index as unhandled.
            return false;
        }

        /// <summary>
        /// Serves the member collections of this definition, trying the base first and then the
        /// Items entry.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }
            if (Meta.EnumStringPropertyDefinition.Items.Match(index))
            {
                // The collection is bound to this object, the shared properties model registry,
                // the wrapped Items and the requested id; IsAlive's result decides whether the
                // request counts as handled.
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, EnumStringPropertyDefinition.Items, collectionId).IsAlive();
            }
            return false;
        }

        /// <summary>
        /// Adds no readable members of its own; every read is decided by the base.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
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
            // Name is matched through the shared changeable-name interface entry, qualified by
            // this type's metadata rather than by an entry of its own.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.EnumStringPropertyDefinition, index))
            {      
                // The cast throws InvalidCastException if a non-null value of another type
                // arrives.
                string newVal = (string)value;
                string nativeValue = EnumStringPropertyDefinition.Name;
                // The setter runs only when the value differs. The comparison is ordinal, so a
                // change of case alone still triggers it. Either way the write counts as handled.
                if (nativeValue != newVal)
                {
                    EnumStringPropertyDefinition.Name = newVal;
                }                
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds no property events of its own; each notification is forwarded to the base.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
        }
    }
}
