/*
 * Combines the security-elements-container-owner, concept-appointer and identifier contracts, and
 * adds read-only access to an ITicketStructureItemContextStorage instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITicketStructureItemContextStorageImpl:
		IAccountableSecurityElementsContainerOwnerImpl, IConceptAppointerImpl, IAbleToHaveIdImpl
	{
		ITicketStructureItemContextStorage TicketStructureItemContextStorage { get; }
	}
}
