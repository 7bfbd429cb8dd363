/*
 * Extends IViewpointFactoryTableImpl, also listing IPropertyOwnerScopeImpl which that base already
 * inherits, and exposes an IViewpoint3dFactoryTable instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IViewpoint3dFactoryTableImpl:
		IViewpointFactoryTableImpl, IPropertyOwnerScopeImpl
	{
		IViewpoint3dFactoryTable Viewpoint3dFactoryTable { get; }
	}
}
