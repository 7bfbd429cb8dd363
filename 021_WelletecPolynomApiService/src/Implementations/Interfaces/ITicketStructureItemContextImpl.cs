/*
 * Extends IBusinessProcessContextImpl with read-only access to an ITicketStructureItemContext
 * instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITicketStructureItemContextImpl:
		IBusinessProcessContextImpl
	{
		ITicketStructureItemContext TicketStructureItemContext { get; }
	}
}
