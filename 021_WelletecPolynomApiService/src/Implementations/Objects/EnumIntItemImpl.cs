/*
 * Exposes a wrapped integer enum item by property index. Each get, set and change handler lets the
 * base class handle the index first, and checks the Value index against the wrapped item only when
 * the base declines. A change notification named Value is queued as the Value property event.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class EnumIntItemImpl : EnumWithDescriptionItemImpl, IEnumIntItemImpl
{
	internal EnumIntItemImpl(ObjectManager objectManager, IEnumIntItem fullMdmEnumIntItem)
		: base(objectManager, Meta.EnumIntItem, fullMdmEnumIntItem)
	{
		EnumIntItem = fullMdmEnumIntItem;
	}

	/// <summary>
	/// Same object given to the base constructor, kept under its integer-item interface for Value
	/// access.
	/// </summary>
	public IEnumIntItem EnumIntItem { get; }

	public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
	{
		if (base.ExecuteOperation(operationImpl, index))
		{
			return true;
		}

		return false;
	}

	protected override bool GetValue(byte index, out object? value)
	{
		if (base.GetValue(index, out value))
		{
			return true;
		}

		// Reached only when the base class did not claim the index.
		if (Meta.EnumIntItem.Value.Match(index))
		{
			value = EnumIntItem.Value;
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

		if (Meta.EnumIntItem.Value.Match(index))
		{
			int val = EnumIntItem.Value;
			// Unboxing throws InvalidCastException unless value is a boxed int; a boxed long 5
			// fails.
			int newVal = (int)value;
			// Writes only a changed value, but reports the index as handled either way.
			if (val != newVal)
			{
				EnumIntItem.Value = newVal;
			}

			return true;
		}

		return false;
	}

	protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
	{
		base.ProcessPropertyChangedEvent(publisher, propertyName);

		if (propertyName == nameof(EnumIntItem.Value))
		{
			EnqueuePropertyEvent(Meta.EnumIntItem.Value);
		}
	}
}
