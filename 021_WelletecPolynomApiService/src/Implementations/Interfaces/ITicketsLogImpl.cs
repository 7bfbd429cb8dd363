/*
 * Extends IObjectImpl with read-only access to an ITicketsLog instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITicketsLogImpl:
        IObjectImpl
	{
		ITicketsLog TicketsLog { get; }
	}
}
