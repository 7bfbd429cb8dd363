/*
 * Declares the business process item definition contract for sequence flows, exposing the
 * ISequenceFlowDefinition.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ISequenceFlowDefinitionImpl : IBusinessProcessItemDefinitionImpl
	{
		ISequenceFlowDefinition SequenceFlowDefinition { get; }
	}
}
