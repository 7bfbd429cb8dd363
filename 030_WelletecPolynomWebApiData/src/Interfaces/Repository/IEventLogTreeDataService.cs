/*
 * Declares the tree view and export contract over the event log. It covers a filtered,
 * range-bounded tree, paged child nodes, and export items that can be started, waited on, listed,
 * downloaded by name, deleted and cancelled. The from and to bounds are nullable unsigned 64-bit
 * values, so either one may be passed as null.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Models.EventLog;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IEventLogTreeDataService : IDataService<ITreeNode>
{
  Task<IEventLogTreeNode> GetTreeAsync(string filterString, ulong? from, ulong? to, bool refresh = false, TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);

  /// <summary>
  /// pageNumber and pageSize default to -1, so implementations receive -1 whenever the caller omits
  /// them.
  /// </summary>
  Task<IPaginatedList<IEventLogTreeNode>> GetNodeAsync(IIdentifiableObject nodeObject, string filterString, ulong? from, ulong? to, TreeFilterOptions filterOptions = TreeFilterOptions.Default, int pageNumber = -1, int pageSize = -1, CancellationToken cancellationToken = default);

  /// <summary>
  /// all defaults to false. The method returns a plain Task, so the produced items are reached
  /// afterwards through GetExportItems and GetExportFile by name.
  /// </summary>
  Task Export(string filterString, ulong? from, ulong? to, TreeFilterOptions filterOptions = TreeFilterOptions.Default, bool all = false, CancellationToken cancellationToken = default);

  Task ExportWait(CancellationToken cancellationToken = default);

  Task<EventLogExportItem[]> GetExportItems(CancellationToken cancellationToken = default);

  Task DeleteExportItem(string name, CancellationToken cancellationToken = default);

  Task<string> GetExportFile(string name, CancellationToken cancellationToken);

  /// <summary>
  /// Unlike IEventLogDataService.Clear, this overload takes a day count, which defaults to 0.
  /// </summary>
  Task Clear(int days = 0, CancellationToken cancellationToken = default);

  /// <summary>
  /// The only member of this interface that takes no cancellation token.
  /// </summary>
  Task CancelExport();
}
