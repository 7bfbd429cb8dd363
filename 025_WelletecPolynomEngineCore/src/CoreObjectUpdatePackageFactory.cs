using System;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity.Manager.Transaction;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core
{
    /// <summary>
    ///     Represents factory for <see cref="CoreObjectUpdatePackage" />.
    /// </summary>
    public static class CoreObjectUpdatePackageFactory
    {
        /// <summary>
        ///     Creates instance of core object update package.
        /// </summary>
        /// <param name="id">Id of package.</param>
        /// <param name="ownerId">Owner id.</param>
        /// <param name="sessionId">Session id.</param>
        /// <param name="createTime">Time of creation.</param>
        /// <param name="storageHash">Hash for the block of source data.</param>
        /// <param name="body">Package body.</param>
        /// <param name="concurrencyMode">User concurrency mode.</param>
        /// <returns>Core object update package.</returns>
        public static CoreObjectUpdatePackage Create(Guid id, Guid ownerId, Guid sessionId, DateTime createTime,
            Guid storageHash, CoreObjectUpdatePackageBody body, ConcurrencyMode concurrencyMode)
        {
            // CreateTime and StorageHash are set before the body, so SetBody sees the complete
            // header.
            var package = new CoreObjectUpdatePackage(id, ownerId, sessionId, concurrencyMode)
            {
                CreateTime = createTime,
                StorageHash = storageHash
            };
            package.SetBody(body);

            return package;
        }

        /// <summary>
        ///     Creates instance of core object update package by <see cref="ICoreObjectTransaction" />.
        /// </summary>
        /// <param name="transaction">Core object transaaction.</param>
        /// <param name="sessionId">Session id.</param>
        /// <param name="concurrencyMode">User concurrency mode.</param>
        /// <returns>Core object update package.</returns>
        public static CoreObjectUpdatePackage Create(ICoreObjectTransaction transaction, Guid sessionId, ConcurrencyMode concurrencyMode)
        {
            var coreObjectTransaction = (CoreObjectTransaction) transaction;
            // Every call gets a fresh package id, so two packages built from the same transaction
            // are distinct.
            return coreObjectTransaction.ToUpdatePackage(Guid.NewGuid(), coreObjectTransaction.GetOwnerId(), sessionId, concurrencyMode);
        }
    }
}
