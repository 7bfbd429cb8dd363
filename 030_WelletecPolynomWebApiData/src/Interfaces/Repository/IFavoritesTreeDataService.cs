/*
 * Declares a paged tree view over favorites: the top level, one node by identity, and a node's
 * children. The top-level call takes no page arguments, while the children call requires
 * pageNumber and pageSize. Both default to ShowFavorites, an empty filter string and
 * TreeFilterOptions.Default.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IFavoritesTreeDataService : IDataService<ITreeNode>
{
  Task<IPaginatedList<IFavoritesTreeNode>> GetFavoritesTreeAsync(FavoritesTreeOptions options = FavoritesTreeOptions.ShowFavorites, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);

  Task<IFavoritesTreeNode> GetFavoritesTreeNodeAsync(IIdentifiableObject nodeObject, CancellationToken cancellationToken = default);

  Task<IPaginatedList<IFavoritesTreeNode>> GetFavoritesTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize, FavoritesTreeOptions options = FavoritesTreeOptions.ShowFavorites, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);
}
