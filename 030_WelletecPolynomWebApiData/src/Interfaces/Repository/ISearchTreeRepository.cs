/*
 * Declares paged tree reads for two kinds of results. The first is search results for an owner
 * scope, matched against a complex condition and property values. The second is compatibility
 * elements for an element and a link-definition end. Each kind has a root query and a children
 * query that adds the node to expand. All four take pageNumber and pageSize, a filter string
 * defaulting to empty, and TreeFilterOptions defaulting to Default.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface ISearchTreeRepository : IRepository<ITreeNode>
{
    Task<IPaginatedList<ITreeNode>> GetSearchResultAsync(IIdentifiableObject ownerScope,
        IComplexConditionRequest condition, IAblePropertyValuesRequest values, int pageNumber, int pageSize,
        string filterString = "",
        TreeFilterOptions filterOptions = TreeFilterOptions.Default,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Besides the node, this takes the same ownerScope, condition and values as
    /// GetSearchResultAsync, so a caller must keep those search inputs to expand a node.
    /// </summary>
    Task<IPaginatedList<ITreeNode>> GetSearchResultNodeChildrenAsync(
        IIdentifiableObject nodeObject,
        IIdentifiableObject ownerScope,
        IComplexConditionRequest condition,
        IAblePropertyValuesRequest values,
        int pageNumber,
        int pageSize,
        string filterString = "",
        TreeFilterOptions filterOptions = TreeFilterOptions.Default,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Keyed by plain int ids for the element and the link-definition end rather than by
    /// identifiable objects; the children variant below adds the node and keeps these ids.
    /// </summary>
    Task<IPaginatedList<ITreeNode>> GetCompabilityElementsAsync(int elementId, int linkDefinitionEndId, int pageNumber,
        int pageSize,
        string filterString = "",
        TreeFilterOptions filterOptions = TreeFilterOptions.Default,
        CancellationToken cancellationToken = default);

    Task<IPaginatedList<ITreeNode>> GetCompabilityElementsNodeChildrenAsync(
        IIdentifiableObject nodeObject,
        int elementId,
        int linkDefinitionEndId,
        int pageNumber,
        int pageSize,
        string filterString = "",
        TreeFilterOptions filterOptions = TreeFilterOptions.Default,
        CancellationToken cancellationToken = default);
}
