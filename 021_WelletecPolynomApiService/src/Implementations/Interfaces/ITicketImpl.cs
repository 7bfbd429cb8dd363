/*
 * Gathers nine Impl contracts, covering naming, description, messages, deletion, files,
 * properties, identifiers and toast publishing, and exposes the ITicket instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITicketImpl:
		IAbleToHaveChangeableNameImpl,
		IAbleToHaveDescriptionImpl,
		ITicketMessagesOwnerImpl,
		IDeleteableApiObjectImpl,
		IFilesOwnerImpl,
		IPropertyOwnerImpl,
		IPropertyValueOwnerImpl,
		IAbleToHaveIdImpl,
		IToastPublisherImpl
	{
		ITicket Ticket { get; }
	}
}
