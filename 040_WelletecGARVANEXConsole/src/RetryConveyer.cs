/*
 * Runs asynchronous operations that return OperationResult on a fixed pool of background workers
 * that share one bounded channel, and retries the failures that ask for it. Enqueue wraps an
 * operation with its retry settings and writes it to the channel without waiting. Each worker
 * takes an item, waits out the item's delay on retries, and runs the operation. It then either
 * reports the result or writes a new item back to the end of the same channel, with the next
 * attempt number and a doubled delay. The final result, whether success or failure, goes to
 * onComplete, while exceptions and a full queue go to onError.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System.Threading.Channels;

namespace Welletec.GARVANEX.Console
{
    public class RetryConveyer : IDisposable
    {
        /// <summary>
        /// Enqueue and every worker share this channel. Workers both read from it and write retries
        /// into it, which is why it has several readers and several writers.
        /// </summary>
        private readonly Channel<RetryItem> _channel;
        /// <summary>
        /// Dispose cancels this token. That stops channel reads and any delay a worker is waiting
        /// on.
        /// </summary>
        private readonly CancellationTokenSource _cts = new();
        private readonly List<Task> _workers = new();
        private readonly ILogger _logger;

        // Настройки по умолчанию
        private readonly int _defaultMaxRetries;
        private readonly TimeSpan _defaultInitialDelay;
        private readonly TimeSpan _defaultMaxDelay;
        private bool _disposed = false;
        /// <summary>
        /// Workers start here, one loop per unit of maxConcurrency. At most that many operations
        /// run at once, and a retry's waiting time counts against that limit.
        /// </summary>
        public RetryConveyer(
            int maxConcurrency = 5,
            int queueCapacity = 1000,
            int defaultMaxRetries = 3,
            TimeSpan? defaultInitialDelay = null,
            TimeSpan? defaultMaxDelay = null,
            ILoggerFactory? loggerFactory = null)
        {
            _defaultMaxRetries = defaultMaxRetries;
            _defaultInitialDelay = defaultInitialDelay ?? TimeSpan.FromSeconds(1);
            _defaultMaxDelay = defaultMaxDelay ?? TimeSpan.FromSeconds(30);
            _logger = loggerFactory?.CreateLogger<RetryConveyer>()
                      ?? NullLogger<RetryConveyer>.Instance;

            // FullMode Wait affects only asynchronous writes. The TryWrite calls here return false
            // at once when queueCapacity items are already queued.
            var options = new BoundedChannelOptions(queueCapacity)
            {
                FullMode = BoundedChannelFullMode.Wait,
                SingleWriter = false,
                SingleReader = false
            };

            _channel = Channel.CreateBounded<RetryItem>(options);

            for (int i = 0; i < maxConcurrency; i++)
            {
                // The copy gives each lambda its own number, because a for-loop variable is shared
                // across iterations.
                var workerId = i;
                _workers.Add(Task.Run(() => WorkerAsync(workerId)));
            }

            _logger.LogInformation("RetryConveyer запущен");
        }

        /// <summary>
        /// Ставит операцию в очередь с настраиваемыми параметрами повторов.
        /// </summary>
        /// <param name="operation">Операция, возвращающая OperationResult</param>
        /// <param name="onComplete">Обработчик успешного завершения или финальной ошибки</param>
        /// <param name="onError">Обработчик исключений</param>
        /// <param name="operationName">Имя операции для логов</param>
        /// <param name="maxRetries">Макс. количество повторов (если не указано — используется значение по умолчанию)</param>
        /// <param name="initialDelay">Задержка перед первым повтором (по умолчанию)</param>
        /// <param name="maxDelay">Максимальная задержка между повторами (по умолчанию)</param>
        public void Enqueue(
            Func<Task<OperationResult>> operation,
            Action<OperationResult>? onComplete = null,
            Action<Exception>? onError = null,
            string operationName = "unknown",
            int? maxRetries = null,
            TimeSpan? initialDelay = null,
            TimeSpan? maxDelay = null)
        {
            // Attempt starts at 1, so the first run has no delay. CurrentDelay starts at the
            // initial delay and is doubled before it is first waited on.
            var item = new RetryItem
            {
                Id = Guid.NewGuid().ToString(),
                OperationName = operationName,
                Operation = operation,
                OnComplete = onComplete,
                OnError = onError,
                MaxRetries = maxRetries ?? _defaultMaxRetries,
                CurrentDelay = initialDelay ?? _defaultInitialDelay,
                InitialDelay = initialDelay ?? _defaultInitialDelay,
                MaxDelay = maxDelay ?? _defaultMaxDelay,
                Attempt = 1
            };

            // This never blocks the caller. A full queue rejects the item and reports it through
            // onError, not onComplete.
            if (!_channel.Writer.TryWrite(item))
            {
                CommonData.LogWarning(_logger, $"Очередь переполнена, операция {operationName} отклонена");
                onError?.Invoke(new Exception("Queue is full"));
            }
        }

        private async Task WorkerAsync(int workerId)
        {
            // The loop ends when the channel is completed and empty, or with an exception once the
            // token is cancelled.
            await foreach (var item in _channel.Reader.ReadAllAsync(_cts.Token))
            {
                try
                {
                    _logger.LogDebug("Воркер {WorkerId}: попытка {Attempt}/{MaxRetries} для {OperationName}",
                        workerId, item.Attempt, item.MaxRetries, item.OperationName);

                    // A retry waits inside the worker after it has been dequeued, so the wait
                    // holds one worker slot. With the defaults, attempt 2 waits 2 s and attempt 3
                    // waits 4 s.
                    if (item.Attempt > 1)
                    {
                        await Task.Delay(item.CurrentDelay, _cts.Token);
                    }

                    // An exception thrown here is not retried. It goes to the catch below and then
                    // to OnError.
                    var result = await item.Operation();

                    if (result.IsSuccess)
                    {
                        _logger.LogInformation("✅ Успех после {Attempt} попыток: {OperationName}", item.Attempt, item.OperationName);
                        item.OnComplete?.Invoke(result);
                    }
                    else if (!result.ShouldRetry || item.Attempt >= item.MaxRetries)
                    {
                        // A result that does not ask for a retry is final, and so is one whose
                        // attempt has reached MaxRetries. With the default of 3, the third failure
                        // stops, so MaxRetries counts all runs, not only the repeats.
                        _logger.LogError("❌ Окончательная ошибка после {Attempt} попыток: {OperationName}, Error={ErrorMessage}",
                            item.Attempt, item.OperationName, result.ErrorMessage);
                        // Final failures go to the same callback as success, with the failed
                        // result, so a handler tells them apart by IsSuccess.
                        item.OnComplete?.Invoke(result);
                    }
                    else
                    {
                        // Готовим следующий повтор
                        var nextDelay = TimeSpan.FromMilliseconds(Math.Min(item.CurrentDelay.TotalMilliseconds * 2, item.MaxDelay.TotalMilliseconds));

                        // The delay doubles from CurrentDelay and is capped at MaxDelay. From 1 s
                        // with a 30 s cap, later attempts wait 2, 4, 8, 16 and then 30 s. The
                        // retry keeps the same Id.
                        var nextItem = new RetryItem
                        {
                            Id = item.Id,
                            OperationName = item.OperationName,
                            Operation = item.Operation,
                            OnComplete = item.OnComplete,
                            OnError = item.OnError,
                            MaxRetries = item.MaxRetries, // ← сохраняем
                            CurrentDelay = nextDelay,     // ← экспоненциальная задержка
                            InitialDelay = item.InitialDelay, // ← базовая задержка (может не меняться)
                            MaxDelay = item.MaxDelay,     // ← ограничение
                            Attempt = item.Attempt + 1
                        };

                        _logger.LogWarning("⚠️ Попытка {Attempt} не удалась для {OperationName}, следующая через {Delay} сек",
                            item.Attempt, item.OperationName, nextDelay.TotalSeconds);

                        // The retry goes to the back of the same queue, behind newer work. If the
                        // queue is full, the operation ends here and OnError is called, with no
                        // call to OnComplete.
                        if (!_channel.Writer.TryWrite(nextItem))
                        {
                            _logger.LogError("❌ Очередь переполнена, невозможно поставить на повтор {OperationName} (попытка {Attempt})",
                                item.OperationName, item.Attempt);
                            item.OnError?.Invoke(new Exception($"Retry queue is full, operation {item.OperationName} failed after {item.Attempt} attempts"));
                        }
                        else
                        {
                            _logger.LogWarning("⚠️ Попытка {Attempt} не удалась для {OperationName}, следующая через {Delay} сек (поставлена в очередь)",
                                item.Attempt, item.OperationName, nextDelay.TotalSeconds);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // This also catches exceptions thrown by OnComplete and a delay cancelled by
                    // Dispose, so those reach OnError as well.
                    _logger.LogError(ex, "Ошибка в воркере {WorkerId}", workerId);
                    item.OnError?.Invoke(ex);
                }
            }
        }

        /// <summary>
        /// Completing the writer makes later TryWrite calls return false, so Enqueue and pending
        /// retries report a full queue through onError. Cancelling the token then stops waiting
        /// reads and delays.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;

            _disposed = true;

            _channel.Writer.TryComplete();
            _cts.Cancel();
            _cts.Dispose();
        }

        /// <summary>
        /// One queued attempt. A retry is a new instance with the same Id, callbacks and limits, a
        /// higher Attempt and the next delay. InitialDelay is carried along, but only CurrentDelay
        /// is waited on.
        /// </summary>
        private class RetryItem
        {
            public required string Id { get; set; }
            public required string OperationName { get; set; }
            public required Func<Task<OperationResult>> Operation { get; set; }
            public Action<OperationResult>? OnComplete { get; set; }
            public Action<Exception>? OnError { get; set; }

            public required int MaxRetries { get; set; }
            public required TimeSpan CurrentDelay { get; set; }
            public required TimeSpan InitialDelay { get; set; }
            public required TimeSpan MaxDelay { get; set; }
            public required int Attempt { get; set; }
        }
    }
}
