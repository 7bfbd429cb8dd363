/*
 * Declares operations on favorites items: listing by group or for the whole catalog, adding and
 * removing one or many, moving to a group, and a membership check. Every method except
 * GetByCatalogAsync takes a request object, and only IsInFavoritesAsync gives its cancellation
 * token a default.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
  /// <summary>
  /// The base type argument is IClassifiableObject, while every listing and add method returns
  /// IFavoritesItem.
  /// </summary>
  public interface IFavoritesDataService : IBaseDataService<Models.Classification.IClassifiableObject>
  {
    Task<List<IFavoritesItem>> GetByGroupAsync(IIdentifierRequest request, CancellationToken cancellationToken);

    Task<List<IFavoritesItem>> GetByCatalogAsync(CancellationToken cancellationToken);

    Task<IFavoritesItem> AddAsync(IAddToRequest request, CancellationToken cancellationToken);

    Task<List<IFavoritesItem>> AddManyAsync(IAddManyToRequest request, CancellationToken cancellationToken);

    Task RemoveAsync(IIdentifierRequest request, CancellationToken cancellationToken);

    Task RemoveManyAsync(IRemoveManyRequest request, CancellationToken cancellationToken);

    Task MoveToGroupAsync(IMoveToRequest request, CancellationToken cancellationToken);

    Task<bool> IsInFavoritesAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
  }
}
