/*
 * Wraps one database connection and one driver-created transaction for reading, at the isolation
 * level given to the constructor (ReadCommitted by default). Open creates or reuses the
 * connection, opens it and begins the transaction once. CreateCommand, the mutex calls and
 * GetStorageId then hand that same connection and transaction to the driver. The scope never
 * commits: disposing rolls the transaction back, then closes and releases the connection. The
 * expected order is Open, work, Dispose.
 */
using System.Data;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.Common;

/// <summary> Транзакция ReadOnly. Используется для чтения данных. Для чтения данных без изменения используется Snapshot-уровень изоляции транзакции. </summary>
internal class ReadonlyTransactionScope : IReadonlyTransactionScope
{
    #region Поля

    /// <summary>
    /// Set only after a successful Open and never cleared, so IsOpen depends on _disposed to report
    /// false after disposal.
    /// </summary>
    private bool _isOpen;
    private bool _disposed;

    #endregion

    #region Свойства

    public IDriver Driver { get; }


    /// <summary> Соединение с БД, которое используется при обработке запроса. </summary>
    public IDbConnection? Connection { get; private set; }

    /// <summary> Транзакция с БД. </summary>
    public IDbTransaction? Transaction { get; private set; }

    /// <summary> Уровень изоляции создаваемой транзакции.</summary>
    public IsolationLevel IsolationLevel { get; }

    /// <summary> Признак, что транзакция открыта. </summary>
    public bool IsOpen => _isOpen && !_disposed;

    #endregion

    #region Методы

    public ReadonlyTransactionScope(IDriver driver, IsolationLevel isolationLevel = IsolationLevel.ReadCommitted)
    {
        Driver = driver;
        IsolationLevel = isolationLevel;
    }

    /// <summary>
    /// Repeat calls after a successful open return at once. A failure inside leaves _isOpen false,
    /// so Open can be retried, and a retry reuses any connection already created.
    /// </summary>
    public void Open()
    {
        if (_isOpen) return;

        OpenConnection();
        BeginDbTransaction(IsolationLevel);
        _isOpen = true;
    }


    public IDbCommand CreateCommand()
    {
        var result = Driver.CreateCommand(Connection);
        // Binding the scope's transaction makes the command run inside it; before Open both
        // Connection and Transaction are still null.
        result.Transaction = Transaction;
        return result;
    }

    public IDbCommand CreateCommand(string commandText)
    {
        var result = Driver.CreateCommand(Connection, commandText);
        result.Transaction = Transaction;
        return result;
    }


    public bool LockMutex(string mutexName)
    {
        return Driver.LockMutex(Connection, Transaction, mutexName);
    }

    public void UnlockMutex(string mutexName)
    {
        Driver.UnlockMutex(Connection, Transaction, mutexName);
    }

    private string GetDatabaseId()
    {
        return Driver.GetDatabaseId(Connection, Transaction);
    }

    public long GetStorageId()
    {
        // Computes a 64-bit FNV-1a hash of the UTF-8 bytes of the schema name followed directly by
        // the database id, so the same schema in another database yields a different value.
        return Fnv1A.ComputeHash64(System.Text.Encoding.UTF8.GetBytes(Driver.SchemaName + GetDatabaseId()));
    }

    private void OpenConnection()
    {
        try
        {
            if (Connection == null)
                Connection = Driver.CreateConnection();
            // The driver's open call receives the connection and the value 5; any failure is
            // converted by the driver's exception handler and thrown.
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
        // With no connection, no transaction is begun; an existing transaction is kept rather than
        // replaced.
        if (Connection == null) return;

        if (Transaction == null)
            Transaction = Driver.BeginTransaction(Connection, isolationLevel);
    }

    private Exception ExceptionHandler(Exception ex)
    {
        return Driver.ExceptionHandler(ex);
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
                // Runs even when Rollback throws, so the transaction is always released and
                // cleared.
                Transaction.Dispose();
                Transaction = null;
            }
        }
        catch (Exception ex)
        {
            // The converted exception is only obtained, not thrown, so a failing rollback does not
            // stop InnerDispose from closing the connection.
            ExceptionHandler(ex);
        }
    }

    public void InnerDispose()
    {
        if (_disposed) return;

        // Set before the rollback, so a second call returns at once even if this one throws from
        // CloseConnection.
        _disposed = true;
        try
        {
            Rollback();
        }
        finally
        {
            CloseConnection();
        }
    }

    public void Dispose()
    {
        try
        {
            // Any exception from closing the connection is swallowed here; call InnerDispose
            // directly to see it.
            InnerDispose();
        }
        catch (Exception)
        {
            // ignored
        }
    }

    #endregion
}
