/*
 * Two extension methods classify an exception as either an exhausted connection limit or an
 * unreachable database. Each tests the exception's type and SQL state first, then lowercased
 * message fragments in English and Russian, and returns true at the first rule that matches. Only
 * the exception itself is inspected, plus the direct inner exception of an NpgsqlException when
 * checking unavailability, so one exception can satisfy both methods.
 */
using Npgsql;
using System.Net.Sockets;

namespace Welletec.GARVANEX.PGSQL
{
    /// <summary>
    /// Методы расширения для Exception
    /// </summary>
    public static class ExceptionExt
    {
        /// <summary>
        /// Проверка на превышение числа подключений к базе данных
        /// </summary>
        public static bool IsTooManyClientsError(this Exception ex)
        {
            // Lowercasing once makes every substring check below case-insensitive, for Cyrillic
            // text as well.
            var errorMsg = ex.Message.ToLowerInvariant();

            if (ex is PostgresException pgEx && pgEx.SqlState == PostgresErrorCodes.TooManyConnections)
            {
                return true;
            }

            // Catches the limit when it appears only in text, for example an exception whose
            // message quotes SQL state 53300.
            if (errorMsg.Contains("too many clients") ||
                errorMsg.Contains("53300") ||
                errorMsg.Contains("слишком много клиентов") ||
                errorMsg.Contains("исчерпан лимит подключений") ||
                errorMsg.Contains("превышено максимальное число подключений"))
            {
                return true;
            }

            // Any timeout or cancellation, including TaskCanceledException, counts as a
            // connection-limit error whatever its message says.
            if (ex is TimeoutException or OperationCanceledException)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reports whether the server looks unreachable or refuses the connection; rejected
        /// credentials and a missing database also count.
        /// </summary>
        public static bool IsDatabaseUnavailableError(this Exception ex)
        {
            var errorMsg = ex.Message.ToLowerInvariant();

            if (ex is SocketException)
            {
                return true;
            }

            // Only the immediate inner exception is tested for a socket failure; the phrases below
            // are matched against the outer message.
            if (ex is NpgsqlException npgEx)
            {
                if (npgEx.InnerException is SocketException)
                {
                    return true;
                }

                if (errorMsg.Contains("connection refused") ||
                    errorMsg.Contains("host not found") ||
                    errorMsg.Contains("network") ||
                    errorMsg.Contains("unable to connect") ||
                    errorMsg.Contains("connection timeout") ||
                    errorMsg.Contains("отказано в соединении") ||
                    errorMsg.Contains("не удается установить соединение") ||
                    errorMsg.Contains("соединение разорвано") ||
                    errorMsg.Contains("сеть") ||
                    errorMsg.Contains("хост не найден") ||
                    errorMsg.Contains("время ожидания соединения"))
                {
                    return true;
                }
            }

            // PostgresException derives from NpgsqlException, so it has already passed the checks
            // above before its SQL state is tested.
            if (ex is PostgresException pgEx)
            {
                var sqlState = pgEx.SqlState;

                if (sqlState == PostgresErrorCodes.InvalidCatalogName ||
                    sqlState == PostgresErrorCodes.InvalidAuthorizationSpecification ||
                    sqlState == PostgresErrorCodes.InvalidPassword ||
                    sqlState == PostgresErrorCodes.ConnectionFailure ||
                    sqlState == PostgresErrorCodes.SqlClientUnableToEstablishSqlConnection)
                {
                    return true;
                }

                // A Russian message mentioning a database matches only if it also says the
                // database does not exist or was not found.
                if (errorMsg.Contains("база данных"))
                {
                    if (errorMsg.Contains("не существует") ||
                        errorMsg.Contains("не найдена"))
                    {
                        return true;
                    }
                }
            }

            // Final fallback for any exception type, decided by message alone.
            if (errorMsg.Contains("unable to connect to") ||
                errorMsg.Contains("failed to connect") ||
                errorMsg.Contains("could not connect") ||
                errorMsg.Contains("server not responding") ||
                errorMsg.Contains("database not available") ||
                errorMsg.Contains("не удалось подключиться") ||
                errorMsg.Contains("не могу подключиться") ||
                errorMsg.Contains("сервер не отвечает") ||
                errorMsg.Contains("база данных недоступна") ||
                errorMsg.Contains("соединение сброшено"))
            {
                return true;
            }

            return false;
        }
    }
}
