/*
 * Declares the contract that exposes an INumeratorOwner on top of the shared object contract.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface INumeratorOwnerImpl : IObjectImpl
	{
		INumeratorOwner NumeratorOwner { get; }
	}
}
