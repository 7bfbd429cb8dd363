/*
 * Keeps a list of recently used items, reading them as IElement entries and adding or removing one
 * by its identifier.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;

public interface IRecentItemRepository : IRepository<INamedObject>
{
    Task<List<IElement>> GetRecentItems(CancellationToken cancellationToken = default);
    Task AddRecentItem(IIdentifiableObject identifier, CancellationToken cancellationToken = default);
    Task RemoveRecentItem(IIdentifiableObject identifier, CancellationToken cancellationToken = default);
}
