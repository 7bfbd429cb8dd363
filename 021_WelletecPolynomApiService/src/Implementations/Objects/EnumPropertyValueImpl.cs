/*
 * Exposes a wrapped IEnumPropertyValue to API clients, dispatching operations, reads and change
 * events by member index, with the base class tried first. It adds the ToValueData operation and a
 * read-only Value. When the wrapped Value changes, a property event is queued after the base class
 * has processed the notification.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Operations;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal class EnumPropertyValueImpl : PropertyValueImpl, IEnumPropertyValueImpl, IPropertyValueImpl, IObjectImpl, IEntityImpl
	{
		/// <summary>
		/// Passes the EnumPropertyValue metadata to the base class and keeps the typed wrapped
		/// object.
		/// </summary>
		internal EnumPropertyValueImpl(ObjectManager objectManager, IEnumPropertyValue fullMdmEnumPropertyValue) : base(objectManager, Metadata.Meta.Meta.EnumPropertyValue, fullMdmEnumPropertyValue)
		{
			EnumPropertyValue = fullMdmEnumPropertyValue;
		}

		public IEnumPropertyValue EnumPropertyValue { get; }

		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
				return true;

			// метаданные
			if (Metadata.Meta.Meta.EnumPropertyValue.ToValueData.Match(index))
			{
				// The wrapped ToValueData result is converted to API object data before being
				// returned.
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumPropertyValue.ToValueData()));
			}

			return false;
		}
		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
				return true;

			// метаданные
			if (Metadata.Meta.Meta.EnumPropertyValue.Value.Match(index))
			{
				// Value is returned as the wrapped object gives it, with no GetApiObjectData
				// conversion, unlike EnumIntPropertyValueImpl.
				value = EnumPropertyValue.Value;
				return true;
			}

			return false;
		}
		/// <summary>
		/// Value has no setter branch, so only base-handled indexes can be written.
		/// </summary>
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
				return true;

			return false;
		}

		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);

			// The comparison uses nameof of the wrapped property, so the publisher must report
			// that exact member name.
			if (propertyName == nameof(EnumPropertyValue.Value))
			{
				EnqueuePropertyEvent(Metadata.Meta.Meta.EnumPropertyValue.Value);
			}
		}
	}
}
