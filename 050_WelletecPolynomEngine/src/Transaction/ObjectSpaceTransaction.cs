/*
 * Runs one object-space transaction that wraps three sub-transactions: core objects, access
 * control and sequences. It passes state checks, failure marking, commit, merge, rollback and
 * dispose on to all three. Transactions nest: the constructor links a new transaction as the Child
 * of its active parent, and a transaction with a child refuses to commit or roll back. A nested
 * commit merges into the parent. A top-level commit with changes refreshes the object space,
 * builds an update package from the three sub-transactions, writes it inside a retried driver
 * scope, applies it and can log it. Commit and Rollback hold the manager's monitor throughout, and
 * Commit also holds the concurrency manager's write locks.
 */
using System;
using System.Data;
using System.Linq;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Concurrency.Exceptions;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.AccessControl.Concurrency;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Sequences;
using Welletec.Polynom.Engine.Sequences.Interfaces;
using Welletec.Polynom.Tools.Log;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Engine.Transaction
{
    internal class ObjectSpaceTransaction : IObjectSpaceTransaction, IRepositoryTransaction, IDisposable
    {
        private readonly ICoreObjectTransaction _coreObjectTransaction;
        private readonly IAccessControlTransaction _accessControlTransaction;
        private readonly ISequenceTransaction _sequenceTransaction;

        /// <summary>
        /// The id comes from the generator under the type name "Transaction". An inactive parent is
        /// rejected with InvalidTransactionState. Setting Parent.Child makes the parent refuse
        /// Commit and Rollback until this transaction commits or rolls back and clears the link.
        /// </summary>
        public ObjectSpaceTransaction(ObjectSpaceTransactionManager manager, IDriver driver, ICoreObjectTransaction coreObjectTransaction, IAccessControlTransaction accessControlTransaction, ISequenceTransaction sequenceTransaction, ObjectSpaceTransaction parent, IObjectIdGenerator objectIdGenerator)
        {
            ArgumentNullException.ThrowIfNull(manager, nameof(manager));
            var identifier = objectIdGenerator.GenerateObjectId("Transaction");
            TypeId = identifier.TypeId;
            Id = identifier.Id;
            _coreObjectTransaction = coreObjectTransaction;
            _accessControlTransaction = accessControlTransaction;
            _sequenceTransaction = sequenceTransaction;
            if (parent != null)
            {
                if (!parent.IsActive)
                {
                    throw new InvalidTransactionState();
                }
                Parent = parent;
                Parent.Child = this;
            }
            Driver = driver;
            Manager = manager;
        }

        private ObjectSpaceTransactionManager Manager { get; }

        private IDriver Driver { get; }

        public short TypeId { get; }
        public int Id { get; }

        /// <summary>
        /// The transaction is active only while all three sub-transactions are active. It counts as
        /// failed as soon as any one of them has failed.
        /// </summary>
        public bool IsActive => _coreObjectTransaction.IsActive &&
                                _accessControlTransaction.IsActive &&
                                _sequenceTransaction.IsActive;
        public bool IsFailure => _coreObjectTransaction.IsFailure ||
                                 _accessControlTransaction.IsFailure ||
                                 _sequenceTransaction.IsFailure;
        private bool IsExclusiveMode => Manager.ObjectSpace.IsExclusiveMode;

        public void SetFailure()
        {
            _coreObjectTransaction.SetFailure();
            _accessControlTransaction.SetFailure();
            _sequenceTransaction.SetFailure();
        }

        /// <summary>
        /// This is true if any sub-transaction has pending changes. The null-conditional casts
        /// treat a missing sub-transaction as having no changes.
        /// </summary>
        public bool HasChanges => (((IRepositoryTransaction)_accessControlTransaction)?.HasChanges ?? false) ||
                                  (((IRepositoryTransaction)_sequenceTransaction)?.HasChanges ?? false) ||
                                  (((IRepositoryTransaction)_coreObjectTransaction)?.HasChanges ?? false);

        public ObjectSpaceTransaction Parent { get; }

        private ObjectSpaceTransaction Child { get; set; }

        /// <summary>
        /// This is the top-level commit path. First the object space is refreshed from the commit
        /// when there are changes, and a ChangeConflictException raised there is handled specially
        /// below. After that, either the fast path commits with no scope, or a package is built and
        /// written.
        /// </summary>
        private void CommitHandler()
        {
            Concurrency.Package.UpdatePackageData data = null;
            var objectSpace = Manager.ObjectSpace;
            try
            {
                if (HasChanges)
                {
                    objectSpace.UpdateFromCommit();
                }
            }
            catch (Exception e)
            {
                if (e is ChangeConflictException)
                {
                    // On a change conflict, this transaction and every ancestor up the Parent
                    // chain are marked failed. Any other error marks only this transaction.
                    for (ObjectSpaceTransaction? trn = this; trn != null; trn = trn.Parent)
                    {
                        trn.SetFailure();
                    }
                }
                else
                {
                    SetFailure();
                }
                throw Core.Global.ExceptionHandler(e);
            }
            // HasChanges is checked again after UpdateFromCommit. If nothing is pending, the
            // sub-transactions commit with a null scope and no package is written.
            if (!HasChanges)
            {
                // fast commit
                Commit(null);
                return;
            }
            try
            {
                // The object-space package reuses the core package's id. The core package's
                // deleted objects are handed to the AccessControlManager before the access-control
                // package is created from its transaction.
                var coreObjectPackage = CoreObjectUpdatePackageFactory.Create(_coreObjectTransaction, objectSpace.Id, objectSpace.ConcurrencyMode);
                var package = ObjectSpaceUpdatePackageFactory.Create(coreObjectPackage.Id, objectSpace.Id, objectSpace.Id, objectSpace.ConcurrencyMode);
                package.SetCoreObjectBody(coreObjectPackage.UpdatePackageBody);
                var deletedObjects = coreObjectPackage.DeletedObjects.ToList();
                objectSpace.AccessControlManager.SetDeletedObjects(deletedObjects);
                var accessControlPackage = AccessControlUpdatePackageFactory.Create(_accessControlTransaction, objectSpace.Id, objectSpace.ConcurrencyMode);
                package.SetAccessControlBody(accessControlPackage.Body);

                var sequencePackage = SequenceUpdatePackageFactory.Create(_sequenceTransaction, objectSpace.Id, objectSpace.ConcurrencyMode);
                package.SetSequenceControlBody(sequencePackage.Body);

                // Each attempt opens a new ReadCommitted scope. It commits the sub-transactions
                // into that scope and writes the package in the same scope before Complete. The
                // last flag is true only for a read-write object space that is not in exclusive
                // mode. data holds the result of the attempt that completed.
                Driver.Retry(
                    () =>
                    {
                        using (var scope = Driver.CreateTransactionScope(IsolationLevel.ReadCommitted))
                        {
                            scope.Open();

                            Commit(scope);

                            data = objectSpace.ConcurrencyManager.WriteUpdatePackage(scope, package, objectSpace.IsReadWrite && !IsExclusiveMode);
                            scope.Complete();
                        }
                    },
                    1000,
                    5);
                // Package data returned by the write is applied straight to this object space.
                // After that the sub-transactions are disposed, and logging follows when changes
                // are to be logged and the space is read-write.
                if (data is not null)
                {
                    objectSpace.ConcurrencyManager.DirectApplyPackage(objectSpace, data);
                }
                Dispose();
                if (Environment.NeedLogChanges && Manager.ObjectSpace.IsReadWrite)
                {
                    objectSpace.ConcurrencyManager.LogChanges(
                        objectSpace.Schema,
                        "PKG",
                        objectSpace.Id,
                        coreObjectPackage.Id,
                        coreObjectPackage.ToStringList());
                }
            }
            catch (Exception e)
            {
                // A UniquenessWriteException is rethrown unchanged and does not call SetFailure.
                // Every other error marks the transaction failed and goes through the global
                // exception handler.
                if (e is UniquenessWriteException)
                {
                    throw;
                }
                SetFailure();
                throw Core.Global.ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Commits in a fixed order: core objects, then access control, then sequences. The fast
        /// path in CommitHandler passes a null scope.
        /// </summary>
        public void Commit(ITransactionScope scope)
        {
            _coreObjectTransaction.Commit(scope);
            _accessControlTransaction.Commit(scope);
            _sequenceTransaction.Commit(scope);
        }

        /// <summary>
        /// Takes the concurrency manager's fast write lock first, then the object space's write
        /// lock, which may hand back a scope and an exception. It runs the action and releases in
        /// reverse order: WriteUnlock, then dispose of the scope, then FastWriteUnlock. An
        /// exception reported by WriteLock is thrown inside the inner try, so WriteUnlock still
        /// runs for it.
        /// </summary>
        void WriteLock(Action action)
        {
            try
            {
                ITransactionScope scope = null;
                Manager.ObjectSpace.ConcurrencyManager.FastWriteLock();
                try
                {
                    try
                    {
                        Manager.ObjectSpace.WriteLock(HasChanges, ref scope, out var ex);
                        try
                        {
                            if (ex is not null)
                            {
                                throw ex;
                            }
                            action();
                        }
                        finally
                        {
                            Manager.ObjectSpace.WriteUnlock(scope);
                        }
                    }
                    finally
                    {
                        scope?.Dispose();
                    }
                }
                finally
                {
                    Manager.ObjectSpace.ConcurrencyManager.FastWriteUnlock();
                }
            }
            catch (Exception e)
            {
                throw Core.Global.ExceptionHandler(e);
            }
        }

        /// <summary>
        /// This is the lighter variant used by Commit when there are no changes. It holds only the
        /// fast write lock around the action.
        /// </summary>
        private void FastWriteLock(Action action)
        {
            try
            {
                Manager.ObjectSpace.ConcurrencyManager.FastWriteLock();
                try
                {
                    action();
                }
                finally
                {
                    Manager.ObjectSpace.ConcurrencyManager.FastWriteUnlock();
                }
            }
            catch (Exception e)
            {
                throw Core.Global.ExceptionHandler(e);
            }
        }

        /// <summary>
        /// An inactive transaction returns without doing anything. A childless nested transaction
        /// merges, a childless top-level one goes through CommitHandler, and one with a child
        /// throws. Only after success is the parent's Child link cleared and this transaction
        /// popped from the manager, so the parent becomes the top.
        /// </summary>
        private void InnerCommit()
        {
            if (!IsActive)
            {
                return;
            }
            try
            {
                if (Child == null)
                {
                    if (Parent != null)
                    {
                        Merge();
                    }
                    else
                    {
                        CommitHandler();
                    }
                }
                else
                {
                    throw new CommitTransactionExistsChildException();
                }
                if (Parent != null)
                {
                    Parent.Child = null;
                }
                Manager.Commit(this);
            }
            catch (Exception e)
            {
                throw Core.Global.ExceptionHandler(e);
            }
        }

        /// <summary>
        /// The session and exclusive-mode checks run before any lock is taken. HasChanges chooses
        /// the lock: with changes, the full write lock, otherwise the fast lock. Example: a nested
        /// transaction with changes runs WriteLock, then InnerCommit, then Merge, then
        /// Manager.Commit, which makes its parent the top.
        /// </summary>
        public void Commit()
        {
            if (!Manager.ObjectSpace.CheckActiveSession())
            {
                throw new DisconnectException();
            }
            if (Manager.ObjectSpace.CheckExclusiveMode())
            {
                throw new ExclusiveStateConcurrencyException();
            }
            Manager.Lock();
            try
            {
                if (HasChanges)
                {
                    WriteLock(InnerCommit);
                }
                else
                {
                    FastWriteLock(InnerCommit);
                }
            }
            finally
            {
                Manager.Unlock();
            }
        }

        public void Rollback()
        {
            Manager.Lock();
            try
            {
                // A transaction that is neither active nor failed returns without doing anything,
                // so a failed transaction can still be rolled back.
                if (!IsActive && !IsFailure)
                {
                    return;
                }
                if (Child != null)
                {
                    throw new RollbackTransactionExistChildException();
                }
                // Each sub-rollback has its own try, so an error is logged and the remaining
                // rollbacks, the unlinking and the manager pop still run.
                try
                {
                    _coreObjectTransaction.Rollback();
                }
                catch (Exception e)
                {
                    Logger.Current.Error(e);
                }

                try
                {
                    _accessControlTransaction.Rollback();
                }
                catch (Exception e)
                {
                    Logger.Current.Error(e);
                }
                try
                {
                    _sequenceTransaction.Rollback();
                }
                catch (Exception e)
                {
                    Logger.Current.Error(e);
                }
                if (Parent != null)
                {
                    Parent.Child = null;
                }
                Manager.Rollback(this);

                // The object space is refreshed after the pop. Any error here is only logged, so
                // Rollback itself does not throw for it.
                try
                {
                    Manager.ObjectSpace.Update();
                }
                catch (Exception e)
                {
                    Logger.Current.Error(e);
                }
            }
            finally
            {
                Manager.Unlock();
            }
        }

        /// <summary>
        /// InnerCommit calls this for a childless nested transaction. A null sub-transaction is
        /// skipped through the null-conditional call.
        /// </summary>
        public void Merge()
        {
            ((IRepositoryTransaction)_coreObjectTransaction)?.Merge();
            ((IRepositoryTransaction)_accessControlTransaction)?.Merge();
            ((IRepositoryTransaction)_sequenceTransaction)?.Merge();
        }

        /// <summary>
        /// CommitHandler also calls this after a successful package write. Each null
        /// sub-transaction is skipped.
        /// </summary>
        public void Dispose()
        {
            _coreObjectTransaction?.Dispose();
            _accessControlTransaction?.Dispose();
            _sequenceTransaction?.Dispose();
        }
    }
}
