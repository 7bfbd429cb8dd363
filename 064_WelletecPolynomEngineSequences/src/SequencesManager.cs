/*
 * Owns one SequencesRepository built from the driver and forwards exclusive mode, transactions,
 * lookups and deletions to it. Create checks the repository cache first and drops a cached entry
 * whose row no longer exists. It then creates a new sequence and logs the creation. Update applies
 * an external SequenceUpdatePackage directly to the cache in three passes: created, then deleted,
 * then changed. It uses SetValue, so none of these values is recorded as a local change. Dispose
 * disposes the repository under a lock and marks the manager disposed.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Sequences.Interfaces;

namespace Welletec.Polynom.Engine.Sequences
{
    public class SequencesManager : ISequencesManager
    {
        readonly object _locker = new();

        public Guid Id { get; } = Guid.NewGuid();
        SequencesRepository Repository { get; }

        public SequencesManager(IDriver driver)
        {
            Repository = new SequencesRepository(driver);
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            lock (_locker)
            {
                Repository?.Dispose();
                IsDisposed = true;
            }
        }

        protected bool IsDisposed { get; set; }

        #endregion

        #region ISequencesManager

        public void BeginExclusiveMode()
        {
            Repository.BeginExclusiveMode();
        }

        public void EndExclusiveMode()
        {
            Repository.EndExclusiveMode();
        }

        public void Update(UpdatePackage package)
        {
            // The cast throws InvalidCastException for any other UpdatePackage type.
            var pckg = (SequenceUpdatePackage)package;
            foreach (var seql in pckg.CreatedSequences)
            {
                // Ids already cached are skipped, so a create entry never overwrites the value of
                // a known sequence.
                if (!Repository.Cache.TryGet(seql.Key, out var sequence))
                {
                    Repository.Create(seql.Key).SetValue((long)seql.Value);
                }
            }
            foreach (var seql in pckg.DeletedSequences)
            {
                Repository.Cache.Remove(seql.Key);
            }
            foreach (var seql in pckg.ChangedSequences)
            {
                // Ids not in the cache are ignored; since deletions run first, a sequence both
                // deleted and changed in one package stays removed.
                if (Repository.Cache.TryGet(seql.Key, out var sequence))
                {
                    sequence.SetValue((long)seql.Value);
                }
            }
        }

        public ISequenceTransaction BeginTransaction()
        {
            return (ISequenceTransaction)Repository.TransactionManager.BeginTransaction();
        }

        public ISequence Create(Guid objectId)
        {
            // Guid.Empty is rejected before any cache or database access.
            if (objectId == Guid.Empty)
            {
                throw new ArgumentNullException(nameof(objectId));
            }

            if (Repository.Cache.TryGet(objectId, out var sequence))
            {
                if (!Repository.Exists(objectId)) // существующий контекст БД может быть удален из области видимости приложения
                {
                    Repository.Cache.Remove(objectId);
                    sequence = null;
                }
            }
            if (sequence == null)
            {
                sequence = Repository.Create(objectId);
                Repository.WriteCreateChanges(sequence);
            }

            return sequence;
        }

        public ISequence Get(Guid objectId)
        {
            return Repository.Get(objectId);
        }

        public void Delete(ISequence sequence)
        {
            Repository.WriteDeletedChanges((Sequence)sequence);
        }

        #endregion
    }
}
