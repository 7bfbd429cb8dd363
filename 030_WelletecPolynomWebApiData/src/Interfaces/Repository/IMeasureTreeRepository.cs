/*
 * Declares paged reads over the measure classification tree: a top-level page, a page of one
 * node's children, and a single node looked up by object id and type.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

public interface IMeasureTreeRepository: IRepository<ITreeNode>
{
    Task<IPaginatedList<IMeasureTreeNode>> GetMeasureClassificationTreeAsync(int pageNumber, int pageSize, string filterString = "",
     TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);
    /// <summary>
    /// Children are addressed by an IIdentifiableObject rather than a plain id, and they take the
    /// same filter parameters and defaults as the top-level call.
    /// </summary>
    Task<IPaginatedList<IMeasureTreeNode>> GetMeasureClassificationTreeNodeChildrenAsync(IIdentifiableObject nodeObject,
     int pageNumber, int pageSize, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);
    Task<IMeasureTreeNode> GetMeasureClassificationTreeNodeAsync(int objectId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default);
}
