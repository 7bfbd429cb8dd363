/*
 * Narrows the row property definition contract to simple rows; the set definition contract extends
 * it, so changes here reach set definitions too.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ISimpleRowPropertyDefinitionImpl : IRowPropertyDefinitionImpl
	{
		ISimpleRowPropertyDefinition SimpleRowPropertyDefinition { get; }
	}
}
