/*
 * Serves API calls on a set-type property definition: value assignment, item creation, the items
 * collection and renaming. Each call first goes to the simple-row base class and is handled here
 * only when the base declines, with false meaning the index is unknown. Incoming string
 * collections are copied into a HashSet before they reach the wrapped definition, so duplicates
 * collapse. Model objects that come back as results are converted to API object data by the object
 * manager. Owner, contract and set-value arguments may be null and are validated only when
 * present.
 */
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Implementations.Operations;


internal class SetPropertyDefinitionImpl : SimpleRowPropertyDefinitionImpl, ISetPropertyDefinitionImpl
{
	internal SetPropertyDefinitionImpl(ObjectManager objectManager, ISetPropertyDefinition fullMdmSetPropertyDefinition) : 
		base(objectManager, Meta.SetPropertyDefinition, fullMdmSetPropertyDefinition)
	{
		SetPropertyDefinition = fullMdmSetPropertyDefinition;
	}
	
	#region ISetPropertyDefinitionImpl Members
	
	public ISetPropertyDefinition SetPropertyDefinition { get; }

	#endregion ISetPropertyDefinitionImpl Members

	public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
	{
		if(base.ExecuteOperation(operationImpl, index))
			return true;
		else if (Meta.SetPropertyDefinition.AssignSetPropertyValueByOwnerAndContractAndValue.Match(index))
		{
			// Parameter order is owner, contract, value. A null owner or contract is passed on as
			// null, and only non-null ones go through EnsureValidOrNull.
			var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
			owner?.EnsureValidOrNull("owner");
			var contract = operationImpl.GetParamImpl<IContractImpl>(1);
			contract?.EnsureValidOrNull("contract");
			var value = operationImpl.GetParam<IReadOnlyCollection<string>?>(2);
			// A null collection stays null; otherwise duplicates collapse, for example ["a", "a",
			// "b"] becomes {"a", "b"}.
			var hashValue = (System.Collections.Generic.HashSet<string>?)null;
			if (value != null)
				hashValue = value.ToHashSet();
			return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(
				SetPropertyDefinition.AssignSetPropertyValue(owner?.PropertyValueOwner,
				contract?.Contract, 
				hashValue)));
		}
		else if (Meta.SetPropertyDefinition.AssignSetPropertyValueByWideOperationAndOwnerAndContractAndValue.Match(index))
		{
			// This is the same assignment as above, but every parameter index is shifted by one
			// for the wide operation, and nothing is returned to the caller.
			IWideOperation wideOperation = operationImpl.GetParam<IWideOperation>(0);
			var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
			owner?.EnsureValidOrNull("owner");
			var contract = operationImpl.GetParamImpl<IContractImpl>(2);
			contract?.EnsureValidOrNull("contract");
			var value = operationImpl.GetParam<IReadOnlyCollection<string>?>(3);
			var hashValue = (System.Collections.Generic.HashSet<string>?)null;
			if (value != null)
				hashValue = value.ToHashSet();
			SetPropertyDefinition.AssignSetPropertyValue(wideOperation, 
				owner?.PropertyValueOwner,
				contract?.Contract, 
				hashValue);
			return operationImpl.ReturnVoid();
		}
		else if (Meta.SetPropertyDefinition.AddItemByItem.Match(index))
		{
			string item = operationImpl.GetParam<string>(0);
			return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(
				SetPropertyDefinition.AddItem(item)));
		}
		else if (Meta.SetPropertyDefinition.AssignSetPropertyValueByOwnerAndContractAndData.Match(index))
		{
			var owner = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
			owner?.EnsureValidOrNull("owner");
			var contract = operationImpl.GetParamImpl<IContractImpl>(1);
			contract?.EnsureValidOrNull("contract");
			var data = operationImpl.GetParam<ApiObjectData>(2);
			// The data argument is resolved to a set property value object, and when that yields
			// null, null is what the assignment receives.
			var setPropertyValueImpl = ObjectManager.GetObjectImpl<SetPropertyValueImpl>(data, true);
			var setPropertyValue = setPropertyValueImpl?.SetPropertyValue;
			// Validation runs only when the resolved value is an IApiObject.
			if(setPropertyValue is IApiObject apiData)
				apiData.EnsureValidOrNull("data");
			return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(
				SetPropertyDefinition.AssignSetPropertyValue(owner?.PropertyValueOwner,
				contract?.Contract, setPropertyValue)));
		}
		else if (Meta.SetPropertyDefinition.CreateSetPropertyValueDataByValue.Match(index))
		{
			var value = operationImpl.GetParam<IReadOnlyCollection<string>?>(0);
			var hashValue = (System.Collections.Generic.HashSet<string>?)null;
			if (value != null)
				hashValue = value.ToHashSet();
			// Unlike the assignment calls, no owner or contract is involved, and only the
			// deduplicated set is passed.
			return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(
				SetPropertyDefinition.CreateSetPropertyValueData(hashValue)));
		}
		return false;
	}
	
	public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
	{
		if(base.GetMemberCollection(operationImpl, index, collectionId))
			return true;
		else if (Meta.SetPropertyDefinition.Items.Match(index))
		{
			return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
				SetPropertyDefinition.Items, collectionId).IsAlive();
		}
		return false;
	}
	
	protected override bool GetValue(byte index, out object? value)
	{
		// This class adds no getter of its own, so values come only from the base.
		if (base.GetValue(index, out value))
			return true;
		return false;
	}
	
	protected override bool SetValue(byte index, object? value)
	{
		if (base.SetValue(index, value))
			return true;
		else if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.SetPropertyDefinition, index))
		{
			var oldValue = SetPropertyDefinition.Name;
			// The value must be a string or null, because any other type makes the cast throw
			// before the name is touched.
			var newValue = (string?)value;
			// The setter is called only when the name actually changes, so assigning the current
			// name writes nothing yet still counts as handled.
			if (oldValue != newValue)
				SetPropertyDefinition.Name = newValue;
			return true;
		}
		return false;
	}
	
	// Called by base class
	protected override void ProcessPropertyChangedEvent(Polynom.Common.Subscriptions.IPublisher publisher, string propertyName)
	{
		// Beyond those of the base, no property events are raised here.
		base.ProcessPropertyChangedEvent(publisher, propertyName);
	}
}
