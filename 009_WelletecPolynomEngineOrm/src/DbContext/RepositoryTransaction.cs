/*
 * Models a nested in-memory transaction over a repository. Each instance links to an active parent
 * and becomes its only child, so commits and rollbacks must go innermost first. Committing a child
 * merges its work into the parent; only a top-level commit reaches the database, through
 * CommitHandler and a transaction scope. Every finished commit or rollback unlinks from the parent
 * and tells the manager, which moves its top pointer back.
 */
using System;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Orm.Resources;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Orm.DbContext;

public abstract class RepositoryTransaction : IRepositoryTransaction
{
    #region Свойства

    protected RepositoryTransactionManager Manager { get; }

    public bool IsActive { get; private set; }

    public bool IsFailure { get; private set; }

    public void SetFailure()
    {
        IsFailure = true;
        IsActive = false;
    }

    /// <summary> Родительская транзакция. </summary>
    public RepositoryTransaction Parent { get; }

    /// <summary> Дочерняя транзакция. </summary>
    protected RepositoryTransaction Child { get; private set; }

    public abstract bool HasChanges { get; }

    #endregion

    #region Методы

    protected RepositoryTransaction(RepositoryTransactionManager manager, RepositoryTransaction parent)
    {
        if (manager == null)
            throw new ArgumentNullException("manager");

        if (parent != null)
        {
            // A parent that is already committed, rolled back or failed cannot take a child.
            if (!parent.IsActive)
                throw new OrmException(ErrorStrings.InvalidTransactionState);
            Parent = parent;
            Parent.Child = this;
        }

        Manager = manager;
        IsActive = true;
        IsFailure = false;
    }

    public void Commit()
    {
        // If Commit(scope) throws, Complete is skipped, and disposing the scope rolls the database
        // work back.
        using var scope = Manager.Repository.CreateTransactionScope();
        scope.Open();
        Commit(scope);
        scope.Complete();
    }

    public void Commit(ITransactionScope scope)
    {
        InnerCommit(
            () =>
            {
                if (Parent != null) Parent.Merge(this);
                else CommitHandler(scope);
            });
    }

    public void Rollback()
    {
        // A failed transaction is inactive but still passes this guard. IsFailure is never
        // cleared, so later calls run the handler again.
        if (!(IsActive || IsFailure)) return;
        if (Child != null)
            throw new RollbackTransactionExistChildException();

        try
        {
            RollbackHandler();
        }
        finally
        {
            if (Parent != null)
                Parent.Child = null;

            Manager.Rollback(this);

            IsActive = false;
        }
    }

    /// <summary>
    /// When the transaction is inactive and not failed, commit is a silent no-op.
    /// </summary>
    private void InnerCommit(Action action)
    {
        if (IsActive)
            try
            {
                if (Child == null)
                    action();
                else
                    throw new CommitTransactionExistsChildException();

                if (Parent != null)
                    Parent.Child = null;

                Manager.Commit(this);
                IsActive = false;
            }
            catch (Exception ex)
            {
                Logger.Current.Error(ex);
                // A uniqueness error is rethrown without marking failure, leaving the transaction
                // active and still linked to its parent.
                if (ex is UniquenessWriteException)
                    throw;
                // Other errors, including an existing child, mark this transaction failed; non-ORM
                // errors are wrapped in OrmException.
                SetFailure();
                if (ex is OrmException)
                    throw;
                throw new OrmException(ex.Message, ex);
            }
        else if (IsFailure) throw new FailureTransactionCommitException();
    }

    public void Merge()
    {
        InnerCommit(
            () =>
            {
                // Without a parent nothing is written, yet the transaction still ends as if
                // committed.
                Parent?.Merge(this);
            });
    }

    protected abstract void Merge(IRepositoryTransaction transaction);

    protected abstract void CommitHandler(ITransactionScope scope);

    protected abstract void RollbackHandler();

    public abstract void Dispose();

    #endregion
}
