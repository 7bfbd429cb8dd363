/*
 * Manages PostgreSQL connections, transactions, savepoints and statement execution for PGSQLEngine
 * on top of Npgsql. Connections come from ConnManager (a single request, reuse-or-replace of an
 * existing result, or repeated requests) or, in GetFreelanceConnection, straight from the
 * connection string. Execution is layered: overloads without a connection obtain one and call the
 * overloads that run on a given connection, and the retry loops call the asynchronous single-run
 * overload once per attempt with a freshly built command. With no transaction, a failure in the
 * execute and scalar methods comes back as a result tuple; inside a caller's transaction it is
 * mostly rethrown. The core execute, scalar and loop methods dispose the command they are given
 * once it has run.
 */
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using Npgsql;
using Welletec.GARVANEX.Common;
using System.Data;
using Welletec.GARVANEX.Common.Metrics;
using System.Diagnostics;
using System.Text.Json;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace Welletec.GARVANEX.PGSQL {
    /// <summary>
    /// движок для PostgreSQL
    /// </summary>
    public partial class PGSQLEngine : IPGSQL, IDisposable {

        /// <summary>
        /// === очистка подключения
        /// </summary>
        /// <param name="connection"></param>
        private static void TryResetConnector(NpgsqlConnection connection) {
            // Получаем внутренние поля через рефлексию
            var connector = typeof(NpgsqlConnection).GetField("_connector", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(connection);
            if (connector == null) return;

            // Сбрасываем CurrentCommand в internal соединении
            var connectorType = connector.GetType();
            var currentCommandField = connectorType.GetField("_currentCommand", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            currentCommandField?.SetValue(connector, null);
        }


        /// <summary>
        /// запрос/ожидание фрилансового подключения
        /// </summary>
        /// <param name="timeoutSec"></param>
        /// <returns></returns>
        public async Task<NpgsqlConnection> GetFreelanceConnection(int timeoutSec) {
            if (this.ConnectionStringBuilder != null) {
                var timeout = TimeSpan.FromSeconds(timeoutSec);
                // The token source only marks the deadline. It is checked between attempts and is
                // not passed to Open, so one Open that blocks longer than the remaining time can
                // carry the call past timeoutSec.
                using var timeoutCts = new CancellationTokenSource(timeout);

                while (!timeoutCts.Token.IsCancellationRequested) {
                    try {
                        var connection = new NpgsqlConnection(this.ConnectionStringBuilder.ConnectionString);
                        connection.Open();
                        return connection;
                    } catch (Exception) {
                    }
                    // Without this pause a refused connection would be retried in a tight loop;
                    // with timeoutSec = 2 and instantly failing opens there are about 20 attempts,
                    // and slower failing opens mean fewer.
                    await Task.Delay(100).ConfigureAwait(false);
                    // Re-checked right after the pause, so no further Open starts once the
                    // deadline has passed during the delay; a null return then means time ran out
                    // or ConnectionStringBuilder was null, and a returned connection belongs to
                    // the caller to close.
                    if (timeoutCts.Token.IsCancellationRequested) {
                        break;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// запрос нового подключения при необходимости
        /// </summary>
        /// <param name="source"></param>
        /// <param name="connResult"></param>
        /// <param name="timeoutSec"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public async Task<ConnectionResult> GetConnectionAsync(string source, ConnectionResult connResult = null, int timeoutSec = 30, string owner = "") {
            // Only State == Open is accepted; a null result or a null connection also leads to a
            // new request.
            if (connResult == null || connResult.Connection == null || connResult.Connection.State != ConnectionState.Open) {
                // The old result goes back to ConnManager before the new request, so a caller that
                // passed a broken result must not use or return it again.
                if (connResult!=null) ConnManager.ReturnConnection(connResult, "GetConnectionAsync (поломалось) " + source);
                ConnectionResult connResultLocal = await ConnManager.GetConnectionAsync("GetConnectionAsync " + source, new TimeSpan(0, 0, timeoutSec), owner);
                if (connResultLocal.IsSuccess) {
                    CommonData.LogInfo(_logger, "GetConnectionAsync " + source + ": SUCCESS");
                }
                else {
                    CommonData.LogInfo(_logger, "GetConnectionAsync " + source + ": FAIL");
                }
                return connResultLocal;
            }
            else {
                return connResult.Copy(source + ".copy", true);
            }
        }

        /// <summary>
        /// запрос подключения ПОКА ПОЛУЧИТСЯ
        /// </summary>
        /// <param name="source"></param>
        /// <param name="owner"></param>
        /// <param name="loopCount"></param>
        /// <param name="delayMSec"></param>
        /// <param name="getConnTimeoutSec"></param>
        /// <returns></returns>
        public async Task<ConnectionResult> GetConnectionInsistentlyAsync(string source, string owner = "", int loopCount = 10, int delayMSec = 1000, int getConnTimeoutSec = 30) {
            source = "GetConnectionInsistentlyAsync " + source;
            // The first request replaces this instance; it only gives connResult a non-null value
            // before the loop.
            ConnectionResult connResult = new(this.ConnManager);
            int retry = 0;
            do {
                // The retry number is appended to source, so attempts show up as "(retry 0)",
                // "(retry 1)" and so on in the text passed to ConnManager.
                connResult = await ConnManager.GetConnectionAsync(source + $"(retry {retry})", new TimeSpan(0, 0, getConnTimeoutSec), owner);
                if (connResult.IsSuccess) {
                    return connResult;
                }
                else {
                    // The pause also follows the final failed attempt, so the method returns only
                    // after that delay.
                    await Task.Delay(delayMSec);
                }
                if (connResult.IsSuccess) {
                    break;
                }
                retry++;
            } while (retry < loopCount);
            return connResult;
        }

        /// <summary>
        /// проверка валидности транзакции
        /// </summary>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public async Task<bool> IsTransactionValidAsync(NpgsqlTransaction transaction) {
            if (transaction == null)
                return false;
            try {
                // The probe runs on the transaction's own connection, so it tests the real state
                // of that session; on a healthy transaction it reads nothing and changes no data.
                using var cmd = new NpgsqlCommand("SELECT 1", transaction.Connection, transaction);
                await cmd.ExecuteScalarAsync();
                return true;
            } catch (PostgresException ex) when (ex.SqlState == "25P02") {
                Console.WriteLine("Транзакция была отменена (aborted)");
                MonitorMetrics.ErrorMetrics.AddError(this.GetType().Name + "_IsTransactionValidAsync", "current transaction is aborted", ex.Message, "", 1);
            } catch (ObjectDisposedException ex) {
                Console.WriteLine("Транзакция уже освобождена");
                MonitorMetrics.ErrorMetrics.AddError(this.GetType().Name + "_IsTransactionValidAsync", "current transaction has been released", ex.Message, "", 1);
            } catch (Exception ex) {
                Console.WriteLine($"Ошибка при проверке транзакции: {ex.Message}");
                MonitorMetrics.ErrorMetrics.AddError(this.GetType().Name + "_IsTransactionValidAsync", "error current transaction", ex.Message, "", 1);
            }
            return false;
        }

        /// <summary>
        /// старт транзакции
        /// </summary>
        /// <param name="source"></param>
        /// <param name="connResult"></param>
        /// <param name="scope"></param>
        /// <param name="timeoutSec"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public async Task<(bool IsSuccess, ConnectionResult ConnResult, PGSQLTransaction Scope, string ErrorMessage)> BeginTransactionAsync(string source, ConnectionResult connResult, PGSQLTransaction scope = null, int timeoutSec = 30, string owner = "") {
            scope?.Dispose();
            // NeedReturn is read before GetConnectionAsync swaps connResult for a copy or a new
            // result, then written back onto it, so the caller's setting survives the swap; with
            // no result passed it defaults to true.
            bool needReturn = connResult?.NeedReturn ?? true;
            connResult = await GetConnectionAsync("BeginTransaction " + source, connResult, timeoutSec, owner);
            connResult.NeedReturn = needReturn;
            if (!connResult.IsSuccess || connResult.Connection == null) {
                return (false, connResult, null, "BeginTransaction error: Get connection error");
            }
            try {
                // Any exception thrown while constructing the scope on this connection is caught
                // below and turned into a failed tuple carrying the exception message and an error
                // metric tagged with source.
                scope = new(connResult.Connection);
                return (true, connResult, scope, "");
            } catch (Exception ex) {
                scope?.Dispose();
                MonitorMetrics.ErrorMetrics.AddError(this.GetType().Name + "_BeginTransactionAsync", "begin transaction error", ex.Message, source, 1);
                return (false, connResult, null, "BeginTransaction error: " + ex.Message);
            }
        }

        /// <summary>
        /// проверка имени точки сохранения
        /// </summary>
        /// <param name="savepointName"></param>
        /// <returns></returns>
        private static string CheckSavepointName(string savepointName) {
            if (savepointName == null || !Regex.IsMatch(savepointName, @"^[\p{L}_][\p{L}\p{N}_$]*$")) {
                throw new ArgumentException("Недопустимое имя точки сохранения", nameof(savepointName));
            }
            // The input is returned unchanged, so callers can validate inline while building the
            // statement.
            return savepointName;
        }

        /// <summary>
        /// создать точку сохранения
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="savepointName"></param>
        /// <returns></returns>
        public async Task CreateSavepoint(NpgsqlConnection conn, NpgsqlTransaction trans, string savepointName) {
            NpgsqlCommand command = new("SAVEPOINT " + CheckSavepointName(savepointName), conn, trans);
            try {
                await command.ExecuteNonQueryAsync();
            } finally {
                command?.Dispose();
            }
        }

        /// <summary>
        /// откат к точке сохранения
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="savepointName"></param>
        /// <returns></returns>
        public async Task RollbackToSavepoint(NpgsqlConnection conn, NpgsqlTransaction trans, string savepointName) {
            NpgsqlCommand command = new("ROLLBACK TO SAVEPOINT " + CheckSavepointName(savepointName), conn, trans);
            try {
                await command.ExecuteNonQueryAsync();
            } finally {
                command?.Dispose();
            }
        }

        /// <summary>
        /// завершение точки сохранения
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="savepointName"></param>
        /// <returns></returns>
        public async Task ReleaseSavepoint(NpgsqlConnection conn, NpgsqlTransaction trans, string savepointName) {
            NpgsqlCommand command = new("RELEASE SAVEPOINT " + CheckSavepointName(savepointName), conn, trans);
            try {
                await command.ExecuteNonQueryAsync();
            } finally {
                command?.Dispose();
            }
        }

        // v.5.1.3

        /// <summary>
        /// выполнить скалярную команду (см.recordsAffected) - без взятия подключения и транзакции
        ///     создани команды
        ///     БЕЗ выполнения в транзакции
        /// recordsAffected: 
        ///   - -1 ошибка
        ///   - 0 ничего не записано
        ///   - 1 см.insted
        ///   - 2 insert+update
        ///   - 3 delete
        /// </summary>
        /// <param name="SQL"></param>
        /// <param name="source"></param>
        /// <param name="owner"></param>
        /// <param name="conn">если указано, то подключение и транзакция не берется</param>
        /// <returns></returns>
        public (int recordsAffected, bool IsSuccess, string ErrorMessage, Exception exception) ExecuteNoQuery(string SQL, string source = "", string owner = "", NpgsqlConnection conn = null) {
            var Result = (result: -1, isSucces: false, message: "", exception: (Exception)null);
            using (NpgsqlCommand command = new(SQL)) {
                if (conn == null) {
                    Result = ExecuteNoQuery(command, source, owner);
                }
                else {
                    Result = ExecuteNoQuery(command, conn, null, "", false, 60, msLockTimeoutMin, "");
                }
            }
            return Result;
        }

        /// <summary>
        /// выполнить команду (см.recordsAffected) - с взятием подключения и транзакции
        ///     создани команды
        ///     БЕЗ выполнения в транзакции
        /// recordsAffected 
        ///   - -1 ошибка
        ///   - 0 ничего не записано
        ///   - 1 см.insted
        ///   - 2 insert+update
        ///   - 3 delete
        /// </summary>
        /// <param name="command"></param>
        /// <param name="source"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public (int recordsAffected, bool IsSuccess, string ErrorMessage, Exception exception) ExecuteNoQuery(NpgsqlCommand command, string source = "", string owner = "") {
            var Result = (result: -1, isSucces: false, message: "", exception: (Exception)null);
            source = source + " > ExecuteNoQueryWithoutConnection";
            using (ConnectionResult connResult = GetConnection(source, null, msLockTimeoutMin, owner)) {
                if (connResult.IsSuccess) {
                    Result = ExecuteNoQuery(command, connResult.Connection, null, source, false, 60, 90, owner);
                }
                else {
                    MonitorMetrics.ErrorMetrics.AddError(this.GetType().Name + "_" + owner, "Connection error", "неудалось получить подключение. Команда: " + CommonFunc.Left(command.CommandText, PGSQLEngine.msLockTimeoutMin, false), source, 1);
                    return new(-1, false, "No connection", null);
                }
            };
            return Result;
        }

        /// <summary>
        /// выполнить команду (см.recordsAffected) - без взятия подключения, но с транзакцией
        ///     создани команды
        ///     БЕЗ выполнения в транзакции
        /// recordsAffected 
        ///   - -1 ошибка
        ///   - 0 ничего не записано
        ///   - 1 см.insted
        ///   - 2 insert+update
        ///   - 3 delete
        /// </summary>
        /// <param name="Command">команда для выполнения</param>
        /// <param name="source"></param>
        /// <returns></returns>
        public (int recordsAffected, bool IsSuccess, string ErrorMessage, Exception exception) ExecuteNoQuery(NpgsqlCommand Command, NpgsqlConnection conn, NpgsqlTransaction trans = null, string source = "", bool noLogError = false, int connTimeoutSec = 60, int commandTimeoutSec = 30, string owner = "") {
            if (this.ConnectionStringBuilder == null) {
                return (-1, false, "ConnectionStringBuilder Is NULL", null);
            }
            ResetError();
            // source gains the method name and CommonFunc.Left of the command text; this is the
            // text attached to the error metric below.
            source = $"ExecuteNoQuery {source} {CommonFunc.Left(Command.CommandText, 50, true)}";
            try {
                Command.Connection = conn;
                Command.CommandTimeout = commandTimeoutSec;
                int res = -1;
                if (trans != null) {
                    Command.Transaction = trans;
                }
                res = Command.ExecuteNonQuery();
                return (recordsAffected: res < 0 ? 0 : res, IsSuccess: true, ErrorMessage: "", exception: null);
            } catch (Exception ex) {
                // Errors inside a transaction are logged in full through LogPgError even with
                // noLogError set; noLogError only silences logging for commands run without a
                // transaction, and then just the message is kept in PostgresExceptionMessage.
                if (!noLogError || trans != null) {
                    this.LogPgError("ExecuteNoQuery", ex, Command);
                }
                else {
                    PostgresExceptionMessage = ex.Message;
                }
                MonitorMetrics.ErrorMetrics.AddError(this.GetType().Name + "_ExecuteNoQuery", "command execute error", ex.Message, source, 1);
                // Inside a transaction the exception is rethrown so the caller sees the failure;
                // PostgreSQL has already put that transaction into the aborted state, so later
                // statements in it fail until rollback. Without a transaction the failure is
                // returned with the exception attached, which the retry loops use to classify it.
                if (trans != null) {
                    throw;
                }
                else {
                    return (-1, IsSuccess: false, ex.Message, ex);
                }
            } finally {
                Command?.Dispose();
            }
        }

        /// <summary>
        /// асинхронно выполнить команду (см.recordsAffected) - с взятием подключения, но без транзакции
        ///     создани команды
        ///     БЕЗ выполнения в транзакции
        /// recordsAffected: 
        ///   - -1 ошибка
        ///   - 0 ничего не записано
        ///   - 1 см.insted
        ///   - 2 insert+update
        ///   - 3 delete
        /// </summary>
        /// <param name="command"></param>
        /// <param name="source"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public async Task<(int recordsAffected, bool IsSuccess, string ErrorMessage, Exception exception)> ExecuteNoQueryAsync(NpgsqlCommand command, string source = "", string owner = "") {
            var result = (result: -1, isSucces: false, message: "", exception: (Exception)null);
            source = source + " > ExecuteNoQueryWithoutConnection";
            using (ConnectionResult connResult = await GetConnectionAsync(source, null, msLockTimeoutMin, owner)) {
                if (connResult.IsSuccess) {
                    result = await ExecuteNoQueryAsync(command, connResult.Connection, null, source, false, 60, 90, owner);
                }
                else {
                    MonitorMetrics.ErrorMetrics.AddError(this.GetType().Name + "_" + owner, "Connection error", $"не удалось получить подключение. Команда: {CommonFunc.Left(command.CommandText, PGSQLEngine.msLockTimeoutMin, false)}", source, 1);
                    return new(-1, false, "No connection", null);
                }
            };
            return result;
        }

        /// <summary>
        /// выполнить команду (см.recordsAffected)  - без взятия подключения, но с транзакцией
        ///     создани команды
        ///     БЕЗ выполнения в транзакции
        /// recordsAffected: 
        ///   - -1 ошибка
        ///   - 0 ничего не записано
        ///   - 1 см.insted
        ///   - 2 insert+update
        ///   - 3 delete
        /// </summary>
        /// <param name="Command">команда для выполнения</param>
        /// <param name="source"></param>
        /// <returns></returns>
        public async Task<(int recordsAffected, bool IsSuccess, string ErrorMessage, Exception exception)> ExecuteNoQueryAsync(NpgsqlCommand Command, NpgsqlConnection conn, NpgsqlTransaction trans = null, string source = "", bool noLogError = false, int connTimeoutSec = 60, int commandTimeoutSec = 30, string owner = "") {
            if (this.ConnectionStringBuilder == null) {
                return (-1, false, "ConnectionStringBuilder Is NULL", null);
            }
            source = $"ExecuteNoQueryAsync {source} {CommonFunc.Left(Command.CommandText, 50, true)}";
            try {
                // Two try levels: the inner catch chooses between returning and rethrowing, and
                // the outer finally then disposes the command in both cases.
                try {
                    Command.Connection = conn;
                    Command.CommandTimeout = commandTimeoutSec;

                    int Result = await Command.ExecuteNonQueryAsync();
                    return (recordsAffected: Result < 0 ? 0 : Result, IsSuccess: true, ErrorMessage: "", exception: null);
                } catch (Exception ex) {
                    if (!noLogError || trans != null) {
                        this.LogPgError("ExecuteNoQueryAsync", ex, Command);
                    }
                    else {
                        PostgresExceptionMessage = ex.Message;
                    }
                    MonitorMetrics.ErrorMetrics.AddError(this.GetType().Name + "_ExecuteNoQueryAsync", "command execute error", ex.Message, source, 1);
                    if (trans != null) {
                        throw;
                    }
                    else {
                        return (-1, IsSuccess: false, ex.Message, ex);
                    }
                }
            } finally {
                await Command.DisposeAsync();
            }
        }



        /// <summary>
        /// ВАЖНО!!! без взятия подключения; в транзакции вызывающего (trans) - без своих BEGIN/COMMIT
        /// выполнить команду с повторами по истечению таймаутов (см.recordsAffected)
        /// recordsAffected: 
        ///   - -1 ошибка
        ///   - 0 ничего не записано
        ///   - 1 см.insted
        ///   - 2 insert+update
        ///   - 3 delete
        /// </summary>
        /// <param name="command"></param>
        /// <param name="delayMsec"></param>
        /// <param name="source"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public async Task<(int recordsAffected, bool IsSuccess, string ErrorMessage)> ExecuteNoQueryLoopAsync(NpgsqlCommand command, NpgsqlConnection conn, NpgsqlTransaction trans = null, string source = "", QueryPriority priority = QueryPriority.Default, int maxFullTimeSec = 120, int delayMsec = 100, int connTimeoutSec = 60, int commandTimeoutSec = 90, string owner = "") {
            string Report = "";
            var result = (result: 0, isSucces: false, message: "", exception: (Exception)null);

            string CommandText = command.CommandText;


            int tryNumber = 0;
            // The budget is checked only before each attempt, so an attempt started near the end
            // can run up to commandTimeoutSec past maxFullTimeSec; with maxFullTimeSec = 0 no
            // attempt runs and (0, false, "") is returned.
            TimeSpan timeout = TimeSpan.FromSeconds(maxFullTimeSec);
            Stopwatch stopwatch = Stopwatch.StartNew();
            // Starting values: lock_timeout is msLockTimeoutMin and deadlock_timeout is twice that
            // plus 100 ms, so a 500 ms lock timeout gives 1100 ms. High and Decrease start from
            // msLockTimeoutMax instead.
            int msLockTimeout = PGSQLEngine.msLockTimeoutMin;
            int msDeadlockTimeout = msLockTimeout * 2 + 100;
            if (priority != QueryPriority.Default) {
                CommandText = command.CommandText.Trim(';');
                // для высокоприоритетных + снижаем чувствительность
                if (priority == QueryPriority.High || priority == QueryPriority.Decrease) {
                    msLockTimeout = PGSQLEngine.msLockTimeoutMax;
                    msDeadlockTimeout = msLockTimeout * 2 + 100;
                }
            }
            try {
                while (stopwatch.Elapsed < timeout) {
                    // The text is rebuilt from the original command on every pass, so the current
                    // timeout values are inserted afresh rather than wrapping an already wrapped
                    // statement.
                    CommandText = command.CommandText;
                    if (priority != QueryPriority.Default) {
                        // For non-default priorities the command is wrapped in its own
                        // BEGIN/COMMIT so SET LOCAL applies to this statement only; inside the
                        // caller's transaction (trans) it runs there without them, and the
                        // timeouts hold until the caller commits.
                        CommandText = $@"{(trans == null ? "BEGIN;" : "")}
                                            SET LOCAL deadlock_timeout = '{msDeadlockTimeout}ms';
                                            SET LOCAL lock_timeout = '{msLockTimeout}ms'; 
                                            {command.CommandText};  
                                        {(trans == null ? "COMMIT;" : "")}";
                    }

                    // ExecuteNoQueryAsync disposes what it runs, so each attempt gets a new
                    // command; the original's parameters are cloned into it, leaving them attached
                    // to command for the next attempt.
                    using (NpgsqlCommand retryCommand = new(CommandText)) {
                        Report += $"Шаг {tryNumber + 1}: {CommandText}";
                        foreach (NpgsqlParameter param in command.Parameters) {
                            retryCommand.Parameters.Add(param.Clone());
                        }
                        Report += $"\ncommandTimeout: {commandTimeoutSec} сек.";
                        // noLogError is true, so a failed attempt without a transaction is only
                        // returned; its message is added to Report and the loop decides whether to
                        // try again.
                        result = await ExecuteNoQueryAsync(retryCommand, conn, trans, source, true, connTimeoutSec, commandTimeoutSec, owner);
                        if (!result.isSucces) {
                            Report += " - " + result.message;
                        }
                    };

                    //---------
                    if (result.isSucces) {
                        break;
                    }

                    // Only deadlocks and lock timeouts, as PostgresErrorAnalyzer classifies the
                    // returned exception, lead to another attempt; any other error ends the loop
                    // at once.
                    var pgErrInfo = PostgresErrorAnalyzer.AnalyzeException(result.exception);
                    if (pgErrInfo.IsDeadlock || pgErrInfo.IsLockTimeout) {
                        // Increase doubles the lock timeout after each lock failure, capped at
                        // msLockTimeoutMax; Decrease halves it, floored at msLockTimeoutMin; High
                        // and Default keep it. Under Increase 500 ms becomes 1000 ms, then 2000
                        // ms, up to the cap, and deadlock_timeout follows as 2 × lock + 100, so
                        // 1000 ms gives 2100 ms. Default priority still retries, but without SET
                        // LOCAL the values are never sent.
                        if (priority == QueryPriority.Increase) {
                            msLockTimeout = msLockTimeout * 2;
                            msLockTimeout = Math.Min(PGSQLEngine.msLockTimeoutMax, msLockTimeout);
                        }
                        else if (priority == QueryPriority.Decrease) {
                            msLockTimeout = msLockTimeout / 2;
                            msLockTimeout = Math.Max(PGSQLEngine.msLockTimeoutMin, msLockTimeout);
                        }
                        msDeadlockTimeout = msLockTimeout * 2 + 100;
                        tryNumber++;
                        await Task.Delay(delayMsec);
                    }
                    else {
                        break;
                    }
                }
                // Only the final outcome is logged, as the accumulated Report of every attempt's
                // text and error, with no exception object.
                if (!result.isSucces) this.LogPgError(Report, null, null);
                return (recordsAffected: result.result, IsSuccess: result.isSucces, ErrorMessage: result.message);
            }
            finally {
                // The caller's command is disposed here even though only its clones ran, so it
                // must not be reused after this call.
                await command.DisposeAsync();
            }

        }


        /// <summary>
        /// ВАЖНО!!! без взятия подключения; в транзакции вызывающего (trans) - без своих BEGIN/COMMIT
        /// выполнить команду с повторами по истечению таймаутов (см.recordsAffected)
        /// recordsAffected
        ///   - -1 ошибка
        ///   - 0 ничего не записано
        ///   - 1 см.insted
        ///   - 2 insert+update
        ///   - 3 delete
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="parameters"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="source"></param>
        /// <param name="priority"></param>
        /// <param name="maxFullTimeSec"></param>
        /// <param name="delayMsec"></param>
        /// <param name="connTimeoutSec"></param>
        /// <param name="commandTimeoutSec"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public async Task<(int recordsAffected, bool IsSuccess, string ErrorMessage)> ExecuteNoQueryLoopAsync(string commandText, (string, object)[] parameters, NpgsqlConnection conn, NpgsqlTransaction trans = null, string source = "", QueryPriority priority = QueryPriority.Default, int maxFullTimeSec = 120, int delayMsec = 100, int connTimeoutSec = 60, int commandTimeoutSec = 90, string owner = "") {
            var result = (result: 0, isSucces: false, message: "", exception: (Exception)null);

            string CommandText = commandText;
            string commandInfo = CommandText;




            TimeSpan timeout = TimeSpan.FromSeconds(maxFullTimeSec);
            Stopwatch stopwatch = Stopwatch.StartNew();

            // The starting deadlock_timeout here is twice the lock timeout plus 200 ms (500 ms
            // gives 1200 ms), while recalculation after a lock failure uses plus 100 ms (1000 ms
            // gives 2100 ms).
            int msLockTimeout = PGSQLEngine.msLockTimeoutMin;
            int msDeadlockTimeout = msLockTimeout * 2 + 200;
            if (priority != QueryPriority.Default) {
                CommandText = commandText.Trim(';');
                // для высокоприоритетных + снижаем чувствительность
                if (priority == QueryPriority.High || priority == QueryPriority.Decrease) {
                    msLockTimeout = PGSQLEngine.msLockTimeoutMax;
                    msDeadlockTimeout = msLockTimeout * 2 + 200;
                }
            }

            bool continueAvail = true;
            do {
                // Captured before the attempt, so time spent during this attempt does not cancel
                // it; it only prevents the next one.
                continueAvail = stopwatch.Elapsed < timeout;
                CommandText = commandText;
                if (priority != QueryPriority.Default) {
                    // The statement gets its own BEGIN/COMMIT so the SET LOCAL timeouts apply to
                    // it alone; inside the caller's transaction (trans) it runs there without them,
                    // and the timeouts hold until the caller commits.
                    CommandText = $@"{(trans == null ? "BEGIN;" : "")}
                                       SET LOCAL deadlock_timeout = '{msDeadlockTimeout}ms';
                                       SET LOCAL lock_timeout = '{msLockTimeout}ms'; 
                                       {commandText};  
                                    {(trans == null ? "COMMIT;" : "")}";
                }


                using (NpgsqlCommand retryCommand = new(CommandText)) {

                    if (parameters != null) {
                        foreach ((string n, object v) in parameters) {
                            // Null values are replaced by DBNull.Value, the ADO.NET representation
                            // of SQL NULL.
                            retryCommand.Parameters.AddWithValue(n, v == null ? DBNull.Value : v);
                        }
                    }

                    result = await ExecuteNoQueryAsync(retryCommand, conn, trans, source, true, connTimeoutSec, commandTimeoutSec, owner);
                    if (!result.isSucces) {
                        // The CommandInfo description replaces the raw text only when an attempt
                        // fails, so the final log refers to the last failed attempt's command.
                        commandInfo = this.CommandInfo(retryCommand, false);
                    }
                };

                //---------
                if (result.isSucces || !continueAvail) {
                    break;
                }

                var pgErrInfo = PostgresErrorAnalyzer.AnalyzeException(result.exception);
                if (pgErrInfo.IsDeadlock || pgErrInfo.IsLockTimeout) {
                    if (priority == QueryPriority.Increase) {
                        msLockTimeout = msLockTimeout * 2;
                        msLockTimeout = Math.Min(PGSQLEngine.msLockTimeoutMax, msLockTimeout);
                    }
                    else if (priority == QueryPriority.Decrease) {
                        msLockTimeout = msLockTimeout / 2;
                        msLockTimeout = Math.Max(PGSQLEngine.msLockTimeoutMin, msLockTimeout);
                    }
                    msDeadlockTimeout = msLockTimeout * 2 + 100;
                    await Task.Delay(delayMsec);
                }
                else {
                    break;
                }
            } while (continueAvail && continueAvail != false);
            if (!result.isSucces) this.LogPgError(result.message, result.exception, null, commandInfo);
            return (recordsAffected: result.result, IsSuccess: result.isSucces, ErrorMessage: result.message);
        }

        /// <summary>
        /// пакетное выполнение
        /// </summary>
        /// <param name="source"></param>
        /// <param name="SQLs"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="connTimeoutSec"></param>
        /// <param name="commandTimeoutSec"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public async Task<(int recordsAffected, bool IsSuccess, string ErrorMessage, Exception exception)> ExecuteBatchAsync(string source, IEnumerable<string> SQLs, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, int connTimeoutSec = 60, int commandTimeoutSec = 300, string owner = "") {
            List<NpgsqlBatchCommand> bacthCommands = new();
            foreach (string SQL in SQLs) {
                bacthCommands.Add(new NpgsqlBatchCommand(SQL));
            }
            return await ExecuteBatchAsync(source, bacthCommands, conn, trans, connTimeoutSec, commandTimeoutSec, owner);
        }
        /// <summary>
        /// пакетное выполнение (см.recordsAffected)
        ///   - -1 ошибка
        ///   - 0 ни(или не подсчитано) чего не записано
        ///   - 1 см.insted
        ///   - 2 insert+update
        ///   - 3 delete
        /// </summary>
        /// <param name="batchCommands"></param>
        /// <param name="source"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="connTimeoutSec"></param>
        /// <param name="commandTimeoutSec"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public async Task<(int recordsAffected, bool IsSuccess, string ErrorMessage, Exception exception)> ExecuteBatchAsync(string source, IEnumerable<NpgsqlBatchCommand> batchCommands, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, int connTimeoutSec = 60, int commandTimeoutSec = 300, string owner = "") {
            // First() needs at least one command, so an empty batch throws here before any
            // connection is opened.
            source = $"ExecuteBatchAsync {source} {CommonFunc.Left(batchCommands.First().CommandText, PGSQLEngine.msLockTimeoutMin, true)}";
            using (ConnectionResult connResult = await OpenConnectionAsync(conn, connTimeoutSec, source, owner)) {
                if (connResult.IsSuccess) {
                    using (NpgsqlBatch batch = new NpgsqlBatch(connResult.Connection, trans)) {
                        try {
                            foreach (NpgsqlBatchCommand command in batchCommands) {
                                batch.BatchCommands.Add(command);
                            }
                            // batch.Timeout is in seconds and covers the whole batch, not each
                            // command.
                            batch.Timeout = commandTimeoutSec;
                            int Result = await batch.ExecuteNonQueryAsync();
                            return (Result, IsSuccess: true, ErrorMessage: "", exception: null);
                        } catch (Exception ex) {
                            this.LogPgError("ExecuteBatch " + source, ex, null);
                            PostgresExceptionMessage = ex.Message;
                            MonitorMetrics.ErrorMetrics.AddError(this.GetType().Name + "_ExecuteBatchAsync", "command execute error", ex.Message, "", 1);
                            return (recordsAffected: -1, IsSuccess: false, ex.Message, ex);
                        }
                    }
                }
                else {
                    // A lost connection inside a caller's transaction is raised as an exception,
                    // since the transaction cannot continue without it; without a transaction it
                    // is reported as "No connection".
                    if (trans != null) {
                        throw new Exception("Соединение потеряно");
                    }
                    else {
                        return (recordsAffected: -1, IsSuccess: false, "No connection", null);
                    }
                }
            }
        }


        /// <summary>
        /// выполнить скаляр + проверить на ошибки и добавить диагностику - связанный с открытым подключением и транзакцией
        ///    подключение берётся или формируется
        ///    команда берется или формируется
        ///    транзакция передается извне, если есть. Если нет - команда выполняет саму транзакцию
        /// </summary>
        /// <param name="Command"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="timeoutSec"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public (object value, bool IsSuccess) ExecuteScalar(NpgsqlCommand Command, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, int timeoutSec = 90, string owner = "") {
            string source = $"ExecuteScalar {CommonFunc.Left(Command.CommandText, 50, true)}";
            using (ConnectionResult connResult = OpenConnection(Command, conn, PGSQLEngine.msLockTimeoutMin, source, owner)) {
                try {
                    if (connResult.IsSuccess) {
                        if (trans != null) {
                            Command.Transaction = trans;
                        }
                        Command.CommandTimeout = timeoutSec;
                        object scalar = Command.ExecuteScalar();
                        return (scalar, true);
                    }
                    else {
                        if (trans != null) {
                            // Thrown inside the try block, so the catch below also logs it as an
                            // execution error and records a metric before rethrowing it.
                            throw new Exception("Соединение потеряно");
                        }
                        else {
                            return (null, false);
                        }
                    }
                } catch (Exception ex) {
                    this.LogPgError("ExecuteScalar", ex, Command);
                    PostgresExceptionMessage = ex.Message;
                    MonitorMetrics.ErrorMetrics.AddError(this.GetType().Name + "_ExecuteScalar", "command execute error", ex.Message, "", 1);
                    if (trans != null) {
                        throw ex;
                    }
                    else {
                        return (null, false);
                    }
                } finally {
                    Command.Dispose();
                }
            }
        }

        /// <summary>
        /// выполнить скаляр + проверить на ошибки и добавить диагностику - связанный с открытым подключением (транзакцией)
        ///    подключение берётся или формируется
        ///    команда берется или формируется
        ///    транзакция передается извне, если есть. Если нет - команда выполняет саму себя
        /// </summary>
        /// <param name="Command"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="timeoutSec"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public async Task<(object value, bool IsSuccess)> ExecuteScalarAsync(NpgsqlCommand Command, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, int timeoutSec = 30, string owner = "") {
            string source = $"ExecuteScalarAsync({CommonFunc.Left(Command.CommandText, 50, true)})";

            using (ConnectionResult connResult = await OpenConnectionAsync(Command, conn, PGSQLEngine.msLockTimeoutMin, source, owner)) {
                try {
                    if (connResult.IsSuccess) {
                        if (trans != null) {
                            Command.Transaction = trans;
                        }
                        Command.CommandTimeout = timeoutSec;
                        var result = await Command.ExecuteScalarAsync();
                        return (result, true);
                    }
                    else {
                        if (trans != null) {
                            // Caught by the catch below like any execution error, so it is logged
                            // and counted before being rethrown.
                            throw new Exception("Соединение потеряно");
                        }
                        else {
                            return (null, false);
                        }
                    }
                } catch (Exception ex) {
                    this.LogPgError("ExecuteScalar", ex, Command);
                    this.PostgresExceptionMessage = ex.Message;
                    MonitorMetrics.ErrorMetrics.AddError(this.GetType().Name + "_ExecuteScalarAsync", "command execute error", ex.Message, "", 1);
                    if (trans != null) {
                        throw;
                    }
                    else {
                        return (null, false);
                    }
                } finally {
                    await Command.DisposeAsync();
                }
            };

        }

        /// <summary>
        /// выполнить скалярный запрос (integer) формируя команду, не взаимодействуя с транзакцией
        /// </summary>
        /// <param name="command"></param>
        /// <param name="defaultValue"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public int? GetInt(string SQL, int? defaultValue = null, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, string owner = "") {
            using (NpgsqlCommand command = new(SQL)) {
                var scalar = ExecuteScalar(command, conn, trans, 90, owner);
                if (scalar.IsSuccess && scalar.value != null) {
                    try {
                        return Convert.ToInt32(scalar.value);
                    } catch (Exception ex) {
                        MonitorMetrics.ErrorMetrics.AddError(this.GetType().Name + "_GetInt", "convert error", ex.Message, "", 1);
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// асинхронное выполнение скалярный запроса (integer) формируя команду, не взаимодействуя с транзакцией
        /// </summary>
        /// <param name="SQL"></param>
        /// <param name="defaultValue"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public async Task<int?> GetIntAsync(string SQL, int? defaultValue = null, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, string owner = "") {
            using (NpgsqlCommand command = new(SQL)) {
                var scalar = await ExecuteScalarAsync(command, conn, trans, PGSQLEngine.msLockTimeoutMin, owner);
                if (scalar.IsSuccess && scalar.value != null) {
                    try {
                        return Convert.ToInt32(scalar.value);
                    } catch (Exception ex) {
                        MonitorMetrics.ErrorMetrics.AddError(this.GetType().Name + "_GetIntAsync", "convert error", ex.Message, "", 1);
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// асинхронное выполнение скалярный запроса (Int64) формируя команду, не взаимодействуя с транзакцией
        /// </summary>
        /// <param name="SQL"></param>
        /// <param name="defaultValue"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public async Task<long?> GetInt64Async(string SQL, long? defaultValue = null, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, string owner = "") {
            object scalar = await this.GetObjectAsync(SQL, conn, null, "");
            if (scalar != null) {
                try {
                    return Convert.ToInt64(scalar);
                } catch (Exception ex) {
                    MonitorMetrics.ErrorMetrics.AddError(this.GetType().Name + "_GetInt64", "convert error", ex.Message, "", 1);
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// выполнить скалярный запрос (Int64) формируя команду, не взаимодействуя с транзакцией
        /// </summary>
        /// <param name="SQL"></param>
        /// <param name="defaultValue"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public long? GetInt64(string SQL, long? defaultValue = null, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, string owner = "") {
            using (NpgsqlCommand command = new(SQL)) {
                return this.GetInt64(command, defaultValue, conn, trans, owner);
            }
        }

    }
}
