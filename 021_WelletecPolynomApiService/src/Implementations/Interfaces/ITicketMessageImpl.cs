/*
 * Extends the ticket-messages-owner and deletable contracts and adds read-only access to an
 * ITicketMessage instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITicketMessageImpl:
		ITicketMessagesOwnerImpl,
		IDeleteableApiObjectImpl
	{
		ITicketMessage TicketMessage { get; }
	}
}
