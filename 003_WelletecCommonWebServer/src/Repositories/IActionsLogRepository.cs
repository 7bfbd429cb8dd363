/*
 * Declares asynchronous storage for an actions log. Entries are appended, counted and read page by
 * page, with or without an ActionsLogFilter, and the filter can also fetch the last match. Entries
 * can be deleted by filter, and the log can be exported to a file path. Every member takes a
 * CancellationToken.
 */
using DataModels = Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories
{
    public interface IActionsLogRepository
    {
        Task CreateAsync(DataModels.ActionsLogEntry entry, CancellationToken cancellationToken);
        Task<long> ReadCountAsync(CancellationToken cancellationToken);
        Task<long> ReadCountByFilterAsync(DataModels.ActionsLogFilter filter, CancellationToken cancellationToken);
        /// <summary>
        /// Count and page together select one slice of entries; the count methods above give totals
        /// for working out how many pages exist.
        /// </summary>
        Task<List<DataModels.ActionsLogEntry>> ReadAllAsync(int count, int page, CancellationToken cancellationToken);
        Task<List<DataModels.ActionsLogEntry>> ReadAllByFilterAsync(
            DataModels.ActionsLogFilter filter, int count, int page, CancellationToken cancellationToken);
        Task<DataModels.ActionsLogEntry> ReadLastByFilterAsync(DataModels.ActionsLogFilter filter, CancellationToken cancellationToken);
        /// <summary>
        /// Deletion exists only in this filtered form; no member removes a single entry by id.
        /// </summary>
        Task DeleteByFilterAsync(DataModels.ActionsLogFilter filter, CancellationToken cancellationToken);
        Task ExportAsync(string filePath, CancellationToken cancellationToken);
        Task ExportByFilterAsync(string filePath, DataModels.ActionsLogFilter filter, CancellationToken cancellationToken);
    }
}
