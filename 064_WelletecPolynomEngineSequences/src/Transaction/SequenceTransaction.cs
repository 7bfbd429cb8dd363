/*
 * Records the sequence creations, value changes and deletions made inside one repository
 * transaction, which may be nested, and writes them to storage on commit. Each Write method adds
 * an entry to its dictionary. Unless the repository is in exclusive mode, it then commits
 * everything pending at once in its own ReadCommitted scope. Merge folds a nested transaction's
 * entries into its parent. CommitHandler then inserts, updates and deletes in that order, while
 * RollbackHandler restores the repository cache instead. ToUpdatePackage copies whatever is still
 * pending into a SequenceUpdatePackage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Sequences.Exceptions;
using Welletec.Polynom.Engine.Sequences.Interfaces;
using Welletec.Polynom.Tools;

namespace Welletec.Polynom.Engine.Sequences.Transaction
{
    /// <summary>
    /// Транзакция последовательности.
    /// </summary>
    internal class SequenceTransaction : RepositoryTransaction, ISequenceTransaction
    {
        #region Fields

        /// <summary>
        /// Each pending creation is keyed by object id and holds the Sequence instance that will be
        /// inserted.
        /// </summary>
        private readonly Dictionary<Guid, Sequence> _created = new Dictionary<Guid, Sequence>();
        private readonly Dictionary<Guid, Sequence> _deleted = new Dictionary<Guid, Sequence>();
        /// <summary>
        /// For each id, this holds the value before the first recorded change in this transaction
        /// and the latest new value.
        /// </summary>
        private readonly Dictionary<Guid, SequenceValueData> _changed = new Dictionary<Guid, SequenceValueData>();

        #endregion

        #region Constructors

        public SequenceTransaction(SequenceTransactionManager manager, SequenceTransaction parent) : base(manager, parent)
        {
        }

        #endregion

        #region Properties

        private SequencesRepository Repository => (SequencesRepository)Manager.Repository;

        public new SequenceTransactionManager Manager => (SequenceTransactionManager)base.Manager;

        /// <summary>
        /// Метод проверки наличия произошедших изменений.
        /// </summary>
        public override bool HasChanges => _created.Count > 0 || _deleted.Count > 0 || _changed.Count > 0;

        private bool IsExclusiveMode => Repository.IsExclusiveMode;

        private new SequenceTransaction Parent => (SequenceTransaction)base.Parent;

        #endregion

        #region Methods

        /// <summary>
        /// Returns true when this transaction or any ancestor holds a pending creation for the id,
        /// walking up through Parent until it finds a match or reaches the root.
        /// </summary>
        public bool CheckCreated(Sequence sequence)
        {
            var result = _created.ContainsKey(sequence.ObjectId);
            if (!result)
            {
                result = Parent?.CheckCreated(sequence) ?? false;
            }
            return result;
        }

        /// <summary>
        /// Uses the same upward search as CheckCreated, over pending value changes.
        /// </summary>
        public bool CheckChanged(Sequence sequence)
        {
            var result = _changed.ContainsKey(sequence.ObjectId);
            if (!result)
            {
                result = Parent?.CheckChanged(sequence) ?? false;
            }
            return result;
        }

        /// <summary>
        /// Commits every pending change of this transaction immediately in a new ReadCommitted
        /// scope. If CommitHandler throws, Complete is not reached before the scope is disposed.
        /// </summary>
        private void AutoCommit()
        {
            using var scope = Manager.Repository.CreateTransactionScope(IsolationLevel.ReadCommitted);
            scope.Open();
            CommitHandler(scope);
            scope.Complete();
        }

        public void WriteCreateChanges(Sequence sequence)
        {
            ArgumentNullException.ThrowIfNull(sequence, nameof(sequence));

            // A creation already pending here or in an ancestor is ignored, so a repeated call
            // neither duplicates the key nor triggers another commit.
            if (CheckCreated(sequence))
            {
                return;
            }

            _created.Add(sequence.ObjectId, sequence);
            if (!IsExclusiveMode)
            {
                AutoCommit();
            }
        }

        public void WriteValueChanges(Sequence sequence, long oldValue, long newValue)
        {
            ArgumentNullException.ThrowIfNull(sequence, nameof(sequence));

            if (CheckCreated(sequence))
            {
                return; // это изменения значения последовательности в созданной в этой транзакции последовательности
            }

            // Keeps the first OldValue and replaces only NewValue. For example, changes 5→6 and
            // then 6→7 leave the entry (5, 7), one net change.
            if (_changed.TryGetValue(sequence.ObjectId, out SequenceValueData sequenceValues))
            {
                var values = new SequenceValueData(sequenceValues.OldValue, newValue);
                _changed[sequence.ObjectId] = values;
            }
            else
            {
                var values = new SequenceValueData(oldValue, newValue);
                _changed.Add(sequence.ObjectId, values);
            }

            if (!IsExclusiveMode)
            {
                AutoCommit();
            }
        }

        public void WriteDeletedChanges(Sequence sequence)
        {
            ArgumentNullException.ThrowIfNull(sequence, nameof(sequence));

            // TryAdd keeps the first instance recorded for an id instead of throwing on a repeat;
            // the auto-commit below still runs.
            _deleted.TryAdd(sequence.ObjectId, sequence);
            if (!IsExclusiveMode)
            {
                AutoCommit();
            }
        }

        #endregion
        #region RepositoryTransaction Members

        /// <summary>
        /// Метод объединения изменений при фиксации вложенной транзакции.
        /// </summary>
        /// <param name="transaction">Транзакция.</param>
        protected override void Merge(IRepositoryTransaction transaction)
        {
            // Created and deleted entries the parent already has are kept. A child's changed entry
            // overwrites the parent's whole pair, so parent (5, 6) and child (6, 8) merge to (6,
            // 8).
            var trans = (SequenceTransaction)transaction;
            foreach (var created in trans._created.Where(sequence => !_created.ContainsKey(sequence.Key)))
            {
                _created.Add(created.Key, created.Value);
            }
            foreach (var changed in trans._changed)
            {
                _changed[changed.Key] = changed.Value;
            }
            foreach (var deleted in trans._deleted.Where(sequence => !_deleted.ContainsKey(sequence.Key)))
            {
                _deleted.Add(deleted.Key, deleted.Value);
            }
        }

        /// <summary>
        /// Процедура, выполняемая при фиксации транзакции.
        /// </summary>
        /// <param name="scope">Контекст транзакции, связанный с результирующей транзакцией.</param>
        protected override void CommitHandler(ITransactionScope scope)
        {
            // Returns early, so an empty transaction touches neither the scope nor the cache.
            if (!HasChanges)
            {
                return;
            }

            // Inserts run before updates and deletes. A sequence created and then deleted in the
            // same transaction is therefore inserted and then removed, and ends absent.
            foreach (var created in _created)
            {
                // Outside exclusive mode, an id that already exists in storage aborts the commit
                // with ChangeConflictException before the insert. In exclusive mode the check is
                // skipped.
                if (!Repository.IsExclusiveMode && Repository.Exists(scope, created.Key))
                {
                    throw new ChangeConflictException();
                }
                Repository.Insert(scope, created.Value);
            }
            // Each dictionary is cleared only after its loop finishes, so an exception inside a
            // loop leaves that dictionary's entries pending.
            _created.Clear();

            foreach (var changed in _changed)
            {
                Repository.Update(scope, changed.Key, changed.Value.NewValue);
            }
            _changed.Clear();

            foreach (var deleted in _deleted)
            {
                Repository.Delete(scope, deleted.Value);
                // The cache entry is dropped only after the storage delete call returns.
                Repository.Cache.Remove(deleted.Value.ObjectId);
            }
            _deleted.Clear();
        }

        /// <summary>
        /// Процедура, выполняемая при отмене транзакции.
        /// </summary>
        protected override void RollbackHandler()
        {
            // Undoes in-memory effects only. Created sequences leave the cache, changed ones
            // reload their stored value, and deleted ones return to the cache if it no longer
            // holds their id.
            foreach (var created in _created)
            {
                Repository.Cache.Remove(created.Value.ObjectId);
            }
            _created.Clear();

            foreach (var changed in _changed)
            {
                // The cached instance is reset to the value currently in storage, not to the
                // recorded OldValue.
                var sequence = Repository.Cache.Get(changed.Key);
                sequence.SetValue(Repository.GetValue(sequence));
            }
            _changed.Clear();

            foreach (var deleted in _deleted)
            {
                if (!Repository.Cache.Contains(deleted.Key))
                {
                    Repository.Cache.Add(deleted.Value);
                }
            }
            _deleted.Clear();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Holds nothing to release; the pending dictionaries are left as they are.
        /// </summary>
        public override void Dispose()
        {
        }

        #endregion

        /// <summary>
        /// Copies pending state without clearing it. Created and deleted entries carry the
        /// sequence's Value, and changed entries carry NewValue cast to ulong. Outside exclusive
        /// mode each write auto-commits and clears the dictionaries, so the package holds only what
        /// is still pending.
        /// </summary>
        public SequenceUpdatePackage ToUpdatePackage(Guid id, Guid ownerId, Guid sessionId, ConcurrencyMode concurrencyMode)
        {

            var package = new SequenceUpdatePackage(id, ownerId, sessionId, concurrencyMode);

            //Заполняем пакет изменений:

            foreach (var created in _created)
            {
                package.CreatedSequences.Add(created.Key, created.Value.Value);
            }

            foreach (var deleted in _deleted)
            {
                package.DeletedSequences.Add(deleted.Key, deleted.Value.Value);
            }

            foreach (var changed in _changed)
            {
                package.ChangedSequences.Add(changed.Key, (ulong)changed.Value.NewValue);
            }


            return package;
        }
    }
}
