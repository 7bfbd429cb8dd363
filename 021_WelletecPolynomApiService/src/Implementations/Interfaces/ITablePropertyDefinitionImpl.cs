/*
 * Declares the contract for a table property definition, which is both a property definition and a
 * contract, exposing the ITablePropertyDefinition.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITablePropertyDefinitionImpl :
		IPropertyDefinitionImpl,
		IContractImpl
	{
		ITablePropertyDefinition TablePropertyDefinition { get; }
	}
}
