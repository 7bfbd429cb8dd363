/*
 * Holds two concrete managers. SimpleConnectionManager gates every connection it issues behind a
 * ticket from a TicketGroupManager sized to _poolSize, keeps up to five already-open connections
 * in a spare queue, and returns the ticket id as ConnectionId so that returning a result releases
 * the right ticket. RegulateMethod and ResizePool move the ticket count toward the base
 * regulator's value. SingleConnectionManager is a one-time manager that shares one open connection
 * with every caller and only records each issue in the active register.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.Regulator;
using Microsoft.Extensions.Logging;
using Npgsql;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using TicketManager2 = Welletec.GARVANEX.Common.Regulator.TicketManager2;


namespace Welletec.GARVANEX.PGSQL
{
    /// <summary>
    /// Менеджер подключений.
    /// </summary>
    public class SimpleConnectionManager : ConnectionManager
    {
        /// <summary>
        /// Its ticket count is the pool size; a connection may be opened or reused only while its
        /// ticket is held.
        /// </summary>
        protected TicketGroupManager<int>? ticketManager;
        /// <summary>
        /// The last id issued; GetTicketId changes it under idLocker.
        /// </summary>
        protected volatile int _ticketId;
        protected override string _ticketsInfo => ticketManager != null ? $"Билетов {ticketManager.BusyTicketCount}/{ticketManager.TicketCount} Выдано/Возвращено {_issuedTickets}/{_returnedTickets}" : "";
        /// <summary>
        /// Dereferences ticketManager without a null check, so it is only meaningful after the
        /// constructor has created the manager.
        /// </summary>
        protected override string _reserveInfo => ticketManager.GetGroupsInfo();
        protected override string _situation => $"{_ticketsInfo} {_reserveInfo} {_connectInfo}";

        #region Резервирование
        public override (int, int) GetReserveSize(string owner, int lastQueueSize = 0)
        {
            return ticketManager.GetGroupSize(owner);
        }

        /// <summary>
        /// Never below 5, even when the reserve groups ask for less.
        /// </summary>
        protected override int GetMinPoolSize()
        {
            return Math.Max(5, ticketManager.GetTotalMinimumSize());
        }
        #endregion

        /// <summary>
        /// Already-open spare connections. GetConnectionAsync takes from here before opening a new
        /// one, and ReturnConnection puts open connections back while fewer than _quicksSize are
        /// held.
        /// </summary>
        protected ConcurrentQueue<NpgsqlConnection> _quicks = new ConcurrentQueue<NpgsqlConnection>();
        protected int _quicksSize = 5;


        /// <summary>
        /// The base constructor runs first and computes _poolSize, which becomes the initial ticket
        /// count. Group-size and too-few-tickets events are forwarded to the base notify helpers.
        /// </summary>
        public SimpleConnectionManager(string client, NpgsqlConnection conn, string connectionString, ILoggerFactory loggerFactory, double appShare = 0.5, bool onetime = false) : base(client, conn, connectionString, loggerFactory, appShare, onetime, false)
        {
            // Replaces the logger the base created, so later log lines carry this subclass's
            // category.
            _logger = loggerFactory?.CreateLogger<SimpleConnectionManager>();
            ticketManager = new TicketGroupManager<int>(_poolSize, 300, loggerFactory);
            ticketManager.GroupSizeChangedNotify += (sender, eargs) => InvokeReserveSizeChangedNotify(sender, eargs);
            ticketManager.TooFewTicketsNotify += (sender, eargs) => InvokeTooFewTicketsNotify(sender, eargs);
        }
        /// <summary>
        /// Ids run 1 to 10,000,000 and then restart at 1. They never reach 0, which
        /// ReturnConnection and SafeRelease treat as "no ticket".
        /// </summary>
        protected int GetTicketId()
        {
            lock (idLocker)
            {
                _ticketId++;
                if (_ticketId > 10000000)
                {
                    _ticketId = 1;
                }
                return _ticketId;
            }
        }
        private object idLocker = new object();

        /// <summary>
        /// Tops up the spare queue in the background for at most 2 seconds. It stops once there are
        /// _quicksSize spares or _poolSize plus spares reaches _maxPoolSize. Example: pool 38,
        /// maximum 40, no spares gives 38+0 &lt; 40 then 38+1 &lt; 40, so two connections are
        /// added.
        /// </summary>
        protected async Task FillQuicks()
        {
            // Only one fill runs at a time; a concurrent call returns immediately.
            if (Interlocked.CompareExchange(ref _filling, 1, 0) != 0)
            {
                return;
            }
            // Таймаут на всю операцию
            using var timeoutCts = new CancellationTokenSource(TimeSpan.FromSeconds(2));

            try
            {
                while (!timeoutCts.Token.IsCancellationRequested &&
                       _quicks.Count < _quicksSize &&  _poolSize+_quicks.Count < _maxPoolSize)
                {
                    var connection = new NpgsqlConnection(_connectionString);
                    // When the budget runs out or an open fails, the exception ends the loop and
                    // is swallowed below.
                    await connection.OpenAsync(timeoutCts.Token).ConfigureAwait(false);
                    ToQuicks(connection);
                }
            }
            catch
            {
                // Игнорируем ошибки
            }
            finally
            {
                // The flag is cleared in finally, so a failed fill does not block later ones.
                Interlocked.Exchange(ref _filling, 0);
            }
        }
        private int _filling;

        protected object _quicksLock = new object();
        
        protected NpgsqlConnection FromQuicks()
        {
            lock (_quicksLock)
            {
                if (_quicks.TryDequeue(out var connection))
                {
                    return connection;
                }
            }
            return null;
        }

        protected void ToQuicks(NpgsqlConnection connection)
        {
            lock (_quicksLock)
            {
                _quicks.Enqueue(connection);
            }
        }

        /// <summary>
        /// Blocking wrapper; it runs the async path synchronously through AsyncHelper.
        /// </summary>
        public override ConnectionResult GetConnection(string source, TimeSpan? timeout = null, string owner = "")
        {
            return AsyncHelper.RunSync(() => GetConnectionAsync(source, timeout, owner));
        }

        /// <summary>
        /// Waits up to the timeout for a ticket, then spends up to 5 seconds reusing a spare or
        /// opening a connection. Only too-many-clients errors are retried, every 100 ms; other
        /// errors return DbUnavailable or Other at once. A missing ticket or an exhausted retry
        /// budget yields a Timeout result, and every failure releases the ticket in finally.
        /// </summary>
        public override async Task<ConnectionResult> GetConnectionAsync(string source, TimeSpan? timeout = null, string reservist = "")
        {
            if (source.Empty())
            {
                throw new ArgumentException("Source не может быть пустым");
            }
            // The default 30 seconds covers only the wait for a ticket; the open phase has its own
            // 5-second budget.
            var actualTimeout = timeout ?? TimeSpan.FromSeconds(30);

            // Резервист для ConnectionResult
            string owner = reservist;

            // Сигнал ошибки доступа к БД - для выдачи информации
            bool connectionError = false;
            bool success = false;
            string failMessage = string.Empty;
            var start = DateTime.Now;

            // Получение билета
            int id = GetTicketId();
            // The timeout is truncated to whole seconds, so 2.9 seconds waits 2.
            Ticket<int>? ticket = await ticketManager.GetTicketAsync(id, (int)(actualTimeout.TotalSeconds), string.Empty);
            // Если билет не получен, то на выход
            if (ticket == null)
            {
                CommonData.LogError(_logger, $"Билет на подключение не получен за  {(int)(actualTimeout.TotalSeconds)} сек. {source} {_situation}");
            }
            else
            {
                try
                {
                    // Таймаут на всю операцию
                    using var timeoutCts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    while (!timeoutCts.Token.IsCancellationRequested)
                    {
                        try
                        {
                            // A spare comes back open, so no open call is made for it.
                            var connection = FromQuicks();
                            if (connection == null) {
                                connection = new NpgsqlConnection(_connectionString);
                                await connection.OpenAsync(timeoutCts.Token).ConfigureAwait(false);
                            }

                            // ОТКРЫЛИ!

                            if (_dbConnectionLost)
                            {
                                // Восстановились!
                                Reconnect(true);
                            }
                            // Признаки "все ок" для finally
                            success = true;
                            // success is set before anything else can throw, so the finally block
                            // does not release a ticket the result now owns.
                            Interlocked.Increment(ref _issuedTickets);
                            InvokeSuccessNotify(null, EventArgs.Empty);
                            // Restarting the ticket's timer measures its hold time from the moment
                            // the connection is issued.
                            await ticket!.RestartTimerAsync();

                            // Возврат результата
                            var r = ConnectionResult.Success(this, connection, ticket.TiketOwner, source, owner);
                            AddActive(r);
                            return r;
                        }
                        //Это "нормальные ошибки", когда БД недоступна или mCloud выбрасывает пользователей по признаку устаревших сессий.
                        // TooManyClients - тоже БД недоступна. Отличаться должны действия.
                        catch (Exception ex) when (!ex.IsTooManyClientsError())
                        {
                            // Любые ошибки, кроме TooManyClients - сообщить об ошибке БД недоступна
                            failMessage = ex.Message;
                            // These errors leave connectionError false, so the ticket is released
                            // but the regulator is not told of a failure.
                            if (ex.IsDatabaseUnavailableError())
                            {
                                return ConnectionResult.DbUnavailable(this, ex, source, owner);
                            }
                            else
                            {
                                return ConnectionResult.Other(this, ex, source, owner);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Too-many-clients errors are retried after a short pause until the
                            // 5-second budget expires; only then does the attempt count as a
                            // connection error.
                            await Task.Delay(100).ConfigureAwait(false);
                            // Таймаут  - ждем - фиг с ним
                            if (timeoutCts.Token.IsCancellationRequested)
                            {
                                // Таймаут не получили подключение
                                connectionError = true;
                                failMessage = ex.Message;
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    // Runs on every exit. On failure the ticket goes back and, for an exhausted
                    // too-many-clients retry, the regulator and error total are updated. On
                    // success the spare queue is topped up.
                    if (!success)
                    {
                        SafeRelease(ticket, "!!!!! Подключение не выполнено " + source + ": " + failMessage, owner);
                        if (connectionError)
                        {
                            // Ошибка типа БД недоступна
                            InvokeConnectErrorNotify(null, EventArgs.Empty);
                            _totalConnectionError++;
                        }
                        var finish = DateTime.Now;
                        CommonData.LogError(_logger, $"Подключение не получено {failMessage} ({source}) за ({(finish - start).TotalMilliseconds} msec). {_situation}");
                    }
                    else
                    {
                        // Not awaited; the caller gets its result while spares are filled.
                        FillQuicks();
                    }
                }
            }

            // Таймаут - возвращаем объект с ошибкой
            return ConnectionResult.Timeout(this, new TimeoutException($"Не удалось получить подключение за {actualTimeout.TotalSeconds} секунд {source} {reservist}"), source, reservist);
        }

        /// <summary>
        /// Возвращает подключение.
        /// </summary>
        /// <param name="connResult">Результат, который содержит подключение для возврата</param>
        /// <param name="source">Источник запроса.</param>
        public override void ReturnConnection(ConnectionResult connResult, string source)
        {
            // A copy made with noReturn only drops its reference; the connection and ticket stay
            // with the result that really owns them.
            if (connResult.NeedReturn)
            {
                RemoveActive(connResult, source);
                // Falls back to the caller's source when the result carries none.
                ReturnConnection(connResult.Connection, connResult.ConnectionId, connResult.Source.Empty() ? source : connResult.Source, connResult.Owner);
            }
            else
            {
                // В пуле не возвращаем
                connResult.ClearConnection();
            }
        }

        /// <summary>
        /// Id 0 marks a result that never held a ticket, so nothing is released. Otherwise an open
        /// connection goes back to the spare queue while fewer than _quicksSize are held, and
        /// anything else is closed and disposed. The ticket is released in finally only when a
        /// connection was present.
        /// </summary>
        protected void ReturnConnection(NpgsqlConnection? connection, int id, string source, string owner = "")
        {
            if (id == 0)
                return;

            bool needFree = connection != null;

            try
            {
                if (connection != null)
                {
                    if (_quicks.Count < _quicksSize && connection.State == ConnectionState.Open)
                    {
                        ToQuicks(connection);
                    }
                    else
                    {
                        // 3. Аккуратное закрытие
                        try
                        {
                            connection.Close();
                        }
                        catch { }

                        try
                        {
                            connection?.Dispose();
                        }
                        catch { }
                    }
                }
            }
            catch
            {
                // Игнорируем ошибки возврата подключения
            }
            finally
            {
                // Обязательно освобождаем слот
                if (needFree)
                {
                    SafeRelease(id, source, owner);
                }
            }
        }

        /// <summary>
        /// Releases only a ticket that is still busy and counts it as returned; returning one twice
        /// is logged and otherwise ignored.
        /// </summary>
        protected void SafeRelease(int id, string source, string owner = "")
        {
            if (id > 0)
            {
                if (ticketManager.TicketBusy(id))
                {
                    ticketManager.ReturnTicket(id);
                    Interlocked.Increment(ref _returnedTickets);
                }
                else
                {
                    CommonData.LogError(_logger, $"!!!!! Попытка вернуть билет ConnectionManager {source} {owner}");
                }
            }
        }

        /// <summary>
        /// Used on failed attempts, so these releases are not added to _returnedTickets.
        /// </summary>
        protected void SafeRelease(Ticket<int>? ticket, string source, string owner = "")
        {
            if (ticket != null)
            {
                if (ticketManager.TicketBusy(ticket))
                {
                    ticketManager.ReturnTicket(ticket);
                }
                else
                {
                    CommonData.LogError(_logger, $"!!!!! Попытка вернуть билет ConnectionManager {source} {owner}");
                }
            }
        }

        /// <summary>
        /// Возвращает статистику менеджера подключений. По возможности - без запросов к серверу.
        /// Используйте этот метод перед GetConnection
        /// </summary>
        public override void GetStats()
        {
            // Refreshes the server-side counts through the base query before copying the ticket
            // figures.
            GetConnectionsNumber();

            if (ticketManager != null)
            {
                // Пул думает, что у него бесконечный пул и выдает постоянно dead-пулы
                _stat.AvailableSlots = ticketManager.TicketCount;
                _stat.BusySlots = ticketManager.BusyTicketCount;
                _stat.MaxSlots = ticketManager.TicketCount;
            }
            _stat.IsDbConnectionLost = _dbConnectionLost;
        }

        /// <summary>
        /// Moves the ticket count toward the regulator's value. When growing, it goes straight to
        /// the target only if current tickets plus spares already reach it; otherwise it grows by
        /// the number of spares. Example: 30 tickets, 5 spares, target 40 gives 35. Shrinking goes
        /// straight to the target.
        /// </summary>
        protected override async Task RegulateMethod()
        {
            await Task.Delay(5);
            int currentSize = ticketManager.TicketCount;
            if (_poolSizeRegulator.Value != currentSize)
            {
                if (_poolSizeRegulator.Value > currentSize)
                {
                    if (currentSize + _quicks.Count >= _poolSizeRegulator.Value)
                    {
                        // Увеличим размер до потребного, если его уже достигли - используя то, что есть.
                        ResizePool(_poolSizeRegulator.Value);
                    }
                    else
                    {
                        ResizePool(currentSize + _quicks.Count);
                    }
                }
                else
                {
                    // Уменьшение есть смысл сразу делать. Если значение на входе меньше минимального size - то будет Minimum.
                    // Если больше максимального - то Maximum
                    ResizePool(_poolSizeRegulator.Value);
                }
            }
        }

        /// <summary>
        /// Clamps into [_minPoolSize, _maxPoolSize] first: with bounds 5 and 40, a request of 50
        /// becomes 40 and 2 becomes 5. It always returns true and only logs when the size actually
        /// changes.
        /// </summary>
        protected override bool ResizePool(int newSize)
        {
            newSize = Math.Max(_minPoolSize, newSize);
            newSize = Math.Min(_maxPoolSize, newSize);
            int ps = _poolSize;
            if (newSize == ps)
            {
                return true;
            }

            _poolSize = newSize;
            // Setting TicketCount is what actually limits how many connections can be handed out
            // at once.
            ticketManager.TicketCount = _poolSize;

            bool isUp = newSize > ps;
            CommonData.LogWarning(_logger, $"Размер пула подключений {(isUp ? "УВЕЛИЧЕН" : "УМЕНЬШЕН")} c {ps} до {newSize}");
            return true;
        }

        #region Резервирование
        /// <summary>
        /// Only owner, percent and minimum reach the ticket manager; useCommonGroup and strategy
        /// are not used.
        /// </summary>
        public override void AddReserve(string owner, double percent, int minimum = 1, bool useCommonGroup = true, TicketManager2.Invader strategy = TicketManager2.Invader.Commoner)
        {
            ticketManager.AddGroup(owner, percent, minimum);
        }
        #endregion

        /// <summary>
        /// Polls every 100 ms for up to 10 seconds for all tickets to come back, then disposes the
        /// ticket manager and every spare connection before the base closes the control connection
        /// and timers.
        /// </summary>
        public override void Dispose()
        {
            if (IsDisposed)
            {
                // Второй раз НЕ dispose
                return;
            }
            var waiter = Stopwatch.StartNew();
            while (waiter.Elapsed < TimeSpan.FromSeconds(10))
            {
                if (ticketManager.BusyTicketCount == 0)
                {
                    break;
                }
                Thread.Sleep(100);
            }

            ticketManager?.Dispose();
            while (_quicks.TryDequeue(out var spare))
            {
                try
                {
                    spare.Dispose();
                }
                catch { }
            }
            base.Dispose();
        }
    }


    /// <summary>
    /// Менеджер подключений.
    /// </summary>
    public class SingleConnectionManager : ConnectionManager
    {
        /// <summary>
        /// Ids run 1 to 1000, and the next call after 1000 returns 0.
        /// </summary>
        protected int GetConnectionId()
        {
            lock (idLocker)
            {
                _connectionId++;
                if (_connectionId > 1000)
                {
                    _connectionId = 0;
                }
                return _connectionId;
            }
        }
        protected volatile int _connectionId;

        private object idLocker = new object();

        /// <summary>
        /// Built as a one-time manager, so the base sets bounds 1 and 2, starts only the overdue
        /// timer, and never uses the 0.1 share.
        /// </summary>
        public SingleConnectionManager(string client, NpgsqlConnection conn, string connectionString, ILoggerFactory loggerFactory) : base(client, conn, connectionString, loggerFactory, 0.1, true, false)
        {
        }

        protected override string _ticketsInfo => "";
        protected override string _reserveInfo => "";
        protected override string _situation => "";

        #region Резервирование
        public override void AddReserve(string owner, double percent, int minimum = 1, bool useCommonGroup = true, TicketManager2.Invader strategy = TicketManager2.Invader.Commoner)
        {
        }

        /// <summary>
        /// Keeps the minimum at 1 to match the bounds the base sets for one-time managers.
        /// </summary>
        protected override int GetMinPoolSize()
        {
            return 1;
        }

        public override (int, int) GetReserveSize(string owner, int lastQueueSize = 0)
        {
            return (0, 0);
        }

        protected override bool ResizePool(int newSize)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Возвращает статистику менеджера подключений. По возможности - без запросов к серверу.
        /// Используйте этот метод перед GetConnection
        /// </summary>
        public override void GetStats()
        {
        }

        /// <summary>
        /// Blocking wrapper; it runs the async path synchronously through AsyncHelper.
        /// </summary>
        public override ConnectionResult GetConnection(string source, TimeSpan? timeout = null, string owner = "")
        {
            // Используем AsyncHelper для синхронного выполнения асинхронного метода
            return AsyncHelper.RunSync(() => GetConnectionAsync(source, timeout, owner));
        }

        /// <summary>
        /// Hands out the shared control connection while it is open. Otherwise it opens a new one
        /// into _connection within 5 seconds, retrying only too-many-clients errors. No ticket is
        /// involved, so failures just notify and log.
        /// </summary>
        public override async Task<ConnectionResult> GetConnectionAsync(string source, TimeSpan? timeout = null, string owner = "")
        {
            if (source.Empty())
            {
                throw new ArgumentException("Source не может быть пустым");
            }

            // Если подключение есть - выдаем
            int connId = GetConnectionId();
            // Every caller gets the same connection object, each under its own id in the active
            // register.
            if (Connection != null && Connection.State == ConnectionState.Open)
            {
                var r = ConnectionResult.Success(this, Connection, connId, source, owner);
                AddActive(r);
                return r;
            }
            var actualTimeout = timeout ?? TimeSpan.FromSeconds(30);

            // Сигнал ошибки доступа к БД - для выдачи информации
            bool connectionError = false;
            bool success = false;
            string failMessage = string.Empty;
            var start = DateTime.Now;
            try
            {
                // Таймаут на всю операцию
                using var timeoutCts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                while (!timeoutCts.Token.IsCancellationRequested)
                {
                    try
                    {
                        // The new connection replaces the manager's Connection, so later callers
                        // share it.
                        _connection = new NpgsqlConnection(_connectionString);
                        await _connection.OpenAsync(timeoutCts.Token).ConfigureAwait(false);
                        success = true;
                        Interlocked.Increment(ref _issuedTickets);
                        InvokeSuccessNotify(null, EventArgs.Empty);
                        var r = ConnectionResult.Success(this, _connection, connId, source, owner);
                        AddActive(r);
                        return r;
                    }
                    //Это "нормальные ошибки", когда БД недоступна или mCloud выбрасывает пользователей по признаку устаревших сессий.
                    // TooManyClients - тоже БД недоступна. Отличаться должны действия.
                    catch (Exception ex) when (!ex.IsTooManyClientsError())
                    {
                        // Любые ошибки, кроме TooManyClients - сообщить об ошибке БД недоступна
                        failMessage = ex.Message;
                        if (ex.IsDatabaseUnavailableError())
                        {
                            return ConnectionResult.DbUnavailable(this, ex, source, owner);
                        }
                        return ConnectionResult.Other(this, ex, source, owner);
                    }
                    catch (Exception ex)
                    {
                        await Task.Delay(100).ConfigureAwait(false);
                        // Таймаут  - ждем - фиг с ним
                        if (timeoutCts.Token.IsCancellationRequested)
                        {
                            // Таймаут не получили подключение
                            connectionError = true;
                            failMessage = ex.Message;
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (!success)
                {
                    if (connectionError)
                    {
                        // Ошибка типа БД недоступна
                        InvokeConnectErrorNotify(null, EventArgs.Empty);
                        _totalConnectionError++;
                    }
                    var finish = DateTime.Now;
                    CommonData.LogError(_logger, $"Подключение не получено {failMessage} ({source}) за ({(finish - start).TotalMilliseconds} msec). {_situation}");
                }
            }

            return ConnectionResult.Timeout(this, new TimeoutException($"Не удалось получить подключение за {actualTimeout.TotalSeconds} секунд {source} {owner}"), source, owner);
        }

        /// <summary>
        /// Возвращает подключение.
        /// </summary>
        /// <param name="connResult">Результат, который содержит подключение для возврата</param>
        /// <param name="source">Источник запроса.</param>
        public override void ReturnConnection(ConnectionResult connResult, string source)
        {
            // Only the register entry is removed; the shared connection stays open for the next
            // caller.
            if (connResult.NeedReturn)
            {
                RemoveActive(connResult, source);
            }
            else
            {
                // В пуле не возвращаем
                connResult.ClearConnection();
            }
        }

        /// <summary>
        /// Never reached in practice, because one-time managers never arm the regulator window.
        /// </summary>
        protected override async Task RegulateMethod()
        {
        }

        /// <summary>
        /// base.Dispose closes the shared connection and stops the overdue timer.
        /// </summary>
        public override void Dispose()
        {
            if (IsDisposed)
            {
                // Второй раз НЕ dispose
                return;
            }
            base.Dispose();
        }
    }
}
