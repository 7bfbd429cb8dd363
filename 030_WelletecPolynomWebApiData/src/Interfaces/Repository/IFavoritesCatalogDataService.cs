/*
 * Declares access to the favorites catalog, either by uid or as a single catalog with no key. It
 * also covers export to an XML string and import from raw XML bytes, which returns an import
 * response.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
  public interface IFavoritesCatalogDataService : IBaseDataService<IFavoritesCatalog>
  {
    Task<IFavoritesCatalog> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

    Task<IFavoritesCatalog> GetAsync(CancellationToken cancellationToken = default);

    Task<string> ExportToXmlAsync(CancellationToken cancellationToken);

    Task<IImportFavoritesResponse> ImportFromXmlAsync(byte[] xmlBytes, CancellationToken cancellationToken);
  }
}
