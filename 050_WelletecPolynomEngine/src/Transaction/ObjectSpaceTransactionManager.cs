/*
 * Keeps the stack of nested transactions for one object space. TopTransaction is the innermost
 * transaction, and each transaction's Parent points outward. A single monitor object guards every
 * read and change of that stack. Lock and Unlock expose it so a transaction can hold it through a
 * whole commit or rollback. BeginTransaction pushes a transaction, and Commit and Rollback pop one
 * by setting the top to the finished transaction's Parent.
 */
using System;
using System.Threading;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Sequences;
using Welletec.Polynom.Engine.Sequences.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Transaction
{
    internal class ObjectSpaceTransactionManager
    {
        #region FIELDS

        private IObjectIdGenerator _objectIdGenerator;

        readonly object _lock;

        #endregion FIELDS

        public ObjectSpaceTransactionManager(IObjectSpace objectSpace, IObjectIdGenerator objectIdGenerator)
        {
            _objectIdGenerator = objectIdGenerator;
            _lock = new object();
            ObjectSpace = objectSpace;
        }

        /// <summary>
        /// Monitor is reentrant per thread, so ObjectSpaceTransaction can hold this lock and still
        /// call Commit, Rollback or HasChanges here. Every Lock must be matched by an Unlock on the
        /// same thread.
        /// </summary>
        public void Lock()
        {
            Monitor.Enter(_lock);
        }

        public void Unlock()
        {
            Monitor.Exit(_lock);
        }

        public IObjectSpace ObjectSpace { get; }

        private ObjectSpaceTransaction TopTransaction { get; set; }

        /// <summary>
        /// Walks from the top transaction outward through the parents and returns true at the first
        /// level that has changes.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                Lock();
                try
                {
                    for (var trn = TopTransaction; trn != null; trn = trn.Parent)
                    {
                        if (trn.HasChanges)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                catch (Exception e)
                {
                    throw ExceptionHandler(e);
                }
                finally
                {
                    Unlock();
                }
            }
        }

        /// <summary>
        /// A new transaction is refused while the current top exists but is inactive. The three
        /// sub-transactions are begun in order: core, access control, sequences. The previous top
        /// becomes the parent of the new transaction, which then becomes the top.
        /// </summary>
        public ObjectSpaceTransaction BeginTransaction()
        {
            Lock();
            try
            {
                var topTrn = TopTransaction;
                if (topTrn != null && !topTrn.IsActive)
                {
                    throw new InvalidTransactionState();
                }
                var coreObjectTransaction = ObjectSpace.CoreObjectManager.InnerBeginTransaction();
                var accessControlTransaction = ObjectSpace.AccessControlManager.BeginTransaction();
                var sequenceTransaction = ((ObjectSpace)ObjectSpace).SequenceManager.BeginTransaction();
                TopTransaction = new(this, ObjectSpace.Driver, coreObjectTransaction, accessControlTransaction, sequenceTransaction, TopTransaction, _objectIdGenerator);
                return TopTransaction;
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
            finally
            {
                Unlock();
            }
        }

        /// <summary>
        /// The top becomes the committed transaction's parent. Example: with T2 on top of T1,
        /// Commit(T2) leaves T1 as the top, and committing T1 then leaves the top null.
        /// </summary>
        public void Commit(ObjectSpaceTransaction transaction)
        {
            Lock();
            try
            {
                TopTransaction = transaction.Parent;
            }
            finally
            {
                Unlock();
            }
        }

        public void Rollback(ObjectSpaceTransaction transaction)
        {
            Lock();
            try
            {
                TopTransaction = transaction.Parent;
            }
            finally
            {
                Unlock();
            }
        }

        /// <summary>
        /// Logs the exception and then throws it itself. OrmException and CoreException are
        /// rethrown as they are, and anything else is wrapped in a CoreException. It never returns
        /// normally, so the throw in the callers' catch blocks is never reached.
        /// </summary>
        private static Exception ExceptionHandler(Exception ex)
        {
            Logger.Current.Error(ex);
            if (ex is OrmException)
            {
                throw ex;
            }

            if (ex is CoreException)
            {
                throw ex;
            }

            throw new CoreException(ex.Message, ex);
        }
    }
}
