/*
 * Writes action log entries to the console and stores nothing. CreateAsync prints each entry as
 * one tab-separated line, while every read reports an empty log (zero counts, empty lists, a null
 * last entry) and delete and export do nothing.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories.Stub;

internal class ActionsLogRepository : IActionsLogRepository
{
    public ActionsLogRepository()
    {
    }

    public Task CreateAsync(ActionsLogEntry entry, CancellationToken cancellationToken)
    {
        // Field order: timestamp, user id in hyphenated "D" form or empty when absent, action as
        // its integer value, Succeed or Failure, then the request and response text.
        var values = new List<string>()
        {
            entry.Timestamp.ToString(),
            entry.UserId.HasValue ? entry.UserId.Value.ToString("D") : string.Empty,
            ((int)entry.Action).ToString(),
            entry.IsSucceed ? "Succeed" : "Failure",
            entry.Request,
            entry.Response
        };
        Console.WriteLine(string.Join('\t', values));

        return Task.CompletedTask;
    }

    public Task<long> ReadCountAsync(CancellationToken cancellationToken)
    {
        return Task.FromResult(0L);
    }

    public Task<long> ReadCountByFilterAsync(ActionsLogFilter filter, CancellationToken cancellationToken)
    {
        return Task.FromResult(0L);
    }

    public Task<List<ActionsLogEntry>> ReadAllAsync(int count, int page, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<ActionsLogEntry>());
    }

    public Task<List<ActionsLogEntry>> ReadAllByFilterAsync(ActionsLogFilter filter,
        int count, int page, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<ActionsLogEntry>());
    }

    /// <summary>
    /// Returns null, so callers see no earlier matching entry.
    /// </summary>
    public Task<ActionsLogEntry?> ReadLastByFilterAsync(ActionsLogFilter filter, CancellationToken cancellationToken)
    {
        return Task.FromResult<ActionsLogEntry?>(null);
    }

    public Task DeleteByFilterAsync(ActionsLogFilter filter, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Writes no file to filePath and completes at once.
    /// </summary>
    public Task ExportAsync(string filePath, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }
}
