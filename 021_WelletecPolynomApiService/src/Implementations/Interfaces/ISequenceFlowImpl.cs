/*
 * Declares the business process item contract for a sequence flow, exposing the ISequenceFlow.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ISequenceFlowImpl : IBusinessProcessItemImpl
	{
		ISequenceFlow SequenceFlow { get; }
	}
}
