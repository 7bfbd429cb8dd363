/*
 * Keeps a pool of tickets, each lent to one owner at a time, and grows the pool on demand up to
 * DesiredTicketCount. A caller gets a ticket through TryGetTicket, which blocks on _lock with
 * Monitor.Wait, or through GetTicketAsync, which awaits the OnHasTicket event. Either one reuses a
 * queued ticket or creates a new one, and InitTicket then records the owner in _busyTicket and
 * starts the ticket's life timer. ReturnTicket, or the timer's CallbackTicket on expiry, passes
 * the ticket to PutInQueue, which clears the owner, re-queues or destroys the ticket and wakes
 * both kinds of waiter. A periodic timer drops the oldest idle ticket while the pool is above
 * ImmutableMinTicketCount, and optional hooks in the parameters create, issue, return and release
 * each ticket's attachment.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Welletec.GARVANEX.Common.Metrics;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Common.Regulator.TicketManager2
{
    /// <summary>
    /// An owner key can hold at most one ticket at a time, because both acquire paths refuse to
    /// issue while _busyTicket already contains that owner. Concurrent requesters therefore need
    /// distinct owner values, or the later one waits until the earlier one returns its ticket.
    /// </summary>
    public class ProvidedTicketManager<T, K> : IDisposable where T : IEquatable<T>
    {
        /// <summary>
        /// Расширенное логирование
        /// </summary>
        public bool ExtendedLog { get; set; } = false;

        /// <summary>
        /// This is the idle-sweep timer. It exists only when DowntimeInSecond is above zero, and
        /// each time it elapses it runs RemoveNotActivTicket.
        /// </summary>
        private System.Timers.Timer _timer;
        /// <summary>
        /// Counts every ticket that has been created and not yet destroyed, free or issued.
        /// CreateTicket increments it, RemoveTicket decrements it, and CreateTicket will not go
        /// past DesiredTicketCount.
        /// </summary>
        private int _actualQuantity = 0;///Фактическое количество билетов без учета проданных
        private ILogger _logger;
        private ILoggerFactory _loggerFactory;
        private bool _disposed = false;

        /// <summary>
        /// Holds the free tickets in FIFO order. The head is the ticket returned longest ago, and
        /// the idle sweep only ever looks at the head.
        /// </summary>
        private ConcurrentQueue<ProvidedTicket<T, K>> _ticketQueue = new ConcurrentQueue<ProvidedTicket<T, K>>();
        /// <summary>
        /// Maps each current owner to the ticket it holds. Entries are added in InitTicket and
        /// removed in PutInQueue.
        /// </summary>
        private ConcurrentDictionary<T, ProvidedTicket<T, K>> _busyTicket = new ConcurrentDictionary<T, ProvidedTicket<T, K>>();
        /// <summary>
        /// Guards issuing, creating, returning and removing tickets, and is also the monitor that
        /// blocked TryGetTicket callers wait on. Monitor is reentrant, so CreateTicket and
        /// RemoveTickets can lock it again while it is already held.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Taken only inside WaitFreeTicket around the availability check. It does not exclude the
        /// code that holds _lock.
        /// </summary>
        private object _lock2 = new object();
        private ProvidedTicketManagerParametrs<K> _parametrs;
        private int _waitingCount = 0;//количество потоков ожидающих билета
        /// <summary>
        /// Source of ticket numbers. Interlocked.Increment hands out 1, 2, 3 and so on, and a
        /// number is never reused after its ticket is destroyed.
        /// </summary>
        private int _lastId = 0;

        /// <summary>
        /// Статистика
        /// </summary>
        private TicketManagerStatistic _statistic;

        /// <summary>
        /// Событие, возникающее при возврате билета
        /// </summary>
        private event EmptyDelegate OnHasTicket;

        /// <summary>
        /// Статистика
        /// </summary>
        public TicketManagerStatistic Statistic
        {
            get
            {
                return _statistic;
            }
        }

        /// <summary>
        /// Количество используемых (выданных) билетов
        /// </summary>
        public int BusyTicketCount
        {
            get { return _statistic.IssuedTicket; }
        }

        /// <summary>
        /// Количество доступных билетов
        /// </summary>
        public int AvailableTicketCount
        {
            get
            {
                // Counts only tickets that already exist. With 5 created and 3 issued this gives
                // 2, even when DesiredTicketCount would still allow more tickets to be created on
                // demand.
                return _statistic.TotalTicket - _statistic.IssuedTicket;
            }
        }

        /// <summary>
        /// Удалять билет с истекшим временем выдачи
        /// </summary>
        public bool DeleteTicketReturnedOnTimer
        {
            get { return _parametrs.DeleteTicketReturnedOnTimer; }
            // _parametrs is a struct held in a field, so this changes only the manager's own copy,
            // not the value the caller passed in. PutInQueue reads the new setting on the next
            // forced return.
            set
            {
                _parametrs.DeleteTicketReturnedOnTimer = value;
            }
        }

        /// <summary>
        /// Фактическое количество билетов без учета проданных
        /// </summary>
        public int ActualQuantity
        {
            get
            {
                return _actualQuantity;
            }
        }

        /// <summary>
        /// Желаемое количество билетов
        /// </summary>
        public int DesiredTicketCount
        {
            get
            {
                return _parametrs.DesiredTicketCount;
            }
            // Negative values are ignored without an error. A lower value takes effect as tickets
            // come back, because PutInQueue then trims free tickets down to the new limit; issued
            // tickets are left alone.
            set
            {
                if (value >= 0)
                {
                    _parametrs.DesiredTicketCount = value;
                    MonitorMetrics.GroupManagerMetrics.SetMaxTicketCount(GroupName, value);
                }
            }
        }

        /// <summary>
        /// Величина на которую будет превышено желаемое количество созданных билетов при включенном перегрузе
        /// </summary>
        public int Overflow
        {
            get
            {
                // Example: ActualQuantity 8 and DesiredTicketCount 5 give 3. When ActualQuantity
                // is 5 or less, the result is 0 rather than a negative number.
                if (ActualQuantity <= DesiredTicketCount) return 0;
                return ActualQuantity - DesiredTicketCount;
            }
        }

        /// <summary>
        /// Фабрика логгеров
        /// </summary>
        public ILoggerFactory LoggerFactory
        {
            get { return _loggerFactory; }
            // Setting null also clears _logger, so every log call guarded by a _logger null check
            // stops writing.
            set
            {
                _loggerFactory = value;
                if (_loggerFactory == null)
                {
                    _logger = null;
                    return;
                }
                _logger = _loggerFactory.CreateLogger<ProvidedTicketManager<T, K>>();
            }
        }

        /// <summary>
        /// Занят ли билет
        /// </summary>
        /// <param name="ticketKey"></param>
        /// <returns></returns>
        public bool TicketBusy(T ticketKey)
        {
            // Looks only at issued tickets, keyed by owner through the default equality comparer,
            // which uses T's IEquatable implementation.
            return _busyTicket.ContainsKey(ticketKey);
        }

        /// <summary>
        /// Поиск билета по владельцу
        /// </summary>
        /// <param name="ticketOwner"></param>
        /// <returns></returns>
        public ProvidedTicket<T, K> FindTicket(T ticketOwner)
        {
            // Returns null when the owner holds no ticket, including after the ticket was returned
            // or forcibly reclaimed by its timer.
            if (_busyTicket.TryGetValue(ticketOwner, out var ticket))
                return ticket;
            else
                return null;
        }

        /// <summary>
        /// Имя группы (debug)
        /// </summary>
        public string GroupName { get; set; } = string.Empty;

        /// <summary>
        /// Идентификатор данного менеджера
        /// </summary>
        public Guid ManagerId { get; } = Guid.NewGuid();

        /// <summary>
        /// Новое создание менаджера билетов, настройки в параметрах.
        /// </summary>
        /// <param name="parameters"></param>
        public ProvidedTicketManager(ProvidedTicketManagerParametrs<K> parameters)
        {
            // All three values must be zero or greater. A DowntimeInSecond of zero turns off the
            // idle sweep, and a DesiredTicketCount of zero means no ticket can ever be created.
            if (parameters.DesiredTicketCount < 0)
                throw new ArgumentOutOfRangeException(nameof(parameters.DesiredTicketCount), "Must be positive");

            if (parameters.TicketLiveTimeSeconds < 0)
                throw new ArgumentOutOfRangeException(nameof(parameters.TicketLiveTimeSeconds), "Must be positive");

            if (parameters.DowntimeInSecond < 0)
                throw new ArgumentOutOfRangeException(nameof(parameters.DowntimeInSecond), "Must be positive");

            // The struct is copied here, so later changes to the caller's value do not reach the
            // manager.
            _parametrs = parameters;
            _loggerFactory = _parametrs.loggerFactory;
            if (_loggerFactory != null)
            {
                _logger = _loggerFactory.CreateLogger<ProvidedTicketManager<T, K>>();
            }
            if (_parametrs.DowntimeInSecond > 0)
            {
                // The sweep interval never drops below 10 seconds. For example, DowntimeInSecond 4
                // gives a 10 s timer, while 30 gives a 30 s timer. The idle threshold itself still
                // uses the configured value.
                var interval = _parametrs.DowntimeInSecond > 10 ? _parametrs.DowntimeInSecond : 10;
                _timer = new System.Timers.Timer(interval * 1000);
                _timer.Elapsed += RemoveNotActivTicket;
                _timer.Start();
            }
            _statistic = new TicketManagerStatistic(5, _logger);
            _statistic.WriteToLog = false;
            _statistic.TotalTicket = 0;
            _statistic.TicketLiveTimeSec = _parametrs.TicketLiveTimeSeconds;

            if (_logger != null)
            {
                _logger.LogInformation($"TicketManager2 создан. Билеты будут создаваться по потребности.");

            }
            MonitorMetrics.GroupManagerMetrics.InitInstruments([GroupName]);

        }

        /// <summary>
        /// Получение билета
        /// </summary>
        /// <param name="newOwner"></param>
        /// <param name="maxWaitSecond"></param>
        /// <returns></returns>
        public ProvidedTicket<T, K> TryGetTicket(T newOwner, string source, int maxWaitSecond = 30)
        {
            // Blocks the calling thread for up to maxWaitSecond and returns null when the time
            // runs out. _waitingCount is raised before the lock so that waiting threads appear in
            // the statistics and metrics.
            ProvidedTicket<T, K> ticket = null;
            DateTime timeStart = DateTime.UtcNow;
            Interlocked.Increment(ref _waitingCount);
            _statistic.WaitingCount = _waitingCount;
            MonitorMetrics.GroupManagerMetrics.SetWaitingCount(GroupName, _statistic.WaitingCount);
            if (ExtendedLog && _logger != null)
            {
                _logger.LogInformation($"{newOwner} запрашивает билет..");
                _logger.LogInformation($"\tВсего ожидают: {_waitingCount}, Свободных билетов: {_ticketQueue.Count}");
            }
            lock (_lock)
            {
                // Returns straight away without trying for a ticket once the manager has been
                // disposed.
                if (_disposed) return null;
                do
                {
                    var elapsed = DateTime.UtcNow - timeStart;
                    // Wait budget left in milliseconds. With maxWaitSecond 30 and 12.5 s already
                    // spent, the result is 17500, which becomes the Monitor.Wait timeout below. A
                    // maxWaitSecond of 0 or less breaks out on the first pass without trying for a
                    // ticket.
                    int remaining = (int)(maxWaitSecond * 1000 - elapsed.TotalMilliseconds);
                    if (remaining <= 0) break;


                    // If the owner already holds a ticket, the loop waits on _lock until a return
                    // or until the time runs out.
                    if (!_busyTicket.ContainsKey(newOwner))
                    {
                        // A free ticket is reused first. Only when the queue is empty is a new one
                        // created, and CreateTicket returns null once the pool reaches
                        // DesiredTicketCount.
                        if (!_ticketQueue.TryDequeue(out ticket))
                        {
                            ticket = CreateTicket(newOwner, source);
                        }
                        // A ticket that was disposed while it sat in the queue is dropped here,
                        // and the caller goes on to wait.
                        if ((ticket != null) && (ticket.IsDisposed))
                        {
                            ticket = null;
                        }
                        // Does nothing when ticket is null, so a failed create or dequeue leaves
                        // the caller waiting.
                        InitTicket(newOwner, ticket);
                        if (ticket == null)
                        {
                            // Monitor.Wait releases _lock while waiting. The PulseAll in
                            // PutInQueue, or the timeout, wakes the caller, and the loop then
                            // recomputes the remaining time and tries again.
                            Monitor.Wait(_lock, remaining);
                        }
                    }
                    else
                    {
                        Monitor.Wait(_lock, remaining);
                    }
                } while (ticket == null);
            }
            Interlocked.Decrement(ref _waitingCount);
            if (ticket == null)
            {
                // Counts a request that ended without a ticket, either because time ran out or
                // because the wait loop was never entered.
                _statistic.DidntWait++;
            }
            _statistic.WaitingCount = _waitingCount;
            MonitorMetrics.GroupManagerMetrics.SetWaitingCount(GroupName, _statistic.WaitingCount);
            if (ExtendedLog && _logger != null)
            {
                _logger.LogInformation($"{newOwner} получает билет #{ticket?.TiketNumber}.");
            }
            return ticket;
        }

        /// <summary>
        /// Получение билета
        /// </summary>
        /// <param name="newOwner"></param>
        /// <param name="maxWaitSecond"></param>
        /// <returns></returns>
        public async Task<ProvidedTicket<T, K>> GetTicketAsync(T newOwner, int maxWaitSecond, string source)
        {
            // The async counterpart of TryGetTicket. Instead of blocking on the monitor it awaits
            // WaitFreeTicket, then takes a ticket under _lock, and it loops until it gets one or
            // maxWaitSecond passes.
            ProvidedTicket<T, K> ticket = null;
            DateTime timeStart = DateTime.Now;

            Interlocked.Increment(ref _waitingCount);
            _statistic.WaitingCount = _waitingCount;
            MonitorMetrics.GroupManagerMetrics.SetWaitingCount(GroupName, _statistic.WaitingCount);

            if (ExtendedLog && _logger != null)
            {
                _logger.LogInformation($"{newOwner} запрашивает билет..");
                _logger.LogInformation($"\tВсего ожидают: {_waitingCount}, Свободных билетов: {_ticketQueue.Count}");
            }
            do
            {
                // Its boolean result is ignored. The elapsed-time check below decides on its own
                // whether to keep trying.
                await WaitFreeTicket(newOwner, maxWaitSecond);
                // The time check comes before the attempt, so a caller whose time has run out gets
                // null even if a ticket has just become free.
                if (DateTime.Now.Subtract(timeStart).TotalSeconds > maxWaitSecond) break;

                lock (_lock)
                {
                    if (_disposed) return null;
                    // If this owner already holds a ticket, ticket stays null and the loop goes
                    // back to waiting for a return.
                    if (!_busyTicket.ContainsKey(newOwner))
                    {
                        if (!_ticketQueue.TryDequeue(out ticket))
                        {
                            ticket = CreateTicket(newOwner, source);
                        }
                        if ((ticket != null) && (ticket.IsDisposed))
                        {
                            ticket = null;
                        }
                        InitTicket(newOwner, ticket);
                    }
                }
            } while (ticket == null);
            Interlocked.Decrement(ref _waitingCount);
            if (ticket == null)
            {
                _statistic.DidntWait++;
            }
            // The Max, Min and Avr wait values read next come from the statistic object after this
            // wait time has been fed to it.
            _statistic.WaitTime = (long)DateTime.Now.Subtract(timeStart).TotalMilliseconds;
            _statistic.WaitingCount = _waitingCount;
            var instMng = MonitorMetrics.GroupManagerMetrics;
            instMng.SetMaxWaitTime(GroupName, _statistic.MaxWaitTime);
            instMng.SetMinWaitTime(GroupName, _statistic.MinWaitTime);
            instMng.SetAvrWaitTime(GroupName, _statistic.AvrWaitTime);
            instMng.SetWaitingCount(GroupName, _statistic.WaitingCount);
            if (ExtendedLog && _logger != null)
            {
                _logger.LogInformation($"{newOwner} получает билет #{ticket?.TiketNumber}. Время ожидания {DateTime.Now.Subtract(timeStart).TotalMilliseconds} мс.");

            }

            return ticket;
        }

        /// <summary>
        /// Освобождает билет для дальнейшего использования
        /// </summary>
        /// <param name="ticket"></param>
        public void ReturnTicket(ProvidedTicket<T, K> ticket)
        {
            if (ticket == null) return;
            // A ticket issued by a different manager instance is rejected. This is only logged
            // when a logger exists, and the ticket is left untouched.
            if (!ticket.ParentManagerId.Equals(ManagerId))
            {
                if (_logger == null) return;
                CommonData.LogError(_logger, $"Попытка вернуть менеджеру чужой билет! ID текущего менеджера: {ManagerId}, ID менеджера билета: {ticket.ParentManagerId}");
                return;
            }

            // The return runs on the thread pool, so this method returns before the ticket is back
            // in the queue. Errors from PutInQueue are logged rather than thrown to the caller.
            _ = Task.Run(() =>
            {
                try { PutInQueue(ticket); }
                catch (Exception e) { if (_logger != null) CommonData.LogError(_logger, $"Ошибка при возврате билета: {e}"); }
            });

        }

        /// <summary>
        /// Освобождает билет для дальнейшего использования
        /// </summary>
        /// <param name="owner"></param>
        public void ReturnTicket(T owner)
        {
            // For a value-type T this check is always false; for a reference type it stops the
            // dictionary lookup from throwing on a null key.
            if (owner == null) return;
            if (_busyTicket.TryGetValue(owner, out var ticket))
                ReturnTicket(ticket);
        }

        /// <summary>
        /// Создает запасные билеты
        /// </summary>
        /// <returns></returns>
        public bool CreateTicket(string source)
        {
            // Builds a spare ticket owned by default(T) and queues it without issuing it. The
            // result is false when the pool is full, the manager is disposed, or the attachment
            // factory gives null or throws.
            var t = CreateTicket(default(T), source);
            if (t == null) return false;
            _ticketQueue.Enqueue(t);
            return true;
        }

        /// <summary>
        /// Removes at most one ticket per timer tick, and only the queue head, because that is the
        /// free ticket returned longest ago. A spare ticket that was never issued has LastIssueTime
        /// at its default value, so it counts as idle straight away.
        /// </summary>
        private void RemoveNotActivTicket(object sender, ElapsedEventArgs e)
        {
            // Stops shrinking once the pool is at or below ImmutableMinTicketCount. The count
            // includes issued tickets as well as free ones.
            if (_actualQuantity <= _parametrs.ImmutableMinTicketCount) return;
            if (_ticketQueue.TryPeek(out var ticket))
            {
                if (DateTime.Now.Subtract(ticket.LastIssueTime).TotalSeconds > _parametrs.DowntimeInSecond)
                {
                    lock (_lock)
                    {
                        // The head is checked again under _lock because it may have been issued
                        // between the unlocked peek and taking the lock. ProvidedTicket does not
                        // override Equals, so these comparisons are by reference.
                        if (_ticketQueue.TryPeek(out var item) && item.Equals(ticket) && _ticketQueue.TryDequeue(out item))
                        {
                            // Under the lock the head may have changed. A different ticket
                            // at the head is left in the queue.
                            if (item.Equals(ticket))
                            {
                                RemoveTicket(item);
                                _logger?.LogInformation($"[{GroupName}] Удаление не используемого билета. доступно: {_actualQuantity}");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Инициализация билета для выдачи
        /// </summary>
        /// <param name="newOwner"></param>
        /// <param name="ticket"></param>
        private void InitTicket(T newOwner, ProvidedTicket<T, K> ticket)
        {
            // Callers pass null when they got no ticket, and this return keeps that case a no-op.
            if (ticket == null) return;
            ticket.TiketOwner = newOwner;
            // Setting IssueTime also moves LastIssueTime forward, which the idle sweep reads. The
            // timer started next only fires its callback while IssueTime still has this value, so
            // a ticket that has been returned or reissued is not reclaimed late.
            ticket.IssueTime = DateTime.Now;
            // When TicketLiveTimeSeconds runs out before the owner returns the ticket,
            // CallbackTicket reclaims it through PutInQueue as a forced return.
            ticket.StartTimer(_parametrs.TicketLiveTimeSeconds, CallbackTicket);
            if (ticket.Attachment != null)
            {
                try
                {
                    // An exception from the issuance hook is logged, and the ticket is still
                    // issued.
                    _parametrs.IssuanceTicket?.Invoke(newOwner, ticket.Attachment);
                }
                catch (Exception e)
                {
                    if (_logger != null) CommonData.LogError(_logger, $"[TicketManager2] Ошибка при вызове метода IssuanceTicket.\n{e}");
                }
            }
            // Callers check _busyTicket under _lock before getting here, so for a new owner this
            // add should not collide with an existing entry.
            _busyTicket.TryAdd(newOwner, ticket);
            _statistic.IssuedTicket++;
            _statistic.TotalIssuedTicket++;
            MonitorMetrics.GroupManagerMetrics.SetBusyTicketCount(GroupName, _statistic.IssuedTicket);
            MonitorMetrics.GroupManagerMetrics.AddIssuedTicket(GroupName, 1);
        }

        /// <summary>
        /// Создание нового билета
        /// </summary>
        /// <returns></returns>
        private ProvidedTicket<T, K> CreateTicket(T newOwner, string source)
        {
            try
            {
                lock (_lock)
                {
                    if (_disposed) return null;
                    // This is the pool ceiling. With DesiredTicketCount 5 and five tickets alive,
                    // including issued ones, no sixth ticket is created.
                    if (_actualQuantity >= _parametrs.DesiredTicketCount) return null;
                    var ticket = new ProvidedTicket<T, K>(Interlocked.Increment(ref _lastId), ManagerId, source);

                    if (_parametrs.CreateAttachmentObject != null)
                    {
                        // The factory receives the requesting owner, or default(T) for a spare
                        // ticket. A null attachment discards the new ticket without counting it.
                        ticket.Attachment = _parametrs.CreateAttachmentObject(newOwner);
                        if (ticket.Attachment == null)
                        {
                            ticket.Dispose();
                            return null;
                        }
                    }
                    // The count is raised only after the attachment exists, so a failed creation
                    // never inflates _actualQuantity.
                    Interlocked.Increment(ref _actualQuantity);
                    _statistic.TotalTicket = _actualQuantity;
                    MonitorMetrics.GroupManagerMetrics.AddTicket(GroupName, 1);
                    MonitorMetrics.GroupManagerMetrics.SetActualTicketCount(GroupName, _actualQuantity);

                    return ticket;
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from the attachment factory, is logged and
                // recorded, and the caller gets null just as it would when the pool is full.
                if (_logger != null) CommonData.LogError(_logger, $"[TicketManager2] Ошибк при создании нового билета! {e}");
                MonitorMetrics.ErrorMetrics.AddError("TM2_CreateTicket", e.GetType().Name, "Ошибк при создании нового билета! " + e.Message, "", 1);
            }
            return null;
        }

        /// <summary>
        /// Убавляет количество билетов
        /// </summary>
        /// <param name="count"></param>
        private void RemoveTickets(int count)
        {
            // Removes up to count free tickets from the head of the queue and stops early if the
            // queue empties. Issued tickets are never touched here.
            lock (_lock)
            {
                if (_disposed) return;
                for (int i = 0; i < count; i++)
                {
                    if (!_ticketQueue.TryDequeue(out var ticket)) break;
                    RemoveTicket(ticket);
                }
            }
        }

        /// <summary>
        /// Уничтожает билет
        /// </summary>
        /// <param name="ticket"></param>
        private void RemoveTicket(ProvidedTicket<T, K> ticket)
        {
            if (ticket == null) return;

            if (ticket.Attachment != null)
            {
                try
                {
                    // The RemoveAttachmentObject hook runs before ticket.Dispose, which then
                    // disposes the attachment again if it implements IDisposable. A failing hook
                    // is logged, and the ticket is still destroyed and uncounted.
                    _parametrs.RemoveAttachmentObject?.Invoke(ticket.Attachment);
                }
                catch (Exception e)
                {
                    if (_logger != null) CommonData.LogError(_logger, $"[TicketManager2] Ошибка при вызове метода RemoveAttachmentObject.\n{e}");
                    MonitorMetrics.ErrorMetrics.AddError("TM2_RemoveTicket", e.GetType().Name, "Ошибка при вызове метода RemoveAttachmentObject. " + e.Message, "", 1);
                }
            }
            ticket.Dispose();
            // Clears only the local parameter; other references to the ticket stay valid, though
            // they now point to a disposed ticket.
            ticket = null;
            Interlocked.Decrement(ref _actualQuantity);
            MonitorMetrics.GroupManagerMetrics.SetActualTicketCount(GroupName, _actualQuantity);
            _statistic.TotalTicket = _actualQuantity;
            MonitorMetrics.GroupManagerMetrics.AddRemovedTicket(GroupName, 1);
        }

        /// <summary>
        /// Событие возникает при выходе времени ожидания билета
        /// </summary>
        /// <param name="ticket"></param>
        private void CallbackTicket(object ticket)
        {
            // Runs on a System.Threading.Timer thread when a ticket's life time runs out, and
            // returns the ticket as forced.
            if (ticket is ProvidedTicket<T, K> t)
            {
                PutInQueue(t, true);
            }
        }

        /// <summary>
        /// Положить билет в очередь
        /// </summary>
        /// <param name="ticket"></param>
        private void PutInQueue(ProvidedTicket<T, K> ticket, bool isForcedly = false)
        {
            if (ticket == null) return;
            // The timer is stopped before taking _lock, so a normal return cancels the pending
            // forced return.
            ticket.StopTimer();
            lock (_lock)
            {
                // Once the manager is disposed, a returning ticket is destroyed instead of being
                // queued. It is not uncounted, because the pool no longer exists.
                if (_disposed)
                {
                    ticket.Dispose();
                    return;
                }
                // The owner is reset to default(T) further down. Because of that, a second return
                // of the same ticket skips this whole block and cannot queue it twice; the waiters
                // are still pulsed.
                if (ticket.TiketOwner != null && !ticket.TiketOwner.Equals(default(T)))
                {
                    if (isForcedly)
                    {
                        if (_logger != null) CommonData.LogWarning(_logger, $"\t{ticket.TiketOwner}({ticket.Source}) не вернул билет #{ticket.TiketNumber} вовремя! Билет возвращен принудительно. \nВремя использования: {DateTime.Now.Subtract(ticket.IssueTime).TotalMilliseconds} мс.");
                        _statistic.TotalBackTimeTicket++;
                        MonitorMetrics.GroupManagerMetrics.AddBackTimeoutTicket(GroupName, 1);
                        if (_parametrs.DeleteTicketReturnedOnTimer)
                        {
                            // Marking the ticket bad sends it to RemoveTicket below instead of
                            // back into the queue.
                            ticket.IsBad = true;
                        }
                    }
                    else
                    {
                        if (ExtendedLog && _logger != null)
                        {
                            _logger.LogInformation($"\t{ticket.TiketOwner} вернул билет #{ticket.TiketNumber}. Время использования: {DateTime.Now.Subtract(ticket.IssueTime).TotalMilliseconds} мс.");
                        }
                        _statistic.TotalBackTicket++;
                    }
                    _statistic.IssuedTicket--;
                    _statistic.TicketUseTime = (long)DateTime.Now.Subtract(ticket.IssueTime).TotalMilliseconds;
                    MonitorMetrics.GroupManagerMetrics.AddBackTicket(GroupName, 1);
                    // Removing the owner from _busyTicket is what lets that owner request a ticket
                    // again.
                    _busyTicket.TryRemove(ticket.TiketOwner, out var t);
                    ticket.TiketOwner = default(T);
                    // The reset IssueTime makes IsValid false and stops any late timer callback
                    // from matching its captured issue time.
                    ticket.IssueTime = DateTime.MinValue;
                    ticket.GroupName = string.Empty;
                    if (ticket.Attachment != null)
                    {
                        try
                        {
                            _parametrs.ReturnTicket?.Invoke(ticket.Attachment);
                        }
                        catch (Exception e)
                        {
                            if (_logger != null) CommonData.LogError(_logger, $"[TicketManager2] Ошибка при вызове метода ReturnTicket.\n{e}");
                            MonitorMetrics.ErrorMetrics.AddError("TM2_PutInQueue", e.GetType().Name, "Ошибка при вызове метода ReturnTicket. " + e.Message, "", 1);
                            // A failing return hook marks the ticket bad, so its attachment is
                            // destroyed rather than reused.
                            ticket.IsBad = true;
                        }
                    }
                    if (ticket.IsDisposed || ticket.IsBad)
                    {
                        RemoveTicket(ticket);
                    }
                    else
                    {
                        _ticketQueue.Enqueue(ticket);
                    }
                    // This trims the pool after DesiredTicketCount was lowered. For example, with
                    // 8 alive and a limit of 5, up to 3 free tickets are removed, and any
                    // remaining excess goes as more tickets come back.
                    if (_actualQuantity > _parametrs.DesiredTicketCount)
                        RemoveTickets(_actualQuantity - _parametrs.DesiredTicketCount);
                    MonitorMetrics.GroupManagerMetrics.SetBusyTicketCount(GroupName, _statistic.IssuedTicket);
                }
                // Wakes every blocked TryGetTicket caller, since one that waits only for its own
                // ticket must not use up the wake-up. Async waiters are woken by OnHasTicket
                // after the lock is released.
                Monitor.PulseAll(_lock);
            }
            // Raised after _lock is released, so async waiters can take the lock as soon as they
            // resume.
            OnHasTicket?.Invoke(); ;
        }

        /// <summary>
        /// Ждет освобождения билета
        /// </summary>
        /// <returns></returns>
        private async Task<bool> WaitFreeTicket(T newOwner, int maxWaitSecond)
        {
            // The task completes with true when a ticket is returned or one looks available, and
            // with false when the timer elapses. Whichever comes first wins, because TrySetResult
            // ignores any later result.
            var tcs = new TaskCompletionSource<bool>();

            var timer = new System.Timers.Timer(maxWaitSecond);
            timer.Elapsed += (sender, e) =>
            {
                tcs.TrySetResult(false);
            };
            timer.Start();

            EmptyDelegate handler = () =>
            {
                tcs.TrySetResult(true);
            };

            // The handler is subscribed before the availability check, so a ticket returned
            // between the check and the await still completes the task.
            OnHasTicket += handler;
            try
            {
                lock (_lock2)
                {
                    // The task completes at once when this owner holds no ticket and either the
                    // pool can still grow or a free ticket is queued. This is only a hint; the
                    // caller checks again under _lock.
                    if ((_actualQuantity < _parametrs.DesiredTicketCount && !_busyTicket.ContainsKey(newOwner)) || (_ticketQueue.Count > 0 && !_busyTicket.ContainsKey(newOwner)))
                    {
                        tcs.TrySetResult(true);
                    }
                }
                return await tcs.Task;
            }
            finally
            {
                // Unsubscribing and disposing the timer in finally keeps an abandoned wait from
                // leaving a handler or timer behind.
                OnHasTicket -= handler;
                timer.Stop();
                timer.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs at most once, guarded by _disposed under _lock. Only free tickets are destroyed
        /// here; issued tickets are disposed when they are later returned to PutInQueue.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            lock (_lock)
            {
                if (!_disposed)
                {
                    if (disposing)
                    {
                        _timer?.Stop();
                        _timer?.Dispose();
                        _statistic.Dispose();
                        var count = _ticketQueue.Count;
                        // RemoveTickets checks _disposed itself, which is why it runs before
                        // _disposed is set below.
                        RemoveTickets(count);
                        _ticketQueue.Clear();
                        // These clear only the manager's copy of the parameter struct, so the
                        // factory and hooks are never called again on this instance.
                        _parametrs.loggerFactory = null;
                        _parametrs.CreateAttachmentObject = null;
                        _parametrs.IssuanceTicket = null;
                        _parametrs.ReturnTicket = null;
                        _parametrs.RemoveAttachmentObject = null;
                        _loggerFactory = null;
                        _logger = null;

                    }

                    _disposed = true;
                }
            }

        }
    }

    /// <summary>
    /// Параметры для создания
    /// </summary>
    /// <typeparam name="K"></typeparam>
    public struct ProvidedTicketManagerParametrs<K>
    {
        /// <summary>
        /// Желаемое количество билетов
        /// </summary>
        public int DesiredTicketCount { get; set; }

        /// <summary>
        /// Мименьшее количество билетов достигнув которое не будет удаляться билет при простое.
        /// </summary>
        public int ImmutableMinTicketCount { get; set; }

        /// <summary>
        /// Время жизни билета в секундах
        /// </summary>
        public int TicketLiveTimeSeconds { get; set; }

        /// <summary>
        /// Время простоя в секундах, после которого неиспользуемый билет будет удален
        /// </summary>
        public int DowntimeInSecond { get; set; }

        /// <summary>
        /// Фабрика логгеров
        /// </summary>
        public ILoggerFactory loggerFactory { get; set; }

        /// <summary>
        /// Удалять билет с истекшим временем возврата
        /// </summary>
        public bool DeleteTicketReturnedOnTimer { get; set; }

        /// <summary>
        ///  Метод создающий объкт для упровления параметрами во встроенном билете
        /// <para>
        ///  Будет вызван при создании билета. Если создаваемый объект <see langword="null"/> , выдача будет прервана.,
        /// </para>
        /// </summary>
        public Func<object, K> CreateAttachmentObject { get; set; }

        /// <summary>
        /// Высвобождение прикрепленного объекта
        /// </summary>
        /// <remarks>
        /// Будет вызван при уничтожении билета
        /// </remarks>
        public Action<K> RemoveAttachmentObject { get; set; }

        /// <summary>
        /// Метод вызываемый при возврате билета в пул
        /// </summary>
        public Action<K> ReturnTicket { get; set; }

        /// <summary>
        /// Метод вызываемый при выдачи билета
        /// </summary>
        public Action<object, K> IssuanceTicket { get; set; }

    }
}
