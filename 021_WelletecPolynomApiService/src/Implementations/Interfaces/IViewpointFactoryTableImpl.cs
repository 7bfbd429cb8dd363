/*
 * Serves as the base for the 2d and 3d factory-table contracts, combining concept-appointer,
 * identifier, deletion and property-scope contracts around an IViewpointFactoryTable.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IViewpointFactoryTableImpl:
		IConceptAppointerImpl, IAbleToHaveIdImpl, IDeleteableApiObjectImpl, IPropertyOwnerScopeImpl
	{
		IViewpointFactoryTable ViewpointFactoryTable { get; }
	}
}
