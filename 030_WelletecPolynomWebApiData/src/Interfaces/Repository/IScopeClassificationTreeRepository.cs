/*
 * Declares how a classification tree is read for a set of scopes: the whole tree as a page, one
 * node, or one node's children as a page. Both paged calls also take a filter string,
 * ClassificationTreeOptions and TreeFilterOptions, each option set defaulting to Default. The
 * single-node read takes no filter or options.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IScopeClassificationTreeRepository : IRepository<ITreeNode>
{
    /// <summary>
    /// Has no pageNumber or pageSize, so the paging of the returned IPaginatedList is left to the
    /// implementation; filterString has no default here, unlike the children query.
    /// </summary>
    Task<IPaginatedList<IClassificationTreeNode>> GetScopeClassificationTreeAsync(List<IScopeData> scopes,
        string filterString, ClassificationTreeOptions options = ClassificationTreeOptions.Default, TreeFilterOptions filterOptions = TreeFilterOptions.Default,
        CancellationToken cancellationToken = default);

    Task<IClassificationTreeNode> GetScopeClassificationTreeNodeAsync(List<IScopeData> scopes,
        IIdentifiableObject nodeObject,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The argument order differs from GetScopeClassificationTreeNodeAsync: here nodeObject comes
    /// before scopes.
    /// </summary>
    Task<IPaginatedList<IClassificationTreeNode>> GetScopeClassificationTreeNodeChildrenAsync(
        IIdentifiableObject nodeObject,
        List<IScopeData> scopes,
        int pageNumber,
        int pageSize,
        string filterString = "",
        ClassificationTreeOptions options = ClassificationTreeOptions.Default,
        TreeFilterOptions filterOptions = TreeFilterOptions.Default,
        CancellationToken cancellationToken = default);
}
