/*
 * Describes a disposable scope that holds a connection and transaction at a chosen isolation
 * level. Commands are created from it and named mutexes are locked and unlocked through it. Open
 * and InnerDispose expose the opening and release steps apart from Dispose.
 */
using System;
using System.Data;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface IReadonlyTransactionScope : IDisposable
	{
		IDriver Driver { get; }
		IDbConnection Connection { get; }
		IDbTransaction Transaction { get; }
		IsolationLevel IsolationLevel { get; }
		bool IsOpen { get; }

		IDbCommand CreateCommand();

		IDbCommand CreateCommand(string commandText);

		bool LockMutex(string mutexName);

		void UnlockMutex(string mutexName);

		// Идентификатор хранилища, полученный из базы данных
		long GetStorageId();

		void Open();
		void InnerDispose();
	}
}
