/*
 * Runs a handler for each occurrence of an external static event, limiting how many run at once
 * through a semaphore pool sized at construction. Each occurrence gets a token linked to one
 * shared cancellation source, enters the pool, then does a simulated delay. A shared counter
 * tracks handlers in flight. Dispose unsubscribes, cancels the shared source, polls that counter
 * for up to five seconds, and only then disposes the source and the pool.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Common.Regulator
{
    public class EventProcessorWithSemaphores : IDisposable
    {
        /// <summary>
        /// One pool shared by every handler call. Its size is the constructor argument, and it is
        /// disposed last in Dispose.
        /// </summary>
        private readonly SemaphorePoolExt _semaphoreManager;
        /// <summary>
        /// Cancelling this source in Dispose reaches every per-event linked token and the
        /// alternative handler, which uses its token directly.
        /// </summary>
        private readonly CancellationTokenSource _globalCts;
        private bool _disposed;
        /// <summary>
        /// Changed only through Interlocked in the handlers. WaitForCompletionAsync polls it and
        /// PrintStats prints it.
        /// </summary>
        private int _activeOperations;

        public EventProcessorWithSemaphores(int maxConcurrentOperations)
        {
            _semaphoreManager = new SemaphorePoolExt(maxConcurrentOperations);
            _globalCts = new CancellationTokenSource();

            // Подписываемся на событие
            SomeExternalEventSource.EventOccurred += OnEventOccurredAsync;
        }

        /// <summary>
        /// The handler is async void, so no exception can reach the event raiser. Cancellation and
        /// all other errors are therefore caught here.
        /// </summary>
        private async void OnEventOccurredAsync(object sender, EventArgs e)
        {
            // Stops new work from starting once Dispose has begun or the shared source is
            // cancelled.
            if (_disposed || _globalCts.IsCancellationRequested) return;

            // Создаем связанный источник токена для этой операции
            var operationCts = CancellationTokenSource.CreateLinkedTokenSource(_globalCts.Token);

            try
            {
                // Counted before waiting on the pool. Handlers still queued for a slot therefore
                // also delay WaitForCompletionAsync.
                Interlocked.Increment(ref _activeOperations);

                // Мягкий вход в семафор с возможностью отмены
                if (!await _semaphoreManager.TryAcquireAsync(-1, operationCts.Token)
                                          .ConfigureAwait(false) ||
                    operationCts.Token.IsCancellationRequested)
                {
                    return;
                }

                // Обработка события
                await ProcessEventWithSemaphoreAsync(sender, e, operationCts.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Нормальная отмена - игнорируем
            }
            catch (Exception ex)
            {
                // Логируем неожиданные ошибки, но не падаем
                Console.WriteLine($"Ошибка обработки события: {ex.Message}");
            }
            finally
            {
                if (!operationCts.Token.IsCancellationRequested)
                {
                    _semaphoreManager.Release();
                }
                // The decrement and the disposal of the linked source run on every path, including
                // early return and exceptions.
                Interlocked.Decrement(ref _activeOperations);
                operationCts.Dispose();
            }
        }

        private async Task ProcessEventWithSemaphoreAsync(object sender, EventArgs e,
                                                        CancellationToken cancellationToken)
        {
            // Проверяем отмену перед длительными операциями
            cancellationToken.ThrowIfCancellationRequested();

            // Имитация работы
            await Task.Delay(100, cancellationToken).ConfigureAwait(false);

            // The printed count also includes handlers still waiting for a pool slot.
            Console.WriteLine($"Обработано событие. Активных операций: {_activeOperations}");
        }

        // Альтернативный вариант с using для автоматического освобождения
        private async void OnEventOccurredAlternativeAsync(object sender, EventArgs e)
        {
            if (_disposed) return;

            try
            {
                // Используем using - семафор автоматически освободится
                using (await _semaphoreManager.UseSemaphoreAsync(_globalCts.Token)
                                             .ConfigureAwait(false))
                {
                    // Проверяем токен один раз перед работой
                    if (_globalCts.Token.IsCancellationRequested)
                        return;

                    // Here the count rises only after the pool is entered. Handlers waiting for a
                    // slot are therefore not counted, unlike in OnEventOccurredAsync.
                    Interlocked.Increment(ref _activeOperations);

                    try
                    {
                        await Task.Delay(200, _globalCts.Token).ConfigureAwait(false);
                        Console.WriteLine("Событие обработано");
                    }
                    finally
                    {
                        Interlocked.Decrement(ref _activeOperations);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Отмена - нормально
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Ошибка: {ex.Message}");
            }
        }

        // Метод для ожидания завершения всех операций
        public async Task WaitForCompletionAsync(TimeSpan timeout)
        {
            // When the timeout elapses, this token cancels the delay below, and the resulting
            // exception ends the wait quietly.
            using var waitCts = new CancellationTokenSource(timeout);
            var token = waitCts.Token;

            try
            {
                // Polls every 50 ms. With a 5 s timeout, that is about 100 checks before giving
                // up.
                while (_activeOperations > 0 && !token.IsCancellationRequested)
                {
                    await Task.Delay(50, token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
                // Таймаут - нормально
            }
        }

        // Очистка ресурсов с корректным завершением
        public void Dispose()
        {
            if (_disposed) return;

            // Set before unsubscribing and cancelling, so any handler invoked during shutdown
            // returns at its first check.
            _disposed = true;

            // Отписываемся от события
            SomeExternalEventSource.EventOccurred -= OnEventOccurredAsync;

            // Отменяем все операции
            _globalCts.Cancel();

            // Ждем завершения операций с таймаутом
            try
            {
                // Blocks the calling thread for up to 5 s. The sources and pool are disposed only
                // after this wait, so handlers still finishing can use them.
                WaitForCompletionAsync(TimeSpan.FromSeconds(5)).Wait();
            }
            catch
            {
                // Игнорируем таймаут при освобождении
            }

            _globalCts.Dispose();
            _semaphoreManager.Dispose();

            // Prevents the finalizer from running Dispose again after an explicit call.
            GC.SuppressFinalize(this);
        }

        // Дополнительный метод для отладки
        public void PrintStats()
        {
            Console.WriteLine($"Активных операций: {_activeOperations}");
            Console.WriteLine($"Доступно семафоров: {_semaphoreManager.AvailableCount}");
        }

        // Финализатор (на случай забытого Dispose)
        ~EventProcessorWithSemaphores()
        {
            Dispose();
        }
    }
}
