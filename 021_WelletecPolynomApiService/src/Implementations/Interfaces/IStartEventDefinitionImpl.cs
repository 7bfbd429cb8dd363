/*
 * Declares the business process item definition contract for start events, exposing the
 * IStartEventDefinition.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IStartEventDefinitionImpl : IBusinessProcessItemDefinitionImpl
	{
		IStartEventDefinition StartEventDefinition { get; }
	}
}
