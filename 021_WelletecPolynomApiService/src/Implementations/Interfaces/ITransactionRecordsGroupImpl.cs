/*
 * Combines the deletable and timed-records-group contracts, so it also inherits IRecordsGroupImpl,
 * and exposes an ITransactionRecordsGroup instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITransactionRecordsGroupImpl:
		IDeleteableApiObjectImpl, ITimedRecordsGroupImpl
	{
		ITransactionRecordsGroup TransactionRecordsGroup { get; }
	}
}
