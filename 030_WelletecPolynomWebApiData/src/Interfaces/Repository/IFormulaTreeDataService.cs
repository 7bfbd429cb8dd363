/*
 * Declares a paged tree view over formulas: the top level, one node, and a node's children, all
 * typed as plain ITreeNode. Unlike the favorites tree, the top-level call here also requires
 * pageNumber and pageSize.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IFormulaTreeDataService : IDataService<ITreeNode>
{
  Task<IPaginatedList<ITreeNode>> GetFormulaTreeAsync(
      int pageNumber,
      int pageSize,
      FormulaTreeOptions options = FormulaTreeOptions.ShowFormulas,
      string filterString = "",
      TreeFilterOptions filterOptions = TreeFilterOptions.Default,
      CancellationToken cancellationToken = default);

  Task<ITreeNode> GetFormulaTreeNodeAsync(IIdentifiableObject nodeObject, CancellationToken cancellationToken = default);

  Task<IPaginatedList<ITreeNode>> GetFormulaTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize, FormulaTreeOptions options = FormulaTreeOptions.ShowFormulas, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);
}
