/*
 * Extends IObjectImpl with read-only access to an IUserNotificationOptions instance from the
 * FullMdm interfaces namespace.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IUserNotificationOptionsImpl:
        IObjectImpl
	{
		IUserNotificationOptions UserNotificationOptions { get; }
	}
}
