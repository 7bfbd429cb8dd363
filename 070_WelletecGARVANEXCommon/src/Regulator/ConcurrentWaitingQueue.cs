/*
 * Admits items identified by T from a FIFO waiting queue into a bounded busy buffer that holds one
 * entry per id, and tracks them until they are completed, cancelled or overdue. Callers get a
 * ticket through CreateTicketAsync or WaitBusyAsync. Each enqueue, completion and cancel calls
 * PullSemaphore, which wakes the background loop in StartQueueProcessor; that loop calls
 * NextQueue, which moves up to 100 tickets per pass into busy through TryAddToBusy. Slots are
 * freed by CompleteAsync or by the periodic overdue sweep, and both are guarded by busySemaphore.
 * With anti-spam on, repeated requests for one id are collapsed so that only the newest ticket is
 * processed, and buffer size and logging flags can change at runtime through WaitingQueueSettings
 * events.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Common.Regulator
{
    /// <summary>
    /// Перенесен из мультиагента 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ConcurrentWaitingQueue<T> where T : IEquatable<T>
    {
        private CancellationTokenSource disposeCts = new CancellationTokenSource();
        private SimpleTimer? queueTimer = new SimpleTimer("QueueTimer");
        private bool queueProcessorRunning = false;
        /// <summary>
        /// Cancelled by Dispose. StartQueueProcessor passes this token to its semaphore wait and
        /// its 500 ms pause, so cancellation ends the loop through OperationCanceledException.
        /// </summary>
        private CancellationTokenSource queueProcessorCts = new CancellationTokenSource();
        private SimpleTimer? statTimer;
        /// <summary>
        /// Used only by AccountLifeTime, as the multiplier in the lifetime formula.
        /// </summary>
        private int agentCount { get; set; } = 2000;
        private readonly ILogger? logger;
        private bool logWaitingQueue = false;
        private bool logNextQueue = false;
        /// <summary>
        /// Created in the constructor with the same logger; CreateTicketAsync, NextQueue,
        /// TryAddToBusy, both CompleteAsync overloads and the overdue sweep update its counters.
        /// </summary>
        public QueueStat Stat { get; set; }
        private bool _disposed = false;
        public string Name { get; set; }

        /// <summary>
        /// Number of tickets in WaitQueue, changed with Interlocked next to every Enqueue and
        /// TryDequeue. Tickets already flagged as skipped or changed still count until NextQueue
        /// dequeues them.
        /// </summary>
        private int queueCount = 0;


        /// <summary>
        /// Время жизни не зависит от миллисекунд - поэтому int
        /// </summary>
        private int lifeTimeSec { get; set; }
        /// <summary>
        /// Feeds lifeTimeSec through AccountLifeTime; with an unlimited buffer it is used as the
        /// lifetime unchanged.
        /// </summary>
        private int expectedProcessingTimeSec { get; set; }

        /// <summary>
        /// Incremented atomically once per ticket, so ticket numbers are unique and rising;
        /// ChangeTicket relies on this order to find the newest request for an id.
        /// </summary>
        private int ticketNumber = 0; // Счетчик для генерации номеров билетов
        private int requestNumber = 0; // Счетчик запросов

        /// <summary>
        /// Tracks the number of entries in busy, changed with Interlocked only where an entry is
        /// actually added or removed; NextQueue compares it with the buffer limit.
        /// </summary>
        private int busyCount = 0;
        /// <summary>
        /// When true, CreateTicketAsync marks an earlier queued ticket with the same id as changed,
        /// which makes NextQueue give the slot to the newest request instead.
        /// </summary>
        private bool _noSpam = true; // Не обрабатывать дубли

        public int MaxBufferSize { get; private set; }
        /// <summary>
        /// Starts one hour in the past and is set to the current time on every ChangeBufferSize
        /// call, even one that leaves the size unchanged.
        /// </summary>
        public DateTime BufferSizeTime { get; set; } = DateTime.Now.AddHours(-1);

        private object bufferSizeLocker = new object();
        private string parameterName = string.Empty; // Имя параметра
        /// <summary>
        /// Tickets not yet admitted. Entries leave only through TryDequeue in NextQueue, and a
        /// ticket whose id is still busy is enqueued again at the tail.
        /// </summary>
        public ConcurrentQueue<WaitTicket<T>> WaitQueue { get; private set; } = new ConcurrentQueue<WaitTicket<T>>();
        /// <summary>
        /// Admitted tickets keyed by id, so at most one ticket per id is in processing at a time;
        /// additions and removals happen under busySemaphore.
        /// </summary>
        public readonly ConcurrentDictionary<T, WaitTicket<T>> busy = new ConcurrentDictionary<T, WaitTicket<T>>();
        /// <summary>
        /// Initial count 1, used as an async mutex so that admission, completion and the overdue
        /// sweep do not interleave their updates of busy and busyCount.
        /// </summary>
        private SemaphoreSlim busySemaphore = new SemaphoreSlim(1);

        /// <summary>
        /// Starts at 0 and serves as a wake-up signal: PullSemaphore releases it and the processor
        /// loop waits on it between drains.
        /// </summary>
        private SemaphoreSlim queueProcessorSemaphore = new SemaphoreSlim(0);
        /// <summary>
        /// Re-raised from the matching event of each ticket through Task.Run, so subscriber
        /// handlers do not run inline on the thread that raised the ticket event.
        /// </summary>
        public event EventHandler<EventArgs>? BusyNotify;
        public event EventHandler<EventArgs>? CompleteNotify;
        public event EventHandler<EventArgs>? CancelNotify;


        /// <summary>
        /// Инфо для статистики - ID задач в буфере
        /// </summary>
        public string BufferInfo
        {
            get
            {
                // Lists every busy id followed by a space, between braces and in dictionary
                // enumeration order. For example, ids 3 and 7 give "{3 7 }" and an empty buffer
                // gives "{}".
                string result = "{";
                foreach (var ticket in busy)
                {
                    result = $"{result}{ticket.Key} ";

                }
                result = $"{result}" + "}";

                return result;
            }
        }

        private string Caption => "WaitingQueue(" + Name + ")";

        private Task? queueProcessorTask;
        /// <summary>
        /// A queue without a parameter name and logger; logEnable logs the waiting queue.
        /// </summary>
        public ConcurrentWaitingQueue(string desc, int startBufferSize, int expectedProcessingTimeSec, bool logEnable)
            : this(desc, startBufferSize, expectedProcessingTimeSec, "", null, true, logEnable)
        {
        }

        /// <summary>
        /// Можно задать через конструктор
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="startBufferSize"></param>
        /// <param name="expectedProcessingTimeSec"></param>
        /// <param name="param"></param>
        /// <param name="loggerFactory"></param>
        /// <param name="antiSpam"></param>
        /// <param name="logAllow"></param>
        public ConcurrentWaitingQueue(string desc, int startBufferSize,
            int expectedProcessingTimeSec, string param,
            ILoggerFactory loggerFactory, bool antiSpam = true, bool logAllow = false)
        {
            // Set before AccountLifeTime runs further down, because the lifetime is computed from
            // it.
            MaxBufferSize = startBufferSize;
            _noSpam = antiSpam;
            Name = desc;
            logWaitingQueue = logAllow;
            // loggerFactory may be null, as the shorter constructor passes it; logger then stays
            // null.
            logger = loggerFactory?.CreateLogger<ConcurrentWaitingQueue<T>>();
            Stat = new QueueStat(logger);

            this.parameterName = param;
            this.expectedProcessingTimeSec = expectedProcessingTimeSec;

            // Подписываемся на изменения конкретного параметра
            // Уведомления вызывается только при изменении данных в БД плюс все обновления при перезагрузке
            WaitingQueueSettings.MaxBufferSizeNotify += (sender, args) =>
            {
                // The sender carries a (name, size) tuple. The name is compared case-insensitively
                // with Name, so one settings event targets only the queue with that name.
                if (sender is (string name, int size))
                {
                    if (Name.ToLower() == name.ToLower())
                    {
                        ChangeBufferSize(size);
                    }
                }
            };
            // Same matching as above; this flag gates the detailed logging at nearly every log
            // site in this class.
            WaitingQueueSettings.LogWaitingQueueNotify += (sender, args) =>
            {
                if (sender is (string name, bool enabled))
                {
                    if (Name.ToLower() == name.ToLower())
                    {
                        logWaitingQueue = enabled;
                    }
                }
            };

            // This flag enables logging of semaphore pulls and of the processor semaphore state in
            // the stat timer.
            WaitingQueueSettings.LogNextQueueNotify += (sender, args) =>
            {
                if (sender is (string name, bool enabled))
                {
                    if (Name.ToLower() == name.ToLower())
                    {
                        logNextQueue = enabled;
                    }
                }
            };

            WaitingQueueSettings.PullWaitingQueueNotify += (sender, args) =>
            {
                // Here the sender is just the queue name. A match calls PullSemaphore, which still
                // does nothing when the queue is empty or a wake-up is already pending.
                if (sender is string tuple)
                {
                    if (Name.ToLower() == tuple.ToLower())
                        PullSemaphore("PullWaitingQueueNotify");
                }
            };

            // Must follow the assignments of MaxBufferSize and expectedProcessingTimeSec, because
            // both feed the computed lifetime.
            AccountLifeTime();

            statTimer = new SimpleTimer($"{Caption}Stat", 60, OnQueueStatTimer, true);
            overdueTimer = new SimpleTimer("OverdueTimer", 300, OnOverdueTimer, true); // 5-минутный таймер для проверки устаревших заявок

            if (logWaitingQueue)
            {
                CommonData.LogInfo(logger, $"{Caption}: LogWaitingQueue = {logWaitingQueue}");
            }
            // Запускаем фоновый обработчик очереди
            StartQueueProcessor();
        }

        /// <summary>
        /// Loops until disposal: it waits for a wake-up, then calls NextQueue repeatedly while
        /// tickets remain, and stops draining once a pass dequeues nothing, for example when busy
        /// is full; a later CompleteAsync pulls the semaphore again. The constructor starts it
        /// without awaiting, and its first wait on the empty semaphore hands control back to the
        /// constructor.
        /// </summary>
        public async Task StartQueueProcessor()
        {
            while (!_disposed && !queueProcessorCts.Token.IsCancellationRequested)
            {
                try
                {
                    // A wake-up released while a drain is running stays counted in the semaphore,
                    // so the next wait passes at once and the signal is not lost.
                    await queueProcessorSemaphore.WaitAsync(queueProcessorCts.Token);

                    while (queueCount > 0)
                    {
                        var result = await NextQueue();
                        // A pass that dequeued nothing ends the drain. Otherwise the pause is 100
                        // / queueCount ms, clamped to 10..100: 1 ticket gives 100 ms, 5 give 20
                        // ms, 50 or more give 10 ms.
                        if (!result.activate)
                            break;

                        // Небольшая пауза между обработкой для баланса
                        await Task.Delay(Math.Max(10, Math.Min(100, 100 / Math.Max(1, queueCount))));
                    }

                    // Небольшая пауза перед следующей проверкой
                    await Task.Delay(500, queueProcessorCts.Token);
                }
                catch (OperationCanceledException e)
                {
                    // Cancellation comes from Dispose through queueProcessorCts and ends the loop
                    // for good; any other exception is logged and the loop retries after one
                    // second.
                    CommonData.LogError(logger, $"{Caption}: Ошибка в обработчике очереди: " + e.Message);
                    return;
                }
                catch (Exception e)
                {
                    CommonData.LogError(logger, $"{Caption}: Ошибка в обработчике очереди: " + e.Message);

                    // Пауза перед повторной попыткой при ошибке
                    await Task.Delay(1000);
                }
            }
        }

        private void PullSemaphore(string source)
        {
            try
            {
                // Releasing only when the count is 0 keeps at most one pending wake-up, and
                // nothing is signalled for an empty queue. Exceptions, such as the
                // ObjectDisposedException from a disposed SemaphoreSlim, are swallowed so that
                // callers are not affected.
                if (queueProcessorSemaphore.CurrentCount == 0 && queueCount > 0)
                {
                    if (logNextQueue)
                    {
                        CommonData.LogInfo(logger, $"{Caption}: PullSemaphore {source}");
                    }
                    queueProcessorSemaphore.Release();

                }
            }
            catch
            {;}
        }
        /// <summary>
        /// Создать билет и поместить в очередь
        /// *************************************
        /// Общий процесс ожидания билетов
        ///    ⎀ 1. CreateTicketAsync - серверный поток - "встаёт в" очередь
        ///    Два класса ожидания
        ///    ⎀ 2. WaitForBusyAsync         - серверный поток ждет 
        ///    ⎀ 5. CompleteAsync(id)  - серверный поток извне вызывает CompleteAsync
        ///    ⎀ 5. WaitForCompleteAsync - серверный поток ждет 
        ///    => 6. CompleteAsync(ticket)  - фоновый поток вызывает CompleteAsync
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public async Task<WaitTicket<T>> CreateTicketAsync(T id, string source)
        {
            // Makes the rest of the method continue asynchronously, so the caller gets its Task
            // back before the queue scan runs.
            await Task.Yield();

            // req only numbers the log line. num becomes the ticket number that orders tickets for
            // the same id.
            int req = Interlocked.Increment(ref requestNumber);
            int num = Interlocked.Increment(ref ticketNumber);
            if (logWaitingQueue)
            {
                CommonData.LogInfo(logger, $"{Caption}: Получена заявка № {req} на билет для {id} от {source}");

            }
            if (_noSpam)
            {
                // Ищем существующий элемент с тем же ID
                WaitTicket<T>? existingTicket = null;
                // Only the first earlier ticket for this id that has none of the Instead, Skipped
                // or Changed flags is marked changed; the new ticket stays unflagged, which is the
                // state ChangeTicket looks for. Example: requests #4 and #9 for id A. #9 marks #4
                // changed, and when #4 is dequeued it is cancelled and #9 is admitted in its
                // place.
                foreach (var queued in WaitQueue)
                {
                    if (queued.Id.Equals(id) && !queued.Instead && !queued.Skipped && !queued.Changed)
                    {
                        existingTicket = queued;
                        break;
                    }
                }

                if (existingTicket != null)
                {
                    // Отмечаем существующий элемент как замененный
                    existingTicket.MarkAsChanged(true);
                    if (logWaitingQueue)
                    {
                        CommonData.LogInfo(logger, $"{Caption}: Элемент {existingTicket} будет заменен");

                    }
                }
            }
            // The ticket is constructed with lifeTimeSec + 5, for example 605 when the computed
            // lifetime is 600.
            WaitTicket<T>? ticket = new WaitTicket<T>(id, num, lifeTimeSec + 5, source, Name, logWaitingQueue, null, null);

            // Handlers are attached before Enqueue, so a ticket's events are forwarded from the
            // moment the processor can see the ticket.
            ticket.BusyNotify += (sender, eArgs) =>
            {
                Task.Run(() => BusyNotify?.Invoke(sender, eArgs));
            };
            ticket.CancelNotify += (sender, eArgs) =>
            {
                Task.Run(() => CancelNotify?.Invoke(sender, eArgs));
            };
            ticket.CompleteNotify += (sender, eArgs) =>
            {
                Task.Run(() => CompleteNotify?.Invoke(sender, eArgs));
            };

            // The ticket is enqueued and counted before PullSemaphore, because PullSemaphore does
            // nothing while queueCount is 0.
            WaitQueue.Enqueue(ticket);
            Interlocked.Increment(ref queueCount);
            Stat.QueueSize = queueCount;

            Stat.Added++;
            if (logWaitingQueue)
            {
                CommonData.LogInfo(logger, $"{Caption}: Добавлен в очередь обработки ({queueCount}) {ticket}");

            }
            PullSemaphore($"CreateTicketAsync {id}");
            return ticket;
        }

        /// <summary>
        /// Дождаться соответствующее место в очереди. № 2
        /// </summary>
        /// <param name="id"></param>
        /// <param name="source"></param>
        public (bool signaled, WaitTicket<T>? ticket) WaitBusy(T id, string source)
        {
            // Like the other synchronous members below, this hands the async counterpart to
            // AsyncHelper.RunSync and returns its result, for callers that cannot await.
            return AsyncHelper.RunSync(() => WaitBusyAsync(id, source));
        }

        /// <summary>
        /// Дождаться сигнала о завершении. № 4
        /// </summary>
        /// <param name="id"></param>
        /// <param name="timeoutSec"></param>
        public bool WaitComplete(T id, int timeoutSec, string source)
        {
            return AsyncHelper.RunSync(() => WaitCompleteAsync(id, timeoutSec, source));
        }

        /// <summary>
        /// Завершить работу № 5
        /// </summary>
        /// <param name="ticket"></param>
        public void Complete(WaitTicket<T>? ticket)
        {
            // A null ticket is ignored here, and CompleteAsync ignores it as well.
            if (ticket != null)
                AsyncHelper.RunSync(() => CompleteAsync(ticket));
        }

        /// <summary>
        /// Вызывается снаружи для отмены кодирования или при отмене задачи и ошибках.
        /// </summary>
        /// <param name="id"></param>
        public void Cancel(T id)
        {
            AsyncHelper.RunSync(() => CancelAsync(id));
        }

        /// <summary>
        /// Сообщить о завершении работы по объекту
        /// </summary>
        /// <param name="id"></param>
        public void Complete(T id, string source = "")
        {
            AsyncHelper.RunSync(() => CompleteAsync(id, source));
        }

        /// <summary>
        /// 3. Эту функцию вызывает поток, для ожидания получения кодируемого объекта из очереди.
        ///    - работает в серверном потоке
        /// </summary>
        /// <param name="id"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public async Task<(bool signaled, WaitTicket<T>? ticket)> WaitBusyAsync(T id, string source)
        {
            // Combines steps 1 and 2: the ticket is queued first, then awaited with lifeTimeSec.
            // The ticket is returned even when signaled is false, so the caller can still complete
            // it.
            var ticket = await CreateTicketAsync(id, source);
            var signaled = await ticket.WaitForBusyAsync(lifeTimeSec, (logWaitingQueue ? logger : null));
            return (signaled, ticket);
        }

        /// <summary>
        /// Both filters run over an enumeration of WaitQueue that includes tickets already flagged
        /// as skipped, changed or disposed. The result of FindQueue is lazy and is evaluated only
        /// when enumerated.
        /// </summary>
        public IEnumerable<WaitTicket<T>> FindQueue(Func<WaitTicket<T>, bool> condition)
        {
            return WaitQueue.Where(ticket => condition(ticket));
        }
        public bool QueueContains(Func<WaitTicket<T>, bool> condition)
        {
            return WaitQueue.Any(ticket => condition(ticket));
        }

        /// <summary>
        /// Returns the id of the first busy ticket that matches condition, or default(T) when none
        /// matches.
        /// </summary>
        public T FindBusy(Func<WaitTicket<T>, bool> condition)
        {
            if (busy.Any(ticket => condition(ticket.Value)))
            {
                return busy.Where(ticket => condition(ticket.Value)).FirstOrDefault().Key;
            }
            return default(T);
        }
        public async Task<bool> WaitCompleteAsync(T id, int timeoutSec, string source)
        {
            // Only a busy id can be waited on; an id that is not in busy returns true at once, as
            // if already done.
            if (busy.TryGetValue(id, out var ticket))
            {
                return await ticket.WaitForCompleteAsync(timeoutSec);
            }
            else
            {
                return true;
            }
        }



        /// <summary>
        /// Уведомить об завершении обработки объекта в очереди по тикету
        /// </summary>
        /// <param name="ticket"></param>
        /// <returns></returns>
        public async Task CompleteAsync(WaitTicket<T>? ticket, string source = "")
        {
            if (ticket == null)
            {
                return;
            }

            bool removed;

            // Removal is by ticket.Id under busySemaphore, so it frees whichever ticket holds that
            // id in busy. The ticket's own CompleteAsync runs only after the semaphore has been
            // released.
            await busySemaphore.WaitAsync(); //  Ожидаем доступа
            try
            {
                removed = busy.TryRemove(ticket.Id, out _);
                if (removed)
                {
                    Interlocked.Decrement(ref busyCount);
                    Stat.Completed++;
                    if (logWaitingQueue)
                    {
                        CommonData.LogWarning(logger, $"{Caption}: CompleteAsync - успешно покинул буфер обработки {ticket.Id} busyCount {busyCount}");
                    }
                }
                else
                {
                    if (logWaitingQueue)
                    {
                        CommonData.LogWarning(logger, $"{Caption}: CompleteAsync - невозможно удалить из буфера {ticket.Id} - его там нет busyCount {busyCount}");
                    }
                }
            }
            finally
            {
                busySemaphore.Release();
            }
            try
            {
                if (removed)
                {
                    if (logWaitingQueue)
                    {
                        CommonData.LogInfo(logger, $"{Caption}: Завершена обработка {ticket}");
                    }
                    // Only the call that actually removed the id completes the ticket, so a second
                    // completion for the same id only logs.
                    await ticket.CompleteAsync("Обработка завершена", (logWaitingQueue ? logger : null));
                }
                else
                {
                    if (logWaitingQueue)
                    {
                        CommonData.LogWarning(logger, $"{Caption}: Завершена обработка {ticket.Id} >> {source}, но в буфере его нет");
                    }
                }
            }
            finally
            {
                // Runs in finally, so the freed slot wakes the processor even if completing the
                // ticket throws.
                PullSemaphore($"CompleteAsync {ticket.Id}");
            }
        }


        /// <summary>
        /// Уведомить об завершении обработки объекта в очереди по ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<bool> CompleteAsync(T id, string source = "")
        {
            WaitTicket<T>? ticket = null;
            await busySemaphore.WaitAsync(); //  Ожидаем доступа
            try
            {
                // Same flow as the ticket overload, except that the ticket is taken from busy
                // itself. The result tells whether anything was completed.
                if (busy.TryRemove(id, out ticket))
                {
                    Interlocked.Decrement(ref busyCount);
                    Stat.Completed++;
                    if (logWaitingQueue)
                    {
                        CommonData.LogWarning(logger, $"{Caption}: CompleteAsync - успешно покинул буфер обработки {id} busyCount {busyCount}");

                    }
                }
            }
            finally
            {
                busySemaphore.Release();
            }
            try
            {
                if (ticket != null)
                {
                    if (logWaitingQueue)
                    {
                        CommonData.LogInfo(logger, $"{Caption}: Завершена обработка {ticket} >> {source}");
                    }
                    await ticket.CompleteAsync("Обработка завершена", (logWaitingQueue ? logger : null));
                    return true;
                }
                else
                {
                    if (logWaitingQueue)
                    {
                        // The second lookup only chooses the log text, because the id may have
                        // been admitted again after the removal attempt.
                        if (busy.TryGetValue(id, out ticket))
                            CommonData.LogWarning(logger, $"{Caption}: Завершена обработка {id}, но в буфере его не было, а сейчас есть >> {source}");
                        else
                            CommonData.LogWarning(logger, $"{Caption}: Завершена обработка {id}, но в буфере его не было и нет >> {source}");
                    }
                }
            }
            finally
            {
                PullSemaphore($"CompleteAsync {id}");
            }
            return false;
        }
        /// <summary>
        /// Отменить обработку (async)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task CancelAsync(T id)
        {
            // The ticket is looked up in WaitQueue, not in busy, so a ticket already admitted is
            // not cancelled here.
            var ticket = WaitQueue.FindById(id);
            if (ticket != null)
            {
                if (logWaitingQueue)
                {
                    CommonData.LogInfo(logger, $"{Caption}: Отменена(извне) обработка {ticket}");
                }
                await ticket.CancelAsync("Обработка отменена извне", logger);
            }

            // Called even when no ticket was found, so the processor gets a wake-up whenever
            // tickets are waiting.
            PullSemaphore($"CancelAsync {id}");
        }

        public async Task CancelAsync(Func<WaitTicket<T>, bool> condition)
        {
            // Every matching queued ticket is cancelled in turn; the lazy query is evaluated once
            // by Any and again by foreach.
            var tickets = WaitQueue.Where(ticket => condition(ticket));
            if (tickets.Any())
            {
                foreach (var ticket in tickets)
                {
                    await ticket.CancelAsync("Обработка отменена извне", logger);
                }
            }
            PullSemaphore($"CancelAsyncForCondition");
        }


        /// <summary>
        /// Перенос билетов из очереди в буфер обработки
        /// </summary>
        /// <returns></returns>
        private async Task<(bool activate, int busy, int cancelled, int requeue)> NextQueue()
        {
            // Admits at most 100 tickets per call and stops when the queue is empty or busy
            // reaches the limit, where a MaxBufferSize of 0 counts as 10000. Requeues and
            // cancellations are collected and applied after the loop, so a requeued ticket is not
            // dequeued again in the same pass.
            bool processedAny = false;
            int busy = 0;
            int cancelled = 0;
            int requeue = 0;
            var toRequeue = new List<WaitTicket<T>>();
            var toCancel = new List<(WaitTicket<T> ticket, string reason)>();
            int processed = 0;
            int maxBufferSize = (MaxBufferSize == 0 ? 10000 : MaxBufferSize);

            while (queueCount > 0 && busyCount < maxBufferSize && processed < 100)
            {
                if (!WaitQueue.TryDequeue(out WaitTicket<T>? ticket))
                    break;

                // Decremented only after a successful dequeue, so the counter stays in step with
                // the tickets actually held.
                Interlocked.Decrement(ref queueCount);
                processed++;
                processedAny = true;

                // The checks run in this order: a disposed ticket is dropped silently before any
                // flag is read, and an overdue ticket is cancelled as overdue even if it is also
                // marked skipped.
                if (ticket.Disposed)
                {
                    // Пропускаем отмененные задачи
                    continue;
                }

                // Если уже обработан заместитель
                if (ticket.Instead)
                {
                    CommonData.LogInfo(logger, $"{Caption}: уже был обработан {ticket.Id}");

                    continue;
                }

                // Проверяем, не просрочена ли задача
                if (ticket.Overdue)
                {
                    if (logWaitingQueue)
                        CommonData.LogInfo(logger, $"{Caption}: Будет удален из очереди {ticket} (Просрочен)");

                    toCancel.Add((ticket, "Слишком долго ждет в очереди"));
                    continue;
                }

                // Если отмечена для пропуска - пропускаем
                if (ticket.Skipped)
                {
                    if (!ticket.Instead)
                    {
                        toCancel.Add((ticket, "Дубликаты в очереди. Заменен на более новый"));
                        if (logWaitingQueue)
                        {
                            CommonData.LogInfo(logger, $"{Caption}: Дубликаты в очереди. Заменен на более новый {ticket}");

                        }
                    }

                    continue;
                }
                // A changed ticket may be swapped for the newest queued request with the same id;
                // whichever ticket comes back is the one that tries for the slot.
                if (ticket.Changed)
                {
                    ticket = ChangeTicket(ticket, toRequeue, toCancel);
                    if (logWaitingQueue)
                    {
                        CommonData.LogInfo(logger, $"{Caption}: Попытка добавить в буфер {ticket}");

                    }
                }

                // Пытаемся добавить в busy
                if (await TryAddToBusy(ticket, toRequeue))
                {
                    busy++;
                }
            }
            // Если что-то добавили обратно в очередь

            foreach (var item in toRequeue)
            {
                // Tickets whose id was busy go to the tail, behind newer arrivals, and are counted
                // again.
                WaitQueue.Enqueue(item);
                Interlocked.Increment(ref queueCount);
                requeue++;
            }
            // Обработка отмененных
            foreach (var (ticket, reason) in toCancel)
            {
                // Cancels run after the requeues; each one is counted in Stat.Cancelled and in the
                // returned total.
                await ticket.CancelAsync(reason, logger);
                Stat.Cancelled++;
                cancelled++;
            }
            Stat.QueueSize = queueCount;

            // activate is true whenever a ticket was dequeued, even if none was admitted. A queue
            // that holds only tickets whose id is busy therefore keeps the drain loop cycling with
            // the short pause until that id is completed.
            return (processedAny, busy, cancelled, requeue);
        }

        /// <summary>
        /// Picks the queued ticket with the highest Number for the same id that is not disposed and
        /// has none of the Skipped, Changed or Instead flags. Example: #4 (changed) is dequeued
        /// while #9 for the same id waits; #4 is queued for cancel, older same-id tickets still in
        /// the queue are marked skipped, and #9 is marked as the replacement and admitted now.
        /// </summary>
        private WaitTicket<T> ChangeTicket(WaitTicket<T> ticket, List<WaitTicket<T>> toRequeue, List<(WaitTicket<T> ticket, string reason)> toCancel)
        {
            if (ticket != null)
            {
                // While the id is still in the buffer the replacement is deferred: the ticket keeps
                // Changed, fails TryAddToBusy and goes back to the queue.
                if (busy.ContainsKey(ticket.Id))
                {
                    return ticket;
                }
                // Ищем последний запрос с тем же ID
                WaitTicket<T>? lastTicket = null;
                // Ticket number, not queue position, decides which request is newest.
                foreach (var t in WaitQueue)
                {
                    if (!t.Disposed)
                    {
                        if (t.Id.Equals(ticket.Id) && !t.Skipped && !t.Changed && !t.Instead)
                        {
                            if (lastTicket == null || t.Number > lastTicket.Number)
                            {
                                lastTicket = t;
                            }
                        }
                    }
                }
                if (lastTicket != null)
                {
                    toCancel.Add((ticket, "Дубликаты в очереди. Заменен на более новый"));
                    if (logWaitingQueue)
                    {
                        CommonData.LogInfo(logger, $"{Caption}: 👉 Элемент {ticket} заменен на {lastTicket} ");
                    }
                    // Marking older same-id tickets as skipped makes NextQueue cancel them when
                    // they are dequeued instead of admitting them.
                    foreach (var t in WaitQueue)
                    {
                        if (!t.Disposed)
                        {
                            if (t.Id.Equals(ticket.Id) && !t.Instead && !t.Skipped && t.Number < lastTicket.Number)
                            {
                                t.MarkAsSkipped("Заменен на более новый");
                            }
                        }
                    }
                    // The chosen ticket is still in WaitQueue while it takes the slot now; it is
                    // marked here before being returned to NextQueue.
                    lastTicket.MarkAsReplacement();
                    return lastTicket;
                }
                else
                {
                    if (logWaitingQueue)
                    {
                        CommonData.LogInfo(logger, $"{Caption}: Замена не найдена для {ticket} - будет обработан");
                    }
                }
            }
            // When no newer request exists, MarkAsChanged(false) is called and the ticket itself
            // goes on to TryAddToBusy.
            ticket.MarkAsChanged(false);
            return ticket;
        }

        /// <summary>
        /// Under busySemaphore, TryAdd succeeds only if no ticket with this id is busy. On success
        /// busyCount, Stat and the ticket's BusyAsync are updated before the semaphore is released;
        /// on failure the ticket goes to toRequeue. An exception is logged and reported as false.
        /// </summary>
        private async Task<bool> TryAddToBusy(WaitTicket<T> ticket, List<WaitTicket<T>> toRequeue)
        {
            await busySemaphore.WaitAsync(); //  Ожидаем доступа

            try
            {
                if (busy.TryAdd(ticket.Id, ticket))
                {
                    Interlocked.Increment(ref busyCount);
                    // Overwritten on each admission, so it holds the queue wait, in milliseconds,
                    // of the most recently admitted ticket.
                    Stat.WaitMSec = (long)((DateTime.Now - ticket.StartTime)).TotalMilliseconds;
                    Stat.BusySize = busyCount;
                    Stat.Busy++;
                    await ticket.BusyAsync("Перешел в буфер", logger);
                    if (logWaitingQueue)
                    {
                        CommonData.LogInfo(logger, $"{Caption}: Добавлен в буфер обработки {ticket}");
                    }
                    return true;
                }
                else
                {
                    if (logWaitingQueue)
                    {
                        CommonData.LogInfo(logger, $"{Caption}: НЕ Добавлен в буфер обработки {ticket} - повторно отправляется в очередь");
                    }
                    toRequeue.Add(ticket);
                    return false;
                }
            }
            catch (Exception e)
            {
                CommonData.LogError(logger, $"{Caption}: Ошибка TryAddToBusy {e.Message} - НЕ Добавлен в буфер обработки {ticket}");
                return false;
            }
            finally
            {
                busySemaphore.Release();
            }
        }

        /// <summary>
        /// lifeTimeSec = max(expected + 10, min(1800, agentCount * expected / MaxBufferSize)), with
        /// the division done in double and then truncated. With expected 30: size 100 gives 600,
        /// size 10 gives 6000 capped to 1800, and size 5000 gives 12 raised to 40. A size of 0 uses
        /// expected directly.
        /// </summary>
        private void AccountLifeTime()
        {
            if (MaxBufferSize == 0)
            {
                lifeTimeSec = expectedProcessingTimeSec;
            }
            else
            {
                int max = MaxBufferSize;

                lifeTimeSec = Math.Max(expectedProcessingTimeSec + 10, Math.Min(1800, (int)Math.Truncate((double)agentCount * expectedProcessingTimeSec / max)));
                if (logWaitingQueue)
                {
                    var descr = $"Max({expectedProcessingTimeSec + 10}, Min(180, {agentCount} * {expectedProcessingTimeSec} / {max}))";
                    CommonData.LogInfo(logger, $"{Caption}: AccountLifeTime (sec): {lifeTimeSec} = {descr}");
                }
            }
        }

        public int QueueCount
        {
            get => queueCount;
        }

        public int BusyCount
        {
            get => busyCount;
        }

        /// <summary>
        /// Runs under bufferSizeLocker. A value of 0 switches to unlimited, and NextQueue then
        /// checks against 10000; any other new value replaces the limit. The timestamp and lifetime
        /// are refreshed in every case, while tickets already created keep the lifetime they were
        /// constructed with. Lowering the limit evicts nothing, and admission simply pauses until
        /// busyCount falls below it.
        /// </summary>
        public void ChangeBufferSize(int bufferSize, bool officially = false)
        {
            lock (bufferSizeLocker)
            {
                if (bufferSize == 0)
                {
                    MaxBufferSize = 0; // Неограничено
                    CommonData.LogWarning(logger, Caption + $": Размер буфера НЕ ОГРАНИЧЕН!");
                }
                else if (MaxBufferSize != bufferSize)
                {
                    MaxBufferSize = bufferSize;
                    CommonData.LogWarning(logger, $"{Caption}: Размер буфера изменен на {MaxBufferSize}");
                }
                BufferSizeTime = DateTime.Now;
                AccountLifeTime();
            }
        }

        private SimpleTimer? overdueTimer;
        private void OnOverdueTimer()
        {
            // Runs the sweep on the thread pool so the timer callback returns at once.
            Task.Run(async () => await CheckupOverdue());
        }
        private async Task CheckupOverdue()
        {
            // Holds busySemaphore for the whole sweep, so no admission or completion interleaves
            // with it. Keys are collected first and removed in a second loop, with TryRemove still
            // guarding each key. Slots freed here are filled once something next calls
            // PullSemaphore.
            await busySemaphore.WaitAsync();
            try
            {
                // Выявляем просроченные элементы
                List<T> overdueItems = new List<T>();
                foreach (var item in busy)
                {
                    if (item.Value.Overdue)
                    {
                        overdueItems.Add(item.Key);
                    }
                }

                // Отменяем просроченные элементы
                foreach (var key in overdueItems)
                {
                    if (busy.TryRemove(key, out WaitTicket<T>? ticket))
                    {
                        Interlocked.Decrement(ref busyCount);
                        if (logWaitingQueue)
                        {
                            CommonData.LogInfo(logger, $"{Caption}: Элемент {ticket} просрочен => покинул Busy");
                        }

                        // The cancel reason includes the ticket's Source. Stat.Completed is not
                        // touched, so overdue tickets count only as cancelled.
                        await ticket.CancelAsync("Просрочен (этап - выполнение " + ticket.Source + ")", (logWaitingQueue ? logger : null));
                        Stat.Cancelled++;
                    }
                }
            }
            finally
            {
                busySemaphore.Release();
            }
        }

        /// <summary>
        /// Статистика по очереди
        /// </summary>
        private void OnQueueStatTimer()
        {
            // Only logs, and with both flags off a tick does nothing.
            if (logWaitingQueue)
            {
                CommonData.LogInfo(logger, $"{Caption}: Статистика очереди обработки: " + Stat.GetInfo());

            }
            if (logNextQueue)
            {
                CommonData.LogInfo(logger, $"{Caption}: queueProcessorSemaphore {(queueProcessorSemaphore.CurrentCount > 0 ? "free" : "busy")}. Stat: " + Stat.GetInfo());
            }
        }

        public override string ToString()
        {
            string busyStr = "";
            // These local counters shadow the fields of the same name, so building the text leaves
            // busyCount and queueCount untouched. Each list is cut off with "...." after 17
            // entries, and a trailing "-" marks a changed or skipped ticket.
            int busyCount = 0;
            foreach (var code in busy)
            {
                busyStr += $" {code.Value}" + (code.Value.Changed || code.Value.Skipped ? "-" : "");
                if (busyCount++ > 15)
                {
                    busyStr += "....";
                    break;
                }
            }
            string queueStr = "";
            int queueCount = 0;
            foreach (var code in WaitQueue)
            {
                queueStr += $" {code}" + (code.Changed || code.Skipped ? "-" : "");
                if (queueCount++ > 15)
                {
                    queueStr += "....";
                    break;
                }
            }

            return $" Busy: {busyStr} Queue: {queueStr}";
        }
        public void Dispose()
        {
            // _disposed is set first so the loop condition fails. The tokens are cancelled and the
            // processor semaphore is released to wake a waiting loop, all before anything is
            // disposed in finally.
            _disposed = true;
            try
            {
                disposeCts.Cancel();
                queueProcessorCts.Cancel();
                queueProcessorSemaphore.Release();
            }
            finally
            {
                disposeCts.Dispose();
                queueProcessorCts.Dispose();
                busySemaphore.Dispose();
                queueProcessorSemaphore.Dispose();
                queueTimer?.Stop("");
                overdueTimer?.Stop("");
                statTimer?.Stop("");
            }
        }
    }
}
