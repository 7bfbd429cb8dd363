/*
 * Presents a string attribute to API callers with one readable member, Value, and a Delete
 * operation. Each override tries the base class first and returns false for indexes it does not
 * know. Changes to Value raised by the wrapped object are queued as property events.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal class StringAttributeImpl : ModelObjectImpl, IStringAttributeImpl, IDeleteableApiObjectImpl, IObjectImpl, IEntityImpl
	{
		public IStringAttribute StringAttribute { get; }
		public IDeleteableApiObject DeleteableApiObject => StringAttribute;

		internal StringAttributeImpl(ObjectManager objectManager, IStringAttribute fullMdmStringAttribute) : base(objectManager, Meta.StringAttribute, fullMdmStringAttribute, true)
		{
			StringAttribute = fullMdmStringAttribute;
		}

		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
			{
				return true;
			}

			// Deletes the wrapped attribute and finishes the operation with no result value.
			if (Meta.IntfDeleteableApiObject.Delete.Match(index))
			{
				DeleteableApiObject.Delete();

				return operationImpl.ReturnVoid();
			}

			return false;
		}

		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
			{
				return true;
			}

			if (Meta.StringAttribute.Value.Match(index))
			{
				value = StringAttribute.Value;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only the base class can handle a write, so setting Value by index returns false here
		/// even though it can be read and raises change events.
		/// </summary>
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
			{
				return true;
			}


			return false;
		}

		protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);

			switch (propertyName)
			{
				case nameof(StringAttribute.Value):
					EnqueuePropertyEvent(Meta.StringAttribute.Value);
					return;
			}
		}
	}
}
