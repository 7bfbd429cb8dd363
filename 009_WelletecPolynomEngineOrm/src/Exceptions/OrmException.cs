using System;
using Npgsql;

namespace Welletec.Polynom.Engine.Orm.Exceptions
{
    /// <summary>
    /// Base of every exception the ORM layer gives its callers; ExceptionHandler passes these on unchanged.
    /// </summary>
    public class OrmException : Exception
    {
        public OrmException() { }

        public OrmException(string message) : base(message) { }

        public OrmException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary> The connection settings lack the server name. </summary>
    public class EmptyDataSourceException : OrmException
    {
        public EmptyDataSourceException() : base("The data source (server) is not set.") { }
    }

    /// <summary> The connection settings lack the port. </summary>
    public class EmptyPortException : OrmException
    {
        public EmptyPortException() : base("The port is not set.") { }
    }

    /// <summary> The connection settings lack the database name. </summary>
    public class EmptyInitialCatalogException : OrmException
    {
        public EmptyInitialCatalogException() : base("The database (initial catalog) is not set.") { }
    }

    /// <summary> The connection settings lack the user name. </summary>
    public class EmptyUserNameException : OrmException
    {
        public EmptyUserNameException() : base("The user name is not set.") { }

        public EmptyUserNameException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary> The connection settings lack the password. </summary>
    public class EmptyPasswordException : OrmException
    {
        public EmptyPasswordException() : base("The password is not set.") { }

        public EmptyPasswordException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary> The server refused the user name or password. </summary>
    public class IncorrectLoginOrPassword : OrmException
    {
        public IncorrectLoginOrPassword(Exception innerException)
            : base("Incorrect login or password.", innerException) { }
    }

    /// <summary> A database error no other ORM exception describes. </summary>
    public class DatabaseException : OrmException
    {
        public DatabaseException(Exception innerException) : base(innerException?.Message, innerException) { }
    }

    /// <summary> The server cannot be reached. </summary>
    public class DatabaseConnectionException : OrmException
    {
        public DatabaseConnectionException(string dataSource, Exception innerException)
            : base($"Cannot connect to the database server '{dataSource}'.", innerException)
        {
            DataSource = dataSource;
        }

        public string DataSource { get; }
    }

    /// <summary> The user has no access to the database. </summary>
    public class DatabaseAccessDeniedException : OrmException
    {
        public DatabaseAccessDeniedException(string userId, string initialCatalog, Exception innerException = null)
            : base($"User '{userId}' has no access to the database '{initialCatalog}'.", innerException) { }
    }

    /// <summary> A value does not fit its column. </summary>
    public class DataOverflowException : OrmException
    {
        public DataOverflowException(Exception innerException) : base(innerException?.Message, innerException) { }
    }

    /// <summary> Two transactions deadlocked. </summary>
    public class DeadlockException : OrmException
    {
        public DeadlockException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary> The storage (schema, table or column) does not match what the code expects. </summary>
    public class InvalidStorageException : OrmException
    {
        public InvalidStorageException() : base("The storage is invalid.") { }

        public InvalidStorageException(string message) : base(message) { }

        public InvalidStorageException(Exception innerException) : base("The storage is invalid.", innerException) { }
    }

    /// <summary> A concurrent transaction changed the same data. </summary>
    public class DatabaseConflictException : OrmException
    {
        public DatabaseConflictException(Exception innerException) : base(innerException?.Message, innerException) { }
    }

    /// <summary> A write did not finish within its timeout. </summary>
    public class WriteTimeoutException : OrmException
    {
        public WriteTimeoutException(Exception innerException) : base(innerException?.Message, innerException) { }
    }

    /// <summary> A table is not in the schema model. </summary>
    public class TableNotFoundException : OrmException
    {
        public TableNotFoundException() : base("The table is not found.") { }

        public TableNotFoundException(string tableName) : base($"The table '{tableName}' is not found.") { }
    }

    /// <summary> An embedded SQL script is missing. </summary>
    public class ScriptIsNotLoadedException : OrmException
    {
        public ScriptIsNotLoadedException(string resourceName) : base($"The script '{resourceName}' is not loaded.") { }
    }

    public class RollbackTransactionExistChildException : OrmException
    {
        public RollbackTransactionExistChildException() : base("The transaction cannot be rolled back while it has child transactions.") { }
    }

    public class CommitTransactionExistsChildException : OrmException
    {
        public CommitTransactionExistsChildException() : base("The transaction cannot be committed while it has child transactions.") { }
    }

    public class FailureTransactionCommitException : OrmException
    {
        public FailureTransactionCommitException() : base("The transaction failed to commit.") { }

        public FailureTransactionCommitException(Exception innerException) : base("The transaction failed to commit.", innerException) { }
    }

    public class ActiveTransactionsNotFoundException : OrmException
    {
        public ActiveTransactionsNotFoundException() : base("There is no active transaction.") { }
    }

    public class CannotGetPasswordHashException : OrmException
    {
        public CannotGetPasswordHashException() : base("Cannot get the password hash.") { }

        public CannotGetPasswordHashException(Exception innerException) : base("Cannot get the password hash.", innerException) { }
    }

    /// <summary>
    /// A unique index refused a row. TableName, IndexName and Value tell which one, when the server says.
    /// </summary>
    public class UniquenessWriteException : OrmException
    {
        public UniquenessWriteException(Exception innerException) : base(innerException?.Message, innerException) { }

        public UniquenessWriteException(UniquenessWriteException exception) : base(exception?.Message, exception) { }

        public string TableName { get; protected set; }

        public string IndexName { get; protected set; }

        public string Value { get; protected set; }
    }

    /// <summary> Uniqueness violation as PostgreSQL reports it (SQLSTATE 23505). </summary>
    public class PostgreSqlUniquenessWriteException : UniquenessWriteException
    {
        public PostgreSqlUniquenessWriteException(PostgresException exception) : base(exception)
        {
            TableName = string.IsNullOrEmpty(exception.SchemaName) ? exception.TableName : exception.SchemaName + "." + exception.TableName;
            IndexName = exception.ConstraintName;
            Value = exception.Detail;
        }
    }

}
