/*
 * Combines property owner, property value owner, identifier, deletion, code and absolute-code
 * contracts, and adds read-only access to an IViewpointFactoryTableRow instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IViewpointFactoryTableRowImpl:
        IPropertyOwnerImpl, IPropertyValueOwnerImpl, IAbleToHaveIdImpl, IDeleteableApiObjectImpl,
        ICodeableApiObjectImpl, IAbsoluteCodeableApiObjectImpl
	{
		IViewpointFactoryTableRow ViewpointFactoryTableRow { get; }
	}
}
