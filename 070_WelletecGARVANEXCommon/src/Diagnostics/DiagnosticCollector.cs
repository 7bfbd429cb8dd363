/*
 * Collects a bounded series of diagnostic snapshots on a timer. Start resets the count and file
 * list, links the caller's token, and schedules CollectMetrics to run at once and then every
 * interval. Each tick asks the provider for a snapshot, has the provider write it to a text file,
 * records the returned path under the lock, and raises SnapshotCollected. When the count reaches
 * the maximum or the token is cancelled, CompleteCollection pauses the timer and raises
 * SnapshotsCollected with a copy of the paths. Stop and Dispose remove the timer and cancel the
 * linked source.
 */
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Common.Diagnostics;

public class DiagnosticCollector : IDisposable
{
    private readonly ILogger _logger;
    private readonly DiagnosticProviderBase _provider;
    private Timer? _collectTimer;
    /// <summary>
    /// Incremented with Interlocked on timer threads and reset under _lock in Start, so it counts
    /// attempted ticks, not saved files.
    /// </summary>
    private int _collectCount;
    private readonly int _maxCollects;
    private readonly TimeSpan _interval;
    private readonly string _prefix;
    /// <summary>
    /// Taken from _linkedCts, so it reports both cancellation by the caller and cancellation by
    /// Stop.
    /// </summary>
    private CancellationToken _collectToken;
    private CancellationTokenSource? _linkedCts;
    /// <summary>
    /// Shared between timer callbacks and GetCollectedFiles, so every access goes through _lock.
    /// </summary>
    private readonly List<string> _shapshotFiles = [];
    private readonly object _lock = new();
    private bool _isDisposed;

    /// <summary>
    /// With the defaults, the first tick fires at time zero and one tick fires each minute after
    /// it. The tenth snapshot therefore lands about nine minutes after Start and completes the run.
    /// </summary>
    public DiagnosticCollector(
        ILogger logger,
        DiagnosticProviderBase provider,
        TimeSpan? interval = null,
        string prefix = "app",
        int maxCollects = 10)
    {
        _logger = logger;
        _prefix = prefix;
        _provider = provider;
        _interval = interval ?? TimeSpan.FromMinutes(1);
        _maxCollects = maxCollects;
    }

    public event EventHandler<DiagnosticSnapshot>? SnapshotCollected;
    public event EventHandler<List<string>>? SnapshotsCollected;

    /// <summary>
    /// Запускает сбор диагностики
    /// </summary>
    /// <param name="cancellationToken">Токен отмены</param>
    public void Start(CancellationToken cancellationToken)
    {
        // Calling Stop first means a repeated Start does not leave an earlier timer firing, and it
        // cancels the earlier linked source.
        Stop();
        lock (_lock)
        {
            _shapshotFiles.Clear();
            _collectCount = 0;
        }
        // A linked source lets Stop cancel this run without touching the caller's token, while
        // cancellation by the caller still reaches the ticks.
        _linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        _collectToken = _linkedCts.Token;
        // A due time of zero takes the first snapshot immediately on a thread-pool thread, not
        // after one full interval.
        _collectTimer = new Timer(CollectMetrics, null, TimeSpan.Zero, _interval);
        _logger?.LogInformation("📊 Диагностика запущена. Интервал: {Interval} мин, Максимум: {Max} снимков",
            _interval.TotalMinutes, _maxCollects);
    }

    /// <summary>
    /// Останавливает сбор диагностики
    /// </summary>
    public void Stop()
    {
        try
        {
            // Setting both times to Infinite before disposing stops further callbacks. A callback
            // that is already running can still finish.
            _collectTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            _collectTimer?.Dispose();
            _collectTimer = null;
            // The property pattern skips the call when the source is null or has already been
            // cancelled.
            if (_linkedCts is {IsCancellationRequested: false})
            {
                _linkedCts.Cancel();
            }
            _logger?.LogDebug("🛑 Диагностика остановлена");
        }
        catch (Exception ex)
        {
            _logger?.LogWarning(ex, "Ошибка при остановке диагностики");
        }
    }

    /// <summary>
    /// Получает список созданных файлов с диагностикой
    /// </summary>
    /// <returns>Копия списка файлов</returns>
    public List<string> GetCollectedFiles()
    {
        lock (_lock)
        {
            // The spread makes a new list, so callers can enumerate it while ticks keep adding
            // paths.
            return [.. _shapshotFiles];
        }
    }

