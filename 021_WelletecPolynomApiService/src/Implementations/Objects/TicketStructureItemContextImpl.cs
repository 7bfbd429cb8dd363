/*
 * Exposes a wrapped ticket structure item context to API clients by translating numeric member
 * indexes into calls on it. Each override lets the business-process base class try the index
 * first, handles only what the base rejects, and returns false when neither recognises the index.
 * Reads return the StructureItem and BusinessProcess references as converted by the object
 * manager. The one operation sets the structure item. Property changes on the wrapped object are
 * re-raised as queued API property events.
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

internal class TicketStructureItemContextImpl : BusinessProcessContextImpl, ITicketStructureItemContextImpl
{
	#region Constructors

	internal TicketStructureItemContextImpl(ObjectManager objectManager, ITicketStructureItemContext fullMdmTicketStructureItemContext) : base(objectManager, Meta.TicketStructureItemContext, fullMdmTicketStructureItemContext)
	{
		this.TicketStructureItemContext = fullMdmTicketStructureItemContext;
	}

	#endregion


	#region Properties

	public ITicketStructureItemContext TicketStructureItemContext { get; }

	#endregion


	#region Methods

	public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
	{
		if (base.ExecuteOperation(operationImpl, index))
		{
			return true;
		}

		if (Meta.TicketStructureItemContext.SetStructureItemByValueAndRebuildExecutionAndRebuildApproving.Match(index))
		{
			// Parameter 0 may be null. A null value is passed on as a null structure item rather
			// than rejected, while a non-null one is validated first. The two flags are read from
			// positions 1 and 2 in that order.
			var valueImpl = operationImpl.GetParamImpl<IStructureItemImpl>(0);
			valueImpl?.EnsureValidOrNull("value");
			var rebuildExecution = operationImpl.GetParam<bool>(1);
			var rebuildApproving = operationImpl.GetParam<bool>(2);
			this.TicketStructureItemContext.SetStructureItem(valueImpl?.StructureItem, rebuildExecution, rebuildApproving);
			return operationImpl.ReturnVoid();
		}

		return false;
	}

	protected override bool GetValue(byte index, out dynamic value)
	{
		if (base.GetValue(index, out value))
		{
			return true;
		}

		if (Meta.TicketStructureItemContext.StructureItem.Match(index))
		{
			value = this.ObjectManager.GetApiObjectData(this.TicketStructureItemContext.StructureItem);
			return true;
		}

		if (Meta.TicketStructureItemContext.BusinessProcess.Match(index))
		{
			value = this.ObjectManager.GetApiObjectData(this.TicketStructureItemContext.BusinessProcess);
			return true;
		}

		return false;
	}

	protected override bool SetValue(byte index, dynamic value)
	{
		// The cast to object keeps the base call statically bound. Passing the dynamic argument
		// directly would make the overload be resolved at run time.
		if (base.SetValue(index, (object)value))
		{
			return true;
		}

		return false;
	}

	protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
	{
		base.ProcessPropertyChangedEvent(publisher, propertyName);

		// nameof yields only the simple property name, such as "StructureItem". Any other name is
		// ignored once the base has processed it.
		switch (propertyName)
		{
			case nameof(this.TicketStructureItemContext.StructureItem):
				this.EnqueuePropertyEvent(Meta.TicketStructureItemContext.StructureItem);
				break;

			case nameof(this.TicketStructureItemContext.BusinessProcess):
				this.EnqueuePropertyEvent(Meta.TicketStructureItemContext.BusinessProcess);
				break;
		}
	}

	#endregion
}
