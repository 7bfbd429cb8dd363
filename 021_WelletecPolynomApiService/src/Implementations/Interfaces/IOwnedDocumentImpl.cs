/*
 * Declares the contract that exposes an IOwnedDocument on top of the shared object contract.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IOwnedDocumentImpl : IObjectImpl
	{
		IOwnedDocument OwnedDocument { get; }
	}
}
