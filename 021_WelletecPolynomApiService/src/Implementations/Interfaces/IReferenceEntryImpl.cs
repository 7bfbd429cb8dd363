/*
 * Declares the contract that exposes an IReferenceEntry on top of the shared object contract.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IReferenceEntryImpl : IObjectImpl
	{
		IReferenceEntry ReferenceEntry { get; }
	}
}
