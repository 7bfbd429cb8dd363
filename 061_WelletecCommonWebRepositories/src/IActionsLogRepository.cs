using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories;

/// <summary>
/// Interface of the ActionsLog repository
/// </summary>
public interface IActionsLogRepository
{
    /// <summary>
    /// Invokes create actions log entry action.
    /// </summary>
    /// <param name="entry">Actions log entry</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the task result</returns>
    Task CreateAsync(ActionsLogEntry entry, CancellationToken cancellationToken = default);

    /// <summary>
    /// Invokes read actions log entries count action.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the actions log entries count</returns>
    Task<long> ReadCountAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Invokes read actions log entries count action.
    /// </summary>
    /// <param name="filter">Actions log filter</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the actions log entries count</returns>
    Task<long> ReadCountByFilterAsync(ActionsLogFilter filter, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes read all actions log entries action.
    /// </summary>
    /// <param name="count">Count</param>
    /// <param name="page">Page</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the list of actions log entries</returns>
    Task<List<ActionsLogEntry>> ReadAllAsync(int count, int page, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes read all actions log entries by filter action.
    /// </summary>
    /// <param name="filter">Actions log filter</param>
    /// <param name="count">Count</param>
    /// <param name="page">Page</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the list of actions log entries</returns>
    Task<List<ActionsLogEntry>> ReadAllByFilterAsync(ActionsLogFilter filter, int count, int page, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes read last action log entry by filter action.
    /// </summary>
    /// <param name="filter">Actions log filter</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the actions log entry</returns>
    Task<ActionsLogEntry?> ReadLastByFilterAsync(ActionsLogFilter filter, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes read all actions log entries iterable action.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the list of actions log entries</returns>
    IAsyncEnumerable<ActionsLogEntry> ReadAllIterableAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Invokes read all actions log entries iterable by filter action.
    /// </summary>
    /// <param name="filter">Actions log filter</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the list of actions log entries</returns>
    IAsyncEnumerable<ActionsLogEntry> ReadAllIterableByFilterAsync(ActionsLogFilter filter, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes delete actions log entries action.
    /// </summary>
    /// <param name="filter">Actions log filter</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the task result</returns>
    Task DeleteByFilterAsync(ActionsLogFilter filter, CancellationToken cancellationToken);
}
