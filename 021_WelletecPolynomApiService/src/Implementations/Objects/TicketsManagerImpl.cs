/*
 * Gives API clients access to the wrapped tickets manager: its operations, its ticket collections,
 * its reference properties and change notifications for those properties. Every dispatch method
 * lets the model-object base class handle the index first, then tests this type's member metadata
 * one after another and returns false when nothing matches. Operations read their parameters by
 * position, validate object parameters, call the wrapped manager and return the result converted
 * by the object manager. The manager also acts as numerator owner, so the interface's Numerator
 * member is matched and raised in the context of the tickets manager's class metadata.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using ClassMeta = Welletec.Polynom.Api.Metadata.Base.ClassMeta;
using MemberMeta = Welletec.Polynom.Api.Metadata.Base.MemberMeta;


namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class TicketsManagerImpl : ModelObjectImpl, ITicketsManagerImpl
{
	#region Constructors

	internal TicketsManagerImpl(ObjectManager objectManager, ITicketsManager fullMdmTicketsManager) : base(objectManager, Meta.TicketsManager, fullMdmTicketsManager, true)
	{
		this.TicketsManager = fullMdmTicketsManager;
	}

	#endregion


	#region Properties

	public ITicketsManager TicketsManager { get; }

	#endregion


	#region Interface INumeratorOwnerImpl

	/// <summary>
	/// The wrapped manager is returned as its own numerator owner. This compiles only because
	/// ITicketsManager converts implicitly to INumeratorOwner.
	/// </summary>
	public INumeratorOwner NumeratorOwner
	{
		get
		{
			return this.TicketsManager;
		}
	}

	#endregion


	#region Methods

	/// <summary>
	/// The checks run in sequence, and the first metadata member whose Match accepts the index
	/// handles the operation; later checks are not consulted.
	/// </summary>
	public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
	{
		if (base.ExecuteOperation(operationImpl, index))
		{
			return true;
		}

		if (Meta.TicketsManager.GetAccountableUsersSettingsForByStructureItem.Match(index))
		{
			var structureItemImpl = operationImpl.GetParamImpl<IStructureItemImpl>(0);
			structureItemImpl.EnsureValidOrNull("structureItem");
			// Because of the ?. here, a missing structure item parameter reaches the wrapped
			// manager as a null structure item.
			return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.TicketsManager.GetAccountableUsersSettingsFor(structureItemImpl?.StructureItem)));
		}

		if (Meta.TicketsManager.CreateTicketByStructureItemLocation.Match(index))
		{
			// The location arrives as a string and is passed on unchanged. The created ticket is
			// converted to API object data before being returned.
			var apiObjectLocation = operationImpl.GetParam<string>(0);
			return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.TicketsManager.CreateTicket(apiObjectLocation)));
		}

		if (Meta.TicketsManager.CreateAllTicketsTableAsync.Match(index))
		{
			// These table operations use GetData rather than GetApiObjectData. This one and the
			// six that follow differ only in which wrapped method they call.
			return operationImpl.ReturnResult(this.ObjectManager.GetData(this.TicketsManager.CreateAllTicketsTableAsync()));
		}

		if (Meta.TicketsManager.CreateMyRelatedTicketsTableAsync.Match(index))
		{
			return operationImpl.ReturnResult(this.ObjectManager.GetData(this.TicketsManager.CreateMyRelatedTicketsTableAsync()));
		}

		if (Meta.TicketsManager.CreateMyInactiveTicketsTableAsync.Match(index))
		{
			return operationImpl.ReturnResult(this.ObjectManager.GetData(this.TicketsManager.CreateMyInactiveTicketsTableAsync()));
		}

		if (Meta.TicketsManager.CreateMyOutgoingTicketsTableAsync.Match(index))
		{
			return operationImpl.ReturnResult(this.ObjectManager.GetData(this.TicketsManager.CreateMyOutgoingTicketsTableAsync()));
		}

		if (Meta.TicketsManager.CreateMyFinishedTicketsTableAsync.Match(index))
		{
			return operationImpl.ReturnResult(this.ObjectManager.GetData(this.TicketsManager.CreateMyFinishedTicketsTableAsync()));
		}

		if (Meta.TicketsManager.CreateMyIncomingTicketsTableAsync.Match(index))
		{
			return operationImpl.ReturnResult(this.ObjectManager.GetData(this.TicketsManager.CreateMyIncomingTicketsTableAsync()));
		}

		if (Meta.TicketsManager.CreateMyProcessedTicketsTableAsync.Match(index))
		{
			return operationImpl.ReturnResult(this.ObjectManager.GetData(this.TicketsManager.CreateMyProcessedTicketsTableAsync()));
		}

		if (Meta.TicketsManager.GetTicketsLogBySourceObject.Match(index))
		{
			// Parameter 0 is read twice, once as a model object and once as a data object, so a
			// caller can pass either kind. Since as binds tighter than ??, the model object's
			// ModelObject is used when present, otherwise the data object cast to IApiObject. If
			// both reads are null, the wrapped manager receives null.
			var modelObjectImpl = operationImpl.GetParamImpl<ModelObjectImpl>(0);
			modelObjectImpl.EnsureValidOrNull("modelObject");
			var dataObjectImpl = operationImpl.GetParamImpl<DataObjectImpl>(0);
			dataObjectImpl.EnsureValidOrNull("dataObject");
			var sourceObject = modelObjectImpl?.ModelObject ?? dataObjectImpl?.DataObject as IApiObject;
			return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.TicketsManager.GetTicketsLog(sourceObject)));
		}

		if (Meta.TicketsManager.CreateTicketMessageByTicketMessagesOwnerAndMessageTypeAndBodyAndHeaderStoredAndDateOfCreationAndIsEditedAndAuthor.Match(index))
		{
			var ticketMessagesOwnerImpl = operationImpl.GetParamImpl<ITicketMessagesOwnerImpl>(0);
			ticketMessagesOwnerImpl.EnsureValidOrNull("ticketMessagesOwner");
			// The message type travels as a byte and is cast to TicketMessageType without a range
			// check. For example, a byte of 3 becomes the enum value 3 whether or not a member
			// with that value is defined.
			var messageType = operationImpl.GetParam<byte>(1);
			var body = operationImpl.GetParam<string>(2);
			var header = operationImpl.GetParam<string>(3);
			var dateOfCreation = operationImpl.GetParam<DateTime>(4);
			var isEdited = operationImpl.GetParam<bool>(5);
			// The author is parameter 6 and, like the messages owner, may be absent. A null author
			// is passed on as a null user.
			var authorImpl = operationImpl.GetParamImpl<UserImpl>(6);
			authorImpl.EnsureValidOrNull("authorImpl");
			return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.TicketsManager.CreateTicketMessage(ticketMessagesOwnerImpl?.TicketMessagesOwner, (Welletec.Polynom.Api.TicketMessageType)messageType, body, header, dateOfCreation, isEdited, authorImpl?.User)));
		}

		return false;
	}

	/// <summary>
	/// Each ticket list is answered with a new CollectionImpl over the matching wrapped collection,
	/// created with this object as owner and the caller's collection identifier. The collection's
	/// IsAlive result decides the return value.
	/// </summary>
	public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
	{
		if (base.GetMemberCollection(operationImpl, index, collectionId))
		{
			return true;
		}

		if (Meta.TicketsManager.AllTickets.Match(index))
		{
			return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.TicketsManager.AllTickets, collectionId).IsAlive();
		}

		if (Meta.TicketsManager.MyRelatedTickets.Match(index))
		{
			return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.TicketsManager.MyRelatedTickets, collectionId).IsAlive();
		}

		if (Meta.TicketsManager.MyInactiveTickets.Match(index))
		{
			return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.TicketsManager.MyInactiveTickets, collectionId).IsAlive();
		}

		if (Meta.TicketsManager.MyOutgoingTickets.Match(index))
		{
			return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.TicketsManager.MyOutgoingTickets, collectionId).IsAlive();
		}

		if (Meta.TicketsManager.MyFinishedTickets.Match(index))
		{
			return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.TicketsManager.MyFinishedTickets, collectionId).IsAlive();
		}

		if (Meta.TicketsManager.MyIncomingTickets.Match(index))
		{
			return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.TicketsManager.MyIncomingTickets, collectionId).IsAlive();
		}

		if (Meta.TicketsManager.MyProcessedTickets.Match(index))
		{
			return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.TicketsManager.MyProcessedTickets, collectionId).IsAlive();
		}

		return false;
	}

	protected override bool GetValue(byte index, out dynamic value)
	{
		if (base.GetValue(index, out value))
		{
			return true;
		}

		if (Meta.TicketsManager.ConceptAppointer.Match(index))
		{
			value = this.ObjectManager.GetApiObjectData(this.TicketsManager.ConceptAppointer);
			return true;
		}

		// Numerator belongs to the numerator-owner interface metadata. It is therefore matched
		// with the tickets manager's class metadata passed in, so the index is resolved for this
		// class.
		if (Meta.IntfNumeratorOwner.Numerator.Match(Meta.TicketsManager, index))
		{
			value = this.ObjectManager.GetApiObjectData(this.TicketsManager.Numerator);
			return true;
		}

		if (Meta.TicketsManager.TicketMigrationManager.Match(index))
		{
			value = this.ObjectManager.GetApiObjectData(this.TicketsManager.TicketMigrationManager);
			return true;
		}

		if (Meta.TicketsManager.AllTicketsCategory.Match(index))
		{
			value = this.ObjectManager.GetApiObjectData(this.TicketsManager.AllTicketsCategory);
			return true;
		}

		if (Meta.TicketsManager.MyRelatedTicketsCategory.Match(index))
		{
			value = this.ObjectManager.GetApiObjectData(this.TicketsManager.MyRelatedTicketsCategory);
			return true;
		}

		if (Meta.TicketsManager.MyInactiveTicketsCategory.Match(index))
		{
			value = this.ObjectManager.GetApiObjectData(this.TicketsManager.MyInactiveTicketsCategory);
			return true;
		}

		if (Meta.TicketsManager.MyOutgoingTicketsCategory.Match(index))
		{
			value = this.ObjectManager.GetApiObjectData(this.TicketsManager.MyOutgoingTicketsCategory);
			return true;
		}

		if (Meta.TicketsManager.MyFinishedTicketsCategory.Match(index))
		{
			value = this.ObjectManager.GetApiObjectData(this.TicketsManager.MyFinishedTicketsCategory);
			return true;
		}

		if (Meta.TicketsManager.MyIncomingTicketsCategory.Match(index))
		{
			value = this.ObjectManager.GetApiObjectData(this.TicketsManager.MyIncomingTicketsCategory);
			return true;
		}

		if (Meta.TicketsManager.MyProcessedTicketsCategory.Match(index))
		{
			value = this.ObjectManager.GetApiObjectData(this.TicketsManager.MyProcessedTicketsCategory);
			return true;
		}

		return false;
	}

	protected override bool SetValue(byte index, dynamic value)
	{
		// The cast to object keeps overload resolution static. No member of this class is writable
		// beyond what the base accepts, so other indexes are reported as unhandled.
		if (base.SetValue(index, (object)value))
		{
			return true;
		}

		return false;
	}

	protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
	{
		base.ProcessPropertyChangedEvent(publisher, propertyName);

		switch (propertyName)
		{
			// Only the ten reference properties that GetValue can read have cases here. Names of
			// the collections or of anything else are ignored after the base call.
			case nameof(this.TicketsManager.ConceptAppointer):
				this.EnqueuePropertyEvent(Meta.TicketsManager.ConceptAppointer);
				break;

			case nameof(this.TicketsManager.Numerator):
				// This mirrors the read in GetValue: the event is queued for the interface member
				// qualified by the tickets manager's class metadata, not for a member of
				// TicketsManager itself.
				this.EnqueuePropertyEvent(Meta.TicketsManager, Meta.IntfNumeratorOwner.Numerator);
				break;

			case nameof(this.TicketsManager.TicketMigrationManager):
				this.EnqueuePropertyEvent(Meta.TicketsManager.TicketMigrationManager);
				break;

			case nameof(this.TicketsManager.AllTicketsCategory):
				this.EnqueuePropertyEvent(Meta.TicketsManager.AllTicketsCategory);
				break;

			case nameof(this.TicketsManager.MyRelatedTicketsCategory):
				this.EnqueuePropertyEvent(Meta.TicketsManager.MyRelatedTicketsCategory);
				break;

			case nameof(this.TicketsManager.MyInactiveTicketsCategory):
				this.EnqueuePropertyEvent(Meta.TicketsManager.MyInactiveTicketsCategory);
				break;

			case nameof(this.TicketsManager.MyOutgoingTicketsCategory):
				this.EnqueuePropertyEvent(Meta.TicketsManager.MyOutgoingTicketsCategory);
				break;

			case nameof(this.TicketsManager.MyFinishedTicketsCategory):
				this.EnqueuePropertyEvent(Meta.TicketsManager.MyFinishedTicketsCategory);
				break;

			case nameof(this.TicketsManager.MyIncomingTicketsCategory):
				this.EnqueuePropertyEvent(Meta.TicketsManager.MyIncomingTicketsCategory);
				break;

			case nameof(this.TicketsManager.MyProcessedTicketsCategory):
				this.EnqueuePropertyEvent(Meta.TicketsManager.MyProcessedTicketsCategory);
				break;
		}
	}

	#endregion
}
