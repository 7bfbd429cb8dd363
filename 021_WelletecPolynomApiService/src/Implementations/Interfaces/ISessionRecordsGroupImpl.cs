/*
 * Declares the contract for a session records group: a timed records group that can also be
 * deleted.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ISessionRecordsGroupImpl :
		ITimedRecordsGroupImpl, IDeleteableApiObjectImpl
	{
		ISessionRecordsGroup SessionRecordsGroup { get; }
	}
}
