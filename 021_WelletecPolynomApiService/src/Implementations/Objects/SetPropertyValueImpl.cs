/*
 * Exposes a set property value to API clients: a conversion to value data, read-only access to its
 * null flag and its values, and events when either one changes. Each override is tried on the
 * property-value base first and falls back here only when the base returns false.
 */
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Implementations.Operations;


internal class SetPropertyValueImpl : PropertyValueImpl, ISetPropertyValueImpl
{
	internal SetPropertyValueImpl(ObjectManager objectManager, ISetPropertyValue fullMdmSetPropertyValue) : 
		base(objectManager, Meta.SetPropertyValue, fullMdmSetPropertyValue)
	{
		SetPropertyValue = fullMdmSetPropertyValue;
	}
	
	#region ISetPropertyValueImpl Members
	
	public ISetPropertyValue SetPropertyValue { get; }

	#endregion ISetPropertyValueImpl Members

	public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
	{
		if(base.ExecuteOperation(operationImpl, index))
			return true;
		else if (Meta.SetPropertyValue.ToValueData.Match(index))
		{
			// The converted value data goes through the object manager, so the client receives API
			// object data.
			return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(
				SetPropertyValue.ToValueData()));
		}
		return false;
	}
	
	protected override bool GetValue(byte index, out object? value)
	{
		if (base.GetValue(index, out value))
			return true;
		else if (Meta.SetPropertyValue.IsNull.Match(index))
        {
			value = SetPropertyValue.IsNull;
			return true;
        }
		if (Meta.SetPropertyValue.Values.Match(index))
        {
			// Values is handed out as the wrapped object returns it, without being copied here.
			value = SetPropertyValue.Values;
			return true;
        }
		return false;
	}
	
	protected override bool SetValue(byte index, object? value)
	{
		// Both of this class's own properties are read-only, so writes succeed only through the
		// base.
		if (base.SetValue(index, value))
			return true;
		else 
        	return false;
	}
	
	// Called by base class
	protected override void ProcessPropertyChangedEvent(Polynom.Common.Subscriptions.IPublisher publisher, string propertyName)
	{
		base.ProcessPropertyChangedEvent(publisher, propertyName);

		switch(propertyName)
		{
			case nameof(SetPropertyValue.IsNull): 
				EnqueuePropertyEvent(Meta.SetPropertyValue.IsNull);
				break;
			case nameof(SetPropertyValue.Values): 
				EnqueuePropertyEvent(Meta.SetPropertyValue.Values);
				break;
		}
	}
}
