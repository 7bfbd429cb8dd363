/*
 * Declares the business process item contract for a start event, exposing the IStartEvent.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IStartEventImpl : IBusinessProcessItemImpl
	{
		IStartEvent StartEvent { get; }
	}
}
