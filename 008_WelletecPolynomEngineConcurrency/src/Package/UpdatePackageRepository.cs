/*
 * Puts a reader-writer lock around the update-package mapper: reads may run together, while
 * inserts and deletes are exclusive. The constructor builds the storage builder and the mapper
 * from the driver and keeps the factory.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Concurrency.Package;

internal class UpdatePackageRepository : Repository
{
    /// <summary>
    /// Returns the base mapper cast to UpdatePackageMapper, which the constructor assigns.
    /// </summary>
    public new UpdatePackageMapper Mapper => (UpdatePackageMapper)base.Mapper;
    public UpdatePackageFactory UpdatePackageFactory { get; }

    /// <summary>
    /// Recursion is allowed, so a thread that already holds the lock can enter it again.
    /// </summary>
    private readonly ReaderWriterLockSlim _lock = new(LockRecursionPolicy.SupportsRecursion);

    public UpdatePackageRepository(IDriver driver, UpdatePackageFactory updatePackageFactory)
    {
        UpdatePackageFactory = updatePackageFactory;
        StorageBuilder = new UpdatePackageStorageBuilder(driver);
        base.Mapper = new UpdatePackageMapper(StorageBuilder, updatePackageFactory);
    }

    internal List<UpdatePackageData> GetUpdatePackages(Guid sessionId, DateTime lastReadTime, HashSet<Guid> skipPackets)
    {
        _lock.EnterReadLock();
        try
        {
            // Note that the argument order differs from the mapper's: the skip set comes before
            // the time.
            return Mapper.GetUpdatePackages(sessionId, skipPackets, lastReadTime);
        }
        finally
        {
            _lock.ExitReadLock();
        }
    }

    public UpdatePackageData Insert(ITransactionScope scope, UpdatePackage package, bool writeToDb)
    {
        // Empty packages return null before any lock is taken.
        if (package.IsEmpty)
        {
            return null;
        }

        _lock.EnterWriteLock();
        try
        {
            return Mapper.Insert(scope, package, writeToDb);
        }
        finally
        {
            _lock.ExitWriteLock();
        }
    }

    public void Delete(DateTime minRefreshTime)
    {
        _lock.EnterWriteLock();
        try
        {
            Mapper.Delete(minRefreshTime);
        }
        finally
        {
            _lock.ExitWriteLock();
        }
    }
}
