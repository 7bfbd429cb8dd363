/*
 * Lockable part of a concurrency item that applies update packages and checks them for conflicts
 * before and after applying them.
 */
using System;
using Welletec.Polynom.Engine.Concurrency.Package;

namespace Welletec.Polynom.Engine.Concurrency.Interfaces
{
	public interface IConcurrencySubItem
	{
		void Lock();
		void Unlock();
		bool TryLock(TimeSpan time);
		bool PostUpdateCheckConflict(UpdatePackage package);
		bool PreUpdateCheckConflict(UpdatePackage package, bool logChanges);
		bool Update(UpdatePackage package, bool logChanges);
		void Update();
	}
}
