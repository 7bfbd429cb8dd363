/*
 * Wraps an IEnumStringItem for the API, adding a readable and writable Value on top of the
 * inherited item members. Reads and writes are dispatched by member index, with the base class
 * tried first. When the wrapped Value changes, a property event is queued after the base class has
 * processed the notification.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Common;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal class EnumStringItemImpl : EnumWithDescriptionItemImpl, IEnumStringItemImpl, IEnumWithDescriptionItemImpl, IRowPropertyDefinitionItemImpl, IDeleteableApiObjectImpl, IObjectImpl, IEntityImpl, IAbleToHaveIdImpl
	{
		/// <summary>
		/// Passes the EnumStringItem metadata to the base class and keeps the typed wrapped object.
		/// </summary>
		internal EnumStringItemImpl(ObjectManager objectManager, IEnumStringItem fullMdmEnumStringItem) : base(objectManager, Metadata.Meta.Meta.EnumStringItem, fullMdmEnumStringItem)
		{
			EnumStringItem = fullMdmEnumStringItem;
		}

		public IEnumStringItem EnumStringItem { get; }

		/// <summary>
		/// Adds no operations; the result is whatever the base class returns.
		/// </summary>
		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
				return true;

			return false;
		}
		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
				return true;

			// метаданные
			if (Metadata.Meta.Meta.EnumStringItem.Value.Match(index))
			{
				// Value is returned as stored, without conversion to API object data.
				value = EnumStringItem.Value;
				return true;
			}

			return false;
		}
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
				return true;

			// метаданные
			if (Metadata.Meta.Meta.EnumStringItem.Value.Match(index))
			{
				var propertyOldValue = EnumStringItem.Value;
				// The cast throws InvalidCastException for a non-null value that is not a string.
				var propertyValue = (string)value;
				// The wrapped Value is written only when it differs from the current one.
				// Returning true marks the index as handled either way.
				if (propertyOldValue != propertyValue)
				{
					EnumStringItem.Value = propertyValue;
				}

				return true;
			}

			return false;
		}

		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);

			// The event is queued only when the publisher reports the wrapped property's exact
			// name.
			if (propertyName == nameof(EnumStringItem.Value))
			{
				EnqueuePropertyEvent(Metadata.Meta.Meta.EnumStringItem.Value);
			}
		}
	}
}
