/*
 * Combines the base catalog, viewpoint-group-owner, property-scope and catalog-security contracts,
 * and adds read-only access to an IViewpointCatalog instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IViewpointCatalogImpl:
		IBaseCatalogImpl, IViewpointGroupOwnerImpl, IPropertyOwnerScopeImpl, ICatalogWithSecurityImpl
	{
		IViewpointCatalog ViewpointCatalog { get; }
	}
}
