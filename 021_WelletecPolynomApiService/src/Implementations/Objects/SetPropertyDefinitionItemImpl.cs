/*
 * Wraps a set property definition item for the API without adding behaviour. Every operation and
 * property write is delegated to the simple-row item base class, and an index the base does not
 * handle is reported with false.
 */
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Implementations.Operations;


internal class SetPropertyDefinitionItemImpl : SimpleRowPropertyDefinitionItemImpl, ISetPropertyDefinitionItemImpl
{
	internal SetPropertyDefinitionItemImpl(ObjectManager objectManager, ISetPropertyDefinitionItem fullMdmSetPropertyDefinitionItem) : 
		base(objectManager, Meta.SetPropertyDefinitionItem, fullMdmSetPropertyDefinitionItem)
	{
		SetPropertyDefinitionItem = fullMdmSetPropertyDefinitionItem;
	}
	
	#region ISetPropertyDefinitionItemImpl Members
	
	/// <summary>
	/// Typed handle to the wrapped item, assigned once in the constructor.
	/// </summary>
	public ISetPropertyDefinitionItem SetPropertyDefinitionItem { get; }

	#endregion ISetPropertyDefinitionItemImpl Members

	public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
	{
		if(base.ExecuteOperation(operationImpl, index))
			return true;
		return false;
	}
	
	protected override bool SetValue(byte index, object? value)
	{
		// The item has no writable property of its own.
		if (base.SetValue(index, value))
			return true;
		return false;
	}
}
