/*
 * Exposes an enum item's Description to the API layer, on top of the row-property-definition
 * behaviour it inherits. Every get, set, operation and change-notification call goes to the base
 * class first and is handled here only when the base declines it, so an index the base claims
 * never reaches this code. Reads and writes go straight to the wrapped item, and a Description
 * change the item reports becomes a queued property event.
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
	internal class EnumWithDescriptionItemImpl: RowPropertyDefinitionItemImpl, IEnumWithDescriptionItemImpl
	{
		internal EnumWithDescriptionItemImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IEnumWithDescriptionItem fullMdmEnumWithDescriptionItem) : base(objectManager, apiObjectMeta, fullMdmEnumWithDescriptionItem)
		{
			// A second, typed reference to the same object passed to the base constructor, so
			// Description can be reached without a cast.
			EnumWithDescriptionItem = fullMdmEnumWithDescriptionItem;
		}
		
		public IEnumWithDescriptionItem EnumWithDescriptionItem { get; }
		#region IApiObjectImpl implementation
		
		/// <summary>
		/// Adds no operations of its own: the result is exactly what the base returns, and false
		/// means no member matched the index.
		/// </summary>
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
			if (Meta.EnumWithDescriptionItem.Description.Match(index))
			{
				value = EnumWithDescriptionItem.Description;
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
			if (Meta.EnumWithDescriptionItem.Description.Match(index))
			{
				// The cast throws for a non-string value, while null passes through and is
				// assigned. The write is skipped when the text is equal, so an unchanged value
				// leaves the item untouched.
				var newValue = (string)value;
				if (EnumWithDescriptionItem.Description != newValue)
				{
					EnumWithDescriptionItem.Description = newValue;
				}
				return true;
			}
			return false;
		}
		#endregion
		#region ProcessPropertyChangedEvent
		
		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);
			// Only Description is mapped here; any other name has already gone to the base and is
			// otherwise ignored.
			if (propertyName == nameof(EnumWithDescriptionItem.Description))
			{
				EnqueuePropertyEvent(Meta.EnumWithDescriptionItem.Description);
				return;
			}
		}
		#endregion
	}
}
