/*
 * Serves API operations, member collections and value writes for a boolean enum property
 * definition by forwarding them to the wrapped definition. ExecuteOperation is a chain of metadata
 * matches on the operation index. Each branch reads parameters by position, validates any API
 * object parameter that is present, unwraps impls to their wrapped objects, calls the wrapped
 * definition, and replies through ReturnResult or ReturnVoid. Returned model objects pass through
 * ObjectManager.GetApiObjectData. Every override gives the base class the first chance, and false
 * tells the caller the index was not handled.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

#region Object
internal partial class EnumBoolPropertyDefinitionImpl : EnumWithDescriptionPropertyDefinitionImpl, IEnumBoolPropertyDefinitionImpl
{
    #region Static
    #endregion

    #region Construction/Destruction
    /// <summary>
    /// The base receives the same wrapped definition; this class keeps it under the more specific
    /// interface for the bool-only calls.
    /// </summary>
    internal EnumBoolPropertyDefinitionImpl(ObjectManager objectManager, IEnumBoolPropertyDefinition fullMdmEnumBoolPropertyDefinition) : base(
        objectManager, Meta.EnumBoolPropertyDefinition, fullMdmEnumBoolPropertyDefinition)
    {
        EnumBoolPropertyDefinition = fullMdmEnumBoolPropertyDefinition;
    }
    #endregion

    #region Properties
    public IEnumBoolPropertyDefinition EnumBoolPropertyDefinition { get; }
    #endregion

    #region Methods
    #endregion
}
#endregion

#region Interface
#endregion

#region Impl
#endregion

#region Metadata
#endregion Metadata


#region Active members
#region Object
internal partial class EnumBoolPropertyDefinitionImpl
{
    #region ExecuteOperation
    /// <summary>
    /// Branches are tested in order and the first match returns, so the base's operations take
    /// precedence over those below.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
        {
            return true;
        }

        // OperationName : AssignEnumWithDescriptionPropertyValue
        // Parameters    : wideOperation, owner, contract, value
        // ReturnType    : void
        if (Meta.EnumBoolPropertyDefinition.AssignEnumWithDescriptionPropertyValueByWideOperationAndOwnerAndContractAndValue.Match(index))
        {
            // The wide operation occupies position 0, shifting owner, contract and value to 1–3
            // compared with the overload that returns data.
            var wideOperation = operationImpl.GetParam<IWideOperation>(0);

            var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
            // The null-conditional call skips validation for an absent parameter, and null is then
            // forwarded to the wrapped definition as the owner.
            ownerImpl?.EnsureValidOrNull("owner");

            var contractImpl = operationImpl.GetParamImpl<IContractImpl>(2);
            contractImpl?.EnsureValidOrNull("contract");

            var valueImpl = operationImpl.GetParamImpl<IEnumWithDescriptionItemImpl>(3);
            valueImpl?.EnsureValidOrNull("value");

            // Each argument is the wrapped object taken from its impl, or null when that parameter
            // was absent.
            EnumBoolPropertyDefinition.AssignEnumWithDescriptionPropertyValue(wideOperation, ownerImpl?.PropertyValueOwner, contractImpl?.Contract, valueImpl?.EnumWithDescriptionItem);

            return operationImpl.ReturnVoid();
        }

        // OperationName : AddItem
        // Parameters    : value, description
        // ReturnType    : ApiObjectData
        if (Meta.EnumBoolPropertyDefinition.AddItemByValueAndDescription.Match(index))
        {
            // This overload reads the value as an untyped object and leaves its interpretation to
            // the wrapped AddItem.
            var value = operationImpl.GetParam<object>(0);
            var description = operationImpl.GetParam<string>(1);

            // The item returned by the wrapped definition is converted to ApiObjectData, so the
            // client receives an object reference rather than the item itself.
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumBoolPropertyDefinition.AddItem(value, description)));
        }

        // OperationName : AssignEnumWithDescriptionPropertyValue
        // Parameters    : owner, contract, data
        // ReturnType    : ApiObjectData
        if (Meta.EnumBoolPropertyDefinition.AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndData.Match(index))
        {
            var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
            ownerImpl?.EnsureValidOrNull("owner");

            var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
            contractImpl?.EnsureValidOrNull("contract");

            var data = operationImpl.GetParam<ApiObjectData>(2);
            // The data reference is looked up once for each of the five concrete property value
            // impl types, since any of them may be supplied where the shared with-description
            // interface is expected.
            var enumBoolDataImpl = ObjectManager.GetObjectImpl<EnumBoolPropertyValueImpl>(data, true);
            var enumDoubleDataImpl = ObjectManager.GetObjectImpl<EnumDoublePropertyValueImpl>(data, true);
            var enumIntDataImpl = ObjectManager.GetObjectImpl<EnumIntPropertyValueImpl>(data, true);
            var enumStringDataImpl = ObjectManager.GetObjectImpl<EnumStringPropertyValueImpl>(data, true);
            var enumWithDescriptionDataImpl = ObjectManager.GetObjectImpl<EnumWithDescriptionPropertyValueImpl>(data, true);
            // The chain takes the first non-null wrapped value in the order bool, double, int,
            // string, with-description. For example, data referring to an int value yields null
            // from the bool and double lookups, so the int value is used. The cast on the first
            // operand gives the whole expression the shared interface type.
            IEnumWithDescriptionPropertyValueData dataValue = (IEnumWithDescriptionPropertyValueData)enumBoolDataImpl?.EnumBoolPropertyValue ??
                enumDoubleDataImpl?.EnumDoublePropertyValue ?? enumIntDataImpl?.EnumIntPropertyValue ??
                enumStringDataImpl?.EnumStringPropertyValue ?? enumWithDescriptionDataImpl?.EnumWithDescriptionPropertyValue;
            (dataValue as IApiObject)?.EnsureValidOrNull("data");

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumBoolPropertyDefinition.AssignEnumWithDescriptionPropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, dataValue)));
        }

        // OperationName : AssignEnumBoolPropertyValue
        // Parameters    : owner, contract, data
        // ReturnType    : ApiObjectData
        if (Meta.EnumBoolPropertyDefinition.AssignEnumBoolPropertyValueByOwnerAndContractAndData.Match(index))
        {
            var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
            ownerImpl?.EnsureValidOrNull("owner");

            var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
            contractImpl?.EnsureValidOrNull("contract");

            var data = operationImpl.GetParam<ApiObjectData>(2);
            // Only a bool property value is looked up here; data referring to another kind leaves
            // dataValue null.
            IEnumBoolPropertyValueData dataValue = ObjectManager.GetObjectImpl<EnumBoolPropertyValueImpl>(data, true)?.EnumBoolPropertyValue;
            (dataValue as IApiObject)?.EnsureValidOrNull("data");

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumBoolPropertyDefinition.AssignEnumBoolPropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, dataValue)));
        }

        // OperationName : RemoveItem
        // Parameters    : value
        // ReturnType    : bool
        if (Meta.EnumBoolPropertyDefinition.RemoveItemByValue.Match(index))
        {
            // The value is read as a bool, matching the bool item type this definition holds.
            var value = operationImpl.GetParam<bool>(0);

            return operationImpl.ReturnResult(EnumBoolPropertyDefinition.RemoveItem(value));
        }

        // OperationName : CreateEnumBoolPropertyValueData
        // Parameters    : value, description
        // ReturnType    : ApiObjectData
        if (Meta.EnumBoolPropertyDefinition.CreateEnumBoolPropertyValueDataByValueAndDescription.Match(index))
        {
            // The value and description are passed as given to the wrapped factory, and the
            // created data object is returned as ApiObjectData.
            var value = operationImpl.GetParam<bool>(0);
            var description = operationImpl.GetParam<string>(1);

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumBoolPropertyDefinition.CreateEnumBoolPropertyValueData(value, description)));
        }

        // OperationName : AssignEnumWithDescriptionPropertyValue
        // Parameters    : owner, contract, value
        // ReturnType    : ApiObjectData
        if (Meta.EnumBoolPropertyDefinition.AssignEnumWithDescriptionPropertyValueByOwnerAndContractAndValue.Match(index))
        {
            var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
            ownerImpl?.EnsureValidOrNull("owner");

            var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
            contractImpl?.EnsureValidOrNull("contract");

            // Unlike the bool-specific overload below, the value is accepted as any enum item with
            // a description.
            var valueImpl = operationImpl.GetParamImpl<IEnumWithDescriptionItemImpl>(2);
            valueImpl?.EnsureValidOrNull("value");

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumBoolPropertyDefinition.AssignEnumWithDescriptionPropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, valueImpl?.EnumWithDescriptionItem)));
        }

        // OperationName : Contains
        // Parameters    : value
        // ReturnType    : bool
        if (Meta.EnumBoolPropertyDefinition.ContainsByValue.Match(index))
        {
            // The untyped value is handed to the wrapped Contains, which decides how to compare it
            // with the stored items.
            var value = operationImpl.GetParam<object>(0);

            return operationImpl.ReturnResult(EnumBoolPropertyDefinition.Contains(value));
        }

        // OperationName : Contains
        // Parameters    : value, description
        // ReturnType    : bool
        if (Meta.EnumBoolPropertyDefinition.ContainsByValueAndDescription.Match(index))
        {
            // Matches on both the value and its description through the wrapped two-argument
            // Contains.
            var value = operationImpl.GetParam<object>(0);
            var description = operationImpl.GetParam<string>(1);

            return operationImpl.ReturnResult(EnumBoolPropertyDefinition.Contains(value, description));
        }

        // OperationName : Contains
        // Parameters    : value
        // ReturnType    : bool
        if (Meta.EnumBoolPropertyDefinition.ContainsByValue.Match(index))
        {
            var value = operationImpl.GetParam<bool>(0);

            return operationImpl.ReturnResult(EnumBoolPropertyDefinition.Contains(value));
        }

        // OperationName : Contains
        // Parameters    : value, description
        // ReturnType    : bool
        if (Meta.EnumBoolPropertyDefinition.ContainsByValueAndDescription.Match(index))
        {
            var value = operationImpl.GetParam<bool>(0);
            var description = operationImpl.GetParam<string>(1);

            return operationImpl.ReturnResult(EnumBoolPropertyDefinition.Contains(value, description));
        }

        // OperationName : CreateEnumWithDescriptionPropertyValueData
        // Parameters    : value
        // ReturnType    : ApiObjectData
        if (Meta.EnumBoolPropertyDefinition.CreateEnumWithDescriptionPropertyValueDataByValue.Match(index))
        {
            // Builds property value data from an existing item rather than from a raw value and
            // description.
            var valueImpl = operationImpl.GetParamImpl<IEnumWithDescriptionItemImpl>(0);
            valueImpl?.EnsureValidOrNull("value");

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumBoolPropertyDefinition.CreateEnumWithDescriptionPropertyValueData(valueImpl?.EnumWithDescriptionItem)));
        }

        // OperationName : AssignEnumBoolPropertyValue
        // Parameters    : owner, contract, value
        // ReturnType    : ApiObjectData
        if (Meta.EnumBoolPropertyDefinition.AssignEnumBoolPropertyValueByOwnerAndContractAndValue.Match(index))
        {
            var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
            ownerImpl?.EnsureValidOrNull("owner");

            var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
            contractImpl?.EnsureValidOrNull("contract");

            // The value parameter is resolved to the concrete EnumBoolItemImpl, so only boolean
            // enum items are accepted here.
            var valueImpl = operationImpl.GetParamImpl<EnumBoolItemImpl>(2);
            valueImpl.EnsureValidOrNull(nameof(valueImpl));

            // The wrapped item is unwrapped from the impl; it is null when the parameter was
            // absent.
            var value = valueImpl?.EnumBoolItem;

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumBoolPropertyDefinition.AssignEnumBoolPropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, value)));
        }

        // OperationName : AssignEnumBoolPropertyValue
        // Parameters    : wideOperation, owner, contract, value
        // ReturnType    : void
        if (Meta.EnumBoolPropertyDefinition.AssignEnumBoolPropertyValueByWideOperationAndOwnerAndContractAndValue.Match(index))
        {
            // Same parameters as the data-returning overload, shifted by the leading wide
            // operation; the result is void.
            var wideOperation = operationImpl.GetParam<IWideOperation>(0);

            var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
            ownerImpl?.EnsureValidOrNull("owner");

            var contractImpl = operationImpl.GetParamImpl<IContractImpl>(2);
            contractImpl?.EnsureValidOrNull("contract");

            var valueImpl = operationImpl.GetParamImpl<EnumBoolItemImpl>(3);
            valueImpl.EnsureValidOrNull(nameof(valueImpl));

            var value = valueImpl?.EnumBoolItem;

            EnumBoolPropertyDefinition.AssignEnumBoolPropertyValue(wideOperation, ownerImpl?.PropertyValueOwner, contractImpl?.Contract, value);

            return operationImpl.ReturnVoid();
        }

        // OperationName : CreateEnumBoolPropertyValueData
        // Parameters    : value
        // ReturnType    : ApiObjectData
        if (Meta.EnumBoolPropertyDefinition.CreateEnumBoolPropertyValueDataByValue.Match(index))
        {
            // Creates property value data from an existing boolean item instead of a raw value.
            var valueImpl = operationImpl.GetParamImpl<EnumBoolItemImpl>(0);
            valueImpl.EnsureValidOrNull(nameof(valueImpl));

            var value = valueImpl?.EnumBoolItem;

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumBoolPropertyDefinition.CreateEnumBoolPropertyValueData(value)));
        }

        // OperationName : RemoveItem
        // Parameters    : value
        // ReturnType    : bool
        if (Meta.EnumBoolPropertyDefinition.RemoveItemByValue.Match(index))
        {
            var value = operationImpl.GetParam<object>(0);

            return operationImpl.ReturnResult(EnumBoolPropertyDefinition.RemoveItem(value));
        }

        // OperationName : AddItem
        // Parameters    : value, description
        // ReturnType    : ApiObjectData
        if (Meta.EnumBoolPropertyDefinition.AddItemByValueAndDescription.Match(index))
        {
            var value = operationImpl.GetParam<bool>(0);
            var description = operationImpl.GetParam<string>(1);

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumBoolPropertyDefinition.AddItem(value, description)));
        }

        // Reached when no branch matched, so the caller can report the index as unhandled.
        return false;

    }
    #endregion

    #region GetMemberCollection
    /// <summary>
    /// Inherited collections are tried first; only the Items member is added here.
    /// </summary>
    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        if (base.GetMemberCollection(operationImpl, index, collectionId))
        {
            return true;
        }

        // Property      : Items
        if (Meta.EnumBoolPropertyDefinition.Items.Match(index))
        {
            // The collection is built over the wrapped Items, together with the properties model
            // registry and the identifier the client supplied, so the client can address it by
            // that identifier.
            var collectionImpl = new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, EnumBoolPropertyDefinition.Items, collectionId);
            // The boolean returned to the caller is the new collection's liveness, not merely
            // whether the index matched.
            return collectionImpl.IsAlive();
        }

        return false;
    }
    #endregion

    #region GetValues
    /// <summary>
    /// No readable members are added here; every readable index is resolved by the base or yields
    /// false.
    /// </summary>
    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        return false;
    }
    #endregion

    #region SetValues
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        // Name:

        if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.EnumBoolPropertyDefinition, index))
        {
            // Casting to string accepts null. The wrapped Name is assigned only when it differs,
            // so writing the current name leaves it untouched.
            if (((IAbleToHaveChangeableName)EnumBoolPropertyDefinition).Name != (string)value)
            {
                ((IAbleToHaveChangeableName)EnumBoolPropertyDefinition).Name = (string)value;
            }
            return true;
        }

        // Any other index is not writable on this type.
        return false;
    }
    #endregion

    #region Events
    /// <summary>
    /// No change notifications are added beyond those the base already maps to property events.
    /// </summary>
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
    }
    #endregion
}
#endregion

#region Interface
#endregion

#region Impl
#endregion

#region Metadata
#endregion Metadata
#endregion Active members
