/*
 * Specializes the property definition contract for row definitions; simple row and set definitions
 * extend it in turn.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	/// <summary>
	/// The row form, offered beside the general PropertyDefinition inherited from the base
	/// contract.
	/// </summary>
	internal interface IRowPropertyDefinitionImpl : IPropertyDefinitionImpl
	{
		IRowPropertyDefinition RowPropertyDefinition { get; }
	}
}
