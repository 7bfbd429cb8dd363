/*
 * Presents one record of a tickets log to API clients through five members of its own: the ticket
 * and log references plus the ticket's name, number and completion date. Reads try the base
 * model-object members first. References go through the object manager's conversion, and scalar
 * members are returned as read from the wrapped record. ExecuteOperation and SetValue add nothing
 * to the base, so every operation or write on this type is decided there.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using ClassMeta = Welletec.Polynom.Api.Metadata.Base.ClassMeta;
using MemberMeta = Welletec.Polynom.Api.Metadata.Base.MemberMeta;


namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class TicketsLogRecordImpl : ModelObjectImpl, ITicketsLogRecordImpl
{
	#region Constructors

	internal TicketsLogRecordImpl(ObjectManager objectManager, ITicketsLogRecord fullMdmTicketsLogRecord) : base(objectManager, Meta.TicketsLogRecord, fullMdmTicketsLogRecord, true)
	{
		this.TicketsLogRecord = fullMdmTicketsLogRecord;
	}

	#endregion


	#region Properties

	public ITicketsLogRecord TicketsLogRecord { get; }

	#endregion


	#region Methods

	public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
	{
		if (base.ExecuteOperation(operationImpl, index))
		{
			return true;
		}

		return false;
	}

	protected override bool GetValue(byte index, out dynamic value)
	{
		if (base.GetValue(index, out value))
		{
			return true;
		}

		if (Meta.TicketsLogRecord.Ticket.Match(index))
		{
			value = this.ObjectManager.GetApiObjectData(this.TicketsLogRecord.Ticket);
			return true;
		}

		if (Meta.TicketsLogRecord.Log.Match(index))
		{
			value = this.ObjectManager.GetApiObjectData(this.TicketsLogRecord.Log);
			return true;
		}

		// Name, number and date are returned as the wrapped record gives them. Only the two object
		// references above are turned into API object data.
		if (Meta.TicketsLogRecord.TicketName.Match(index))
		{
			value = this.TicketsLogRecord.TicketName;
			return true;
		}

		if (Meta.TicketsLogRecord.TicketNumber.Match(index))
		{
			value = this.TicketsLogRecord.TicketNumber;
			return true;
		}

		if (Meta.TicketsLogRecord.TicketDateOfCompletion.Match(index))
		{
			value = this.TicketsLogRecord.TicketDateOfCompletion;
			return true;
		}

		return false;
	}

	protected override bool SetValue(byte index, dynamic value)
	{
		// The cast to object makes the base call statically bound instead of dispatched at run
		// time. No member of this class is settable beyond what the base accepts.
		if (base.SetValue(index, (object)value))
		{
			return true;
		}

		return false;
	}

	protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
	{
		base.ProcessPropertyChangedEvent(publisher, propertyName);

		// Each of the five readable members has a matching case, so a change to any of them on the
		// wrapped record reaches subscribers as a property event for the same member.
		switch (propertyName)
		{
			case nameof(this.TicketsLogRecord.Ticket):
				this.EnqueuePropertyEvent(Meta.TicketsLogRecord.Ticket);
				break;

			case nameof(this.TicketsLogRecord.Log):
				this.EnqueuePropertyEvent(Meta.TicketsLogRecord.Log);
				break;

			case nameof(this.TicketsLogRecord.TicketName):
				this.EnqueuePropertyEvent(Meta.TicketsLogRecord.TicketName);
				break;

			case nameof(this.TicketsLogRecord.TicketNumber):
				this.EnqueuePropertyEvent(Meta.TicketsLogRecord.TicketNumber);
				break;

			case nameof(this.TicketsLogRecord.TicketDateOfCompletion):
				this.EnqueuePropertyEvent(Meta.TicketsLogRecord.TicketDateOfCompletion);
				break;
		}
	}

	#endregion
}
