/*
 * A disposable transaction with active, failure and change flags and commit, rollback and merge
 * actions. Commit can also run inside a caller's transaction scope.
 */
using System;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface IRepositoryTransaction : IDisposable
	{
		bool IsActive { get; }

		bool IsFailure { get; }

		bool HasChanges { get; }

		void SetFailure();
		void Commit();
		void Commit(ITransactionScope scope);
		void Rollback();
		void Merge();
	}
}
