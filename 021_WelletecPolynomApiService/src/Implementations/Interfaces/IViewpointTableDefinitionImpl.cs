using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	/// <summary>
	/// Combines the property owner, property value owner, identifier and deletion contracts, and
	/// adds read-only access to an IViewpointTableDefinition instance.
	/// </summary>
	internal interface IViewpointTableDefinitionImpl:
		IPropertyOwnerImpl, IPropertyValueOwnerImpl, IAbleToHaveIdImpl, IDeleteableApiObjectImpl
	{
		IViewpointTableDefinition ViewpointTableDefinition { get; }
	}
}
