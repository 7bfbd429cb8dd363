/*
 * Keeps loaded Sequence objects in an in-memory cache and sends storage reads and writes through
 * SequencesMapper. Get loads every stored row into the cache on first use, serves later lookups
 * from the cache, and falls back to a single-row read. Create and delete changes are passed, under
 * the repository lock, to the SequenceTransactionManager that the constructor wires in with the
 * storage builder and mapper. IsExclusiveMode is shared with the transactions and decides whether
 * each recorded change commits at once or stays pending.
 */
using System;
using System.Data;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Sequences.Transaction;

namespace Welletec.Polynom.Engine.Sequences
{
    internal class SequencesRepository : Repository
    {
        #region Fields

        /// <summary>
        /// Sequence instances by object id. FetchAll, Get and Create(Guid) fill it; transaction
        /// commit and rollback remove deleted or abandoned entries.
        /// </summary>
        readonly SequenceCache _cache = new SequenceCache();

        /// <summary>
        /// Set once FetchAll has loaded the whole table, so later Get calls skip the bulk read.
        /// </summary>
        private bool _isFetchAll;

        #endregion

        #region Constructors

        /// <summary>Конструктор.</summary>
        /// <param name="driver">Драйвер.</param>
        public SequencesRepository(IDriver driver)
        {
            IsExclusiveMode = false;
            // The storage builder is created first because the mapper takes it. The transaction
            // manager receives this repository so its transactions can reach the cache, the mapper
            // and the exclusive flag.
            StorageBuilder = new SequencesStorageBuilder(driver);
            base.Mapper = new SequencesMapper(StorageBuilder);
            base.TransactionManager = new SequenceTransactionManager(this);
        }

        #endregion

        #region Properties

        public SequenceCache Cache => _cache;

        public bool IsExclusiveMode { get; private set; }

        public new SequencesMapper Mapper => (SequencesMapper)base.Mapper;

        public new SequenceTransactionManager TransactionManager => (SequenceTransactionManager)base.TransactionManager;

        #endregion

        #region Methods

        /// <summary>
        /// Calls Update on each cached sequence first and then sets the flag. From then on
        /// SequenceTransaction stops auto-committing each recorded change, and CommitHandler skips
        /// its existence check for created sequences.
        /// </summary>
        public void BeginExclusiveMode()
        {
            foreach (var item in _cache)
            {
                item.Value.Update();
            }
            IsExclusiveMode = true;
        }

        /// <summary>
        /// Only clears the flag. Changes collected meanwhile stay pending until the transaction
        /// commits or until the next recorded change triggers an auto-commit, which writes all of
        /// them.
        /// </summary>
        public void EndExclusiveMode()
        {
            IsExclusiveMode = false;
        }

        /// <summary>
        /// Rejects null before taking the repository lock, then records the creation on the
        /// manager's top transaction.
        /// </summary>
        public void WriteCreateChanges(Sequence sequence)
        {
            if (sequence == null)
            {
                throw new ArgumentNullException(nameof(sequence));
            }
            lock (Locker)
            {
                TransactionManager.WriteCreateChanges(sequence);
            }
        }

        public void WriteDeletedChanges(Sequence sequence)
        {
            if (sequence == null)
            {
                throw new ArgumentNullException(nameof(sequence));
            }
            lock (Locker)
            {
                TransactionManager.WriteDeletedChanges(sequence);
            }
        }


        /// <summary>
        /// Rows whose id is already cached are skipped, so the instances already handed out remain
        /// the ones in the cache.
        /// </summary>
        private void FetchAll()
        {
            if (_isFetchAll)
            {
                return;
            }
            var all = Mapper.FetchAll();
            foreach (var dto in all)
            {
                if (!_cache.Contains(dto.ObjectId))
                {
                    _cache.Add(Create(dto));
                }
            }
            _isFetchAll = true;
        }

        public Sequence Create(SequenceDto dto)
        {
            // Converts the stored value with an explicit ulong cast. The new instance is not
            // cached here; callers such as FetchAll and Mapper users do that.
            return new Sequence(this, dto.ObjectId, (ulong)dto.Value);
        }

        /// <summary>
        /// Builds a sequence that starts at 0 and caches it at once. This method itself writes
        /// nothing to storage.
        /// </summary>
        public Sequence Create(Guid objectId)
        {
            var sequence = new Sequence(this, objectId, 0);
            _cache.Add(sequence);
            return sequence;
        }

        /// <summary>
        /// Проверка наличия последовательности.
        /// </summary>
        /// <param name="objectId">Уникальный идентификатор проверяемой последовательности.</param>
        /// <returns>Возвращает <b>true</b> в случае, если последовательность найдена.</returns>
        public bool Exists(Guid objectId)
        {
            using IReadonlyTransactionScope scope = Mapper.Driver.EnsureReadonlyTransactionScope(IsolationLevel.ReadCommitted);
            // Opens a read-only ReadCommitted scope just for this check; the using declaration
            // disposes it when the method returns.
            scope.Open();
            return Mapper.ExistSequence(scope, objectId);
        }

        /// <summary>
        /// Проверка наличия последовательности.
        /// </summary>
        /// <param name="scope">Контекст транзакции.</param>
        /// <param name="objectId">Уникальный идентификатор.</param>
        /// <returns>Возвращает <b>true</b> в случае, если последовательность найдена.</returns>
        public bool Exists(ITransactionScope scope, Guid objectId)
        {
            // Runs inside the caller's scope instead of opening its own. CommitHandler uses this
            // overload to test for a clash before inserting.
            return Mapper.ExistSequence(scope, objectId);
        }

        /// <summary>
        /// Runs the one-time bulk load first, so the cache usually answers. A miss falls back to a
        /// mapper read, which is cached when found; null is returned when the id is absent from
        /// storage.
        /// </summary>
        public Sequence Get(Guid objectId)
        {
            FetchAll();
            if (_cache.TryGet(objectId, out Sequence sequence))
            {
                return sequence;
            }

            sequence = Mapper.Get(this, objectId);
            if (sequence != null)
            {
                _cache.Add(sequence);
            }

            return sequence;
        }

        /// <summary>
        /// RollbackHandler uses this stored value to reset a cached sequence.
        /// </summary>
        public long GetValue(Sequence sequence)
        {
            return Mapper.GetValue(sequence);
        }

        public long GetNextValue(Sequence sequence)
        {
            return Mapper.GetNextValue(sequence);
        }

        public void Insert(ITransactionScope scope, Sequence sequence)
        {
            Mapper.Insert(scope, sequence);
        }

        /// <summary>
        /// Only the object id reaches the mapper.
        /// </summary>
        public void Delete(ITransactionScope scope, Sequence sequence)
        {
            Mapper.Delete(scope, sequence.ObjectId);
        }

        /// <summary>
        /// CommitHandler passes the latest NewValue recorded for the id.
        /// </summary>
        public void Update(ITransactionScope scope, Guid objectId, long value)
        {
            Mapper.Update(scope, objectId, value);
        }

        #endregion
    }
}
