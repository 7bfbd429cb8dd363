/*
 * Hands out a bounded pool of numbered tickets to owners of type T, with at most one ticket per
 * owner at a time. Free tickets wait in a concurrent queue. An issued ticket moves into a
 * dictionary keyed by its owner and starts a timer, and if that timer fires the ticket is taken
 * back by force through CallbackTicket. GetTicket alternates between WaitFreeTicket, which sleeps
 * until a release signal or a timeout, and an attempt to dequeue under _lock. Returns go through
 * PutInQueue, which re-queues or disposes the ticket and raises OnHasTicket to wake waiters, and
 * every step updates the shared statistic counters.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Timer = System.Timers.Timer;

namespace Welletec.GARVANEX.Common.Regulator
{
    /// <summary>
    /// T must be IEquatable because owners key the busy dictionary and PutInQueue compares an owner
    /// with default(T) to tell an issued ticket from a free one.
    /// </summary>
    public class TicketManager<T> where T : IEquatable<T>
    {
        private int _ticketLiveTime;
        private int _ticketCount;
        private Ticket<T> _universeTicket;
        /// <summary>
        /// Holds only free tickets; a ticket is in either this queue or _busyTicket, never in both
        /// after a completed issue or return.
        /// </summary>
        private ConcurrentQueue<Ticket<T>> _ticketQueue = new ConcurrentQueue<Ticket<T>>();
        /// <summary>
        /// Maps each owner to the one ticket it holds, which is how an owner is kept to a single
        /// ticket.
        /// </summary>
        private ConcurrentDictionary<T, Ticket<T>> _busyTicket = new ConcurrentDictionary<T, Ticket<T>>();
        
        /// <summary>
        /// _lock guards issuing, returning and resizing; _lock2 only serialises completion of the
        /// wait source inside WaitFreeTicket.
        /// </summary>
        private readonly object _lock = new object();
        private readonly object _lock2 = new object();

        private ILogger _logger;
        private ILoggerFactory _loggerFactory;

        /// <summary>
        /// Changed only through Interlocked because many GetTicket calls run at once.
        /// </summary>
        private int _waitingCount = 0;
        /// <summary>
        /// Highest number given to a ticket so far; it starts at maxTicketCount and grows when the
        /// pool is enlarged.
        /// </summary>
        private int _lastId = 0;
        private TicketManagerStatistic _statistic;

        public bool ExtendedLog { get; set; }
        public TicketManagerStatistic Statistic => _statistic;

        public int BusyTicketCount => _statistic.IssuedTicket;

        public int AvailableTicketCount => _statistic.TotalTicket - _statistic.IssuedTicket;

        /// <summary>
        /// Setting this resizes the pool through UpdateTicketCount rather than just storing the
        /// value.
        /// </summary>
        public int TicketCount
        {
            get => _ticketCount;
            set => UpdateTicketCount(value);
        }

        /// <summary>
        /// Replacing the factory recreates the logger, and null turns this class's own logging off.
        /// </summary>
        public ILoggerFactory LoggerFactory
        {
            get => _loggerFactory;
            set
            {
                _loggerFactory = value;
                if (_loggerFactory is null)
                    _logger = null;
                else
                    _logger = _loggerFactory.CreateLogger<TicketManager<T>>();
            }
        }

        /// <summary>
        /// Both limits must be positive. For example, maxTicketCount 3 queues tickets numbered 1, 2
        /// and 3 and leaves _lastId at 3.
        /// </summary>
        public TicketManager(int maxTicketCount, int ticketLiveTimeSeconds, ILoggerFactory loggerFactory)
        {
            if (maxTicketCount <= 0)
                throw new ArgumentOutOfRangeException(nameof(maxTicketCount), "Must be positive");
            if (ticketLiveTimeSeconds <= 0)
                throw new ArgumentOutOfRangeException(nameof(ticketLiveTimeSeconds), "Must be positive");

            _loggerFactory = loggerFactory;
            if (loggerFactory is not null)
                _logger = loggerFactory.CreateLogger<TicketManager<T>>();
            _statistic = new TicketManagerStatistic(5, _logger);
            _statistic.WriteToLog = false;

            _ticketCount = maxTicketCount;
            _ticketLiveTime = ticketLiveTimeSeconds;
            _universeTicket = new Ticket<T>(0) { TiketOwner = default(T) };

            for (int i = 1; i <= maxTicketCount; i++)
            {
                _ticketQueue.Enqueue(new Ticket<T>(i));
            }
            _lastId = maxTicketCount;
            _statistic.TotalTicket = _ticketCount;
            _statistic.TicketLiveTimeSec = _ticketLiveTime;
            _logger?.LogInformation($"TicketManager создан. В наличии {_ticketQueue.Count} билетов.");
        }

        /// <summary>
        /// Returns the issued ticket, or null once more than maxWaitSecond has passed since the
        /// call began. Each loop pass may wait up to the full maxWaitSecond again, but the break
        /// test always measures from the original start time.
        /// </summary>
        public async Task<Ticket<T>> GetTicket(T newOwner, int maxWaitSecond)
        {
            Ticket<T> ticket = null;
            var time = DateTime.Now;
            Interlocked.Increment(ref _waitingCount);
            _statistic.WaitingCount = _waitingCount;

            if (ExtendedLog)
            {
                _logger?.LogInformation($"{newOwner} запрашивает билет..");
                _logger?.LogInformation($"\tВсего ожидают: {_waitingCount}, Свободных билетов: {_ticketQueue.Count}");
            }

            do
            {
                await WaitFreeTicket(newOwner, maxWaitSecond);
                // The boolean from WaitFreeTicket is ignored; elapsed time alone decides whether
                // to give up.
                if (DateTime.Now.Subtract(time).TotalSeconds > maxWaitSecond)
                {
                    break;
                }
                else
                {
                    lock (_lock)
                    {
                        // An owner that already holds a ticket is not served and keeps looping
                        // until it returns that ticket or its wait runs out, so duplicate requests
                        // cannot take two tickets.
                        if (!_busyTicket.ContainsKey(newOwner)
                            && _ticketQueue.TryDequeue(out ticket))
                        {
                            _busyTicket.TryAdd(newOwner, ticket);
                            ticket.TiketOwner = newOwner;
                            ticket.IssueTime = DateTime.Now;
                            // From here the ticket lives at most _ticketLiveTime seconds before
                            // the timer forces it back.
                            ticket.StartTimer(_ticketLiveTime, CallbackTicket);
                            _statistic.IssuedTicket++;
                            _statistic.TotalIssuedTicket++;
                        }
                    }
                }
            }
            while (ticket is null);

            Interlocked.Decrement(ref _waitingCount);
            // A null result can only come from the timeout break and is counted as a caller that
            // gave up.
            if (ticket is null)
                _statistic.DidntWait++;
            _statistic.WaitTime = (long)DateTime.Now.Subtract(time).TotalMilliseconds;
            _statistic.WaitingCount = _waitingCount;
            if (ExtendedLog)
                _logger?.LogInformation($"{newOwner} получает билет #{ticket?.TiketNumber}. Время ожидания {DateTime.Now.Subtract(time).TotalMilliseconds} мс.");
            return ticket;
        }

        /// <summary>
        /// The return runs on the thread pool, so the caller never blocks on _lock and the ticket
        /// comes back asynchronously.
        /// </summary>
        public void ReturnTicket(Ticket<T> ticket)
        {
            Task.Run(() => { PutInQueue(ticket); });
        }
        /// <summary>
        /// A null owner, or an owner holding no ticket, is silently ignored.
        /// </summary>
        public void ReturnTicket(T owner)
        {
            if (owner == null)
            {
                return;
            }

            if (_busyTicket.TryGetValue(owner, out Ticket<T> waitTicket))
            {
                ReturnTicket(waitTicket);
            }
        }

        public bool TicketBusy(T ticketKey) => _busyTicket.ContainsKey(ticketKey);

        /// <summary>
        /// A returned ticket has its owner reset to default, so it no longer matches any key in the
        /// busy map.
        /// </summary>
        public bool TicketBusy(Ticket<T> ticket) => ticket.TiketOwner is not null && _busyTicket.ContainsKey(ticket.TiketOwner);


        /// <summary>
        /// Growing adds new free tickets at once. Shrinking disposes only free tickets, and busy
        /// ones are dropped later by PutInQueue when the queue is already full. Example: going from
        /// 5 to 3 with 4 free tickets removes one, the loop stops at 3 queued, and the next
        /// returned ticket is disposed.
        /// </summary>
        private void UpdateTicketCount(int value)
        {
            lock (_lock)
            {
                if (_ticketCount == value)
                    return;
                if (value > _ticketCount) // увеличениее размера очереди
                {
                    for (int i = 1; i <= value - _ticketCount; i++)
                    {
                        // The loop index is added to _lastId, so growing from _lastId 3 by two
                        // gives numbers 4 and then 6.
                        _lastId += i;
                        _ticketQueue.Enqueue(new Ticket<T>(_lastId));
                    }
                    _ticketCount = value;
                    _statistic.TotalTicket = _ticketCount;
                }
                else // уменьшение размера очереди
                {
                    int count = _ticketCount - value;
                    for (int i = 0; i < count && _ticketQueue.Count > value; i++)
                    {
                        if (_ticketQueue.TryDequeue(out var ticket))
                        {
                            ticket.Dispose();
                        }
                    }
                    _ticketCount = value;
                    _statistic.TotalTicket = _ticketCount;
                }
            }
        }

        /// <summary>
        /// Timer callback for an overdue ticket; anything other than a Ticket&lt;T&gt; is ignored.
        /// </summary>
        private void CallbackTicket(object ticket)
        {
            if (ticket is Ticket<T> waitTicket)
            {
                PutInQueue(waitTicket, true);
            }
        }

        /// <summary>
        /// Stopping the timer first keeps a forced return from firing during a normal one. Only a
        /// ticket whose owner is not default is handled, so a second return of the same ticket does
        /// nothing.
        /// </summary>
        private void PutInQueue(Ticket<T> ticket, bool isForcedly = false)
        {
            if (ticket is null) return;
            ticket.StopTimer();
            lock (_lock)
            {
                if (ticket.TiketOwner is not null && !ticket.TiketOwner.Equals(default(T)))
                {
                    if (isForcedly)
                    {
                        if (ExtendedLog && _logger != null)
                            CommonData.LogWarning(_logger, $"\t{ticket.TiketOwner} не вернул билет #{ticket.TiketNumber} вовремя! Билет возвращени принудительно. \nВремя использования: {DateTime.Now.Subtract(ticket.IssueTime).TotalMilliseconds} мс.");
                        _statistic.TotalBackTimeTicket++;
                    }
                    else
                    {
                        if (ExtendedLog)
                            _logger?.LogInformation($"\t{ticket.TiketOwner} вернул билет #{ticket.TiketNumber}. Время использования: {DateTime.Now.Subtract(ticket.IssueTime).TotalMilliseconds} мс.");
                        _statistic.TotalBackTicket++;
                    }
                    _statistic.IssuedTicket--;
                    _statistic.TicketUseTime = (long)DateTime.Now.Subtract(ticket.IssueTime).TotalMilliseconds;
                    _busyTicket.TryRemove(ticket.TiketOwner, out var wt);
                    ticket.TiketOwner = default;
                    ticket.IssueTime = DateTime.MinValue;

                    // Re-queues only while the queue is below _ticketCount; otherwise the ticket
                    // is disposed, which is how a smaller TicketCount takes effect.
                    if (_ticketQueue.Count < _ticketCount)
                    {
                        if (isForcedly)
                        {
                            // The late holder still keeps the old object, so a fresh ticket with the same number is queued.
                            ticket = new Ticket<T>(ticket.TiketNumber);
                        }
                        _ticketQueue.Enqueue(ticket);
                    }
                    else
                    {
                        ticket.Dispose();
                        ticket = null;
                    }
                    // Wakes every waiter at once, and each of them then competes for _lock in
                    // GetTicket.
                    OnHasTicket?.Invoke();
                }
            }
        }

        /// <summary>
        /// Resolves with false when the timer elapses, or with true on OnHasTicket or at once if a
        /// ticket is free and the owner holds none. It subscribes before checking the queue, so a
        /// release that happens between the two is still seen.
        /// </summary>
        private async Task<bool> WaitFreeTicket(T newOwner, int maxWaitSecond)
        {
            var tcs = new TaskCompletionSource<bool>();
            var timer = new Timer(maxWaitSecond * 1000);
            timer.Elapsed += (sender, e) =>
            {
                lock (_lock2)
                    tcs.TrySetResult(false);
            };
            timer.Start();
            EmptyDelegate eventHandler = () =>
            {
                lock (_lock2)
                    tcs.TrySetResult(true);
            };
            OnHasTicket += eventHandler;

            try
            {
                lock (_lock2)
                {
                    if (_ticketQueue.Count > 0 && !_busyTicket.ContainsKey(newOwner))
                    {
                        tcs.TrySetResult(true);
                    }
                }
                return await tcs.Task; // Ожидаем ответа от второго потока
            }
            finally
            {
                // Unsubscribing and disposing the timer on every exit keeps finished waits from
                // piling up on the event.
                OnHasTicket -= eventHandler;
                timer.Stop();
                timer.Dispose();
            }
        }

        private event EmptyDelegate OnHasTicket;
    }
}
