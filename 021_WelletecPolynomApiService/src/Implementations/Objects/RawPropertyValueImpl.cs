/*
 * Abstract base that exposes a raw property value's Size, IsEmpty, IsNull and Value to the API's
 * index-based reads and change events; subclasses supply the object meta. Reads go to the base
 * class first and reach the raw members only when it declines the index. Operations and writes are
 * passed straight to the base, so none of these four members can be set through this class.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal abstract class RawPropertyValueImpl : PropertyValueImpl, IRawPropertyValueImpl, IPropertyValueImpl, IObjectImpl, IEntityImpl
	{
		public IRawPropertyValue RawPropertyValue { get; }

		internal RawPropertyValueImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IRawPropertyValue fullMdmRawPropertyValue)
			: base(objectManager, apiObjectMeta, fullMdmRawPropertyValue)
		{
			RawPropertyValue = fullMdmRawPropertyValue;
		}

		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			return base.ExecuteOperation(operationImpl, index);
		}

		protected override bool GetValue(byte index, out object? value)
		{
			// Inverted check: a base hit falls through to the final return true, and a miss tries
			// the four raw members in turn.
			if (!base.GetValue(index, out value))
			{
				if (Meta.RawPropertyValue.Size.Match(index))
				{
					value = RawPropertyValue.Size;
					return true;
				}
				if (Meta.RawPropertyValue.IsEmpty.Match(index))
				{
					value = RawPropertyValue.IsEmpty;
					return true;
				}
				if (Meta.RawPropertyValue.IsNull.Match(index))
				{
					// The wrapped object is read through IPropertyValueData for IsNull; the cast
					// throws if the object does not implement that interface.
					value = ((IPropertyValueData)RawPropertyValue).IsNull;
					return true;
				}
				if (Meta.RawPropertyValue.Value.Match(index))
				{
					value = RawPropertyValue.Value;
					return true;
				}
				return false;
			}
			return true;
		}

		protected override bool SetValue(byte index, object? value)
		{
			return base.SetValue(index, value);
		}

		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);
			string text = propertyName;
			// The nested comparisons map Size, IsEmpty, IsNull and Value to their meta members;
			// any other name queues nothing here.
			if (text != "Size")
			{
				if (text != "IsEmpty")
				{
					if (text == "IsNull")
					{
						EnqueuePropertyEvent(Meta.RawPropertyValue.IsNull);
					}
					else if (text == "Value")
					{
						EnqueuePropertyEvent(Meta.RawPropertyValue.Value);
					}
				}
				else
				{
					EnqueuePropertyEvent(Meta.RawPropertyValue.IsEmpty);
				}
			}
			else
			{
				EnqueuePropertyEvent(Meta.RawPropertyValue.Size);
			}
		}
	}
}
