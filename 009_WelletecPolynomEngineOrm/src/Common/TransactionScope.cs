/*
 * Holds one connection and one transaction for writing, at the isolation level from the
 * constructor. Open creates or reuses the connection, opens it and begins a transaction if none
 * exists; commands created afterwards are bound to that pair. Complete commits and releases the
 * transaction, after which Dispose has nothing to roll back and only closes the connection.
 * Disposing without Complete rolls the work back. The expected order is Open, commands, Complete,
 * Dispose, the order RepositoryTransaction.Commit uses.
 */
using System.Data;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.Common;

internal class TransactionScope : ITransactionScope, IReadonlyTransactionScope
{
    #region Конструкторы

    public TransactionScope(IDriver driver, IsolationLevel isolationLevel = IsolationLevel.ReadCommitted)
    {
        IsolationLevel = isolationLevel;
        Driver = driver;
    }

    #endregion

    #region Методы

    /// <summary>
    /// Unlike the read-only scope, exceptions from closing the connection reach the caller. A
    /// second call finds both Transaction and Connection null and does nothing.
    /// </summary>
    public void Dispose()
    {
        InnerDispose();
    }

    #endregion

    #region Свойства

    protected bool IsDisposed { get; set; }


    /// <summary> Соединение с БД, которое используется при обработке запроса. </summary>
    public IDbConnection? Connection { get; private set; }

    /// <summary> Транзакция с БД. </summary>
    public IDbTransaction? Transaction { get; private set; }

    public string Key { get; }

    /// <summary> Уровень изоляции создаваемой транзакции.</summary>
    public IsolationLevel IsolationLevel { get; }

    public DateTime Inactive { get; set; }

    public DateTime Expired { get; }

    public bool IsOpen { get; }

    public IDbCommand CreateCommand()
    {
        var result = Driver.CreateCommand(Connection);
        result.Transaction = Transaction;
        return result;
    }

    public IDbCommand CreateCommand(string commandText)
    {
        var result = Driver.CreateCommand(Connection, commandText);
        result.Transaction = Transaction;
        return result;
    }

    #endregion

    #region Поля

    public IDriver Driver { get; }

    #endregion

    #region private методы

    private void OpenConnection()
    {
        try
        {
            if (Connection == null)
                Connection = Driver.CreateConnection();
            Driver.OpenConnection(Connection, 5);
        }
        catch (Exception ex)
        {
            throw ExceptionHandler(ex);
        }
    }

    private void CloseConnection()
    {
        if (Connection == null) return;

        Driver.CloseConnection(Connection);
        Connection.Dispose();
        Connection = null;
    }

    private void BeginDbTransaction(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted)
    {
        if (Connection == null) return;

        if (Transaction == null)
            Transaction = Driver.BeginTransaction(Connection, isolationLevel);
    }

    #endregion

    #region Методы

    public void Complete()
    {
        if (Transaction == null) return;

        try
        {
            // If Commit throws, the finally block still disposes and clears the transaction before
            // the exception propagates, so the later Dispose does not try to roll it back.
            Transaction.Commit();
        }
        finally
        {
            Transaction.Dispose();
            Transaction = null;
        }
    }


    public bool LockMutex(string mutexName)
    {
        return Driver.LockMutex(Connection, Transaction, mutexName);
    }

    public void UnlockMutex(string mutexName)
    {
        Driver.UnlockMutex(Connection, Transaction, mutexName);
    }

    public string GetDatabaseId()
    {
        return Driver.GetDatabaseId(Connection, Transaction);
    }

    public long GetStorageId()
    {
        return Fnv1A.ComputeHash64(System.Text.Encoding.UTF8.GetBytes(Driver.SchemaName + GetDatabaseId()));
    }

    /// <summary>
    /// Calling this twice opens the connection through the driver again but keeps the first
    /// transaction.
    /// </summary>
    public void Open()
    {
        OpenConnection();
        BeginDbTransaction(IsolationLevel);
    }

    public void InnerDispose()
    {
        try
        {
            // Only work that Complete has not committed is rolled back; after Complete,
            // Transaction is null here.
            Rollback();
        }
        finally
        {
            CloseConnection();
        }
    }

    /// <summary> Отмена обновления БД в транзакции. </summary>
    private void Rollback()
    {
        try
        {
            if (Transaction == null)
                return;

            try
            {
                Transaction.Rollback();
            }
            finally
            {
                Transaction.Dispose();
                Transaction = null;
            }
        }
        catch (Exception ex)
        {
            // Rollback failures are converted but not rethrown, so CloseConnection still runs.
            ExceptionHandler(ex);
        }
    }

    protected Exception ExceptionHandler(Exception ex)
    {
        return Driver.ExceptionHandler(ex);
    }

    #endregion
}

/// <summary>
/// Declares a single method that accepts an IReadonlyTransactionScope.
/// </summary>
public interface IReadOnlyScopeHolder
{
    void ReturnReadonlyTransactionScope(IReadonlyTransactionScope scope);
}
