/*
 * Holds one counter, identified by ObjectId, as a cached _value backed by a database row that
 * SequencesRepository reads and increments. Every locked member locks on the shared repository
 * object, so all sequences of one repository are serialized against each other. Reads and
 * increments use the cache when the repository is in exclusive mode or the transaction manager
 * reports the sequence as created or changed, and they log changes through WriteValueChanges.
 * Otherwise they go straight to the repository.
 */
using Welletec.Polynom.Engine.Concurrency.Exceptions;
using Welletec.Polynom.Engine.Sequences.Interfaces;
using System;

namespace Welletec.Polynom.Engine.Sequences
{
    internal class Sequence : ISequence
    {
        /// <summary>
        /// The repository is also the lock object and supplies the exclusive-mode flag and the
        /// transaction manager.
        /// </summary>
        private readonly SequencesRepository _repository;
        private ulong _value;

        public Sequence(SequencesRepository repository, Guid objectId, ulong value = 0)
        {
            _repository = repository;
            ObjectId = objectId;
            _value = value;
        }

        public Guid ObjectId { get; set; }

        /// <summary>
        /// Stores the value without logging it to the transaction manager, unlike the Value setter;
        /// SequencesManager.Update uses it to apply values from an update package.
        /// </summary>
        public void SetValue(long value)
        {
            lock (_repository)
            {
                _value = (ulong)value;
            }
        }

        public long GetValue()
        {
            lock (_repository)
            {
                return (long)_value;
            }
        }

        /// <summary>
        /// Reloads the cached value from the repository whatever the mode or transaction state.
        /// </summary>
        public void Update()
        {
            _value = (ulong)_repository.GetValue(this);
        }

        public ulong Value
        {
            get
            {
                lock (_repository)
                {
                    // Outside exclusive mode, a sequence not created or changed in the current transaction is
                    // refreshed from the database on every read, so the cached value is only
                    // trusted when no other client can see or change the row.
                    if (!_repository.IsExclusiveMode && !_repository.TransactionManager.CheckCreated(this) && !_repository.TransactionManager.CheckChanged(this))
                    {
                        _value =  (ulong)_repository.GetValue(this);
                    }
                    return _value;
                }
            }
            set
            {
                lock (_repository)
                {
                    // Assigning the current value records no change.
                    if (_value != value)
                    {
                        ulong oldValue = _value;
                        _value = value;
                        _repository.TransactionManager.WriteValueChanges(this, (long)oldValue, (long)_value);
                    }
                }
            }
        }

        public ulong GetNextValue()
        {
            lock (_repository)
            {
                // Local path, example: in exclusive mode with _value 5, the result is 6 and the
                // change (5, 6) is logged, with nothing sent to the database here.
                if (_repository.IsExclusiveMode || _repository.TransactionManager.CheckCreated(this) || _repository.TransactionManager.CheckChanged(this))
                {
                    ulong oldValue = _value;
                    _value++;

                    _repository.TransactionManager.WriteValueChanges(this, (long)oldValue, (long)_value);
                }
                else
                {
                    ulong newValue = (ulong)_repository.GetNextValue(this);
                    // SequencesMapper.GetNextValue yields 0 when its read returns null, because
                    // Convert.ToInt64(null) is 0, so 0 is taken to mean the row could not be read
                    // back.
                    if (newValue == 0)
                        throw new NeedRefreshObjectSpaceCoreException();

                    _value = newValue;
                }
                return _value;
            }
        }

    }
}
