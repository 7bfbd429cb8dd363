using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Favourites catalogue repository. Lookup is either by uid or for the current user; export
    /// returns the XML as a Base64 string, while import takes raw bytes, so a caller round-tripping
    /// a file must decode the export before passing it back to import.
    /// </summary>
    public interface IFavoritesCatalogRepository : IBaseRepository<IFavoritesCatalog>
    {
        /// <summary>
        /// Получить каталог по uid
        /// </summary>
        /// <param name="uid">Уникальный идентификатор каталога</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Каталог избранного</returns>
        Task<IFavoritesCatalog> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить каталог избранного текущего пользователя
        /// </summary>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Каталог избранного текущего пользователя</returns>
        Task<IFavoritesCatalog> GetAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Экспортировать избранное текущего пользователя в файл формата XML
        /// </summary>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Base64-строку, содержащую содержимое XML файла</returns>
        Task<string> ExportToXmlAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Импортировать избранное текущего пользователя из файла формата XML
        /// </summary>
        /// <param name="xmlBytes">Массив байт, содержащий содержимое XML файла</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Результат импорта избранного <see cref="IImportFavoritesResponse">IImportFavoritesResponse</see></returns>
        Task<IImportFavoritesResponse> ImportFromXmlAsync(byte[] xmlBytes, CancellationToken cancellationToken);
    }
}
