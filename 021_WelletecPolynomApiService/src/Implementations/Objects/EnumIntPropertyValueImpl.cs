/*
 * Exposes a wrapped IEnumIntPropertyValue to API clients, dispatching operations, property reads
 * and change notifications by a byte member index. Each override first lets the base class try the
 * index and only then matches it against this type's own metadata descriptors, so inherited
 * members always take precedence. Results from the wrapped object are converted with
 * ObjectManager.GetApiObjectData before being handed back. A change of the wrapped Value is
 * forwarded as a property event after the base class has processed the same notification.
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
	internal class EnumIntPropertyValueImpl : EnumWithDescriptionPropertyValueImpl, IEnumIntPropertyValueImpl, IEnumWithDescriptionPropertyValueImpl, IPropertyValueImpl, IObjectImpl, IEntityImpl
	{
		/// <summary>
		/// Passes the EnumIntPropertyValue metadata to the base class and keeps the typed wrapped
		/// object, which the overrides below use for this type's own members.
		/// </summary>
		internal EnumIntPropertyValueImpl(ObjectManager objectManager, IEnumIntPropertyValue fullMdmEnumIntPropertyValue) : base(objectManager, Metadata.Meta.Meta.EnumIntPropertyValue, fullMdmEnumIntPropertyValue)
		{
			EnumIntPropertyValue = fullMdmEnumIntPropertyValue;
		}

		public IEnumIntPropertyValue EnumIntPropertyValue { get; }

		/// <summary>
		/// Returns true when the index was handled and the result was set on operationImpl, and
		/// false when neither the base class nor this type knows the index.
		/// </summary>
		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
				return true;

			// метаданные
			if (Metadata.Meta.Meta.EnumIntPropertyValue.ToValueData.Match(index))
			{
				// The wrapped ToValueData result is converted to API object data before being
				// returned to the caller.
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(EnumIntPropertyValue.ToValueData()));
			}

			return false;
		}
		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
				return true;

			// метаданные
			if (Metadata.Meta.Meta.EnumIntPropertyValue.Value.Match(index))
			{
				// Value goes through GetApiObjectData, so the caller gets API object data rather
				// than the wrapped object. EnumPropertyValueImpl.GetValue, by contrast, returns
				// its Value unchanged.
				value = ObjectManager.GetApiObjectData(EnumIntPropertyValue.Value);
				return true;
			}

			return false;
		}
		/// <summary>
		/// This type adds no writable members, so only indexes accepted by the base class succeed.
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

			// The name is compared with nameof of the wrapped interface's property, so the
			// publisher must report exactly that member name for the event to be queued.
			if (propertyName == nameof(EnumIntPropertyValue.Value))
			{
				EnqueuePropertyEvent(Metadata.Meta.Meta.EnumIntPropertyValue.Value);
			}
		}
	}
}
