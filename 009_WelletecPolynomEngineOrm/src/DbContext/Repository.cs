/*
 * Base for repositories that reach the database through a StorageBuilder. The driver comes from
 * that builder, transaction scopes are created by that driver, and disposing the repository
 * disposes the builder. ExceptionHandler logs the error and always throws, wrapping anything that
 * is not an OrmException.
 */
using System;
using System.Data;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Orm.DbContext;

public abstract class Repository : IRepository
{
    #region Поля

    protected readonly object Locker = new();

    #endregion

    #region Свойства

    public IDriver Driver => StorageBuilder.Driver;
    public RepositoryTransactionManager TransactionManager { get; protected set; }

    /// <summary> Билдер хранилища. </summary>
    public StorageBuilder StorageBuilder { get; protected set; }

    public Mapper Mapper { get; protected set; }

    #endregion

    #region Методы

    public ITransactionScope CreateTransactionScope(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted)
    {
        return StorageBuilder.Driver.CreateTransactionScope(isolationLevel);
    }

    /// <summary>
    /// Never returns normally despite its return type; a caller writing throw ExceptionHandler(ex)
    /// gets the exception thrown from inside this method.
    /// </summary>
    public virtual Exception ExceptionHandler(Exception ex)
    {
        Logger.Current.Error(ex);
        if (ex is OrmException) throw ex;
        throw new OrmException(ex.Message, ex);
    }

    public virtual void Dispose()
    {
        StorageBuilder?.Dispose();
    }

    #endregion
}
