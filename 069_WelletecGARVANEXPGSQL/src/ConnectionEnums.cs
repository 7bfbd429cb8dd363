/*
 * Declares three int-backed enums with no logic: query priority levels, coarse connection outcome
 * categories, and finer PostgreSQL error categories.
 */
using System.Collections.Concurrent;
using Welletec.GARVANEX.Common;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.GARVANEX.PGSQL;

public enum QueryPriority
{
    Default,
    Low,
    High,
    Increase,
    Decrease,
    /// <summary>
    /// Shares High's underlying value, so a switch cannot have separate cases for both names.
    /// </summary>
    clientBufferAccess = High // used by the GARVANEX console (040)
}

public enum ConnectionErrorType
{
    Success,
    Timeout,
    TooManyClients,
    NetworkError,
    AuthenticationError,
    DatabaseUnavailable,
    UnknownError
}

public enum PostgresErrorType
{
    NonPostgres,
    Deadlock,
    LockTimeout,
    QueryTimeout,
    UniqueViolation,
    ForeignKeyViolation,
    NotNullViolation,
    UndefinedTable,
    UndefinedColumn,
    InvalidPassword,
    InvalidCatalogName,
    ConnectionFailure,
    OtherPostgres
}
