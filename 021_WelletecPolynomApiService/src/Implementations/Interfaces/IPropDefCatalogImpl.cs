/*
 * Declares the contract for a property definition catalog: a base catalog that can also own
 * property definition groups.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IPropDefCatalogImpl :
		IBaseCatalogImpl,
		IPropDefGroupOwnerImpl
	{
		IPropDefCatalog PropDefCatalog { get; }
	}
}
