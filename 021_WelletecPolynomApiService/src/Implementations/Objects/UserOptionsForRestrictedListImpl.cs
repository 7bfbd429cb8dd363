/*
 * Exposes a wrapped restricted-list options object through the metadata-indexed property model of
 * its base class. Reads try the base first, then match the index against three
 * UserOptionsForRestrictedList metadata entries. Writes accept only IsEnabled. Change
 * notifications from the wrapped object become queued property events keyed by the same metadata.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal sealed class UserOptionsForRestrictedListImpl : ModelObjectImpl, IUserOptionsForRestrictedListImpl
{
	internal UserOptionsForRestrictedListImpl(ObjectManager objectManager,
		IUserOptionsForRestrictedList fullMdmUserOptionsForRestrictedList) : base(objectManager,
		Metadata.Meta.Meta.UserOptionsForRestrictedList, fullMdmUserOptionsForRestrictedList, true)
	{
		UserOptionsForRestrictedList = fullMdmUserOptionsForRestrictedList;
	}

	public IUserOptionsForRestrictedList UserOptionsForRestrictedList { get; }

	protected override bool GetValue(byte index, out object value)
	{
		// The base claims shared properties first, so the checks below only see indexes it did not
		// handle.
		if (base.GetValue(index, out value))
			return true;

		if (Meta.Meta.UserOptionsForRestrictedList.IsEnabled.Match(index))
		{
			value = UserOptionsForRestrictedList.IsEnabled;
			return true;
		}

		if (Meta.Meta.UserOptionsForRestrictedList.IsMandatory.Match(index))
		{
			value = UserOptionsForRestrictedList.IsMandatory;
			return true;
		}

		if (Meta.Meta.UserOptionsForRestrictedList.RestrictedList.Match(index))
		{
			// The nested list is returned as API object data obtained through ObjectManager, not
			// as the raw wrapped object.
			value = ObjectManager.GetApiObjectData(UserOptionsForRestrictedList.RestrictedList);
			return true;
		}

		return false;
	}

	protected override bool SetValue(byte index, object value)
	{
		// IsMandatory and RestrictedList fall through to false here, so IsEnabled is the only
		// property writable at this level.
		if (base.SetValue(index, value))
			return true;

		if (Meta.Meta.UserOptionsForRestrictedList.IsEnabled.Match(index))
		{
			var oldValue = UserOptionsForRestrictedList.IsEnabled;
			// A value that is not a boxed bool makes this cast throw InvalidCastException.
			var newValue = (bool)value;
			// Setting the current value again skips the write to the wrapped object but still
			// reports the index as handled.
			if (oldValue != newValue)
				UserOptionsForRestrictedList.IsEnabled = newValue;
			return true;
		}

		return false;
	}

	protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
	{
		base.ProcessPropertyChangedEvent(publisher, propertyName);
		// Names other than these three add no events beyond those the base call queued.
		switch (propertyName)
		{
			case nameof(UserOptionsForRestrictedList.IsEnabled):
				EnqueuePropertyEvent(Meta.Meta.UserOptionsForRestrictedList.IsEnabled);
				break;
			case nameof(UserOptionsForRestrictedList.IsMandatory):
				EnqueuePropertyEvent(Meta.Meta.UserOptionsForRestrictedList.IsMandatory);
				break;
			case nameof(UserOptionsForRestrictedList.RestrictedList):
				EnqueuePropertyEvent(Meta.Meta.UserOptionsForRestrictedList.RestrictedList);
				break;
		}
	}
}
