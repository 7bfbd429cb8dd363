/*
 * Stores synchronization errors grouped by a queue name string: errors can be created, listed,
 * counted and deleted either globally or for one queue.
 */
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories;

public interface ISynchronizationErrorsRepository
{
    Task CreateAsync(SynchronizationError error, CancellationToken cancellationToken);
    Task<List<SynchronizationError>> ReadAllAsync(CancellationToken cancellationToken);
    Task<List<SynchronizationError>> ReadAllByQueueAsync(string queue, CancellationToken cancellationToken);
    /// <summary>
    /// Picks one error by queue name plus its DateTime timestamp; the nullable result allows for no
    /// match, and the count methods below return long.
    /// </summary>
    Task<SynchronizationError?> ReadByQueueAsync(string queue, DateTime timestamp, CancellationToken cancellationToken);
    Task<long> ReadCountAsync(CancellationToken cancellationToken);
    Task<long> ReadCountByQueueAsync(string queue, CancellationToken cancellationToken);
    Task DeleteAllAsync(CancellationToken cancellationToken);
    Task DeleteByQueueAsync(string queue, CancellationToken cancellationToken);
}
