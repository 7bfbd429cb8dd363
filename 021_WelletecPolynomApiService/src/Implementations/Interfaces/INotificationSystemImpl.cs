/*
 * Declares the contract that exposes the INotificationSystem on top of the shared object contract.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface INotificationSystemImpl : IObjectImpl
	{
		INotificationSystem NotificationSystem { get; }
	}
}
