/*
 * Adds a read-only IsNull flag to the API view of an enum-with-description property value, on top
 * of the inherited property-value behaviour. Gets, sets, operations and change notifications go to
 * the base first. This class answers only the IsNull read and raises its change event.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.FullMdm.Base;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.EventLogRecords;
using Welletec.Polynom.Wrapper.Tickets;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Storage;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Wrapper.Properties;
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	[ApiObjectImpl]
	internal abstract class EnumWithDescriptionPropertyValueImpl: PropertyValueImpl, IEnumWithDescriptionPropertyValueImpl
	{
		internal EnumWithDescriptionPropertyValueImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IEnumWithDescriptionPropertyValue fullMdmEnumWithDescriptionPropertyValue) : base(objectManager, apiObjectMeta, fullMdmEnumWithDescriptionPropertyValue)
		{
			// A typed reference to the same object passed to the base, used to read IsNull.
			EnumWithDescriptionPropertyValue = fullMdmEnumWithDescriptionPropertyValue;
		}
		
		public IEnumWithDescriptionPropertyValue EnumWithDescriptionPropertyValue { get; }
		#region IApiObjectImpl implementation
		
		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
			{
				return true;
			}
			return false;
		}
		
		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
			{
				return true;
			}
			// IsNull can be read but has no branch in SetValue, so a write to it returns false
			// unless the base claims the index.
			if (Meta.EnumWithDescriptionPropertyValue.IsNull.Match(index))
			{
				value = EnumWithDescriptionPropertyValue.IsNull;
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
			return false;
		}
		#endregion
		#region ProcessPropertyChangedEvent
		
		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);
			// Compared against a literal instead of nameof, so the string must match exactly the
			// name the wrapped value gives in its change notification.
			if (propertyName == "IsNull")
			{
				EnqueuePropertyEvent(Meta.EnumWithDescriptionPropertyValue.IsNull);
				return;
			}
		}
		#endregion
	}
}
