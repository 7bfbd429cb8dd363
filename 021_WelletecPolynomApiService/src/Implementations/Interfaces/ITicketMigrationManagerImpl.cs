/*
 * Extends IObjectImpl with read-only access to an ITicketMigrationManager instance from the
 * FullMdm interfaces namespace.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITicketMigrationManagerImpl:
		IObjectImpl
	{
		ITicketMigrationManager TicketMigrationManager { get; }
	}
}
