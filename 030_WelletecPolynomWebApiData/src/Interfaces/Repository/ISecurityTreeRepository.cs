/*
 * Declares paged reads of the security tree: the root page, a single node, and a node's children
 * page. For the paged calls filterString defaults to empty and TreeFilterOptions to Default.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface ISecurityTreeRepository : IRepository<ITreeNode>
{
    Task<IPaginatedList<ITreeNode>> GetRootNodeAsync(int pageNumber, int pageSize, string filterString = "",
        TreeFilterOptions filterOptions = TreeFilterOptions.Default,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns one ITreeNode with no paging or filter inputs, keyed by the node's identifiable
    /// object.
    /// </summary>
    Task<ITreeNode> GetSecurityTreeNodeAsync(IIdentifiableObject nodeObject, CancellationToken cancellationToken = default);

    Task<IPaginatedList<ITreeNode>> GetSecurityTreeNodeChildrenAsync(
        IIdentifiableObject nodeObject,
        int pageNumber,
        int pageSize,
        string filterString = "",
        TreeFilterOptions filterOptions = TreeFilterOptions.Default,
        CancellationToken cancellationToken = default);
}
