/*
 * Contract for a participant in concurrency control. It belongs to a manager and reports its
 * session, mode and exclusive flags. It takes and releases locks, applies update packages and
 * raises refresh events.
 */
using System;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Concurrency.Interfaces
{
	public interface IConcurrencyItem : IAbleToUpdateConcurrencyItem
	{
		IConcurrencyManager ConcurrencyManager { get; }
		int ShortId { get; }
		bool IsActive { get; }
		bool IsDisconnected { get; }
		bool IsExclusiveMode { get; set; }
		ConcurrencyMode ConcurrencyMode { get; }
		bool IsReadWrite { get; }
		string Vault { get; }

		bool TryLock(TimeSpan time);
		void Lock();
		void Unlock();

		bool Update(UpdatePackage updatePackage, bool force);
		void Update();

		/// <summary>
		/// The mutex scope is passed by ref, so the implementation may assign it. The out exception
		/// must be assigned before the method returns.
		/// </summary>
		void WriteLock(bool hasChanges, ref ITransactionScope mutexScope, out Exception exception);

		void WriteUnlock(ITransactionScope mutexScope);

		void Disconnect();

		bool CheckActiveSession();
		bool CheckExclusiveMode();

		event RefreshHandler RefreshEvent;
		bool CheckDisconnected();
	}
}
