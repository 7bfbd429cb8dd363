/*
 * Specializes the simple row property definition contract for set definitions, which places it at
 * the end of the chain property definition, row and simple row.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ISetPropertyDefinitionImpl : ISimpleRowPropertyDefinitionImpl
	{
		ISetPropertyDefinition SetPropertyDefinition { get; }
	}
}
