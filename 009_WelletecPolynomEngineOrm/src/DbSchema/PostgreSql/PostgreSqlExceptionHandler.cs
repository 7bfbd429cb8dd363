/*
 * Classifies PostgreSQL failures for the shared ExceptionHandler base by their SQLSTATE text
 * codes. The constructor registers the codes for each error category with the base class.
 * GetErrorCode reduces an exception to a code, which PostgreSqlDriver.CheckRetry also uses
 * directly. Timeouts and refused sockets get the code "2", which is listed among connection
 * errors, and an exception with no PostgresException gets "0". The protected overrides tell the
 * base class which exceptions count as database errors, which message to use and which exception
 * to keep as the inner one.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Npgsql;
using Welletec.Polynom.Engine.Orm.Exceptions;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    /// <summary>
    /// Обработчик исключений для PostgreSql драйвера.
    /// </summary>
    public class PostgreSqlExceptionHandler : ExceptionHandler<string>
    {
        #region Конструкторы

        /// <summary>
        /// Конструктор.
        /// </summary>
        public PostgreSqlExceptionHandler()
        {
            FillDataOverflowErrorCodes();
            FillDatabaseConnectionErrorCodes();
            FillAccessDeniedErrorCodes();
            FillUniquenessWriteErrorCodes();
            FillDeadlockErrorCodes();
            FillInvalidStorageErrorCodes();
            FillIncorrectLoginOrPasswordCodes();
            // Serialization failure (40001) and a command in an aborted transaction (25P02) are
            // registered as database conflicts; the driver also retries both.
            AddDatabaseConflictErrorCodes("40001");
            AddDatabaseConflictErrorCodes("25P02");
        }

        private void FillIncorrectLoginOrPasswordCodes()
        {
            // 28P01 is PostgreSQL's invalid password code.
            HashSet<string> invalidPasswordCode = new()
            {
                "28P01"
            };

            SetIncorrectLoginOrPassword(invalidPasswordCode);
        }

        #endregion

        private void FillDataOverflowErrorCodes()
        {
            // Class 22 data exceptions, such as a string that is too long (22001) or a numeric
            // value out of range (22003), are grouped as data overflow.
            HashSet<string> dataOverflowErrorCodes = new()
            {
                "22001",
                "22003",
                "22008",
                "22022",
                "22015",
                "22027"
            };

            SetDataOverflowErrorCodes(dataOverflowErrorCodes);
        }

        private void FillDatabaseConnectionErrorCodes()
        {

            // "2" is not a SQLSTATE but the code GetErrorCode gives timeouts and refused sockets;
            // 3D000 means the database name does not exist.
            HashSet<string> connectionRefusedErrorCodes = new()
            {
                "2",
                "3D000"
            };

            SetDatabaseConnectionErrorCodes(connectionRefusedErrorCodes);
        }

        private void FillAccessDeniedErrorCodes()
        {
            HashSet<string> accessDeniedErrorCodes = new()
            {
                "28000"
            };

            SetAccessDeniedErrorCodes(accessDeniedErrorCodes);
        }

        private void FillUniquenessWriteErrorCodes()
        {
            HashSet<string> uniquenessWriteErrorCodes = new()
            {
                "23505"
            };

            SetUniquenessWriteErrorCodes(uniquenessWriteErrorCodes);
        }

        private void FillDeadlockErrorCodes()
        {
            HashSet<string> deadlockErrorCodes = new()
            {
                "40P01"
            };

            SetDeadlockErrorCodes(deadlockErrorCodes);
        }

        private void FillInvalidStorageErrorCodes()
        {
            // A missing schema (3F000), table (42P01), column (42703) or function (42883) counts
            // as invalid storage.
            HashSet<string> InvalidStorageErrorCodes = new()
            {
                "3F000",
                "42P01",
                "42703",
                "42883"
            };

            SetInvalidStorageErrorCodes(InvalidStorageErrorCodes);
        }

        protected override Exception ThrowUniquenessWriteException(Exception ex)
        {
            // Looks at ex and one inner level; only a PostgresException, which carries the
            // server's fields, yields the PostgreSQL-specific uniqueness exception.
            var pgException = ex as PostgresException ?? ex.InnerException as PostgresException;

            return pgException == null
                       ? new UniquenessWriteException(ex)
                       : (Exception)new PostgreSqlUniquenessWriteException(pgException);
        }

        #region GetPostgreSqlErrorCode

        /// <summary>
        /// Возвращает код ошибки.
        /// </summary>
        /// <param name="ex">Исключение.</param>
        /// <returns>Код ошибки.</returns>
        public override string GetErrorCode(Exception ex)
        {
            // Checks ex first, then one level of inner exception. A TimeoutException or a
            // connection-refused SocketException (111 on Linux, 10061 on Windows) found there
            // returns "2" before any PostgresException lookup.
            var e = ex as PostgresException;

            if (e == null && ex?.InnerException != null)
            {
                Exception inner = ex.InnerException;
                if (inner is TimeoutException)
                    return "2";
                if (inner is SocketException socketException)
                {
                    if (socketException.ErrorCode == 111 || socketException.ErrorCode == 10061)
                        return "2";
                }
                e = ex.InnerException as PostgresException;
            }

            // Without a PostgresException, including for a null ex, the code is "0"; otherwise it
            // is the server's SQLSTATE, for example "23505" for a unique violation.
            return e == null ? "0" : e.SqlState;
        }
        #endregion

        #region Protected

        /// <summary>
        /// Возвращает является ли исключение исключением БД.
        /// </summary>
        /// <param name="ex">Исключение.</param>
        /// <returns>True - является.</returns>
        protected override bool IsDatabaseException(Exception ex)
        {
            // Only PostgresException counts, so other NpgsqlException types fall to the base
            // handling.
            return ex is PostgresException;
        }

        /// <summary>
        /// Возвращает сообщения исключения БД.
        /// </summary>
        /// <param name="ex">Исключение.</param>
        /// <returns>Сообщение.</returns>
        protected override string GetErrorMessage(Exception ex)
        {
            return ex is PostgresException ? ex.Message : base.GetErrorMessage(ex);
        }

        /// <summary>
        /// Возвращает оригинальное исключение.
        /// </summary>
        /// <param name="ex">Исключение.</param>
        /// <returns>Исключение.</returns>
        protected override Exception GetInnerException(Exception ex)
        {
            // Keeps the PostgresException itself as the inner exception; other types use the base
            // choice.
            return ex is PostgresException ? ex : base.GetInnerException(ex);
        }

        #endregion
    }
}
