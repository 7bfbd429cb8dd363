/*
 * Hands out open PostgreSQL connections through a ticket manager that splits a total connection
 * limit among owner groups. The constructor configures shared parameters with callbacks that open,
 * reset and dispose connections, then builds the manager and forwards its group-size and
 * low-ticket events. GetConnection and GetConnectionAsync draw a ticket under a fresh ticket id
 * and return its attached connection when it is open. Failed tickets are marked bad and handed
 * back, and connection errors are matched to the request by that id. ReturnConnection gives the
 * ticket back, and RegulateMethod/ResizePool keep the total limit inside the configured minimum
 * and maximum.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.Metrics;
using Welletec.GARVANEX.Common.Regulator;
using Welletec.GARVANEX.Common.Regulator.TicketManager2;
using Microsoft.Extensions.Logging;
using Npgsql;
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.PGSQL;

/// <summary>
/// Carries details about one received connection: who asked for it and when, plus the resulting
/// ConnectionResult.
/// </summary>
public class ConnectionInfo
{
    public string Source { get; set; } = string.Empty;
    public string Owner { get; set; } = string.Empty;
    public int ConnectionId { get; set; }
    public DateTime ReceiptTime { get; set; } = DateTime.Now;
    /// <summary>
    /// True once more than 60 seconds have passed since ReceiptTime, which defaults to the moment
    /// the object was created; for example, a receipt 61 seconds old is overdue and one 59 seconds
    /// old is not.
    /// </summary>
    public bool Overdue => DateTime.Now.Subtract(ReceiptTime).TotalSeconds > 60;
    public ConnectionResult? ConnResult { get; set; }
}

public class AdvancedConnectionManager : ConnectionManager
{
    /// <summary>
    /// Keyed by int ticket ids and attaches an NpgsqlConnection to each ticket; every issue, return
    /// and lookup in this class goes through it.
    /// </summary>
    protected ProvidedGroupManager<int, NpgsqlConnection> ticketManager;
    /// <summary>
    /// Last ticket id handed out; it is only changed inside GetTicketId under idLocker.
    /// </summary>
    protected volatile int _ticketId = 0;

    public event EventHandler<Exception>? GetConnectionErrorNotify;
    public event EventHandler<EventArgs>? TicketIssuanceNotify;

    private object idLocker = new object();
    /// <summary>
    /// Built once in the constructor and passed again to every AddReserve call, so every group uses
    /// the same callbacks and timing values.
    /// </summary>
    private ProvidedTicketManagerParametrs<NpgsqlConnection> parameters;
    /// <summary>
    /// Checks for a null manager so the summary can still be built before the manager exists;
    /// returns an empty string in that case.
    /// </summary>
    protected override string _ticketsInfo => ticketManager is not null ? $"Total tickets {this.ticketManager.TotalLimits} Issued/Returned {_issuedTickets}/{_returnedTickets}" : "";
    protected override string _reserveInfo => this.ticketManager.GroupsInfo;
    /// <summary>
    /// Combined status text that is appended to failure log lines in both GetConnection methods.
    /// </summary>
    protected override string _situation => $"{_ticketsInfo} {_reserveInfo} {_connectInfo}";

    public AdvancedConnectionManager(string client, NpgsqlConnection conn, string connectionString, ILoggerFactory loggerFactory, double appShare = 0.5, bool onetime = false, bool variableActorPool = false)
        : base(client, conn, connectionString, loggerFactory, appShare, onetime, variableActorPool)
    {
        _logger = loggerFactory?.CreateLogger<AdvancedConnectionManager>();
        
        this.parameters = ProvidedGroupManager<int, NpgsqlConnection>.GetDefaultParametrs();
        this.parameters.TicketLiveTimeSeconds = 300;
        parameters.loggerFactory = loggerFactory;
        parameters.DowntimeInSecond = 30;
        parameters.ImmutableMinTicketCount = 1;

        // Called by the ticket manager to create a connection for a ticket. On failure it records
        // a metric and raises GetConnectionErrorNotify with the same obj as sender, then returns
        // null. Callers then see a ticket without an open attachment.
        parameters.CreateAttachmentObject = (obj)=>
        {
            var res = new NpgsqlConnection(_connectionString);

            try
            {
                res.Open();
                return res;
            }
            catch (Exception ex)
            {
                _logger?.LogError($"----------!!!------------ Не удалось открыть подключение!\n{ex.Message}");
                MonitorMetrics.ErrorMetrics.AddError("ACM_CreateAttachmentObject", ex.GetType().Name, ex.Message, "", 1);

                // Raising the event with obj as sender lets each waiting GetConnection call pick
                // out only the error meant for its own ticket id.
                GetConnectionErrorNotify?.Invoke(obj, ex);
                
                if (connectionString is not null)
                    res.Dispose();
                return null;
            }
        };
        // Closes and reopens the connection when its ticket is returned, so the next holder gets a
        // freshly opened connection rather than the previous session.
        parameters.ReturnTicket = (s) =>
        {
            s?.Close();
            s?.Open();
        };
        // Close errors are swallowed so that Dispose in the finally block still runs for every
        // removed connection.
        parameters.RemoveAttachmentObject = (@as) =>
        {
            try
            {
                if (@as is not null)
                    @as?.Close();
            }
            catch
            {
            }
            finally
            {
                @as?.Dispose();
            }
        };
        parameters.IssuanceTicket = (by,obj) =>
        {
            TicketIssuanceNotify?.Invoke(obj, EventArgs.Empty);
        };
        
        // The manager starts with _poolSize as its total limit; ResizePool later changes that
        // limit through TotalLimits.
        this.ticketManager = new ProvidedGroupManager<int, NpgsqlConnection>(loggerFactory, this._poolSize, parameters, VariableActorPool);

        this.ticketManager.GroupSizeChangedNotify += (sender, eargs) => { InvokeReserveSizeChangedNotify(sender, eargs); };

        this.ticketManager.TooFewTicketsNotify += (sender, eargs) => { InvokeTooFewTicketsNotify(sender, eargs); };

   
    }

    
    /// <summary>
    /// Returns (0, 0) while the database is marked lost or the manager is missing; otherwise the
    /// group's size as reported by the manager.
    /// </summary>
    public override (int, int) GetReserveSize(string owner, int lastQueueSize = 0)
    {
        if (_dbConnectionLost) return (0, 0);
        else
            return ticketManager?.GetGroupSize(owner, lastQueueSize) ?? (0, 0);
    }

    /// <summary>
    /// Never below 5: if the groups' combined minimum is 3 the result is 5, and if it is 8 the
    /// result is 8.
    /// </summary>
    protected override int GetMinPoolSize()
    {
        return Math.Max(5, ticketManager?.GetTotalMinimumSize() ?? 0);
    }


    /// <summary>
    /// The lock makes the increment and the wrap one step, so concurrent callers never get the same
    /// id between wraps. For example, after 10000000 has been returned the next call gives 1, so 0
    /// is never produced.
    /// </summary>
    protected int GetTicketId()
    {
        lock (idLocker)
        {
            _ticketId++;
            // After 10000000 the counter wraps back to 1.
            if (_ticketId > 10000000)
                _ticketId = 1;

            return _ticketId;
        }
    }

    /// <summary>
    /// Synchronous variant. Every path through the loop body either returns or breaks, so exactly
    /// one ticket request is made per call and timeout is not used. The result is Success,
    /// DbUnavailable, Other, or Timeout for every other failure.
    /// </summary>
    public override ConnectionResult GetConnection(string source, TimeSpan? timeout = default, string owner = "")
    {
        if (string.IsNullOrWhiteSpace(source))
            throw new ArgumentException("GetConnection: Source не может быть пустым (reservist "+owner+")");

        if (ticketManager is null)
        {
            return ConnectionResult.Timeout(this, new TimeoutException("GetConnection Не удалось получить подключение - TicketManager is null " + source + " " + owner), source, owner);
        }

        if (_dbConnectionLost)
        {
            return ConnectionResult.Timeout(this, new TimeoutException("GetConnection Не удалось получить подключение - БД недоступна " + source + " " + owner), source, owner);
        }

        bool connectionError = false;
        bool success = false;
        string failMessage = string.Empty;
        var start = DateTime.Now;
        // A fresh id per call ties this request's ticket to any connection error raised while its
        // attachment is being created.
        int ticketId = GetTicketId();

        //Этот обработчик отлавливает ошибку от гайзера, если мы попадем на смерть при мертвом процессе , но там не отлавливается ошибка "too many clients"
        Exception? connectEx = null;
        // Only records the exception when the sender is an int equal to this call's ticket id, so
        // errors raised for concurrent requests are ignored.
        EventHandler<Exception> connErrorHandler = (sender, ex) =>
        {
            try
            {
                if (sender is int ownerTicketId && ownerTicketId == ticketId)
                {
                    connectEx = ex;
                }
            }
            catch
            {

            }
        };

        // Subscribed before the ticket request so that an error raised during connection creation
        // is already captured when the request returns.
        GetConnectionErrorNotify += connErrorHandler;

        try
        {
            RequestConnectionCount++;
            int count = 0;
            while (true)
            {
                try
                {
                    count++;
                    var ticket = ticketManager.GetTicket(owner, ticketId, source);

                    if (ticket?.Attachment is not null)
                    {
                        // A ticket counts as usable only if its connection is in the Open state.
                        // Anything else falls through to the bad-ticket handling below.
                        if (ticket.Attachment is { State: ConnectionState.Open })
                        {
                            // The lost flag was clear at entry, so it can only have been set after
                            // that by another thread. An open connection here means the database
                            // answered, so Reconnect(true) is called.
                            if (_dbConnectionLost)
                                Reconnect(true);

                            success = true;

                            Interlocked.Increment(ref _issuedTickets);
                            InvokeSuccessNotify(null, EventArgs.Empty);
                            // Restarting the ticket timer counts the ticket's lifetime from the
                            // moment of issue rather than from when it was created.
                            ticket.RestartTimer();

                            var res = ConnectionResult.Success(this, ticket.Attachment, ticket.TiketOwner, source, ticket.GroupName);

                            // Registers the result as active; ReturnConnection removes it again
                            // before handing the ticket back.
                            AddActive(res);

                            this.IssuedConnectionTotal++;
                            NumberAttempts = count;
                            return res;
                        }
                    }

                    // A ticket whose connection is missing or not open is flagged bad and returned
                    // at once, so the manager can replace it instead of issuing it again.
                    if (ticket is not null)
                    {
                        ticket.IsBad = true;
                        ticketManager.ReturnTicket(ticket);
                        MonitorMetrics.ErrorMetrics.AddError("ACM_GetConnection", $"BadTicket", $"Attach.: {ticket.Attachment}; State: {ticket?.Attachment?.State}", source, 1);
                    }

                    //Если что-то не то с подключением - конец цикла
                    if (connectEx is not null)
                    {
                        MonitorMetrics.ErrorMetrics.AddError("ACM_GetConnection", connectEx.GetType().Name, connectEx.Message, source, 1);

                        failMessage = connectEx.Message;
                        // A too-many-clients error ends the loop as a timeout but also sets
                        // connectionError, which raises the connect-error notification in finally.
                        // Database-unavailable and other errors return their own result kinds
                        // straight away.
                        if (connectEx.IsTooManyClientsError())
                            connectionError = true;
                        else if (connectEx.IsDatabaseUnavailableError())
                            return ConnectionResult.DbUnavailable(this, connectEx, source, owner);
                        else
                            return ConnectionResult.Other(this, connectEx, source, owner);

                        break;
                    }

                    // Reached when no connection error was captured, which is treated as no free
                    // ticket being available.
                    MonitorMetrics.ErrorMetrics.AddError("ACM_GetConnection", "Timeout", "", "", 1);
                    failMessage = "Не удалось получить билет (нет свободных)";

                    break;
                }
                catch (Exception ex)
                {
                    MonitorMetrics.ErrorMetrics.AddError("ACM_GetConnection", ex.GetType().Name, ex.Message, source, 1);
                    failMessage = ex.Message;
                    break;
                }
            }

            return ConnectionResult.Timeout(this, new TimeoutException("Не удалось получить подключение " + source + " " + owner), source, owner);
        }
        finally
        {
            //Более нет смысла подписываться на такие события
            GetConnectionErrorNotify -= connErrorHandler;

            // Counting and logging happen only when no connection was handed out, whatever path
            // led out of the try block.
            if (!success)
            {
                if (connectionError)
                {
                    InvokeConnectErrorNotify(null, EventArgs.Empty);
                    _totalConnectionError++;
                }

                var now = DateTime.Now;

                _logger?.LogError($"Подключение не получено {failMessage} ({source}) за ({(now - start).TotalMilliseconds} msec). {_situation}");
            }
        }
    }

    /// <summary>
    /// Asynchronous variant. It keeps requesting tickets every 100 ms until actualTimeout, 30
    /// seconds by default, has elapsed. A too-many-clients error is retried instead of ending the
    /// call. Database-unavailable and other connection errors still return immediately.
    /// </summary>
    public override async Task<ConnectionResult> GetConnectionAsync(string source, TimeSpan? timeout = default, string reservist = "")
    {
        if (string.IsNullOrWhiteSpace(source))
            throw new ArgumentException("GetConnectionAsync: Source не может быть пустым (reservist "+ reservist + ")");

        if (ticketManager == null)
        {
            return ConnectionResult.Timeout(this, new TimeoutException("Не удалось получить подключение - TicketManager is null " + source + " " + reservist),source, reservist);
        }

        if (_dbConnectionLost)
        {
            return ConnectionResult.Timeout(this, new TimeoutException("Не удалось получить подключение - БД недоступна " + source + " " + reservist), source, reservist);
        }

        var actualTimeout = timeout ?? TimeSpan.FromSeconds(30);

        bool connectionError = false;
        bool success = false;
        string failMessage = string.Empty;
        var start = DateTime.Now;
        // The reservist parameter is the owner group name the tickets are requested under.
        string owner = reservist;

        int ticketId = GetTicketId();

        //Этот обработчик отлавливает ошибку от гайзера, если мы попадем на смерть при мертвом процессе , но там не отлавливается ошибка "too many clients"
        Exception? connectEx = null;
        EventHandler<Exception> connErrorHandler = (sender, ex) =>
        {
            try
            {
                if (sender is int ownerTicketId && ownerTicketId == ticketId)
                {
                    connectEx = ex;
                }
            }
            catch
            {

            }
        };

        // The token source cancels itself after actualTimeout; the loop only polls
        // IsCancellationRequested and does not pass the token to the awaited calls.
        var timeoutCts = new CancellationTokenSource(actualTimeout);

        try
        {
            GetConnectionErrorNotify += connErrorHandler;

            RequestConnectionCount++;
            int count = 0;
            while (!timeoutCts.Token.IsCancellationRequested)
            {
                try
                {
                    count++;
                    // The 5 is passed to the manager as given; each loop iteration makes one such
                    // request.
                    var ticket = await ticketManager.GetTicketAsync(owner, ticketId, 5, source);

                    //Если подключение не удачное - пишем в лог и ждем
                    if (ticket?.Attachment is not null)
                    {
                        var connection = ticket.Attachment;
                        if (connection is { State: ConnectionState.Open })
                        {
                            if (this._dbConnectionLost)
                                Reconnect(true);

                            success = true;

                            Interlocked.Increment(ref _issuedTickets);
                            InvokeSuccessNotify(null, EventArgs.Empty);
                            // As in the synchronous path, the ticket's timer is restarted at the
                            // moment of issue.
                            await ticket.RestartTimerAsync();

                            var res = ConnectionResult.Success(this, connection, ticket.TiketOwner, source, ticket.GroupName);

                            AddActive(res);

                            this.IssuedConnectionTotal++;
                            NumberAttempts = count;
                            return res;
                        }
                    }


                    //в данном месте мы проверяем полученый билет на валиднось и если он является неудачным 
                    //мы помечаем его как неудачный (IsBad>true) и отправлям в пулл билетов для вторичного включения и создания билета 
                    if (ticket is not null)
                    {
                        ticket.IsBad = true;
                        ticketManager.ReturnTicket(ticket);
                        MonitorMetrics.ErrorMetrics.AddError("ACM_GetConnectionAsync", $"BadTicket", $"Attach.: {ticket.Attachment}; State: {ticket?.Attachment?.State}", source, 1);
                    }

                    //Если что-то не то с подключением - конец цикла
                    if (connectEx is not null)
                    {
                        MonitorMetrics.ErrorMetrics.AddError("ACM_GetConnectionAsync", connectEx.GetType().Name, connectEx.Message, source, 1);
                        failMessage = connectEx.Message;
                        if (connectEx.IsTooManyClientsError())
                        {
                            //Этот обработчик отлавливает ошибку от гайзера, если мы попадем на смерть при мертвом процессе ("too many clients")
                            connectionError = true;
                        }
                        else if (connectEx.IsDatabaseUnavailableError())
                            return ConnectionResult.DbUnavailable(this, connectEx, source, owner);
                        else
                            return ConnectionResult.Other(this, connectEx, source, owner);

                        // After a too-many-clients error the loop pauses 100 ms and tries again
                        // unless the timeout has fired, leaving connectionError set for the
                        // finally block.
                        await Task.Delay(100);
                        if (timeoutCts.Token.IsCancellationRequested)
                            break;
                        continue;

                    }

                    // No error was captured, so the attempt is counted as a timeout and retried
                    // after a short pause. With the 30-second default that allows roughly 300
                    // attempts if each request returns at once.
                    MonitorMetrics.ErrorMetrics.AddError("ACM_GetConnectionAsync", "Timeout", "", "", 1);

                    await Task.Delay(100);
                    if (timeoutCts.Token.IsCancellationRequested)
                    {
                        failMessage = "Не удалось получить билет (таймаут)";
                        break;
                    }
                }
                catch (Exception ex)
                {

                    MonitorMetrics.ErrorMetrics.AddError("ACM_GetConnectionAsync", ex.GetType().Name, ex.Message, source, 1);
                    // Exceptions from the request are retried the same way; only the last one's
                    // message reaches the log, once the timeout has passed.
                    await Task.Delay(100);

                    if (timeoutCts.Token.IsCancellationRequested)
                    {
                        failMessage = ex.Message;
                        break;
                    }
                }
            }

            return ConnectionResult.Timeout(this, new TimeoutException($"Не удалось получить подключение за {actualTimeout.TotalSeconds} секунд {source} {reservist}"), source, reservist);
        }
        finally
        {
            //Более нет смысла подписываться на такие события
            GetConnectionErrorNotify -= connErrorHandler;

            if (!success)
            {
                if (connectionError)
                {
                    InvokeConnectErrorNotify(null, EventArgs.Empty);
                    _totalConnectionError++;
                }

                var now = DateTime.Now;

                _logger?.LogError($"Подключение не получено {failMessage} ({source}) за ({(now - start).TotalMilliseconds} msec). {_situation}");
            }

            // Disposing the token source also stops its internal timer when the call ends before
            // the timeout.
            timeoutCts?.Dispose();
        }
    }

    /// <summary>
    /// Results whose NeedReturn is false hold no ticket and only have their connection cleared.
    /// Otherwise the source recorded in the result is preferred, and the caller's source is used
    /// only when that one is empty.
    /// </summary>
    public override void ReturnConnection(ConnectionResult connResult, string source)
    {
        if (connResult.NeedReturn)
        {
            RemoveActive(connResult, source);
            ReturnConnection(connResult.Connection, connResult.ConnectionId, connResult.Source.Empty() ? source : connResult.Source, connResult.Owner);
        }
        else
            connResult.ClearConnection();
    }

    /// <summary>
    /// An id of 0 means there is no ticket and the call does nothing. A ticket that cannot be found
    /// under the owner is only logged and not counted. A null connection is logged but its ticket
    /// is still returned.
    /// </summary>
    protected void ReturnConnection(NpgsqlConnection connection, int id, string source, string owner = "")
    {
        if (id == 0) return;

        var ticket = ticketManager.FindTicket(owner, id);
        if (ticket is null)
        {
            _logger?.LogError("Попытка вернуть билет - билет не найден!!  "+source+" "+owner);
            return;
        }

        if (connection is null)
        {
            _logger?.LogError("Попытка вернуть билет c connection = null " + source + " " + owner);
        }

        ticketManager.ReturnTicket(ticket);

        Interlocked.Increment(ref _returnedTickets);
    }

    /// <summary>
    /// Refreshes the connection count first, then copies available, busy and total ticket counts
    /// when the manager exists.
    /// </summary>
    public override void GetStats()
    {
        GetConnectionsNumber();

        if (ticketManager is not null)
        {
            _stat.AvailableSlots = this.ticketManager.AvailTicketCount;
            _stat.BusySlots = ticketManager.BusyTicketCount;
            _stat.MaxSlots = ticketManager.TotalLimits;
        }
        _stat.IsDbConnectionLost = this._dbConnectionLost;
    }

    /// <summary>
    /// Applies the regulator's current value as the new pool size whenever it differs from the
    /// manager's total limit.
    /// </summary>
    protected override async Task RegulateMethod()
    {
        await Task.Delay(5);

        int oldMaxPool = ticketManager.TotalLimits;

        if (_poolSizeRegulator.Value != oldMaxPool)
            ResizePool(_poolSizeRegulator.Value);
    }

    /// <summary>
    /// Clamps to [_minPoolSize, _maxPoolSize] before comparing. For example, with a minimum of 5
    /// and a maximum of 100, a request of 3 becomes 5 and one of 150 becomes 100. If the clamped
    /// value equals the current limit nothing changes. The method returns true on every path.
    /// </summary>
    protected override bool ResizePool(int newSize)
    {
        int oldSize = this.ticketManager.TotalLimits;

        newSize = Math.Max(_minPoolSize, newSize);
        newSize = Math.Min(_maxPoolSize, newSize);

        if (newSize == oldSize)
            return true;

        this._poolSize = newSize;
        ticketManager.TotalLimits = _poolSize;

        bool bigger = newSize > oldSize;

        _logger?.LogWarning($"Размер пула подключений {(bigger ? "УВЕЛИЧЕН" : "УМЕНЬШЕН")} c {oldSize} до {newSize}");

        return true;
    }

    /// <summary>
    /// Creates a group for the owner with the shared parameters; percent and minimum are passed
    /// through to the manager unchanged.
    /// </summary>
    public override void AddReserve(string owner, double percent, int minimum = 1, bool useCommonGroup = true, Invader strategy = Invader.Pay)
    { 
        ticketManager.AddGroup(owner, this.parameters, percent, minimum, useCommonGroup, strategy);
    }

    /// <summary>
    /// Polls every 100 ms for up to 10 seconds, about 100 checks, so that issued connections can
    /// come back before the manager is disposed. After that the manager is disposed whether or not
    /// tickets are still busy.
    /// </summary>
    public override void Dispose()
    {
        if (IsDisposed) return;

        var sw = Stopwatch.StartNew();
        while (sw.Elapsed < TimeSpan.FromSeconds(10))
        {
            if (ticketManager.BusyTicketCount == 0) 
                break;

            Thread.Sleep(100);
        }


        this.ticketManager.Dispose();
        base.Dispose();
    }
}
