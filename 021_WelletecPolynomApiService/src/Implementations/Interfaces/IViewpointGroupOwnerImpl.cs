/*
 * Extends IBaseGroupOwnerImpl with an IViewpointGroupOwner property; both IViewpointCatalogImpl
 * and IViewpointGroupImpl inherit this contract.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IViewpointGroupOwnerImpl:
		IBaseGroupOwnerImpl
	{
		IViewpointGroupOwner ViewpointGroupOwner { get; }
	}
}
