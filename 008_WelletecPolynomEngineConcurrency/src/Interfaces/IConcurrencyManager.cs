/*
 * Contract for the coordinator that concurrency items are added to. It has the same Guid and
 * session identity as an item and holds the data vault. It begins, ends and checks exclusive mode
 * per item, and checks item sessions. It also takes write locks, writes update packages and
 * generates object ids. Because it is IDisposable, whoever owns it must dispose it.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Concurrency.Interfaces
{
	public interface IConcurrencyManager : IAbleToUpdateConcurrencyItem, IDisposable
	{
		object ExternalData { get; set; }
		bool IsExclusiveMode { get; }
		DataVault Vault { get; }
		void Add(IConcurrencyItem item);
		void Update(IConcurrencyItem item);

		bool CheckExclusiveMode(IConcurrencyItem item);
		void BeginExclusiveMode(IConcurrencyItem item);
		void EndExclusiveMode(IConcurrencyItem item);

		bool CheckActiveSession(IConcurrencyItem item);

		/// <summary>
		/// This follows the same ref-scope and out-exception pattern as the item's WriteLock, while
		/// WriteUnlock takes the scope by value.
		/// </summary>
		void WriteLock(ref ITransactionScope mutexScope, out Exception exception);
		void WriteUnlock(ITransactionScope mutexScope);

		UpdatePackageData WriteUpdatePackage(ITransactionScope scope, UpdatePackage package, bool writeToDb);
		int GenerateObjectId(SessionInfo sessionInfo, int classId);
		void LogChanges(ISchema schema, string kind, Guid sessionId, Guid packageId, IReadOnlyList<string> logList);

		void DirectApplyPackage(IConcurrencyItem item, UpdatePackageData updatePackage);

        void FastWriteLock();
        void FastWriteUnlock();

		void UpdateFromCommit (IConcurrencyItem item);
	}
}
