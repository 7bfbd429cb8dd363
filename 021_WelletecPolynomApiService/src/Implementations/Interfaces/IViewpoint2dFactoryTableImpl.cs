/*
 * Extends IViewpointFactoryTableImpl, also listing IPropertyOwnerScopeImpl which that base already
 * inherits, and exposes an IViewpoint2dFactoryTable instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IViewpoint2dFactoryTableImpl:
		IViewpointFactoryTableImpl, IPropertyOwnerScopeImpl
	{
		IViewpoint2dFactoryTable Viewpoint2dFactoryTable { get; }
	}
}
