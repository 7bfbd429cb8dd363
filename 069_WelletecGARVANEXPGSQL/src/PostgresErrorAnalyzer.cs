/*
 * AnalyzeException finds the first PostgresException in an exception's inner chain and maps its
 * SQL state to a PostgresErrorType. It falls back to message text for deadlocks and lock timeouts,
 * then derives the boolean flags and retryability from that single type. The IsDeadlock,
 * IsLockTimeout and IsRetryable helpers each run a full analysis and return one flag, and
 * PostgresErrorAnalysis carries the result.
 */
using Npgsql;

namespace Welletec.GARVANEX.PGSQL
{
    /// <summary>
    ///Анализатор ошибок PostgreSQL
    /// </summary>
    public static class PostgresErrorAnalyzer
    {
        /// <summary>
        /// A null exception yields an analysis with empty SqlState and Message and every flag
        /// false.
        /// </summary>
        public static PostgresErrorAnalysis AnalyzeException(Exception ex)
        {
            var analysis = new PostgresErrorAnalysis();

            if (ex == null)
                return analysis;

            PostgresException? postgresEx = null;
            var currentEx = ex;

            // Walks from the outermost exception inward and stops at the first PostgresException,
            // so a wrapper around one is analyzed by the inner exception's state and message.
            while (currentEx != null)
            {
                if (currentEx is PostgresException pgEx)
                {
                    postgresEx = pgEx;
                    break;
                }
                currentEx = currentEx.InnerException;
            }

            if (postgresEx != null)
            {
                analysis.SqlState = postgresEx.SqlState;
                analysis.Message = postgresEx.Message;
                analysis.IsPostgresError = true;
                analysis.PostgresException = postgresEx;

                // States not listed here, such as 53300 for too many connections, become
                // OtherPostgres and are not retryable.
                analysis.ErrorType = postgresEx.SqlState switch
                {
                    PostgresErrorCodes.DeadlockDetected => PostgresErrorType.Deadlock,
                    PostgresErrorCodes.LockNotAvailable => PostgresErrorType.LockTimeout,
                    PostgresErrorCodes.QueryCanceled => PostgresErrorType.QueryTimeout,
                    PostgresErrorCodes.UniqueViolation => PostgresErrorType.UniqueViolation,
                    PostgresErrorCodes.ForeignKeyViolation => PostgresErrorType.ForeignKeyViolation,
                    PostgresErrorCodes.NotNullViolation => PostgresErrorType.NotNullViolation,
                    PostgresErrorCodes.UndefinedTable => PostgresErrorType.UndefinedTable,
                    PostgresErrorCodes.UndefinedColumn => PostgresErrorType.UndefinedColumn,
                    PostgresErrorCodes.InvalidPassword => PostgresErrorType.InvalidPassword,
                    PostgresErrorCodes.InvalidCatalogName => PostgresErrorType.InvalidCatalogName,
                    PostgresErrorCodes.ConnectionFailure => PostgresErrorType.ConnectionFailure,
                    _ => PostgresErrorType.OtherPostgres
                };

                // Message text is consulted only when the SQL state gave no specific type; a
                // message containing 40P01 or 55P03 is treated as that state.
                if (analysis.ErrorType == PostgresErrorType.OtherPostgres)
                {
                    var messageUpper = postgresEx.Message.ToUpperInvariant();
                    if (messageUpper.Contains("DEADLOCK") ||
                        messageUpper.Contains("ВЗАИМОБЛОКИРОВКА") ||
                        messageUpper.Contains("40P01"))
                    {
                        analysis.ErrorType = PostgresErrorType.Deadlock;
                    }
                    else if (messageUpper.Contains("LOCK TIMEOUT") ||
                             messageUpper.Contains("55P03"))
                    {
                        analysis.ErrorType = PostgresErrorType.LockTimeout;
                    }
                }
            }
            else
            {
                // Without a PostgresException, SqlState stays empty, IsPostgresError stays false
                // and the message comes from the outermost exception.
                analysis.Message = ex.Message;
                analysis.ErrorType = PostgresErrorType.NonPostgres;

                // Example: a non-Postgres exception whose message contains "lock_timeout"
                // uppercases to LOCK_TIMEOUT, becomes LockTimeout and is therefore retryable.
                var messageUpper = ex.Message.ToUpperInvariant();
                if (messageUpper.Contains("DEADLOCK") ||
                    messageUpper.Contains("ВЗАИМОБЛОКИРОВКА") ||
                    messageUpper.Contains("40P01"))
                {
                    analysis.ErrorType = PostgresErrorType.Deadlock;
                }
                else if (messageUpper.Contains("LOCK TIMEOUT") ||
                         messageUpper.Contains("LOCK_TIMEOUT") ||
                         messageUpper.Contains("55P03"))
                {
                    analysis.ErrorType = PostgresErrorType.LockTimeout;
                }
            }

            // The flags are derived from the final ErrorType, so at most one of them is true.
            analysis.IsDeadlock = analysis.ErrorType == PostgresErrorType.Deadlock;
            analysis.IsLockTimeout = analysis.ErrorType == PostgresErrorType.LockTimeout;
            analysis.IsQueryTimeout = analysis.ErrorType == PostgresErrorType.QueryTimeout;

            // For example, state 40P01 maps to Deadlock and yields true, while 57014 maps to
            // QueryTimeout and yields false.
            analysis.IsRetryable = analysis.ErrorType switch
            {
                PostgresErrorType.Deadlock => true,
                PostgresErrorType.LockTimeout => true,
                PostgresErrorType.ConnectionFailure => true,
                _ => false
            };

            return analysis;
        }

        /// <summary>
        /// Проверяет, является ли исключение дедлоком
        /// </summary>
        public static bool IsDeadlock(Exception ex)
        {
            // Each helper repeats the whole chain walk, so reading several flags for one exception
            // is cheaper through a single AnalyzeException call.
            var analysis = AnalyzeException(ex);
            return analysis.IsDeadlock;
        }

        /// <summary>
        /// Проверяет, является ли исключение таймаутом блокировки
        /// </summary>
        public static bool IsLockTimeout(Exception ex)
        {
            var analysis = AnalyzeException(ex);
            return analysis.IsLockTimeout;
        }

        /// <summary>
        /// Проверяет, можно ли повторить операцию после ошибки
        /// </summary>
        public static bool IsRetryable(Exception ex)
        {
            var analysis = AnalyzeException(ex);
            return analysis.IsRetryable;
        }
    }

    /// <summary>
    /// Анализ ошибки PostgreSQL
    /// </summary>
    public class PostgresErrorAnalysis
    {
        /// <summary>
        /// The Is flags are not recomputed if ErrorType is changed after AnalyzeException returns.
        /// </summary>
        public bool IsPostgresError { get; set; }
        public string SqlState { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
        public PostgresErrorType ErrorType { get; set; }
        public PostgresException? PostgresException { get; set; }

        public bool IsDeadlock { get; set; }
        public bool IsLockTimeout { get; set; }
        public bool IsQueryTimeout { get; set; }
        public bool IsRetryable { get; set; }

        private string? _detail;
        /// <summary>
        /// The first read is cached, including an empty string when no PostgresException was
        /// captured, so assigning PostgresException afterwards does not change Detail; Hint behaves
        /// the same way.
        /// </summary>
        public string Detail => _detail ??= PostgresException?.Detail ?? string.Empty;

        private string? _hint;
        public string Hint => _hint ??= PostgresException?.Hint ?? string.Empty;
    }
}
