/*
 * Tracks the chain of nested transactions through TopTransaction, the innermost one, and each
 * transaction's Parent link. BeginTransaction puts a new subclass-created transaction on top,
 * while Commit and Rollback, called by the transaction itself, move the top back to its parent.
 * For example, two Begin calls give T1, then T2 on top. Committing T2 merges it into T1 and leaves
 * T1 on top; committing T1 writes to the database and leaves no top.
 */
using System;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Resources;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Orm.DbContext;

/// <summary> Менеджер вложенных транзакций репозитория. </summary>
public abstract class RepositoryTransactionManager : IDisposable
{
    #region Поля

    public Guid Id { get; }

    public Repository Repository { get; }

    protected readonly object Locker;

    #endregion

    #region Свойства

    protected bool IsDisposed { get; set; }

    protected RepositoryTransaction TopTransaction { get; private set; }

    public bool HasChanges
    {
        get
        {
            if (IsDisposed) return false;

            lock (Locker)
            {
                try
                {
                    // Walks from the innermost transaction out to the root; the first one with
                    // changes makes the result true.
                    for (var current = TopTransaction; current != null; current = current.Parent)
                        if (current.HasChanges)
                            return true;

                    return false;
                }
                catch (Exception ex)
                {
                    Logger.Current.Error(ex);
                    throw;
                }
            }
        }
    }

    #endregion

    #region Методы

    protected RepositoryTransactionManager(Repository repository)
    {
        Locker = new object();
        Id = Guid.NewGuid();

        Repository = repository;
    }

    public void Dispose()
    {
        Dispose(true);
    }

    protected virtual void Dispose(bool disposing)
    {
        lock (Locker) IsDisposed = true;
    }


    protected void CheckActiveTransaction()
    {
        lock (Locker)
        {
            if (TopTransaction == null)
                throw new ActiveTransactionsNotFoundException();
        }
    }

    public RepositoryTransaction BeginTransaction()
    {
        lock (Locker)
        {
            try
            {
                var transaction = TopTransaction;
                // A failed top transaction stays on top until it is rolled back, and it blocks new
                // transactions. With no top, the new transaction gets a null parent.
                if (transaction is {IsActive: false})
                    throw new OrmException(ErrorStrings.InvalidTransactionState);

                TopTransaction = CreateTransaction(TopTransaction);
                transaction = TopTransaction;
                return transaction;
            }
            catch (Exception ex)
            {
                Logger.Current.Error(ex);
                throw;
            }
        }
    }

    protected abstract RepositoryTransaction CreateTransaction(RepositoryTransaction parent);

    public void FailureTransaction()
    {
        // After disposal, failures are no longer recorded; the flag is read outside the lock.
        if (IsDisposed) return;

        lock (Locker)
        {
            for (var current = TopTransaction; current != null; current = current.Parent)
                current.SetFailure();
        }
    }

    public void Commit(RepositoryTransaction transaction)
    {
        lock (Locker)
        {
            // The top becomes the parent of whichever transaction is passed.
            TopTransaction = transaction.Parent;
        }
    }

    public void Rollback(RepositoryTransaction transaction)
    {
        lock (Locker)
        {
            TopTransaction = transaction.Parent;
        }
    }

    #endregion
}
