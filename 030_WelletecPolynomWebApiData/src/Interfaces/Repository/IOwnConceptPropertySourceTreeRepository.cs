/*
 * Declares one paged read: the concept tree that serves as the property source of the given
 * concept appointer, split by pageNumber and pageSize.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

public interface IOwnConceptPropertySourceTreeRepository: IRepository<ITreeNode>
{
    Task<IPaginatedList<IConceptTreeNode>> GetOwnConceptPropertySourceTreeAsync(IIdentifiableObject conceptAppointer, int pageNumber,
     int pageSize, CancellationToken cancellationToken = default);
}
