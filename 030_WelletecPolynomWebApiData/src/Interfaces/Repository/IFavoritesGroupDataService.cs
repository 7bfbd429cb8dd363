/*
 * Declares create, read, update and delete operations for favorites groups. Groups are read by
 * uid, all at once, or by a group identifier, and are deleted singly or in bulk. Create and update
 * return the resulting group.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Favorites;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
  public interface IFavoritesGroupDataService : IBaseDataService<IFavoritesGroup>
  {
    Task<IFavoritesGroup> GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken = default);

    Task<List<IFavoritesGroup>> GetAllAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns groups for one group identifier, parallel to IFavoritesDataService.GetByGroupAsync,
    /// which returns items for the same kind of request.
    /// </summary>
    Task<List<IFavoritesGroup>> GetByGroupAsync(IIdentifierRequest request, CancellationToken cancellationToken);

    Task<IFavoritesGroup> CreateAsync(ICreateFavoritesGroupRequest request, CancellationToken cancellationToken);

    Task<IFavoritesGroup> UpdateAsync(IUpdateFavoritesGroupRequest request, CancellationToken cancellationToken);

    Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken);

    Task DeleteManyAsync(IDeleteManyRequest request, CancellationToken cancellationToken);
  }
}
