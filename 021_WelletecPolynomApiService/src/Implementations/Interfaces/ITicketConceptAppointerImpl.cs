/*
 * Combines the concept-appointer and identifier contracts and adds read-only access to an
 * ITicketConceptAppointer instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITicketConceptAppointerImpl:
		IConceptAppointerImpl, IAbleToHaveIdImpl
	{
		ITicketConceptAppointer TicketConceptAppointer { get; }
	}
}
