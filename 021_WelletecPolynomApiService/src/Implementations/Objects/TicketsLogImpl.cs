/*
 * Adapts a wrapped tickets log to the API object model, resolving member indexes only after the
 * base model-object implementation declines them. The completed ticket records are served as a
 * collection object built on demand for the caller's collection identifier. The Owner reference is
 * read through the object manager's conversion. Owner changes on the wrapped log become queued API
 * property events.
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

internal class TicketsLogImpl : ModelObjectImpl, ITicketsLogImpl
{
	#region Constructors

	internal TicketsLogImpl(ObjectManager objectManager, ITicketsLog fullMdmTicketsLog) : base(objectManager, Meta.TicketsLog, fullMdmTicketsLog, true)
	{
		this.TicketsLog = fullMdmTicketsLog;
	}

	#endregion


	#region Properties

	public ITicketsLog TicketsLog { get; }

	#endregion


	#region Methods

	public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
	{
		if (base.GetMemberCollection(operationImpl, index, collectionId))
		{
			return true;
		}

		if (Meta.TicketsLog.CompletedTicketRecords.Match(index))
		{
			// A new CollectionImpl is created for each request from the wrapped records and the
			// caller-supplied identifier, with this object as owner. Its IsAlive result becomes
			// this method's result.
			return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.TicketsLog.CompletedTicketRecords, collectionId).IsAlive();
		}

		return false;
	}

	protected override bool GetValue(byte index, out dynamic value)
	{
		if (base.GetValue(index, out value))
		{
			return true;
		}

		if (Meta.TicketsLog.Owner.Match(index))
		{
			value = this.ObjectManager.GetApiObjectData(this.TicketsLog.Owner);
			return true;
		}

		return false;
	}

	protected override bool SetValue(byte index, dynamic value)
	{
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
			// Only Owner is forwarded here. Other property names fall through after the base has
			// handled them.
			case nameof(this.TicketsLog.Owner):
				this.EnqueuePropertyEvent(Meta.TicketsLog.Owner);
				break;
		}
	}

	#endregion
}
