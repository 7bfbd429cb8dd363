using Welletec.Polynom.Web.Api.Data.Favorites;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees
{
    /// <summary>
    /// Результат импорта избранного as the data service hands it out (030 declares <see cref="IImportFavoritesResponse"/>
    /// without a class).
    /// </summary>
    public class FavoritesImportResponse : ImportFavoritesResponse, IImportFavoritesResponse
    {
    }
}
