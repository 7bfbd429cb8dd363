/*
 * Presents a wrapped storage object to API callers by turning numeric member indexes into reads,
 * writes, operations and member collections on that object. Each override asks the base class
 * first and falls back to the Meta.Storage descriptors only when the base returns false. Change
 * notifications from the wrapped object arrive as property names, which are mapped back to
 * descriptors and queued as API property events. Values are handed out in wire form: referenced
 * objects go through ObjectManager.GetApiObjectData, and CanDoEnum settings are sent as a byte.
 * ComponentLibrary is served through the separate Manual overrides.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using System;
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal class StorageImpl : ModelObjectImpl, IStorageImpl, IAbleToHaveIdImpl, IObjectImpl, IEntityImpl
	{
		/// <summary>
		/// The wrapped storage object that every getter, setter and operation below reads or
		/// changes.
		/// </summary>
		public IStorage Storage { get; }
		/// <summary>
		/// The same wrapped object seen through its id interface, so the Id member can be read
		/// through the interface descriptor.
		/// </summary>
		public IAbleToHaveId AbleToHaveId => Storage;

		/// <summary>
		/// The same wrapped object goes to the base class and into Storage, so base members and
		/// Storage members act on one instance.
		/// </summary>
		internal StorageImpl(ObjectManager objectManager, IStorage fullMdmStorage) : base(objectManager, Meta.Storage, fullMdmStorage, true)
		{
			Storage = fullMdmStorage;
		}

		/// <summary>
		/// Dispatches an operation index to the wrapped storage and returns true once a result has
		/// been set on operationImpl. Parameters are read by position, so their order must match
		/// the descriptor. A false return means neither the base class nor this type knows the
		/// index.
		/// </summary>
		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
			{
				return true;
			}

			if (Meta.Storage.IsPropertyDefinitionWithNameExistsByName.Match(index))
			{
				var name = operationImpl.GetParam<string>(0);

				return operationImpl.ReturnResult(Storage.IsPropertyDefinitionWithNameExists(name));
			}

			if (Meta.Storage.CreateDataPatchByNameAndDescriptionAndId.Match(index))
			{
				var name = operationImpl.GetParam<string>(0);
				var description = operationImpl.GetParam<string>(1);
				// The id is read as a nullable Guid, so a caller may pass no id at all.
				var id = operationImpl.GetParam<Guid?>(2);

				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Storage.CreateDataPatch(name, description, id)));
			}

			if (Meta.Storage.RecalculateAllRightsAsync.Match(index))
			{
				// The call's return value is wrapped by ObjectManager.GetData before it is
				// returned.
				return operationImpl.ReturnResult(ObjectManager.GetData(Storage.RecalculateAllRightsAsync()));
			}

			return false;
		}

		/// <summary>
		/// Supplies the AllDataPatches member collection by wrapping the storage's patch set in a
		/// CollectionImpl under the caller's collectionId. The result is that collection's
		/// IsAlive() value, not a plain true. Indexes not claimed by the base class or this branch
		/// return false.
		/// </summary>
		public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
		{
			if (base.GetMemberCollection(operationImpl, index, collectionId))
			{
				return true;
			}

			if (Meta.Storage.AllDataPatches.Match(index))
			{
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Storage.AllDataPatches, collectionId).IsAlive();
			}

			return false;
		}

		/// <summary>
		/// Reads one member by index into value. The first matching descriptor wins, so every index
		/// must map to exactly one branch. Server, Port, Database, DbmsType, Version,
		/// DateOfCreation and SimilarCharactersTable are readable here but have no SetValue branch.
		/// </summary>
		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
			{
				return true;
			}

			if (Meta.Storage.ElementFactoryConnectionSettings.Match(index))
			{
				value = Storage.ElementFactoryConnectionSettings;
				return true;
			}
			if (Meta.Storage.RecalculateDoubleAfterMeasureUnitChanged.Match(index))
			{
				value = Storage.RecalculateDoubleAfterMeasureUnitChanged;
				return true;
			}
			if (Meta.Storage.Server.Match(index))
			{
				value = Storage.Server;
				return true;
			}
			if (Meta.Storage.Port.Match(index))
			{
				value = Storage.Port;
				return true;
			}
			if (Meta.Storage.Database.Match(index))
			{
				value = Storage.Database;
				return true;
			}
			if (Meta.Storage.DbmsType.Match(index))
			{
				value = Storage.DbmsType;
				return true;
			}
			if (Meta.Storage.SimilarCharactersTable.Match(index))
			{
				value = ObjectManager.GetApiObjectData(Storage.SimilarCharactersTable);
				return true;
			}
			if (Meta.Storage.AllowDuplicateNames.Match(index))
			{
				// CanDoEnum settings are returned as a byte, here and for the two similar members
				// below.
				value = (byte)Storage.AllowDuplicateNames;
				return true;
			}
			if (Meta.Storage.AllowPropertyDefinitionDuplicateNames.Match(index))
			{
				value = (byte)Storage.AllowPropertyDefinitionDuplicateNames;
				return true;
			}
			if (Meta.Storage.Version.Match(index))
			{
				value = Storage.Version;
				return true;
			}
			if (Meta.Storage.DateOfCreation.Match(index))
			{
				value = Storage.DateOfCreation;
				return true;
			}
			if (Meta.Storage.DoAutoCreatePart.Match(index))
			{
				value = (byte)Storage.DoAutoCreatePart;
				return true;
			}

			// Id is an interface member, so it is matched in the context of Meta.Storage rather
			// than through a Storage descriptor.
			if (Meta.IntfAbleToHaveId.Id.Match(Meta.Storage, index))
			{
				value = AbleToHaveId.Id;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Writes one member by index. The incoming object is cast directly to the member's type,
		/// so a value of another boxed type throws an InvalidCastException. Returns true once the
		/// index is handled, even if nothing changed, and false for indexes with no setter here.
		/// </summary>
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
			{
				return true;
			}

			if (Meta.Storage.ElementFactoryConnectionSettings.Match(index))
			{
				string current = Storage.ElementFactoryConnectionSettings;
				string newValue = (string)value;
				// Writes only when the value differs, so setting the current value leaves the
				// wrapped object untouched. The other setters follow the same rule.
				if (current != newValue)
				{
					Storage.ElementFactoryConnectionSettings = newValue;
				}
				return true;
			}
			if (Meta.Storage.RecalculateDoubleAfterMeasureUnitChanged.Match(index))
			{
				bool current = Storage.RecalculateDoubleAfterMeasureUnitChanged;
				bool newValue = (bool)value;
				if (current != newValue)
				{
					Storage.RecalculateDoubleAfterMeasureUnitChanged = newValue;
				}
				return true;
			}
			if (Meta.Storage.AllowDuplicateNames.Match(index))
			{
				var current = Storage.AllowDuplicateNames;
				// The value must arrive as a boxed CanDoEnum, even though GetValue hands the same
				// member out as a byte.
				var newValue = (Welletec.Polynom.Api.CanDoEnum)value;
				if (current != newValue)
				{
					Storage.AllowDuplicateNames = newValue;
				}
				return true;
			}
			if (Meta.Storage.AllowPropertyDefinitionDuplicateNames.Match(index))
			{
				var current = Storage.AllowPropertyDefinitionDuplicateNames;
				var newValue = (Welletec.Polynom.Api.CanDoEnum)value;
				if (current != newValue)
				{
					Storage.AllowPropertyDefinitionDuplicateNames = newValue;
				}
				return true;
			}

			if (Meta.Storage.DoAutoCreatePart.Match(index))
			{
				var current = Storage.DoAutoCreatePart;
				var newValue = (Welletec.Polynom.Api.CanDoEnum)value;
				if (current != newValue)
				{
					Storage.DoAutoCreatePart = newValue;
				}
				return true;
			}


			return false;
		}

		/// <summary>
		/// Maps a property name raised by the wrapped object to its descriptor and queues a
		/// property event for it. The base class runs first. A name with no case here queues
		/// nothing from this method.
		/// </summary>
		protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);

			switch (propertyName)
			{
				case nameof(Storage.ElementFactoryConnectionSettings):
					EnqueuePropertyEvent(Meta.Storage.ElementFactoryConnectionSettings);
					return;
				case nameof(Storage.RecalculateDoubleAfterMeasureUnitChanged):
					EnqueuePropertyEvent(Meta.Storage.RecalculateDoubleAfterMeasureUnitChanged);
					return;
				case nameof(Storage.Server):
					EnqueuePropertyEvent(Meta.Storage.Server);
					return;
				case nameof(Storage.Port):
					EnqueuePropertyEvent(Meta.Storage.Port);
					return;
				case nameof(Storage.Database):
					EnqueuePropertyEvent(Meta.Storage.Database);
					return;
				case nameof(Storage.DbmsType):
					EnqueuePropertyEvent(Meta.Storage.DbmsType);
					return;
				case nameof(Storage.SimilarCharactersTable):
					EnqueuePropertyEvent(Meta.Storage.SimilarCharactersTable);
					return;
				case nameof(Storage.AllowDuplicateNames):
					EnqueuePropertyEvent(Meta.Storage.AllowDuplicateNames);
					return;
				case nameof(Storage.AllowPropertyDefinitionDuplicateNames):
					EnqueuePropertyEvent(Meta.Storage.AllowPropertyDefinitionDuplicateNames);
					return;
				case nameof(Storage.Version):
					EnqueuePropertyEvent(Meta.Storage.Version);
					return;
				case nameof(Storage.DateOfCreation):
					EnqueuePropertyEvent(Meta.Storage.DateOfCreation);
					return;
				case nameof(Storage.DoAutoCreatePart):
					EnqueuePropertyEvent(Meta.Storage.DoAutoCreatePart);
					return;
				// nameof gives just "Id", and the event is queued with the interface descriptor in
				// the context of Meta.Storage, matching how GetValue resolves it.
				case nameof(AbleToHaveId.Id):
					EnqueuePropertyEvent(Meta.Storage, Meta.IntfAbleToHaveId.Id);
					return;
			}
		}

		/// <summary>
		/// Handles ComponentLibrary, which is routed through the Manual overrides rather than
		/// SetValue, with the same write-only-on-change rule.
		/// </summary>
		protected override bool SetValueManual(byte index, object value)
		{
			if (base.SetValueManual(index, value))
			{
				return true;
			}

			if (Meta.Storage.ComponentLibrary.Match(index))
			{
				string current = Storage.ComponentLibrary;
				string newValue = (string)value;
				if (current != newValue)
				{
					Storage.ComponentLibrary = newValue;
				}
				return true;
			}

			return false;
		}

		protected override bool GetValueManual(byte index, out object value)
		{
			if (base.GetValueManual(index, out value))
			{
				return true;
			}

			if (Meta.Storage.ComponentLibrary.Match(index))
			{
				value = Storage.ComponentLibrary;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Queues an event only for ComponentLibrary and does not call the base method, so any
		/// other name is ignored here.
		/// </summary>
		protected override void ProcessPropertyChangedEventManual(Common.Subscriptions.IPublisher publisher, string propertyName)
		{
			if (propertyName == nameof(Storage.ComponentLibrary))
			{
				EnqueuePropertyEvent(Meta.Storage.ComponentLibrary);
			}
		}
	}
}
