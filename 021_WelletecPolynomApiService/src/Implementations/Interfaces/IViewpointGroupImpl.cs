/*
 * Combines the base group, viewpoint-group-owner, icon, property-scope and group-security
 * contracts, and exposes an IViewpointGroup instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IViewpointGroupImpl:
		IBaseGroupImpl, IViewpointGroupOwnerImpl, IAbleToHaveIconImpl, IPropertyOwnerScopeImpl,
		IGroupWithSecurityImpl
    {
        IViewpointGroup ViewpointGroup { get; }
    }
}
