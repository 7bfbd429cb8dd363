/*
 * Extends IObjectImpl with read-only access to an ITicketsLogRecord instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITicketsLogRecordImpl:
        IObjectImpl
	{
		ITicketsLogRecord TicketsLogRecord { get; }
	}
}
