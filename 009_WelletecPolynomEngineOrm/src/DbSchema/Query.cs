using System.Data;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

/// <summary>
/// One command on a connection (and transaction) the caller owns; it runs through the driver's
/// retry and exception handling.
/// </summary>
internal class Query : IQuery
{
    public Query(IDriver driver, IDbConnection connection, string commandText, int commandTimeout)
        : this(driver, connection, null, commandText, commandTimeout)
    {
    }

    public Query(IDriver driver, IDbConnection connection, IDbTransaction transaction, string commandText, int commandTimeout)
    {
        Driver = driver ?? throw new ArgumentNullException(nameof(driver));
        Command = transaction != null
            ? driver.CreateCommand(connection, transaction, commandText)
            : driver.CreateCommand(connection, commandText);
        Command.CommandTimeout = commandTimeout;
    }

    public Query(IReadonlyTransactionScope scope, int commandTimeout)
        : this(scope.Driver, scope.Connection, scope.Transaction, null, commandTimeout)
    {
    }

    public IDriver Driver { get; }

    public IDbCommand Command { get; }

    public IDbDataParameter CreateParameter(string name, DbType type, object value)
    {
        return Driver.CreateParameter(Command, name, type, value);
    }

    public void SetCommandText(string dataCommandText)
    {
        Command.CommandText = dataCommandText;
    }

    public void ExecuteNonQuery()
    {
        Driver.ExecuteNonQuery(Command, Command.CommandTimeout, 1);
    }

    public void ExecuteNonQuery(int maxRetries)
    {
        Driver.ExecuteNonQuery(Command, Command.CommandTimeout, maxRetries);
    }

    public IDataReader ExecuteReader(int maxRetries = 5)
    {
        return Driver.ExecuteReader(Command, Command.CommandTimeout, maxRetries);
    }

    public object ExecuteScalar()
    {
        return ExecuteScalar(1);
    }

    public object ExecuteScalar(int maxRetries)
    {
        var value = Driver.ExecuteScalar(Command, Command.CommandTimeout, maxRetries);
        return value == DBNull.Value ? null : value;
    }

    public bool? ExecuteScalarAsBoolean(int maxRetries = 5)
    {
        var value = ExecuteScalar(maxRetries);
        return value == null ? null : Convert.ToBoolean(value);
    }

    public int? ExecuteScalarAsInteger(int maxRetries = 5)
    {
        var value = ExecuteScalar(maxRetries);
        return value == null ? null : Convert.ToInt32(value);
    }

    /// <summary> Reads the column name of the first row; null when there is no row or the value is null. </summary>
    public int? ExecuteScalarAsInteger(string name, int maxRetries = 5)
    {
        using var reader = ExecuteReader(maxRetries);
        if (!reader.Read())
            return null;
        var value = reader[name];
        return value == DBNull.Value ? null : Convert.ToInt32(value);
    }

    public void Dispose()
    {
        Command?.Dispose();
    }
}
