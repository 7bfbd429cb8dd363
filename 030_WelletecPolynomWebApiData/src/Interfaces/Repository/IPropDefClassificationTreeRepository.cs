/*
 * Declares paged reads over the property definition classification tree, on the same pattern as
 * the measure tree: a top-level page, a page of one node's children, and a single node by object
 * id and type.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

public interface IPropDefClassificationTreeRepository: IRepository<ITreeNode>
{
    /// <summary>
    /// Here options come before filterString, so positional callers cannot reuse the measure tree's
    /// argument order; options default to None.
    /// </summary>
    Task<IPaginatedList<IPropertyTreeNode>> GetPropDefClassificationTreeAsync(int pageNumber, int pageSize,
     PropDefClassificationTreeOptions options = PropDefClassificationTreeOptions.None, string filterString = "",
     TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);
    Task<IPropertyTreeNode> GetPropDefClassificationTreeNodeAsync(int objectId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default);
    Task<IPaginatedList<IPropertyTreeNode>> GetPropDefClassificationTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize,
     PropDefClassificationTreeOptions options = PropDefClassificationTreeOptions.None, string filterString = "",
     TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);
}