    /// <summary>
    /// Метод сбора диагностики (для Timer)
    /// </summary>
    private void CollectMetrics(object? state)
    {
        // When cancellation arrives between ticks, the next tick still reports completion through
        // CompleteCollection rather than exiting silently.
        if (_collectToken.IsCancellationRequested)
        {
            _logger?.LogDebug("⏹️ Сбор диагностики отменен (токен)");
            CompleteCollection();
            return;
        }
        try
        {
            // The increment comes before the provider call, so a tick that throws still counts
            // toward the maximum.
            Interlocked.Increment(ref _collectCount);
            var snapshot = _provider.GetSnapshot();
            var filePath = _provider.ExportSnapshotToTextAndSave(snapshot, _prefix);

            #region Снимок
            // A null or empty path from the provider is not recorded, so the file list can be
            // shorter than the count.
            if (!string.IsNullOrEmpty(filePath))
            {
                lock (_lock)
                {
                    _shapshotFiles.Add(filePath);
                }
            }
            _logger?.LogInformation(
                "📸 Снимок {Count}/{Max}: Каналов={Channels}, TCP={Tcp}, Потоков={Threads}, Память={Memory}MB",
                _collectCount, _maxCollects, 
                snapshot.GrpcChannelCount, snapshot.TcpConnections, 
                snapshot.Process?.ThreadCount ?? 0, 
                snapshot.Process?.WorkingSetMB ?? 0);

            SnapshotCollected?.Invoke(this, snapshot);

            // With maxCollects 10, the tenth successful tick sees a count of 10 and finishes the
            // run. A cancellation observed here finishes it early.
            if (_collectCount >= _maxCollects || _collectToken.IsCancellationRequested)
            {
                CompleteCollection();
            }
            #endregion
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "❌ Ошибка при сборе диагностической информации");
        }
    }

    /// <summary>
    /// Завершает сбор диагностики
    /// </summary>
    private void CompleteCollection()
    {
        try
        {
            // The timer is only paused here. It stays allocated until Stop or Dispose releases it.
            _collectTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            var files = GetCollectedFiles();
            _logger?.LogInformation("✅ Диагностика завершена. Собрано {Count} снимков, файлов: {FilesCount}",
                _collectCount, files.Count);
            SnapshotsCollected?.Invoke(this, files);
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "❌ Ошибка при завершении сбора диагностики");
        }
    }

    /// <summary>
    /// Освобождает ресурсы
    /// </summary>
    public void Dispose()
    {
        // A repeated Dispose does nothing once the first call has completed.
        if (_isDisposed) return;
        try
        {
            Stop();
            _linkedCts?.Dispose();
            _linkedCts = null;
            _isDisposed = true;
        }
        catch (Exception ex)
        {
            _logger?.LogWarning(ex, "Ошибка при Dispose DiagnosticCollector");
        }
    }

    /// <summary>
    /// Проверяет снимок на логические аномалии (информационно)
    /// </summary>
    private void CheckAnomalies(DiagnosticSnapshot snapshot)
    {
        // Both conditions must hold. For example, 1200 channels over 100 TCP connections gives a
        // ratio of 12, which triggers the warning, while 1200 channels over 200 connections gives
        // 6, which does not.
        if (snapshot.GrpcChannelCount > 1000 && snapshot.ChannelsPerConnection > 10)
        {
            _logger?.LogWarning(
                "⚠️ УТЕЧКА gRPC-КАНАЛОВ: Channels={Channels}, TCP={Tcp}, Ratio={Ratio:F1}",
                snapshot.GrpcChannelCount, snapshot.TcpConnections, snapshot.ChannelsPerConnection);
        }
        // A null ThreadPool makes the lifted comparison false, so no warning is logged and no
        // dereference happens.
        if (snapshot.ThreadPool?.AvailableWorkerThreads < 10)
        {
            _logger?.LogWarning(
                "⚠️ ИСТОЩЕНИЕ ПУЛА ПОТОКОВ: Available={Available}, Used={Used}, Util={Util}%",
                snapshot.ThreadPool.AvailableWorkerThreads,
                snapshot.ThreadPool.UsedWorkerThreads,
                snapshot.ThreadPool.WorkerUtilizationPercent);
        }
        // A null Gc likewise skips the check. Otherwise the warning fires from the eleventh gen-2
        // collection.
        if (snapshot.Gc?.Gen2Collections > 10)
        {
            _logger?.LogWarning(
                "⚠️ ЧАСТЫЕ СБОРКИ GC: Gen2={Gen2}, Gen1={Gen1}, Gen0={Gen0}",
                snapshot.Gc.Gen2Collections, snapshot.Gc.Gen1Collections, snapshot.Gc.Gen0Collections);
        }
    }
}
