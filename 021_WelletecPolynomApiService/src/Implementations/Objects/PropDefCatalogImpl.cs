/*
 * Exposes a property-definition catalog from the FullMdm wrapper to the API by byte-indexed
 * member. Each override hands the call to BaseCatalogImpl first. Only property-group creation and
 * the property-group collection are handled here; value reads, writes and change events are left
 * to the base class. The wrapped catalog kept by the constructor is also the object behind both
 * owner views.
 */
using System;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable RedundantCheckBeforeAssignment
// ReSharper disable PossibleInvalidCastExceptionInForeachLoopArgument

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal class PropDefCatalogImpl : BaseCatalogImpl, IPropDefCatalogImpl
	{
		internal PropDefCatalogImpl(ObjectManager objectManager, IPropDefCatalog fullMdmPropDefCatalog)
			: base(objectManager, Meta.PropDefCatalog, fullMdmPropDefCatalog)
		{
			PropDefCatalog = fullMdmPropDefCatalog;
		}

		public IPropDefCatalog PropDefCatalog { get; }
		public IBaseGroupOwner BaseGroupOwner => PropDefCatalog;
		public IPropDefGroupOwner PropDefGroupOwner => PropDefCatalog;
		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
				return true;

			if (Meta.PropDefCatalog.CreatePropDefGroupByNameAndIdAndStorageType.Match(index))
			{
				// Parameters are read by position: the group name, an optional id, and a byte that
				// is cast to ObjectStorageType. The new group is returned as API object data from
				// the object manager.
				string storageName = operationImpl.GetParam<string>(0);
				Guid? storageId = operationImpl.GetParam<Guid?>(1);
				// Casting a byte to the enum is not range-checked, so a value with no matching
				// ObjectStorageType member still converts without error.
				var objectStorageType = operationImpl.GetParam<byte>(2);

				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(PropDefCatalog.CreatePropDefGroup(storageName, storageId, (ObjectStorageType) objectStorageType)));
			}
			return false;
		}


		public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
		{
			if (base.GetMemberCollection(operationImpl, index, collectionId))
				return true;

			// The group collection is matched through the owner interface's member rather than a
			// catalog-specific one.
			if (Meta.IntfPropDefGroupOwner.PropDefGroups.Match(index))
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, PropDefCatalog.PropDefGroups, collectionId).IsAlive();

			return false;
		}

		/// <summary>
		/// Adds nothing to the base class; this method and SetValue return the base answer
		/// unchanged.
		/// </summary>
		protected override bool GetValue(byte index, out object? value)
		{
			if (base.GetValue(index, out value))
				return true;
			return false;
		}
		protected override bool SetValue(byte index, object? value)
		{
			if (base.SetValue(index, value))
				return true;

			return false;
		}

		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);
		}
	}
}
