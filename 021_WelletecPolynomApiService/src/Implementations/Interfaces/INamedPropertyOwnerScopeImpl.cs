/*
 * Extends the property owner scope contract with access to the named form of the scope,
 * INamedPropertyOwnerScope.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface INamedPropertyOwnerScopeImpl : IPropertyOwnerScopeImpl
	{
		INamedPropertyOwnerScope NamedPropertyOwnerScope { get; }
	}
}
