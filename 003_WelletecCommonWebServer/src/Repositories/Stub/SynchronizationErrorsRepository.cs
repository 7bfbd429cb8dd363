/*
 * Reports that no synchronization errors exist: both list reads return a new empty list,
 * ReadByQueueAsync returns null, and both counts return zero, whatever queue name or timestamp is
 * passed. No state is kept, so results never change between calls.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories.Stub;

/// <summary>
/// Реализация репозитория ошибок синхронизации учетной системы.
/// </summary>
internal partial class SynchronizationErrorsRepository() : ISynchronizationErrorsRepository
{
    /// <inheritdoc/>
    public Task<List<SynchronizationError>> ReadAllAsync(CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<SynchronizationError>());
    }
    /// <inheritdoc/>
    public Task<List<SynchronizationError>> ReadAllByQueueAsync(string queue, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<SynchronizationError>());
    }
    /// <inheritdoc/>
    public Task<SynchronizationError?> ReadByQueueAsync(string queue, DateTime timestamp, CancellationToken cancellationToken)
    {
        return Task.FromResult<SynchronizationError?>(null);
    }
    /// <inheritdoc/>
    public Task<long> ReadCountAsync(CancellationToken cancellationToken)
    {
        // The count of zero agrees with ReadAllAsync returning an empty list.
        return Task.FromResult(0L);
    }
    /// <inheritdoc/>
    public Task<long> ReadCountByQueueAsync(string queue, CancellationToken cancellationToken)
    {
        return Task.FromResult(0L);
    }
}
