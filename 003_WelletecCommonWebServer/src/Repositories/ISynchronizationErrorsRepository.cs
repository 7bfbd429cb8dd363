/*
 * Declares asynchronous storage for SynchronizationError records grouped by a queue name: create,
 * list all or per queue, count all or per queue as a long, and delete all or per queue.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories;

public interface ISynchronizationErrorsRepository
{
    Task CreateAsync(SynchronizationError error, CancellationToken cancellationToken);
    Task<List<SynchronizationError>> ReadAllAsync(CancellationToken cancellationToken);
    Task<List<SynchronizationError>> ReadAllByQueueAsync(string queue, CancellationToken cancellationToken);
    /// <summary>
    /// Picks out a single error by queue name together with its DateTime timestamp.
    /// </summary>
    Task<SynchronizationError> ReadByQueueAsync(string queue, DateTime timestamp, CancellationToken cancellationToken);
    Task<long> ReadCountAsync(CancellationToken cancellationToken);
    Task<long> ReadCountByQueueAsync(string queue, CancellationToken cancellationToken);
    Task DeleteAllAsync(CancellationToken cancellationToken);
    Task DeleteByQueueAsync(string queue, CancellationToken cancellationToken);
}
