/*
 * Wraps a records group as an API model object that always has a parent (hasParent: true). It adds
 * two member collections, Children and EventRecords, each built over the properties model
 * registry. Reads, writes, operations and property-change handling add nothing beyond the base
 * class.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal abstract class RecordsGroupImpl : ModelObjectImpl, IRecordsGroupImpl, IObjectImpl, IEntityImpl
	{
		public IRecordsGroup RecordsGroup { get; }

		internal RecordsGroupImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IRecordsGroup fullMdmRecordsGroup)
			: base(objectManager, apiObjectMeta, fullMdmRecordsGroup, hasParent: true)
		{
			RecordsGroup = fullMdmRecordsGroup;
		}

		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			return base.ExecuteOperation(operationImpl, index);
		}

		/// <summary>
		/// The base gets the first chance at the index; only a miss reaches the two collection
		/// members.
		/// </summary>
		public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
		{
			if (base.GetMemberCollection(operationImpl, index, collectionId))
			{
				return true;
			}
			if (Meta.RecordsGroup.Children.Match(index))
			{
				// Each request builds a new CollectionImpl under the caller's collectionId. The
				// method returns IsAlive, so a collection that is not alive reports false, just
				// like an unmatched index.
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, RecordsGroup.Children, collectionId).IsAlive();
			}
			if (Meta.RecordsGroup.EventRecords.Match(index))
			{
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, RecordsGroup.EventRecords, collectionId).IsAlive();
			}
			return false;
		}

		/// <summary>
		/// Pure pass-through: this class defines no readable members of its own.
		/// </summary>
		protected override bool GetValue(byte index, out object? value)
		{
			if (base.GetValue(index, out value))
			{
				return true;
			}
			return false;
		}

		protected override bool SetValue(byte index, object? value)
		{
			if (base.SetValue(index, value))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only forwards to the base; no records-group property names are mapped to events here.
		/// </summary>
		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);
		}
	}
}
