/*
 * Specializes the property definition contract for RTF definitions, so callers get every property
 * definition capability plus the IRtfPropertyDefinition.
 */
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IRtfPropertyDefinitionImpl : IPropertyDefinitionImpl
	{
		IRtfPropertyDefinition RtfPropertyDefinition { get; }
	}
}
