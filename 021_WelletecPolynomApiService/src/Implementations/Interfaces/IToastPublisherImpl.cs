/*
 * Extends IObjectImpl with an IToastPublisher property; ITicketImpl inherits this contract.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IToastPublisherImpl:
		IObjectImpl
	{
		IToastPublisher ToastPublisher { get; }
	}
}
