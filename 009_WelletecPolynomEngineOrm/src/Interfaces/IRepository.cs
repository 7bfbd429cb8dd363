/*
 * A disposable repository whose one member opens a transaction scope, ReadCommitted by default.
 */
using System;
using System.Data;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface IRepository : IDisposable
	{
		ITransactionScope CreateTransactionScope(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted);
	}
}
