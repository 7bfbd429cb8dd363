/*
 * Creates SequenceTransaction instances for the repository's transaction stack and forwards
 * sequence changes to the top transaction. Each write method rejects null, takes the manager lock
 * and calls CheckActiveTransaction before delegating. The two Check methods run without the lock
 * and return false when no top transaction exists.
 */
using System;
using Welletec.Polynom.Engine.Orm.DbContext;

namespace Welletec.Polynom.Engine.Sequences.Transaction
{
    /// <summary>
    /// Менеджер транзакций последовательностей.
    /// </summary>
    internal class SequenceTransactionManager : RepositoryTransactionManager
    {
        #region Constructors

        /// <summary>
        /// Конструктор менеджера последовательностей.
        /// </summary>
        /// <param name="manager">Менеджер последовательностей.</param>
        public SequenceTransactionManager(SequencesRepository manager) : base(manager)
        {

        }

        #endregion

        #region RepositoryTransactionManager Members

        /// <summary>
        /// Метод создания транзакции.
        /// </summary>
        /// <param name="parent">Родительская транзакция.</param>
        /// <returns>Возвращает новый экземпляр транзакции.</returns>
        protected override RepositoryTransaction CreateTransaction(RepositoryTransaction parent)
        {
            // The parent is cast so that nested transactions can walk their ancestors in
            // CheckCreated and CheckChanged. A null parent stays null, which ends that walk.
            return new SequenceTransaction(this, (SequenceTransaction)parent);
        }

        #endregion

        #region Properties

        private new SequenceTransaction TopTransaction => (SequenceTransaction)base.TopTransaction;

        #endregion

        public void WriteCreateChanges(Sequence sequence)
        {
            ArgumentNullException.ThrowIfNull(sequence, nameof(sequence));
            lock (Locker)
            {
                // Inside the lock, the active-transaction check and the write happen together,
                // with no other write between them.
                CheckActiveTransaction();
                TopTransaction.WriteCreateChanges(sequence);
            }
        }

        public void WriteValueChanges(Sequence sequence, long oldValue, long newValue)
        {
            ArgumentNullException.ThrowIfNull(sequence, nameof(sequence));
            lock (Locker)
            {
                CheckActiveTransaction();
                TopTransaction.WriteValueChanges(sequence, oldValue, newValue);
            }
        }

        public void WriteDeletedChanges(Sequence sequence)
        {
            ArgumentNullException.ThrowIfNull(sequence, nameof(sequence));
            lock (Locker)
            {
                CheckActiveTransaction();
                TopTransaction.WriteDeletedChanges(sequence);
            }
        }

        /// <summary>
        /// Takes no lock; when TopTransaction is null, the null-conditional makes the result false.
        /// </summary>
        public bool CheckCreated(Sequence sequence)
        {
            return TopTransaction?.CheckCreated(sequence) ?? false;
        }

        public bool CheckChanged(Sequence sequence)
        {
            return TopTransaction?.CheckChanged(sequence) ?? false;
        }
    }
}
